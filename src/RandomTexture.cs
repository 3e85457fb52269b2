/*
 * Each enable, puts a randomly chosen texture on the first UITexture in this object or its
 * children.
 */
using UnityEngine;

public class RandomTexture : MonoBehaviour
{
	public Texture[] textures;
	
	private void OnEnable()
	{
		int randomTexture = Random.Range(0, textures.Length);
		gameObject.GetComponentInChildren<UITexture>().mainTexture = textures[randomTexture];
	}
}
