using UnityEngine;

/// <summary>
/// Shows a player's profile picture in the UITexture on this object; with no ID it shows none.
/// </summary>
public class ProfilePicture : MonoBehaviour
{
	public ProfilePictureCache Cache;

	public string ID
	{
		set
		{
			GetComponent<UITexture>().mainTexture = value != null ? Cache.GetPicture(value) : null;
		}
	}
}
