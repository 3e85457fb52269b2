/*
 * Scales the object down uniformly when screen height over width exceeds maximumAspectRatio, else
 * back to one; in builds it runs once from Awake, then destroys itself.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class AspectRatioScale : MonoBehaviour 
{
	public float maximumAspectRatio;
	void Awake () 
	{
		CalculateScale();
	}
	public void CalculateScale ()
	{
		float aspectRatio = (float)Screen.height / Screen.width;
		if(aspectRatio > maximumAspectRatio)
		{
			// Example: a 1080x1920 screen gives 1.78; with maximum 1.5, scale is about 0.84.
			float scale = maximumAspectRatio / aspectRatio;
			transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
		if(!Application.isEditor)
		{
			Destroy(this);
		}
	}
}
