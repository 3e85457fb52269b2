// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class FilterMeForNow : MonoBehaviour { public BooleanStore.BooleanName unlock; }
