using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The small server on this machine the example scripts talk to. It listens where the setting
/// HTTP_HOST_MAP sends an example's host name (the same setting leads the scripts' requests
/// there): a GET gets a few lines, streamed; a POST gets its form back; a WebSocket gets each
/// text message back.
/// </summary>
public static class ExampleServer
{
	/// <summary>Each example script with the host:port its URL names.</summary>
	public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>
	{
		{ "FetchStream", "nodes.example:1337" },
		{ "WWWFormTest", "www.sample.example:80" },
		{ "WebSocketExample", "websocket.example:8888" },
	};

	private static readonly Dictionary<string, HttpListener> listeners = new Dictionary<string, HttpListener>();

	/// <summary>Where HTTP_HOST_MAP sends host:port, as it does the scripts' requests, or null.</summary>
	public static string Address(string hostAndPort)
	{
		Uri to = HTTP.HostMap.Map("http://" + hostAndPort);
		string address = to.Host + ":" + to.Port;
		return address == hostAndPort ? null : address;
	}

	/// <summary>Listens at the address (host:port) unless already listening there.</summary>
	public static void Start(string address)
	{
		lock (listeners)
		{
			if (listeners.ContainsKey(address))
				return;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://" + address + "/");
			listener.Start();
			listeners[address] = listener;
			Task.Run(() => Serve(listener));
		}
	}

	private static async Task Serve(HttpListener listener)
	{
		while (true)
		{
			HttpListenerContext context = await listener.GetContextAsync();
			_ = Task.Run(() => Answer(context));
		}
	}

	private static async Task Answer(HttpListenerContext context)
	{
		if (context.Request.IsWebSocketRequest)
		{
			WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
			byte[] buffer = new byte[4096];
			WebSocketReceiveResult message;
			while ((message = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None)).MessageType != WebSocketMessageType.Close)
				await socket.SendAsync(new ArraySegment<byte>(buffer, 0, message.Count), message.MessageType, message.EndOfMessage, CancellationToken.None);
			return;
		}
		context.Response.SendChunked = true;
		using (StreamWriter body = new StreamWriter(context.Response.OutputStream))
		{
			if (context.Request.HttpMethod == "POST")
			{
				await body.WriteAsync(await new StreamReader(context.Request.InputStream).ReadToEndAsync());
				return;
			}
			for (int i = 1; i <= 3; i++)
			{
				await body.WriteLineAsync("Line " + i + " of 3 from the example server");
				await body.FlushAsync();
				await Task.Delay(200);
			}
		}
	}
}
