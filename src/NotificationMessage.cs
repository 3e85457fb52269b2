// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class NotificationMessage { public string functionName, functionName2; public GameObject target, target2; }
