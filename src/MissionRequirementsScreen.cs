// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class MissionRequirementsScreen : MonoBehaviour { public void ShowTopButtons() {} public void UpdateMissionsNow() {} }
