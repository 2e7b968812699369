/*
 * Requests a saved game for a slot and imports it. Loadgame posts the game and slot fields through
 * the shared HttpClient. The completion handler parses the reply as LoadGameJsonResponse and
 * passes its nested data to ImportToDatabase. Both handlers skip replies whose URL lacks this
 * endpoint's path.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(HttpClient))]
public class LoadGameApiClient : HttpApiClient
{
    const string URL = "api/gamesave/load_save/";

    public void Loadgame(int slot = 0)
    {
        SetupDelegate();

        Hashtable fields = new Hashtable();

        fields.Add("game", "1");
        fields.Add("slot", slot.ToString());

        HttpClient.shared().Post(URL, fields);
    }

    override protected void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);
        LoadGameJsonResponse data = JsonUtility.FromJson<LoadGameJsonResponse>(response);
        Debug.Log("load success: " + response);
        data.data.ImportToDatabase();
    }

    override protected void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);
        Debug.Log(response);
    }
}
