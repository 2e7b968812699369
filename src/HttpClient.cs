using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;

/// <summary>
/// Posts forms to the game server at host + path, with the login token in the Authorization
/// header. Every reply is raised to every subscriber on the main thread: a 2xx reply as
/// OnRequestCompleted, any other status or a failed connection as OnRequestError.
/// </summary>
public class HttpClient : SingletonMonoBehaviour<HttpClient>
{
    public delegate void HttpClientDelegate(string url, string response);

    public event HttpClientDelegate OnRequestCompleted;
    public event HttpClientDelegate OnRequestError;

    // Base address of the server, ending with "/"; taken from the GAME_SERVER_HOST environment
    // variable unless set on the component.
    public string host = System.Environment.GetEnvironmentVariable("GAME_SERVER_HOST");

    private string token;

    void Awake()
    {
        // Kept across scene loads, so replies and the heartbeat still arrive in the game scenes.
        DontDestroyOnLoad(gameObject);
    }

    public void setToken(string token)
    {
        this.token = token;
    }

    public void removeToken()
    {
        this.token = null;
    }

    public void Post(string path, Hashtable fields)
    {
        WWWForm form = new WWWForm();
        foreach (DictionaryEntry field in fields)
        {
            form.AddField((string)field.Key, (string)field.Value);
        }

        Dictionary<string, string> headers = form.headers;
        if (!string.IsNullOrEmpty(token))
        {
            headers["Authorization"] = "Token " + token;
        }

        string url = host + path;
        StartCoroutine(WaitForReply(url, new WWW(url, form.data, headers)));
    }

    IEnumerator WaitForReply(string url, WWW www)
    {
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            if (OnRequestCompleted != null)
            {
                OnRequestCompleted(url, www.text);
            }
        }
        else
        {
            // The server's reply body when there is one, otherwise the failure itself.
            if (OnRequestError != null)
            {
                OnRequestError(url, string.IsNullOrEmpty(www.text) ? www.error : www.text);
            }
        }
    }
}
