/// <summary>
/// Logout reply; ToString prints auth_token followed by a newline.
/// </summary>
public class LogoutJsonResponse
{
    public string auth_token;

    public override string ToString()
    {
        string str = string.Empty;
        str += this.auth_token.ToString() + "\n";
        return str;
    }
}
