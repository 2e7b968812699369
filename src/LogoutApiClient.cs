/*
 * Logs the user out and clears the local session state. Logout posts the token under the key
 * "auth_token: ". A completed reply removes the shared client's token, empties
 * GameSessionManager.masterToken and raises onLogoutSuccess. An error reply only logs and raises
 * onLogoutFailed, which leaves both tokens in place. Replies for other paths are ignored.
 */
using Alriria.Core;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HttpClient))]
public class LogoutApiClient : HttpApiClient
{
    private const string URL = "auth/logout/";

    public delegate void logoutApiClientDelegate();

    public event LogoutApiClient.logoutApiClientDelegate onLogoutSuccess;

    public event LogoutApiClient.logoutApiClientDelegate onLogoutFailed;

    public void Logout(string auth_token)
    {
        this.SetupDelegate();
        Hashtable fields = new Hashtable();
        fields.Add("auth_token: ", auth_token);

        HttpClient.shared().Post("auth/logout/", fields);
    }

    protected override void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains("auth/logout/"))
        {
            return;
        }
        base.OnRequestCompleted(url, response);
        LogoutJsonResponse result = JsonUtility.FromJson<LogoutJsonResponse>(response);
        // The clearing runs for any completed reply, whatever the body says.
        HttpClient.shared().removeToken();

        GameSessionManager.shared().masterToken = string.Empty;
        Debug.Log("Logout success: " + response);
        if (this.onLogoutSuccess != null)
        {
            this.onLogoutSuccess();
        }
    }

    protected override void OnRequestError(string url, string response)
    {
        if (!url.Contains("auth/logout/"))
        {
            return;
        }
        base.OnRequestError(url, response);
        Debug.Log("Failed: " + response);
        if (this.onLogoutFailed != null)
        {
            this.onLogoutFailed();
        }
    }
}
