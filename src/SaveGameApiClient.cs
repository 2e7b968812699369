/*
 * Uploads game data to a save slot. Save posts the platform as its enum number, a fixed game and
 * data_version, the slot, and the caller's gameData string as json_data. The completion and error
 * handlers skip replies for other paths and only log the result.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(HttpClient))]
public class SaveGameApiClient : HttpApiClient
{
    const string URL = "api/gamesave/perform_save/";

    public void Save(PlatformType platform, string gameData, int slot = 0)
    {
        SetupDelegate();

        Hashtable fields = new Hashtable();

        fields.Add("platform", ((int)platform).ToString());
        fields.Add("game", "1");
        fields.Add("slot", slot.ToString());
        fields.Add("data_version", "1.0");
        // gameData is posted exactly as given; nothing here encodes or checks it.
        fields.Add("json_data", gameData);

        HttpClient.shared().Post(URL, fields);
    }

    override protected void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);
        SaveGameJsonResponse data = JsonUtility.FromJson<SaveGameJsonResponse>(response);
        Debug.Log("save success: " + response);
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
