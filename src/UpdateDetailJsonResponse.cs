/*
 * Per-platform account ids returned for a user, with one string field per platform. ToString
 * writes a labelled line for each id in declaration order. The null-conditional calls keep a null
 * id from throwing.
 */
using UnityEngine;

public class UpdateDetailJsonResponse
{
    public string apple_id;
    public string googleplay_id;
    public string gamecenter_id;
    public string filament_id;
    public string teachergaming_id;
    public string steam_id;

    public override string ToString()
    {
        string s = string.Empty;
        // A missing id prints as empty, and unlinked platforms are likely to be missing.
        s += "apple_id: " + apple_id?.ToString() + "\n";
        s += "googleplay_id: " + googleplay_id?.ToString() + "\n";
        s += "gamecenter_id: " + gamecenter_id?.ToString() + "\n";
        s += "filament_id: " + filament_id?.ToString() + "\n";
        s += "teachergaming_id: " + teachergaming_id?.ToString() + "\n";
        s += "steam_id: " + steam_id?.ToString() + "\n";

        return s;
    }
}
