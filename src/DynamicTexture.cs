// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class DynamicTexture : MonoBehaviour { public string Text; public Color TextColor; }
