/*
 * A singleton that maps named UI colors to values set in the inspector, and it also runs in edit
 * mode. Awake copies the standardColors array into a dictionary, and GetColor looks names up in
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ColorSwatch : MonoBehaviour
{
	#region ColorName enum
	
	/// <summary>
	/// Unity stores enum fields as integers, so inserting names anywhere but the end shifts what
	/// existing ColorMap entries and ColorSelector fields refer to.
	/// </summary>
	public enum ColorName
	{
		AcceptButton,
		CancelButton,
		GenericButton1,
		GenericButton2,
		GenericButton3,
		GenericButton4,
		GenericButton5,
		GetCoinsButton,
		SpendCoinsButton,
		TitleText,
		TitleBackground,
		GenericButton,
		DisabledButton,
		SubTitle,
		SubTitleBackground,
		DescriptionText,
		SliderBackground,
		SliderGround,
		SubTitleHighBackground,
		RankProgress,
		RankProgressBackground,
		RankBackground,
		RankText,
		CoinText,
		DisabledButtonText,
		RequirementsBar,
		MissionRequirementsBG,
		MalwearCircle,
		RequirementsBarBG,
		UpgradeDivotEmpty,
		UpgradeDivotFull,
		CoinStoreButtonBG,
		LockedButtonBG,
		MainMenuMissions,
		MainMenuShoppe,
		MainMenuMore,
		MoreLeaderboard,
		MoreStats,
		MoreAchievements,
		MoreMoreGames,
		MoreOptions,
		MusicButton,
		ShoppePowerups,
		ShoppePerks,
		ShoppeMalwear,
		ShoppeSpecialOffers,
		PauseRestart,
		PowerupPerksButton,
		MalwearSilhouette,
		LeaderboardFacebookButton,
		LeaderboardListBorder,
		LeaderboardListBackground,
		LeaderboardRefreshSpinner,
		LeaderboardStatsMe,
		LeaderboardStatsThem,
		LeaderboardOffline,
		PowerUpRefill,
		PowerupPerksButtonRefill1,
		PowerupPerksButtonRefill2,
		PowerupPerksButtonLocked,
		SaleBanner,
		SaleOriginalPrice,
		InventoryAdditionText,
		Window,				// the popup window background
		WindowGradient,		// the popup window gradient
		PerkLockedTint,
	}
	
	#endregion
	
	#region ColorMap class
	
	[System.Serializable]
	public class ColorMap
	{
		public ColorName colorName;
		public Color color;
	}
	
	#endregion
	
	#region instance
	
	static ColorSwatch instance = null;
	public static ColorSwatch GetInstance()
	{
		return instance;
	}
	
	#endregion
	
	#region properties
	
	public ColorMap[] standardColors;
	private Dictionary<ColorName, Color> map = new Dictionary<ColorName, Color>();
	public bool debugColorOverride;
	
	#endregion
	
	#region methods
	
	void Awake()
	{
		Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
		instance = this;
		
		MapColors();
	}
	
	public Color GetColor(ColorName colorName)
	{
		// A name with no entry in standardColors makes the dictionary indexer throw
		// KeyNotFoundException.
		Color retColor = map[colorName];
		// When set, every lookup returns the same pink (1, 0.5, 1), so all colored widgets stand
		// out; the lookup runs first, so unmapped names still throw.
		if (debugColorOverride) retColor = new Color(1, 0.5f, 1, 1);
		return retColor;
	}
	
	private void MapColors()
	{
		// Clearing first means a remap keeps no entries that were removed from the array.
		map.Clear();
		for (int i = 0; i < standardColors.Length; ++i)
		{
			// Assigning through the indexer lets a later duplicate name overwrite an earlier one
			// instead of throwing.
			map[standardColors[i].colorName] = standardColors[i].color;
		}
	}
	
	#endregion
	
}
