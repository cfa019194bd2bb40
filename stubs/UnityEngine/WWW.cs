// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP GET (or a form POST) through HttpClient in the
// background; a coroutine yielding it waits until it is done. An unreachable address or an HTTP error
// status sets error. For Oblerio's src/ to build and run.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string body = "";
        string failure;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            var content = form == null ? null : new FormUrlEncodedContent(form.fields.ToArray());
            Task.Run(async () =>
            {
                try
                {
                    using (var response = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content))
                    {
                        body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            });
        }

        public bool isDone
        {
            get { return done; }
        }

        public string text
        {
            get { return done ? body : ""; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        // The response is released as soon as it is read: nothing is left to free.
        public void Dispose() { }
    }
}
