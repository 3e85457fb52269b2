using UnityEngine;

/// <summary>
/// The button of an unlock popup: a click sends functionName to target and then functionName2 to
/// target2; a pair left empty sends nothing.
/// </summary>
public class NotificationMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public GameObject target2;
	public string functionName2;
	
	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}
		
		if (target && !string.IsNullOrEmpty(functionName))
		{
			target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
		
		if (target2 && !string.IsNullOrEmpty(functionName2))
		{
			target2.SendMessage(functionName2, SendMessageOptions.DontRequireReceiver);
		}
	}
}
