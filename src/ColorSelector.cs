using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor too, so widgets show the swatch colours while
/// editing.
/// </summary>
[ExecuteInEditMode]
public class ColorSelector : MonoBehaviour
{
	public ColorSwatch.ColorName standardColor;

	// Use this for initialization
	void Start()
	{
		ColorUIWidgets();
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Colours only the UIWidgets on this object, not its children, and needs a ColorSwatch
	/// instance to exist.
	/// </summary>
	void ColorUIWidgets()
	{
		// Get The UIWidget Components in this gameobject
		UIWidget[] widgets = gameObject.GetComponents<UIWidget>();
		Color mappedColor = ColorSwatch.GetInstance().GetColor(standardColor);

		for (int i = 0; i < widgets.Length; ++i)
		{
			widgets[i].color = mappedColor;
		}
	}

	/// <summary>
	/// Apply the colour again after standardColor changes, because Start colours the widgets only
	/// once.
	/// </summary>
	public void ResetColor()
	{
		ColorUIWidgets();
	}
}
