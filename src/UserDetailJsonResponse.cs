/*
 * User record with an active flag and per-platform account ids. ToString writes one value per line
 * in field order. Null strings concatenate as empty, so an unset id gives a blank line and every
 * later value keeps its line position.
 */
using UnityEngine;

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
        // These lines carry no labels.
        s += user_id + "\n";
        s += email + "\n";
        s += is_active.ToString() + "\n";
        s += apple_id + "\n";
        s += googleplay_id + "\n";
        s += gamecenter_id + "\n";
        s += filament_id + "\n";
        s += teachergaming_id + "\n";
        s += steam_id + "\n";

        return s;
    }
}
