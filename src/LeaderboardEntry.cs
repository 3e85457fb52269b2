/*
 * Configures one leaderboard row from a friend record. Setup first hides every optional element
 * and clears the labels and button IDs, so a reused row keeps nothing from a previous call, then
 * turns on only what the record needs. A record with an id becomes a player row, styled as the
 * local player or another player. A record without one is read by score: a divider (-1), a
 * Facebook login row (-2), or otherwise an empty row.
 */
using UnityEngine;

public class LeaderboardEntry : MonoBehaviour {
	public UILabel scoreLabel;
	public UILabel positionLabel;
	public UISprite firstPlace;
	public UISprite secondPlace;
	public UISprite thirdPlace;
	public UISprite facebookInvite;
	public UISprite placeShadow;

	public UISprite[] firstPlaceBackgroundSprites;
	public UISprite[] otherPlaceBackgroundSprites;
	public UISprite[] facebookEntrySprites;

	public GameObject divider;

	/// <summary>
	/// Score values that mark non-player rows when the friend has no id.
	/// </summary>
	public static readonly int DIVIDER_ENTRY = -1;
	public static readonly int FACEBOOK_ENTRY = -2;

	public DynamicTexture nameTexture;
	public FacebookInviteButton inviteButton;
	public LeaderboardInfoButton infoButton;

	public UISprite firstPlaceInfo;
	public UISprite otherPlaceInfo;
	public UISprite infosprite;
	
	public GameObject facebookLoginButton;

	public GameObject eliteBadgeRoot;

	public ProfilePicture picture;

	public Color firstPlaceNameTint;
	public Color firstPlaceScoreTint;
	
	public Color otherPlaceNameTint;
	public Color otherPlaceScoreTint;

	public Color dividerScoreTint;

	public string noScoreThisWeekText;

	public string friendsText;
	
	public void Setup(int position, FriendsList.Friend friend, StatNames mode, ProfilePictureCache picCache) {
		firstPlace.gameObject.SetActive(false);
		secondPlace.gameObject.SetActive(false);
		thirdPlace.gameObject.SetActive(false);
		placeShadow.gameObject.SetActive(false);
		positionLabel.gameObject.SetActive(false);
		Utils.SetActiveRecursively(eliteBadgeRoot, false);
		facebookInvite.gameObject.SetActive(false);
		
		Utils.SetActiveRecursively(inviteButton.gameObject, false);
		inviteButton.FacebookID = null;
		scoreLabel.text = string.Empty;
		
		infoButton.UserID = null;
		
		nameTexture.gameObject.SetActive(false);
		
		picture.gameObject.SetActive(false);
		// The cache is handed to the picture on every call, whether or not the row shows it.
		picture.Cache = picCache;
		
		Utils.SetActiveRecursively(facebookLoginButton, false);
		
		Utils.SetActiveRecursively(infoButton.gameObject, false);
		
		Utils.SetActiveRecursively(divider, false);
		
		for(int i = 0; i < otherPlaceBackgroundSprites.Length; i++) {
			otherPlaceBackgroundSprites[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < firstPlaceBackgroundSprites.Length; i++) {
			firstPlaceBackgroundSprites[i].gameObject.SetActive(false);
		}
		
		for(int i = 0; i < facebookEntrySprites.Length; i++) {
			facebookEntrySprites[i].gameObject.SetActive(false);
		}
		
		if(friend.id != null) {
			nameTexture.gameObject.SetActive(true);			
			picture.gameObject.SetActive(true);
			
			nameTexture.Text = friend.name;
			// Only Facebook accounts supply a picture ID; other accounts show the picture with a
			// null ID.
			if(friend.account == FriendsList.Friend.AccountType.Facebook) {
				picture.ID = friend.id;
			} else {
				picture.ID = null;
			}
			
			Utils.SetActiveRecursively(infoButton.gameObject, true);
			if(friend.isLocalPlayer) {
				scoreLabel.color = firstPlaceScoreTint;
				nameTexture.TextColor = firstPlaceNameTint;
				
				for(int i = 0; i < firstPlaceBackgroundSprites.Length; i++) {
					firstPlaceBackgroundSprites[i].gameObject.SetActive(true);
				}						
				
				infoButton.UserID = friend.backendID;
				infoButton.Mode = mode;
				if(friend.account == FriendsList.Friend.AccountType.Facebook) {
					infoButton.FriendFacebookID = friend.id;
				} else {
					infoButton.FriendFacebookID = null;
				}
				// Each branch hides the info sprite that belongs to the other row style.
				otherPlaceInfo.gameObject.SetActive(false);
				
			} else {
				scoreLabel.color = otherPlaceScoreTint;
				nameTexture.TextColor = otherPlaceNameTint;
				
				for(int i = 0; i < otherPlaceBackgroundSprites.Length; i++) {
					otherPlaceBackgroundSprites[i].gameObject.SetActive(true);
				}						
				
				// For other players the info button receives their game rank and gets friend.id as
				// the Facebook ID whatever the account type. The local branch sets neither of
				// these in that way.
				infoButton.UserID = friend.backendID;
				infoButton.Mode = mode;
				infoButton.FriendGameRank = friend.gameRank;
				infoButton.FriendFacebookID = friend.id;
				
				firstPlaceInfo.gameObject.SetActive(false);
			}
			
			// A score of -1 or below marks a friend who has not played. Such a row becomes an
			// invite row with the info button hidden.
			if(friend.score > -1) {
				// position is zero-based. Positions 0 to 2 show a medal sprite with a shadow; from
				// 3 up the label shows position + 1, so 3 reads "4".
				if(position > 2) {
					positionLabel.gameObject.SetActive(true);
					positionLabel.text = (position + 1).ToString();
				} else if(position == 0) {
					firstPlace.gameObject.SetActive(true);
					placeShadow.gameObject.SetActive(true);
				} else if(position == 1) {
					secondPlace.gameObject.SetActive(true);
					placeShadow.gameObject.SetActive(true);
				} else if(position == 2) {
					thirdPlace.gameObject.SetActive(true);
					placeShadow.gameObject.SetActive(true);
				}
				
				// An elite badge replaces all three info sprites.
				if(friend.showBadge) {
					Utils.SetActiveRecursively(eliteBadgeRoot, true);
					firstPlaceInfo.gameObject.SetActive(false);
					otherPlaceInfo.gameObject.SetActive(false);
					infosprite.gameObject.SetActive(false);
				}
				
				// A score of exactly 0 shows the localized no-score text instead of a number.
				if(friend.score > 0) {
					scoreLabel.text = Utils.FormatNumber(friend.score);
				} else {
					scoreLabel.text = Localization.instance.Get(noScoreThisWeekText);
				}
			} else {
				inviteButton.FacebookID = friend.id;
				Utils.SetActiveRecursively(inviteButton.gameObject, true);
				facebookInvite.gameObject.SetActive(true);
				Utils.SetActiveRecursively(infoButton.gameObject, false);
			}
		} else if(friend.score == DIVIDER_ENTRY) { 
			Utils.SetActiveRecursively(divider, true);
		} else if(friend.score == FACEBOOK_ENTRY) {
			for(int i = 0; i < facebookEntrySprites.Length; i++) {
				facebookEntrySprites[i].gameObject.SetActive(true);
			}
			Utils.SetActiveRecursively(facebookLoginButton, true);
		}
	}
	
}
