/*
 * Once at start, sets the named texture property's UV offset and scale on this renderer's
 * material.
 */
using UnityEngine;

public class UVOffset : MonoBehaviour {
	public Vector2 uvOffset;
	public Vector2 uvScale = new Vector2(1, 1);
	public string textureName = "_MainTex";
		
	// Use this for initialization
	void Start () {
		renderer.material.SetTextureOffset(textureName, uvOffset);
		renderer.material.SetTextureScale(textureName, uvScale);
	}
	

}
