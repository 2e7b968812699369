/*
 * Reports the player's latest activity to the server. Success is only logged. On error, only a
 * response whose text contains "inactivity" raises onUpdateFailed, and other failures are just
 * logged.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HttpClient))]
public class HeartbeatApiClient : HttpApiClient
{
    private const string URL = "api/masteruser/save_last_activity/";

    public delegate void HeartbeatApiClientDelegateSuccess(HeartbeatJsonResponse response);
    public delegate void HeartbeatApiClientDelegateFailed(HeartbeatErrorJsonResponse response);

    public event HeartbeatApiClientDelegateSuccess onUpdateSuccess;
    public event HeartbeatApiClientDelegateFailed onUpdateFailed;

    public void UpdateHeartbeat()
    {
        // Subscribing before posting lets the handlers catch this request's result.
        base.SetupDelegate();
        Hashtable parameter = new Hashtable();
        parameter.Add("game", "1");

        HttpClient.shared().Post(URL, parameter);
    }

    protected override void OnRequestCompleted(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestCompleted(url, response);
        Debug.Log("heartbeat success : " + response);
    }

    protected override void OnRequestError(string url, string response)
    {
        if (!url.Contains(URL))
        {
            return;
        }

        base.OnRequestError(url, response);
        Debug.Log("heartbeat failed : " + response);

        // Listeners receive null instead of a parsed HeartbeatErrorJsonResponse, so handlers must
        // not read fields from the argument.
        if( response.Contains("inactivity"))
        {
            if( this.onUpdateFailed != null)
            {
                this.onUpdateFailed(null);
            }

            
        }

    }

}
