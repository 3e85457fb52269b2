using UnityEngine;

/// <summary>
/// A texture holding a line of text drawn by the platform (names in any script); the text colour
/// tints it.
/// </summary>
public class DynamicTexture : MonoBehaviour
{
	public int width = 256;
	public int height = 32;

	private string text;

	public Color TextColor { get; set; }

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			// Nothing is rendered here, so there is no native texture: the handle is 0.
			ExternalInterface.Instance.WriteNameTexture(text, width, height, 0, 0, width, height);
		}
	}
}
