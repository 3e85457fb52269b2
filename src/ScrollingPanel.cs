// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ScrollingPanel : MonoBehaviour {
  public bool scrollHorizontal, scrollVertical; public float selectionZoneSize; public Vector3 centerOffset;
  protected Vector3 ScrollOffset { get { return default; } } protected Vector3 ScrollPosition { get { return default; } set {} }
  public void SelectChild(GameObject g, bool immediate) {} public void ArrangeChildren() {}
  protected virtual void ChildrenRearranged(){} protected virtual void SortChildren(){} protected virtual GameObject FindClosestChild(){return null;} protected virtual Vector3 FindChildOffset(GameObject c){return default;} }
