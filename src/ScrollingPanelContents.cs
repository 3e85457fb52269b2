// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ScrollingPanelContents : MonoBehaviour { public bool IsSelectable; }
