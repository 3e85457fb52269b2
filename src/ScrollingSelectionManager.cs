// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ScrollingSelectionManager : MonoBehaviour { public void Drag(Vector2 d) {} public void Next() {} public void Previous() {} public void Press(Transform t, bool p) {} public void RegisterChild(Transform t) {} public void RemoveChild(Transform t) {} }
