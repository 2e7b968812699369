/*
 * Reply to save and create-save requests, parsed by SaveGameApiClient, NewSaveGameApiClient and
 * the demo script. Here error is a list of messages and data is a plain string. ToString prints a
 * labelled line for every field except is_completed.
 */
using UnityEngine;

public class SaveGameJsonResponse
{
    public int slot;
    public bool success;
    public bool is_active;
    public bool is_completed;
    public string description;
    public string gamesave;
    public string[] error;
    public int num;
    public string data;

    public override string ToString()
    {
        string s = string.Empty;
        s += "slot: " + slot.ToString() + "\n";
        s += "success: " + success.ToString() + "\n";
        s += "is_active: " + is_active.ToString() + "\n";
        s += "gamesave: " + gamesave.ToString() + "\n";
        s += "description: " + description.ToString() + "\n";
        s += "num: " + num.ToString() + "\n";
        s += "error: " + error.ToString() + "\n";
        s += "data: " + data.ToString() + "\n";

        return s;
    }
}
