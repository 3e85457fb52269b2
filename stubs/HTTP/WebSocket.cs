// Stand-in for UniWeb's HTTP.WebSocket over System.Net.WebSockets.ClientWebSocket. Text sent
// before the connection is up waits in a queue; text received waits until the Dispatcher
// coroutine raises OnTextMessageRecv with it on the main thread, once a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class WebSocket
    {
        public delegate void OnTextMessageHandler(string message);

        public event OnTextMessageHandler OnTextMessageRecv;

        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly Channel<string> outgoing = Channel.CreateUnbounded<string>();
        private readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

        public IEnumerator Dispatcher()
        {
            while (true)
            {
                string text;
                while (received.TryDequeue(out text))
                {
                    if (OnTextMessageRecv != null)
                        OnTextMessageRecv(text);
                }
                yield return null;
            }
        }

        /// <summary>http:// becomes ws:// (https:// wss://).</summary>
        public void Connect(string url)
        {
            if (url.StartsWith("http"))
                url = "ws" + url.Substring(4);
            Uri uri = HostMap.Map(url);
            Task.Run(() => Run(uri));
        }

        public void Send(string text)
        {
            outgoing.Writer.TryWrite(text);
        }

        private async Task Run(Uri uri)
        {
            try
            {
                await socket.ConnectAsync(uri, CancellationToken.None);
                _ = Receive();
                string text;
                while (await outgoing.Reader.WaitToReadAsync())
                {
                    while (outgoing.Reader.TryRead(out text))
                        await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
            catch (Exception e)
            {
                Debug.Log("WebSocket " + uri + ": " + e.Message);
            }
        }

        private async Task Receive()
        {
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                        break;
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        if (result.MessageType == WebSocketMessageType.Text)
                            received.Enqueue(Encoding.UTF8.GetString(message.ToArray()));
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("WebSocket closed: " + e.Message);
            }
        }
    }
}
