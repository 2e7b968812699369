/*
 * Registration reply; ToString prints id, user_id, username and email one per line, in that order
 * and without labels.
 */
using UnityEngine;

public class RegisterJsonResponse
{
    public int id;
    public string user_id;
    public string username;
    public string email;

    public override string ToString()
    {
        string s = string.Empty;
        s += id.ToString() + "\n";
        s += user_id.ToString() + "\n";
        s += username.ToString() + "\n";
        s += email.ToString() + "\n";

        return s;
    }
}
