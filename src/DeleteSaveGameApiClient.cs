/*
 * Asks the server to delete the saved game in one slot and logs the outcome. Delete subscribes to
 * the shared HttpClient before posting. Once either handler sees a response for its own URL, it
 * unsubscribes through the base class.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(HttpClient))]
public class DeleteSaveGameApiClient : HttpApiClient
{
    private const string URL = "api/gamesave/delete_save/";
   
    public void Delete(int slot = 0)
    {
        base.SetupDelegate();
        Hashtable parameter = new Hashtable();
        parameter.Add("game", "1");
        parameter.Add("slot", slot.ToString());

        HttpClient.shared().Post(URL, parameter);
    }

    protected override void OnRequestCompleted(string url, string response)
    {
        // Every subscribed client hears every request's result. Responses for other URLs are
        // ignored here and leave this client subscribed.
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);

        var json = JsonUtility.FromJson<DeleteSaveGameJsonResponse>(response);

        Debug.Log("delete success: " + response);

   
    }

    protected override void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);

        Debug.Log("Failed: " + response);

    }

}
