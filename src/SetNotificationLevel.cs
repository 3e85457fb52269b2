// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class SetNotificationLevel : MonoBehaviour { public GameFlowController.NotificationLevel level; }
