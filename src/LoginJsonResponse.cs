/*
 * Login reply shapes: a token on success, or an ErrorResponse whose non_field_errors entries
 * ToString prints one per line.
 */
using System;
using UnityEngine;

[Serializable]
public class ErrorResponse
{
    public string[] non_field_errors;

    public override string ToString()
    {
        string s = string.Empty;
        foreach (var item in non_field_errors)
        {
            s += item.ToString() + "\n";
        }

        return s;
    }
}

[Serializable]
public class LoginJsonResponse
{
    public string auth_token;
    public ErrorResponse error;

    public override string ToString()
    {
        string s = string.Empty;
        s += "token : " + auth_token + "\n";
        // Concatenating a null error yields an empty value, so the line reads "error : " with
        // nothing after it.
        s += "error : " + error + "\n";

        return s;
    }
}
