/*
 * Sends functionName to target when this object gets a Selected message, and enables the button
 * message only while selected.
 */
using UnityEngine;
public class SendMessageOnSelection : MonoBehaviour {
  public string functionName;
  public GameObject target;
  public UIButtonMessage buttonMessage;
  void Start() {
    if(buttonMessage) {
      buttonMessage.enabled = false;
    }
  }
  void Selected() {
    target.SendMessage(functionName);
    if(buttonMessage) {
      buttonMessage.enabled = true;
    }
  }
  void Deselected() {
    if(buttonMessage) {
      buttonMessage.enabled = false;
    }
  }
}
