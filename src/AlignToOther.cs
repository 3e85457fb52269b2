/*
 * Every frame, in edit mode too, moves this widget sideways so it sits just left or right of
 * alignTo's widget bounds, padding apart.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class AlignToOther : MonoBehaviour {

	public Transform alignTo;
	public Alignment alignment;
	public float padding = 0;
	public enum Alignment 
	{
		Left,
		Right
	}
	void Update () 
	{
		if(alignTo)
		{
			Bounds boundsA = NGUIMath.CalculateRelativeWidgetBounds(alignTo.parent, alignTo);
			Bounds boundsB = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, transform);
			Vector3 position = transform.localPosition;
			if(alignment == Alignment.Left)
			{
				// Subtracting half this widget's width places its centre so its right edge stops
				// padding short of alignTo's left edge.
				position.x = boundsA.min.x - padding - boundsB.extents.x;
			}
			else if(alignment == Alignment.Right)
			{
				position.x = boundsA.max.x + padding + boundsB.extents.x;
			}
			transform.localPosition = position;
		}
	}
}
