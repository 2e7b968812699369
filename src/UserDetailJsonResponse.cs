using UnityEngine;

/// <summary>
/// User account details, with one id per platform.
/// </summary>
public class UserDetailJsonResponse
{
    public string user_id;
    public string email;
    public bool is_active;
    public string apple_id;
    public string googleplay_id;
    public string gamecenter_id;
    public string filament_id;
    public string teachergaming_id;
    public string steam_id;

    public override string ToString()
    {
        string s = string.Empty;
        // Throws on any null string field, and these lines carry no labels.
        s += user_id.ToString() + "\n";
        s += email.ToString() + "\n";
        s += is_active.ToString() + "\n";
        s += apple_id.ToString() + "\n";
        s += googleplay_id.ToString() + "\n";
        s += gamecenter_id.ToString() + "\n";
        s += filament_id.ToString() + "\n";
        s += teachergaming_id.ToString() + "\n";
        s += steam_id.ToString() + "\n";

        return s;
    }
}
