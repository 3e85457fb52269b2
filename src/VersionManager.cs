/*
 * Loads the build's version code, version string and name from three text assets, then watches the
 * shared config from Statistics for a "version" entry. Whenever that entry is newer than the local
 * version string, a coroutine waits until the game flow allows every notification and the main
 * menu is on top. It then shows a localized confirmation dialog whose accept button opens the app
 * store. Statistics must already have its instance when Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Globalization;

public class VersionManager : MonoBehaviour
{
	static private	VersionManager	instance;

	public TextAsset				versionCodeFile;
	public TextAsset				versionStringFile;
	public TextAsset				versionNameFile;
	private int						currentVersionCode;
	private string					currentVersionString;
	private string					currentVersionName;

	static public VersionManager	GetInstance()
	{
		return (instance);
	}

	public int Version
	{
		get
		{
			return (currentVersionCode);
		}
	}

	public string VersionString
	{
		get
		{
			return (currentVersionString);
		}
	}

	public string VersionName
	{
		get
		{
			return (currentVersionName);
		}
	}

	void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");

		instance = this;

		// Int32.Parse throws a FormatException if the code file's text is not a whole number.
		currentVersionCode = Int32.Parse(versionCodeFile.text);
		currentVersionString = versionStringFile.text;
		currentVersionName = versionNameFile.text;

		Statistics.GetInstance().RegisterConfigChangedCallback(ConfigChanged);

		// Calling the handler directly checks the config already held, not only later changes.
		ConfigChanged(Statistics.GetInstance().GetConfig());
	}

	void ConfigChanged(Dictionary<string,object> newState)
	{
		if (newState.ContainsKey("version"))
		{
			string serverVersionString = newState["version"].ToString();
			// Versions are compared part by part as whole numbers, so "1.10" beats "1.9" and
			// "1.8.1" beats "1.8"; a missing part counts as 0. Invariant culture keeps the digits
			// the same on every device locale.
			string[] serverParts = serverVersionString.Split('.');
			string[] clientParts = currentVersionString.Split('.');
			int compare = 0;
			// The loop stops at the first unequal part; server "1.8" against client "1.8.0"
			// compares 1 with 1, 8 with 8 and 0 with 0, leaving 0, so no dialog appears. A part
			// that is not a number makes Int32.Parse throw.
			for (int i = 0; compare == 0 && i < Math.Max(serverParts.Length, clientParts.Length); i++)
			{
				int serverPart = (i < serverParts.Length) ? Int32.Parse(serverParts[i], CultureInfo.InvariantCulture) : 0;
				int clientPart = (i < clientParts.Length) ? Int32.Parse(clientParts[i], CultureInfo.InvariantCulture) : 0;
				compare = serverPart.CompareTo(clientPart);
			}

			if (compare > 0)
			{
				StartCoroutine(ShowUpdateMessage());
			}
		}
	}

	IEnumerator ShowUpdateMessage()
	{
		// The dialog appears at the earliest one frame later, and waits until every notification
		// is allowed and the main menu is settled on top.
		yield return null;

		GameFlowController flow = GameFlowController.GetInstance();
		while (flow.NotificationsAllowed != GameFlowController.NotificationLevel.Everything || !flow.CanChangeMenu || !flow.IsMenuCurrentTop(flow.mainMenuUI))
		{
			yield return null;
		}

		Localization loc = Localization.instance;
		string message = loc.Get("NewVersionAvailableDialog");

		ConfirmationDialog.GetInstance().Show(message,
		                                      loc.Get("NewVersionAvailableDialogAccept"),
		                                      loc.Get("NewVersionAvailableDialogCancel"),
		                                      delegate(bool accepted)
		                                      {
			if (accepted)
			{
				ExternalInterface.Instance.GoToAppStore();
			}
		});
	}
}
