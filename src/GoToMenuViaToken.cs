/*
 * On a focused click, passes targetMenu and spendToken to the token manager, but only after the
 * item has received the Selected message.
 */
using UnityEngine;
public class GoToMenuViaToken : MonoBehaviour
{
	public GameObject targetMenu;
	public TokenManager tokenManager;
	public bool spendToken;
	private bool selected;
	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(gameObject.collider))
		{
			return;
		}
		if (this.selected)
		{
			this.tokenManager.GoToMenuWithToken(this.targetMenu, this.spendToken, true);
		}
	}
	private void Selected()
	{
		this.selected = true;
	}
	private void Deselected()
	{
		this.selected = false;
	}
}
