using UnityEngine;

/// <summary>
/// Marks a child of a ScrollingPanel and passes the presses and drags it receives on to the panel,
/// so the strip can be swiped by any of its children.
/// </summary>
public class ScrollingPanelContents : MonoBehaviour
{
	public bool selectable = true;
	
	public bool IsSelectable
	{
		get { return selectable; }
	}
	
	private void OnPress(bool pressed)
	{
		NGUITools.FindInParents<ScrollingPanel>(gameObject).Press(pressed);
	}
	
	private void OnDrag(Vector2 delta)
	{
		NGUITools.FindInParents<ScrollingPanel>(gameObject).Drag(delta);
	}
}
