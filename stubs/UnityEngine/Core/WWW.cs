// Stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP GET/POST through one HttpClient; results land on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] body = new byte[0];
        string err;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpRequestMessage req = form == null
                ? new HttpRequestMessage(HttpMethod.Get, url)
                : new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
            Interlocked.Increment(ref Engine.pendingRequests);
            client.SendAsync(req).ContinueWith(t =>
            {
                byte[] b = new byte[0];
                string e = null;
                try
                {
                    HttpResponseMessage resp = t.Result;
                    b = resp.Content.ReadAsByteArrayAsync().Result;
                    if (!resp.IsSuccessStatusCode) e = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception ex) { e = (ex.GetBaseException()).Message; }
                Engine.Post(() => { body = b; err = e; done = true; Interlocked.Decrement(ref Engine.pendingRequests); });
            });
        }

        public string url { get; private set; }
        public string error { get { return err; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public override bool keepWaiting { get { return !done; } }
    }
}
