using UnityEngine;

/// <summary>
/// Marks an entry that UnlockFilter removes while its unlock is disabled for now.
/// </summary>
public class FilterMeForNow : MonoBehaviour
{
	public BooleanStore.BooleanName unlock;
}
