/*
 * Shows VersionManager's version name in a label once, at start.
 */
using UnityEngine;

public class PrintVersionName : MonoBehaviour
{
	public UILabel label;

	private void Start()
	{
		label.text = VersionManager.GetInstance().VersionName;
	}

	
}
