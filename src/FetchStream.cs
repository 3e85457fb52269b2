/*
 * Sends a GET request and checks it every frame until it records an exception, which is logged
 * before a finishing message.
 */
using UnityEngine;
using System.Collections;

public class FetchStream : MonoBehaviour {
	private string url = "http://nodes.example:1337/";

	IEnumerator Start ()
	{
		HTTP.Request r = new HTTP.Request("GET", url);
		r.Send();
		
		while(true) {
			
			if(r.exception != null) {
				Debug.Log(r.exception.ToString());
				break;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		Debug.Log("Stream has finished");
	}
}
