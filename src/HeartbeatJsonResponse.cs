/*
 * Heartbeat reply shapes: detail carries an error message and message carries a normal reply. Each
 * ToString returns its text plus a newline.
 */
using System;
using UnityEngine;

[Serializable]
public class HeartbeatErrorJsonResponse
{
    public string detail;


    public override string ToString()
    {
        string s = string.Empty;
        s += detail.ToString() + "\n";

        return s;
    }
}

[Serializable]
public class HeartbeatJsonResponse
{
    public string message;


    public override string ToString()
    {
        string s = string.Empty;
        s += message.ToString() + "\n";

        return s;
    }
}
