/*
 * Reply that lists save slots: data holds one SlotJsonResponse per slot, each with its current and
 * previous game data, modification text and description. The [Serializable] attribute on
 * SlotJsonResponse lets JsonUtility fill the elements of the nested array. ToString prints one
 * block per slot, then success and error.
 */
using System;
using UnityEngine;

[Serializable]
public class SlotJsonResponse
{
    public int slot;
    public JsonGameData prev_json_data;
    public JsonGameData json_data;
    public string modified;
    public string description;

    public override string ToString()
    {
        string s = string.Empty;
        s += "slot: " + slot.ToString() + "\n";
        s += "modified: " + modified + "\n";
        s += "description: " + description + "\n";
        s += "data: " + json_data.ToString() + "\n";
        

        return s;
    }
}

public class GameSlotsJsonResponse
{
    public SlotJsonResponse[] data;
    public bool success;
    public string error;

    public override string ToString()
    {
        string s = string.Empty;
        s += "data: \n\n";
        foreach (var item in data)
        {
            s += item.ToString() + "\n";
        }

        s += "success: " + success.ToString() + "\n";
        s += "error: " + error.ToString() + "\n";

        return s;
    }
}
