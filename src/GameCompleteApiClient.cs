/*
 * Marks the game in one slot as completed on the server. It follows the same cycle as the other
 * HttpApiClient subclasses: subscribe, post, filter by URL, then unsubscribe. Success is only
 * logged, and an error just unsubscribes.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HttpClient))]
public class GameCompleteApiClient : HttpApiClient
{
    private const string URL = "api/gamesave/mark_as_completed/";
    
    public void GameCompleted( int slot = 0)
    {
        base.SetupDelegate();
        Hashtable parameter = new Hashtable();
        parameter.Add("game", "1");
        // The slot is sent as a string, so a call without an argument sends slot 0.
        parameter.Add("slot", slot.ToString());

        HttpClient.shared().Post(URL, parameter);
    }

    protected override void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);

        var json = JsonUtility.FromJson<GameCompleteJsonResponse>(response);

        Debug.Log("completed success : " + response);

   

    }

    protected override void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);
    }



}
