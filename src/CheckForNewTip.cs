using UnityEngine;

public class CheckForNewTip : MonoBehaviour
{
	/// <summary>
	/// Called to start/restart the coroutine.
	/// </summary>
	private void OnEnable()
	{
		// Each enable starts a new coroutine; disabling the object stops the running one.
		StartCoroutine(CheckForTip());
	}

	/// <summary>
	/// Checks for a new tip when the menu is fully changed.
	/// </summary>
	private System.Collections.IEnumerator CheckForTip()
	{
		// Wait until we can change the menu.
		while (!GameFlowController.GetInstance().CanChangeMenu)
		{
			// Polls once per frame until the menu change finishes.
			yield return null;
		}

		TipManager.GetInstance().CheckForNewTip();
	}
}
