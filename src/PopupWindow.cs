/*
 * A single popup panel in one of three styles that puts itself on the game flow menu stack.
 * SetPanel picks the panel, label and button to use and must run before Show, ShowWindow, Hide or
 * Visible, which all read that panel. Opening saves the current notification level and silences
 * notifications. Hide pops the menu and restores that level in the pop callback.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
	public enum PanelStyle
	{
		ingame = 0,
		menu,
		menu2
	};

	public GameObject panel;
	public GameObject panelMenu;
	public GameObject panelMenuWindow;
	public GameObject panelMenuWindow2;
	public UILabel instructionText;
	public UILabel instructionTextMenu;
	public UILabel instructionTextMenu2;
	public GameObject button;
	public GameObject buttonMenu;
	public GameObject buttonMenu2;
	
	/// <summary>
	/// Set in Awake. A second instance trips the assert and then replaces the first.
	/// </summary>
	private static PopupWindow instance;

	private GameObject thisPanel;
	private UILabel thisInstructions;
	private GameObject thisButton;

	private GameFlowController.NotificationLevel notificationsAllowed;

	public static PopupWindow GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
	}
	
	
	public void SetPanel(PanelStyle style)
	{
		// The style may only change while the current panel is hidden, so Hide pops the same panel
		// that Show pushed.
		if(thisPanel)
		{
			Logger.Assert(!thisPanel.activeInHierarchy, "Can't change panels while another is visible!");
		}
		
		switch (style)
		{
		case PanelStyle.ingame:
			thisPanel = panel;
			thisInstructions = instructionText;
			thisButton = button;
			break;
			
		case PanelStyle.menu:
			thisPanel = panelMenu;
			thisInstructions = instructionTextMenu;
			thisButton = buttonMenu;
			break;
			
		case PanelStyle.menu2:
			// menu2 shares panelMenu with menu but writes to its own label and button.
			thisPanel = panelMenu;
			thisInstructions = instructionTextMenu2;
			thisButton = buttonMenu2;
			break;
		}
	}
	
	public void Show(string text, bool showButton)
	{
		// Only the first call while the panel is hidden saves the notification level and pushes
		// the panel. Later calls just update the text, so the saved level is not overwritten with
		// None.
		if(!thisPanel.activeInHierarchy)
		{

			notificationsAllowed = GameFlowController.GetInstance().NotificationsAllowed;
			GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.None;

			GameFlowController.GetInstance().PushPopupMenu(thisPanel);

		}
		Logger.Assert(GameFlowController.GetInstance().IsMenuCurrentTop(thisPanel), "PopupWindow is no longer the top menu!");
		
		thisInstructions.text = text;
		// The button is turned on or off on every call, so a later Show can bring it back.
		Utils.SetActiveRecursively(thisButton, showButton);
	}
	
	public void ShowWindow(string text, int windowNum)
	{
		if(!thisPanel.activeInHierarchy)
		{
			
			notificationsAllowed = GameFlowController.GetInstance().NotificationsAllowed;
			GameFlowController.GetInstance().NotificationsAllowed = GameFlowController.NotificationLevel.None;
			
			GameFlowController.GetInstance().PushPopupMenu(thisPanel);

		}
		Logger.Assert(GameFlowController.GetInstance().IsMenuCurrentTop(thisPanel), "PopupWindow is no longer the top menu!");
		
		// Window 0 shows the first window and hides the second, window 1 the other way round;
		// other values change neither.
		if(windowNum == 0) {
			Utils.SetActiveRecursively(panelMenuWindow, true);
			Utils.SetActiveRecursively(panelMenuWindow2, false);
		}
		else if(windowNum == 1) {
			Utils.SetActiveRecursively(panelMenuWindow2, true);
			Utils.SetActiveRecursively(panelMenuWindow, false);
		}
		thisInstructions.text = text;
	}
	
	public void Hide()
	{
		// Hiding a panel that is already hidden does nothing.
		if(thisPanel.activeInHierarchy)
		{
			Logger.Assert(GameFlowController.GetInstance().IsMenuCurrentTop(thisPanel), "PopupWindow is no longer the top menu!");
			// The pop only happens when this panel is on top of the menu stack.
			if(GameFlowController.GetInstance().IsMenuCurrentTop(thisPanel)) {
                // Once the pop is done, the remaining menus are hidden if a game is running, and
                // the notification level saved on open is put back.
                GameFlowController.GetInstance().PopMenu(() => {
                    if (Puzzle.GetPuzzle().GameInProgress)
                    {
                        GameFlowController.GetInstance().HideMenus();
                    }

                    GameFlowController.GetInstance().NotificationsAllowed = notificationsAllowed;
                });
            }
		}
	}
		
	/// <summary>
	/// Reads the panel chosen by SetPanel, so SetPanel must have run first.
	/// </summary>
	public bool Visible()
	{	
		return thisPanel.activeInHierarchy;
	}
	
}
