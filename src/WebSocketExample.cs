/*
 * Waits one frame, opens a WebSocket with its dispatcher coroutine running, logs every text
 * message received, and sends three text messages.
 */
using UnityEngine;
using System.Collections;

public class WebSocketExample : MonoBehaviour {
	
	IEnumerator Start ()
	{
		yield return null;
		
		HTTP.WebSocket ws = new HTTP.WebSocket();
		StartCoroutine(ws.Dispatcher());
		
		ws.Connect("http://websocket.example:8888/");
		
		ws.OnTextMessageRecv += delegate(string e) {
			Debug.Log("Reply came from server -> "+e);
		};
		
		ws.Send("Hello");
		ws.Send("Hello again!");
		ws.Send("Goodbye");
	}
}
