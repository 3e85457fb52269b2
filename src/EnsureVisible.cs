using UnityEngine;
using System.Collections;

public class EnsureVisible : MonoBehaviour 
{
	public void ScrollTo(GameObject target)
	{
		StartCoroutine("DoScrollTo",target);
	}
	
	public IEnumerator DoScrollTo(GameObject target)
	{
		// Waits one frame so the layout has settled before positions are read.
		yield return null;
		UIDraggablePanel dragPanel = GetComponent<UIDraggablePanel>();
    	if (dragPanel != null)
		{
			//resetting the panel ensures local coordinates are relative to panel center
			dragPanel.ResetPosition();
			
			Transform child = target.transform;
			Vector3 newPos = transform.worldToLocalMatrix.MultiplyPoint3x4(child.position);
			if (dragPanel.scale.x == 0)
				newPos.x = transform.localPosition.x;
			else
				newPos.x = -newPos.x;
			
			if (dragPanel.scale.y == 0)
				newPos.y = transform.localPosition.y;
			else
			{
				newPos.y = -newPos.y;
				//item anchors relative to center of object, so account for that (including panel clipping)
				UIPanel panel = GetComponent<UIPanel>();
				if (panel != null)
					newPos.y += panel.clipRange.w/2;
				
				BoxCollider collider = target.GetComponent<BoxCollider>();
				if (collider != null)
					newPos.y -= collider.size.y/2;
			}
			
			if (dragPanel.scale.z == 0)
				newPos.z = transform.localPosition.z;
			else
				newPos.z = -newPos.z;
			
			dragPanel.MoveRelative(newPos);
			// Clamps so the panel never scrolls beyond its content.
			dragPanel.RestrictWithinBounds(true);
		}
	}
}
