using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolls its children (ScrollingSelectionItems that snap) by moving this object, and keeps one
/// of them centred and selected: it gets "Selected" (broadcast to its hierarchy), the one before
/// it "Deselected". When first shown, and when shown after the saved value has changed, the item
/// matching the saved value is selected, else the default one, else the first; otherwise the item
/// selected before is selected again (as when the screen comes back from a popup over it). A tap
/// selects the item, a drag selects the item nearest the centre on release, and the arrows step
/// through them. Motion runs on real time.
/// </summary>
public class ScrollingSelectionManager : MonoBehaviour
{
	public bool horizontal = true;
	
	// Fraction of the remaining way covered per real second when gliding to the selection.
	public float glideSpeed = 8.0f;
	
	private List<Transform> children = new List<Transform>();
	private Transform selected;
	private Transform savedChoice;
	private Vector3 restPosition;
	private Vector3 offset;
	private Vector3 targetOffset;
	private bool pressed;
	private bool dragged;
	private bool selectPending;
	private int enableFrame;
	private float lastTime;
	
	private void Awake()
	{
		restPosition = transform.localPosition;
	}
	
	/// <summary>
	/// Selection waits a frame after showing, until the items have started.
	/// </summary>
	private void OnEnable()
	{
		selectPending = true;
		enableFrame = Time.frameCount;
		lastTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Distance along the scroll axis (x, or y downwards), in this object's space.
	/// </summary>
	private float Along(Vector3 v)
	{
		return horizontal ? v.x : -v.y;
	}
	
	private Vector3 Axis(float distance)
	{
		return horizontal ? new Vector3(distance, 0.0f, 0.0f) : new Vector3(0.0f, -distance, 0.0f);
	}
	
	private float Place(Transform child)
	{
		return Along(transform.InverseTransformPoint(child.position));
	}
	
	public void RegisterChild(Transform child)
	{
		children.Add(child);
		children.Sort((a, b) => Place(a).CompareTo(Place(b)));
	}
	
	public void RemoveChild(Transform child)
	{
		children.Remove(child);
	}
	
	public void Next()
	{
		Step(1);
	}
	
	public void Previous()
	{
		Step(-1);
	}
	
	private void Step(int direction)
	{
		int index = children.IndexOf(selected) + direction;
		if (index >= 0 && index < children.Count)
		{
			Select(children[index], false);
		}
	}
	
	public void Press(Transform child, bool down)
	{
		pressed = down;
		if (down)
		{
			dragged = false;
		}
		else if (!dragged)
		{
			Select(child, false);
		}
		else
		{
			Transform closest = null;
			for (int i = 0; i < children.Count; i++)
			{
				if (closest == null || Mathf.Abs(Place(children[i]) + Along(offset)) < Mathf.Abs(Place(closest) + Along(offset)))
					closest = children[i];
			}
			Select(closest, false);
		}
	}
	
	public void Drag(Vector2 delta)
	{
		dragged = true;
		offset += Axis(Along(delta));
		transform.localPosition = restPosition + offset;
	}
	
	private void Select(Transform child, bool immediate)
	{
		if (child == null)
		{
			return;
		}
		
		if (child != selected)
		{
			if (selected != null)
			{
				selected.gameObject.BroadcastMessage("Deselected", SendMessageOptions.DontRequireReceiver);
			}
			selected = child;
			child.gameObject.BroadcastMessage("Selected", SendMessageOptions.DontRequireReceiver);
		}
		
		targetOffset = Axis(-Place(child));
		if (immediate)
		{
			offset = targetOffset;
			transform.localPosition = restPosition + offset;
		}
	}
	
	private void LateUpdate()
	{
		float now = Time.realtimeSinceStartup;
		float deltaTime = now - lastTime;
		lastTime = now;
		
		if (selectPending && Time.frameCount > enableFrame && children.Count > 0)
		{
			selectPending = false;
			Transform choice = children[0];
			for (int i = 0; i < children.Count; i++)
			{
				ScrollingSelectionItem item = children[i].GetComponentInChildren<ScrollingSelectionItem>();
				if (item.ShouldSelect())
				{
					choice = children[i];
					break;
				}
				if (item.isDefault)
					choice = children[i];
			}
			if (choice == savedChoice && selected != null)
				choice = selected;
			else
				savedChoice = choice;
			selected = null;
			Select(choice, true);
		}
		
		if (!pressed && offset != targetOffset)
		{
			offset = Vector3.Lerp(offset, targetOffset, Mathf.Min(1.0f, deltaTime * glideSpeed));
			if ((offset - targetOffset).sqrMagnitude < 0.01f)
			{
				offset = targetOffset;
			}
			transform.localPosition = restPosition + offset;
		}
	}
}
