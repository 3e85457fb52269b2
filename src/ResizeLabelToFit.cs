using UnityEngine;

/// <summary>
/// Shrinks the label on this object so its text fits maxWidth; a shorter text gets the full size
/// back. The printed width is estimated as characters times characterWidth times the font size
/// (the label's scale).
/// </summary>
public class ResizeLabelToFit : MonoBehaviour
{
	public float maxWidth = 100.0f;
	public float characterWidth = 0.6f;

	private UILabel label;
	private Vector3 fullScale;

	void Awake()
	{
		label = GetComponent<UILabel>();
		fullScale = transform.localScale;
	}

	public void Update()
	{
		float width = label.text.Length * characterWidth * fullScale.x;
		float shrink = ( width > maxWidth ) ? maxWidth / width : 1.0f;
		transform.localScale = new Vector3( fullScale.x * shrink, fullScale.y * shrink, fullScale.z );
	}
}
