/*
 * Fetches the list of save slots from the server and reports the result through callbacks passed
 * to GetSlots. Each call replaces the callbacks from the previous one. On success the parsed
 * response goes to the success callback, and on error the failure callback runs. In both cases the
 * completed callback runs last.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HttpClient))]
public class GameSlotApiClient : HttpApiClient
{
    private const string URL = "api/gamesave/get_save_slots/";

    public delegate void GameSlotClientSuccessDelegate(GameSlotsJsonResponse response);
    public delegate void GameSlotClientDelegate();

    private event GameSlotClientSuccessDelegate onLoadSucceed;
    private event GameSlotClientDelegate onLoadFailed;
    private event GameSlotClientDelegate onLoadCompleted;

    public void GetSlots(GameSlotClientSuccessDelegate onSuccess = null, GameSlotClientDelegate onFailed = null, GameSlotClientDelegate onLoadCompleted = null )
    {
          
        base.SetupDelegate();
        Hashtable parameter = new Hashtable();
        parameter.Add("game", "1");

        HttpClient.shared().Post(URL, parameter);
        
        onLoadSucceed = onSuccess;
        onLoadFailed = onFailed;
        // The parameter named onLoadCompleted shadows the event, hence the this prefix.
        this.onLoadCompleted = onLoadCompleted;
             
    }

    protected override void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);

        Debug.Log("Get Slot Success: " + response);

        // Parsing happens before any callback, so the success callback receives the parsed object
        // rather than the raw text.
        var json = JsonUtility.FromJson<GameSlotsJsonResponse>(response);

        if (onLoadSucceed != null)
        {
            onLoadSucceed(json);
        }

        if( onLoadCompleted != null)
        {
            onLoadCompleted();
        }
        
    }

    protected override void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);

        if (onLoadFailed != null)
        {
            onLoadFailed();
        }

        if (onLoadCompleted != null)
        {
            onLoadCompleted();
        }

        Debug.Log("Get Slot Failed: " + response);

    }



}
