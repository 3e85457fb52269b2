/*
 * On Awake, replaces the sibling UITexture's material with newMaterial, if a UITexture exists.
 */
using UnityEngine;

public class ChangeUITextureMaterial : MonoBehaviour 
{
	public Material newMaterial;
	
	void Awake() 
	{
		UITexture myUITexture = GetComponent<UITexture>();
		if (myUITexture) 
		{
			myUITexture.material = newMaterial;
		}
	}
}
