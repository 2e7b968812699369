/*
 * Logs a user in and reports the outcome through onLoginSuccess or onLoginFailed. Login posts the
 * user name, the password, the GameManager's platform type and a game field. The completion
 * handler treats an empty auth_token as failure. Otherwise it stores the token in the shared
 * HttpClient and as GameSessionManager's masterToken, then raises success. An error reply is
 * turned into a failure event as well.
 */
using UnityEngine;
using System.Collections;
using System;
using Alriria.Core;

[RequireComponent(typeof(HttpClient))]
public class LoginApiClient : HttpApiClient
{
    const string URL = "api/masteruser/login/";

    public delegate void LoginApiClientDelegate(LoginApiClient sender, LoginJsonResponse user);
    public event LoginApiClientDelegate onLoginSuccess;
    public event LoginApiClientDelegate onLoginFailed;

    public void Login(string username, string password)
    {
        SetupDelegate();

        Hashtable fields = new Hashtable();

        fields.Add("user_name", username);
        fields.Add("password", password);
        string platform = Singleton<GameManager>.shared().getPlatformType();
        fields.Add("platform", platform);
        fields.Add("game", "1");

        HttpClient.shared().Post(URL, fields);
    }

    override protected void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);
        LoginJsonResponse data = JsonUtility.FromJson<LoginJsonResponse>(response);
        Debug.Log(response);

        // A missing token and an empty token both count as failure. The parsed reply, with
        // whatever error it holds, goes to the listeners.
        if (string.IsNullOrEmpty(data.auth_token))
        {
            if (onLoginFailed != null)
            {
                onLoginFailed(this, data);
            }
        }
        else
        {
            HttpClient.shared().setToken(data.auth_token);
            //set master token
            GameSessionManager.shared().masterToken = data.auth_token;
            if (onLoginSuccess != null)
            {
                onLoginSuccess(this, data);
            }
        }
    }

    override protected void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);
        Debug.Log(response);
        // A synthetic reply is built so that failure listeners get the same LoginJsonResponse
        // shape as for a rejected login, with a single non_field_errors message.
        LoginJsonResponse loginResponse = new LoginJsonResponse();
        loginResponse.error = new ErrorResponse();
        loginResponse.error.non_field_errors = new string[] { "To login, please connect to the internet." };
        if(onLoginFailed != null)
        {
            onLoginFailed(this, loginResponse);
        }
    }
}
