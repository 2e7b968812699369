/*
 * Reply to marking a save as completed; ToString prints message and success on labelled lines.
 */
using UnityEngine;

public class GameCompleteJsonResponse
{
    public string message;
    public bool success;

    public override string ToString()
    {
        string s = string.Empty;
        s += "message: " + message.ToString() + "\n";
        s += "success: " + success.ToString() + "\n";

        return s;
    }
}
