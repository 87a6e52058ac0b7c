// Stand-in for Unity's web requests: real HTTP through HttpClient; a request is sent and answered when SendWebRequest is called.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        HttpRequestMessage request;

        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Get, uri) };

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) } };

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        /// <summary>
        /// Sends and waits for the reply within this call. Unity's returns at once and finishes
        /// later.
        /// </summary>
        public AsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.Send(request);
                downloadHandler.text = response.Content.ReadAsStringAsync().Result;
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return new AsyncOperation();
        }

        public void Dispose() => request.Dispose();
    }
}
