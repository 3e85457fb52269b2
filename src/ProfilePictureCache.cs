using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Profile pictures by Facebook ID, shared by the leaderboard rows. No pictures are fetched on
/// this platform, so each ID keeps a blank placeholder.
/// </summary>
public class ProfilePictureCache : MonoBehaviour
{
	private Dictionary<string, Texture2D> pictures = new Dictionary<string, Texture2D>();

	public Texture2D GetPicture(string id)
	{
		Texture2D picture;
		if (!pictures.TryGetValue(id, out picture))
		{
			picture = new Texture2D(50, 50);
			pictures[id] = picture;
		}
		return picture;
	}
}
