// Stand-in for Unity's WWW and WWWForm (UnityEngine.UnityWebRequestWWWModule): a real HTTP request,
// a form POST where a form is given, run in the background while the game goes on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        /// <summary>
        /// Requests give up after 30 seconds here, unlike Unity's WWW, which sets no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<(string error, byte[] bytes)> request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            request = Fetch(url, form);
        }

        static async Task<(string, byte[])> Fetch(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage answer = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                byte[] bytes = await answer.Content.ReadAsByteArrayAsync();
                return (answer.IsSuccessStatusCode ? null : (int)answer.StatusCode + " " + answer.ReasonPhrase, bytes);
            }
            catch (Exception e)
            {
                return (e.Message, new byte[0]);
            }
        }

        public bool isDone => request.IsCompleted;
        /// <summary>Null when the request succeeded.</summary>
        public string error => request.Result.error;
        public byte[] bytes => request.Result.bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }
}
