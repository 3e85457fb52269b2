/*
 * Sends a form holding one text field and a four-byte file field, then checks each frame until the
 * request records an exception and logs it.
 */
using UnityEngine;
using System.Collections;

public class WWWFormTest : MonoBehaviour {
	private string url = "http://www.sample.example/";
	
	IEnumerator Start ()
	{
		WWWForm w = new WWWForm();
		w.AddField("hello","world");
		w.AddBinaryData("file", new byte[]{ 0x41, 0x41, 0x41, 0x41 });
		
		HTTP.Request r = new HTTP.Request(url, w);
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
