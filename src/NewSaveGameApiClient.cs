/*
 * Creates a save on the server with an empty JSON object as its data. NewGame posts the platform,
 * game, slot, data_version and json_data fields through the shared HttpClient. The completion and
 * error handlers ignore other paths and only log the reply.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(HttpClient))]
public class NewSaveGameApiClient : HttpApiClient
{
    const string URL = "api/gamesave/create_new_save/";

    public void NewGame(PlatformType platform, int slot = 0)
    {
        SetupDelegate();

        Hashtable fields = new Hashtable();

        // The enum is cast to int, so its numeric value is sent as text rather than its name.
        fields.Add("platform", ((int)platform).ToString());
        fields.Add("game", "1");
        fields.Add("slot", slot.ToString());
        fields.Add("data_version", "1.0");
        fields.Add("json_data", "{}");

        HttpClient.shared().Post(URL, fields);
    }

    override protected void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);
        SaveGameJsonResponse result = JsonUtility.FromJson<SaveGameJsonResponse>(response);
        Debug.Log("Suceess: " + response);
    }

    override protected void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }
        base.OnRequestError(url, response);
        Debug.Log("Failed: " + response);
    }
}
