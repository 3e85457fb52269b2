// Stand-in for UniWeb's HTTP.Request: sends on a background thread with System.Net.Http and logs
// the status and each line of the body as it streams in. As in UniWeb streaming, `exception` is
// set when the request fails or when the response stream ends (an IOException "stream closed").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class Request
    {
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public volatile Exception exception;

        private readonly HttpRequestMessage message;

        public Request(string method, string uri)
        {
            message = new HttpRequestMessage(new HttpMethod(method), HostMap.Map(uri));
        }

        /// <summary>A POST of the form's body with its headers.</summary>
        public Request(string uri, WWWForm form) : this("POST", uri)
        {
            message.Content = new ByteArrayContent(form.data);
            foreach (KeyValuePair<string, string> header in form.headers)
                message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        public void Send()
        {
            Task.Run(Run);
        }

        private async Task Run()
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
                using (StreamReader body = new StreamReader(await response.Content.ReadAsStreamAsync()))
                {
                    Debug.Log("HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase + " from " + message.RequestUri);
                    string line;
                    while ((line = await body.ReadLineAsync()) != null)
                        Debug.Log(line);
                }
                exception = new IOException("stream closed");
            }
            catch (Exception e)
            {
                exception = e;
            }
        }
    }
}
