using UnityEngine;

public class CoinStoreItemButton : MonoBehaviour
{
	/// <summary>
	/// This variable is filled out by the CoinStoreItem when it receives the "Selected" message.
	/// </summary>
	public CoinStoreItem selectedItem;

	private void OnClick()
	{
		if (!ClickFocusManager.GetInstance().ProposeClick(this.gameObject.collider))
		{
			return;
		}
		
		// Nothing happens until a CoinStoreItem has been selected and has set this field.
		if (selectedItem)
		{
			selectedItem.Purchase();
		}
	}
}
