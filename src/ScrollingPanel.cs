using UnityEngine;

/// <summary>
/// A strip of selectable children (each with ScrollingPanelContents) that scrolls by moving this
/// object. One child is selected at a time: it gets the "Selected" message (broadcast to its
/// hierarchy), the one before it "Deselected", and the panel glides to centre it. Dragging moves
/// the strip freely; letting go selects the closest child. When shown, the child whose
/// ScrollingSelectionItem matches its saved value is selected, else the one selected before. Motion
/// runs on real time, so the panel also works in the pause menus.
/// </summary>
public class ScrollingPanel : MonoBehaviour
{
	public bool scrollHorizontal = true;
	public bool scrollVertical;
	
	// FindClosestChild only takes children this close to the centre; 0 takes any distance.
	public float selectionZoneSize;
	
	// Where the selected child sits, against the panel's resting place.
	public Vector3 centerOffset;
	
	// ArrangeChildren's distance between two children along the scroll axis.
	public float childSpacing = 200.0f;
	
	// Fraction of the remaining way covered per real second when gliding to the selection.
	public float glideSpeed = 8.0f;
	
	private Vector3 restPosition;
	private Vector3 scrollOffset;
	private Vector3 targetOffset;
	private GameObject selectedChild;
	private bool dragging;
	private float lastTime;
	private int enableFrame;
	private bool selectPending;
	private bool scrollPending;
	private bool jumpPending;
	private int arrangeFrame = -1;
	
	/// <summary>
	/// How far the panel has moved from its resting place.
	/// </summary>
	protected Vector3 ScrollOffset
	{
		get { return scrollOffset; }
	}
	
	/// <summary>
	/// The point of the panel's own space that is at the centre, on the scrolling axes.
	/// </summary>
	protected Vector3 ScrollPosition
	{
		get { return Axes(-(scrollOffset + centerOffset)); }
	}
	
	private Vector3 Axes(Vector3 v)
	{
		return new Vector3(scrollHorizontal ? v.x : 0.0f, scrollVertical ? v.y : 0.0f, 0.0f);
	}
	
	private void Awake()
	{
		restPosition = transform.localPosition;
	}
	
	/// <summary>
	/// The selection is sent again once the panel is shown, one frame on, after the children have
	/// set themselves up.
	/// </summary>
	private void OnEnable()
	{
		selectPending = true;
		enableFrame = Time.frameCount;
		lastTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// The child already selected gets no second message. The scroll to the child is worked out in
	/// LateUpdate, once the panel has started, and before the frame is drawn.
	/// </summary>
	public void SelectChild(GameObject child, bool immediate)
	{
		if (child != selectedChild)
		{
			SendSelection(child);
		}
		scrollPending = (child != null);
		jumpPending = immediate;
	}
	
	private void SendSelection(GameObject child)
	{
		if (selectedChild != null)
		{
			selectedChild.BroadcastMessage("Deselected", SendMessageOptions.DontRequireReceiver);
		}
		selectedChild = child;
		if (child != null)
		{
			child.BroadcastMessage("Selected", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Lines the children up again, childSpacing apart, from the first child's place. Runs next
	/// frame, once children destroyed this frame are gone.
	/// </summary>
	public void ArrangeChildren()
	{
		arrangeFrame = Time.frameCount;
	}
	
	public void Press(bool pressed)
	{
		dragging = pressed;
		if (!pressed)
		{
			SelectChild(FindClosestChild(), false);
		}
	}
	
	public void Drag(Vector2 delta)
	{
		scrollOffset += Axes(new Vector3(delta.x, delta.y, 0.0f));
		MoveTo(scrollOffset);
	}
	
	private void LateUpdate()
	{
		float now = Time.realtimeSinceStartup;
		float deltaTime = now - lastTime;
		lastTime = now;
		
		if (arrangeFrame >= 0 && Time.frameCount > arrangeFrame)
		{
			arrangeFrame = -1;
			DoArrangeChildren();
		}
		
		if (selectPending && Time.frameCount > enableFrame)
		{
			selectPending = false;
			GameObject child = SavedChild();
			if (child == null)
			{
				child = (selectedChild != null) ? selectedChild : FindClosestChild();
			}
			// The child selected before gets its message again.
			if (child == selectedChild)
			{
				selectedChild = null;
			}
			SelectChild(child, true);
		}
		
		if (scrollPending && selectedChild != null)
		{
			targetOffset = Axes(FindChildOffset(selectedChild) - centerOffset);
			if (jumpPending)
			{
				scrollOffset = targetOffset;
				MoveTo(scrollOffset);
			}
		}
		scrollPending = false;
		
		if (!dragging && scrollOffset != targetOffset)
		{
			scrollOffset = Vector3.Lerp(scrollOffset, targetOffset, Mathf.Min(1.0f, deltaTime * glideSpeed));
			// Snaps the last fraction of a unit so the glide ends.
			if ((scrollOffset - targetOffset).sqrMagnitude < 0.01f)
			{
				scrollOffset = targetOffset;
			}
			MoveTo(scrollOffset);
		}
	}
	
	private void MoveTo(Vector3 offset)
	{
		transform.localPosition = restPosition + offset;
		SortChildren();
	}
	
	private void DoArrangeChildren()
	{
		ScrollingPanelContents[] children = gameObject.GetComponentsInChildren<ScrollingPanelContents>();
		if (children.Length > 0)
		{
			// The first child's resting place, which a subclass's layout may have moved it from.
			Vector3 start = -FindChildOffset(children[0].gameObject);
			start.z = children[0].transform.localPosition.z;
			Vector3 step = scrollHorizontal ? new Vector3(childSpacing, 0.0f, 0.0f) : new Vector3(0.0f, -childSpacing, 0.0f);
			for (int i = 0; i < children.Length; i++)
			{
				children[i].transform.localPosition = start + step * i;
			}
		}
		ChildrenRearranged();
		
		// A selected child that was removed hands the selection to the nearest one.
		SelectChild((selectedChild != null) ? selectedChild : FindClosestChild(), true);
	}
	
	/// <summary>
	/// Called after ArrangeChildren has moved the children.
	/// </summary>
	protected virtual void ChildrenRearranged()
	{
	}
	
	/// <summary>
	/// Called whenever the panel moves, to lay the children out around ScrollPosition.
	/// </summary>
	protected virtual void SortChildren()
	{
	}
	
	/// <summary>
	/// The selectable child nearest ScrollPosition within selectionZoneSize, or null.
	/// </summary>
	protected virtual GameObject FindClosestChild()
	{
		GameObject closest = null;
		float minDistance = -1.0f;
		foreach (ScrollingPanelContents child in gameObject.GetComponentsInChildren<ScrollingPanelContents>())
		{
			float distance = (Axes(child.transform.localPosition) - ScrollPosition).sqrMagnitude;
			if (child.IsSelectable && (minDistance < 0.0f || distance < minDistance) && (selectionZoneSize == 0.0f || distance < selectionZoneSize * selectionZoneSize))
			{
				closest = child.gameObject;
				minDistance = distance;
			}
		}
		return closest;
	}
	
	/// <summary>
	/// The child whose ScrollingSelectionItem matches the value saved under its key, or null.
	/// </summary>
	private GameObject SavedChild()
	{
		foreach (ScrollingSelectionItem item in gameObject.GetComponentsInChildren<ScrollingSelectionItem>())
		{
			if (item.ShouldSelect())
			{
				return item.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The ScrollOffset that brings the child to the centre, before centerOffset.
	/// </summary>
	protected virtual Vector3 FindChildOffset(GameObject child)
	{
		return -child.transform.localPosition;
	}
}
