/*
 * Base for clients that talk through the shared HttpClient. SetupDelegate attaches the virtual
 * handlers to its events, and either handler detaches them again.
 */
using UnityEngine;

[RequireComponent(typeof(HttpClient))]
public class HttpApiClient
{
    public void SetupDelegate()
    {
        HttpClient.shared().OnRequestCompleted += OnRequestCompleted;
        HttpClient.shared().OnRequestError += OnRequestError;
    }

    public void TearDownDelegate()
    {
        HttpClient.shared().OnRequestCompleted -= OnRequestCompleted;
        HttpClient.shared().OnRequestError -= OnRequestError;
    }

    /// <summary>
    /// Subclasses call this only after matching their own URL, so unrelated responses do not
    /// unsubscribe them.
    /// </summary>
    protected virtual void OnRequestCompleted(string url, string response)
    {
        TearDownDelegate();
    }

    protected virtual void OnRequestError(string url, string response)
    {
        TearDownDelegate();
    }

}
