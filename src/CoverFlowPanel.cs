/*
 * Lays out the panel's ScrollingPanelContents children as a cover flow. Each child's undistorted
 * layout position is kept in initialPositions, and SortChildren scales it, pulls it toward
 * ScrollPosition and tints it according to its distance from that point. FindClosestChild and
 * FindChildOffset read the saved positions rather than the distorted transforms, so scaling does
 * not shift snapping targets. Widget colours are stored once as a base and multiplied by the tint,
 * so repeated sorts do not compound the darkening. ChildrenRearranged clears the positions so they
 * are recaptured after children move.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoverFlowPanel : ScrollingPanel
{
	/// <summary>
	/// Distance scale of the whole effect: the size cosine reaches zero at half this distance from
	/// the scroll point.
	/// </summary>
	public float amount;
	/// <summary>
	/// Floor for the size factor; anything farther than amount/2 is drawn at this scale.
	/// </summary>
	public float minimumScaleAmount;
	public Color tintAtDarkest;
	/// <summary>
	/// Slows the darkening: full tintAtDarkest is reached at distance amount/(2*(1-tintAdjust)).
	/// For example, 0.5 moves that point from amount/2 out to amount.
	/// </summary>
	public float tintAdjust;
	
	/// <summary>
	/// Layout position captured before any distortion, keyed by the child object.
	/// </summary>
	private Dictionary<GameObject, Vector3> initialPositions = new Dictionary<GameObject, Vector3>();
	/// <summary>
	/// Untinted base colour of each widget that SortChildren multiplies by the tint.
	/// </summary>
	private Dictionary<UIWidget,Color> initialColors = new Dictionary<UIWidget, Color>();
	
	private void SaveInitialPositions(bool saveColor)
	{
		// Captures only when nothing is stored, because after SortChildren runs the transforms
		// hold distorted positions that must not become the new base.
		if (initialPositions.Count == 0)
		{
			ScrollingPanelContents[] childList = gameObject.GetComponentsInChildren<ScrollingPanelContents>();
			foreach (var child in childList)
			{
				SaveChildDefault(child.gameObject, saveColor);
			}
		}
	}
	
	private void SaveChildDefault(GameObject child, bool saveColor)
	{
		initialPositions[child] = child.transform.localPosition;
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		foreach (var widget in widgets)
		{
			// With saveColor false, existing entries are kept because those widgets already show a
			// tinted colour; only widgets not yet seen are added.
			if (saveColor || !initialColors.ContainsKey(widget))
			{
				initialColors[widget] = widget.color;	
			}
		}
	}
	
	void Start()
	{
		SaveInitialPositions(true);
	}
	
	protected override void ChildrenRearranged()
	{
		//if this is the first time we are rearranging the children then save colors AND positions
		bool alreadySaved = (initialPositions.Count != 0);
		
		//rearranging the children means we need to be ready to resave our positions
		initialPositions.Clear();
		
		// The first capture also takes colours. Later recaptures keep the stored base colours and
		// only add widgets not yet seen.
		SaveInitialPositions(!alreadySaved);
	}
	
	protected override void SortChildren()
	{
		Vector3 pos = ScrollPosition;
		
		ScrollingPanelContents[] childList = gameObject.GetComponentsInChildren<ScrollingPanelContents>();
		foreach (var scrollChild in childList)
		{
			GameObject child = scrollChild.gameObject;
            	
			// Picks up children added since the last capture, using their current transform as the
			// base.
			if (!initialPositions.ContainsKey(child))
			{
				SaveChildDefault(child, true);
			}
			
			Vector3 diff = initialPositions[child] - pos;
			float distance = diff.magnitude;
	
			// With amount 400: distance 0 gives scale 1, distance 100 gives about 0.71, and from
			// 200 on the cosine is at most 0, so minimumScaleAmount applies.
			float cosine = Mathf.Cos(distance*Mathf.PI/amount);
   			float scale = Mathf.Max(cosine, minimumScaleAmount);
			child.transform.localScale = new Vector3(scale, scale, scale);
			
			
			Vector3 newPosition = initialPositions[child];
			
			
			// Compresses each axis offset toward the scroll point. With dx 100 and amount 400,
			// dDiff is 0.25 and the factor is cos(0.125π)≈0.92, so the child sits about 92 units
			// out. From |dx| 200 on, the factor stays at cos(π/4)≈0.71.
			float dDiff = Mathf.Min(Mathf.Abs(diff.x/amount), 0.5f);
			float dCosine = Mathf.Cos(dDiff/2f*Mathf.PI);
			float dShiftX = dCosine*diff.x;
			newPosition.x = pos.x + dShiftX;
			
			float yDDiff = Mathf.Min(Mathf.Abs(diff.y/amount), 0.5f);
			float yDCosine = Mathf.Cos(yDDiff/2f*Mathf.PI);
			float yDShift = yDCosine*diff.y;
			newPosition.y = pos.y + yDShift;
			
			// Z keeps the saved layout value, since newPosition started as a copy of it.
			child.transform.localPosition = newPosition;
			
			//calculate tint
			float cosine2 = Mathf.Cos(distance*(1-tintAdjust)*Mathf.PI/amount);
   			// Clamping at 0 holds the tint at tintAtDarkest beyond the cosine's zero crossing
   			// instead of letting Lerp clamp a negative value.
   			float scale2 = Mathf.Max(cosine2, 0);
			Color newColor = Color.Lerp(tintAtDarkest, Color.white, scale2);
			
			UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
			foreach (var widget in widgets)
			{
				if (!initialColors.ContainsKey(widget))
				{
					initialColors[widget] = widget.color;	
				}
				// The product is taken per channel, alpha included, against the stored base, never
				// the current colour.
				widget.color = initialColors[widget]*newColor;
			}
		}
	}
	
	protected override GameObject FindClosestChild()
	{
		// Only captures when nothing is stored yet; otherwise it leaves the saved positions alone.
		SaveInitialPositions(true);
		
		float minDistance = -1;
		GameObject closestChild = null;
		// Offset is negated on scrolled axes and zeroed on fixed ones; the child position is
		// zeroed on the same axes, so fixed axes add nothing to the distance.
		Vector3 scrollPos = ScrollOffset + centerOffset;
		if (!scrollHorizontal)
			scrollPos.x = 0;
		else
			scrollPos.x = -scrollPos.x;
		if (!scrollVertical)
			scrollPos.y = 0;
		else
			scrollPos.y = -scrollPos.y;
		
		ScrollingPanelContents[] childList = gameObject.GetComponentsInChildren<ScrollingPanelContents>();
		foreach (var scrollChild in childList)
		{
			if (scrollChild.IsSelectable)
			{
				Transform child = scrollChild.transform;
				// Uses the saved layout position; the dictionary indexer throws if this child was
				// never captured.
				Vector3 childPos = initialPositions[child.gameObject];
				
				if (!scrollHorizontal)
					childPos.x = 0;
				if (!scrollVertical)
					childPos.y = 0;
				
				float childDistance = (childPos-scrollPos).sqrMagnitude;
				float selectionZoneSizeSquared = selectionZoneSize*selectionZoneSize;
				
				// minDistance -1 means no candidate yet. With selectionZoneSize 0 any distance
				// qualifies; otherwise the squared distance must be under the squared zone size.
				// The result is null if no child qualifies.
				if (childDistance < minDistance || minDistance < 0)
				{
					if (selectionZoneSize == 0 || childDistance < selectionZoneSizeSquared)
					{
						closestChild = child.gameObject;
						minDistance = childDistance;
					}
				}
			}
		}
		return closestChild;	
	}
	
	//needs to factor out the scaling, because we need the re-position to sort to the correct one		
	protected override Vector3 FindChildOffset(GameObject child)
	{	
		// X and y are negated to match the negated scroll offset used in FindClosestChild, while z
		// passes through unchanged.
		Vector3 childOffset = initialPositions[child];
		childOffset.x = -childOffset.x;
		childOffset.y = -childOffset.y;
		
		return childOffset;	
	}
}
