using UnityEngine;

/// <summary>
/// Shows a tip popup over the main menu when a returning player starts the game. ChooseTip picks
/// the tip and shows the main menu; CheckForNewTip, run from the main menu once menus have settled,
/// opens the popup when one is waiting and notifications allow it.
/// </summary>
public class TipManager : MonoBehaviour
{
	[System.Serializable]
	public class Tip
	{
		public string textKey;
		public Material image;
	}

	public Tip[] tips;
	public GameObject tipPopup;
	public AdvancedTipParams tipParams;

	private bool tipWaiting;

	private static TipManager instance = null;

	public static TipManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
	}

	public void ChooseTip()
	{
		if( tips.Length > 0 )
		{
			Tip tip = tips[ Random.Range( 0, tips.Length ) ];
			tipParams.description.text = Localization.instance.Get( tip.textKey );
			tipParams.image.material = tip.image;
			tipWaiting = true;
		}
		// GameFlowController.Start leaves the main menu hidden on this path.
		Utils.SetActiveRecursively( GameFlowController.GetInstance().mainMenuUI, true );
	}

	public void CheckForNewTip()
	{
		GameFlowController flow = GameFlowController.GetInstance();
		if( tipWaiting && flow.NotificationsAllowed == GameFlowController.NotificationLevel.Everything && !flow.PopupShowing )
		{
			tipWaiting = false;
			flow.PushPopupMenu( tipPopup );
		}
	}
}
