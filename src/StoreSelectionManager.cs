// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class StoreSelectionManager : MonoBehaviour { public static StoreSelectionManager GetInstance() { return null; } public void GoToSpecialOffers() {} public void ApplyFilter() {} }
