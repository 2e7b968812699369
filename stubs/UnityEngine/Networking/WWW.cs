// Stand-in for the engine's web requests: UnityEngine.WWW and UnityEngine.WWWForm.
// A WWW posts for real over HTTP (System.Net.Http) on a worker thread; the main thread sees the
// result through isDone / text / error, or by yielding the request from a coroutine, which resumes
// on the first frame after the reply has arrived.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields for a POST, URL-encoded as the engine sends a text-only form.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>A new copy on every read, holding the form's Content-Type.</summary>
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f =>
                    Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }
    }

    /// <summary>
    /// One request, started by the constructor. error is null on a 2xx reply; otherwise it holds the
    /// status ("401 Unauthorized") or the transport failure, and text holds whatever body came back.
    /// </summary>
    public class WWW : IEnumerator
    {
        private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

        private volatile bool done;
        private string body;
        private string failure;

        private readonly string url;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Send(postData, headers));
        }

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new ByteArrayContent(postData ?? new byte[0]);
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (var response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                body = string.Empty;
                failure = e.GetBaseException().Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }

        public string text { get { return done ? body : string.Empty; } }

        public string error { get { return done ? failure : null; } }

        // A coroutine that yields this request waits, frame by frame, while it is in flight; it
        // resumes on a later frame even when the reply comes before the first check, so never
        // inside the call that sent the request.
        private bool waited;

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext()
        {
            if (!waited)
            {
                waited = true;
                return true;
            }
            return !done;
        }
        void IEnumerator.Reset() { }
    }
}
