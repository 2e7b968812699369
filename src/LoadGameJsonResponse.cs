/*
 * Shape of the load-save reply as filled by JsonUtility.FromJson. LoadGameApiClient imports data,
 * a nested JsonGameData. ToString prints every field except prev_data on its own labelled line.
 */
using UnityEngine;

public class LoadGameJsonResponse
{
    public int slot;
    public string prev_data;
    public bool success;
    public bool is_active;
    public string gamesave;
    public string error;
    public JsonGameData data;

    public override string ToString()
    {
        string s = string.Empty;
        s += "slot: " + slot.ToString() + "\n";
        s += "success: " + success.ToString() + "\n";
        s += "is_active: " + is_active.ToString() + "\n";
        s += "gamesave: " + gamesave.ToString() + "\n";
        s += "error: " + error.ToString() + "\n";
        s += "data: " + data.ToString() + "\n";

        return s;
    }
}
