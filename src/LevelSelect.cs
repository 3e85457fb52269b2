using UnityEngine;

/// <summary>
/// The play areas and their scenery. The area select screen picks an area through the Set*
/// messages (unlock popups send the Set*TryItNow ones); only unlocked areas are taken, and the
/// choice is kept in LocalStorage under "lastArea". Load fixes the area for the coming game (the
/// island for a tutorial game) and SetEnvironmentIndex shows one of its scenery variants.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	public enum Area { Island, Desert, Arctic, Swamp, Forest, Moon, Candy, WukArea }

	[System.Serializable]
	public class Environment
	{
		// The name SetUpColumn picks the column by.
		public string name;
		// One object per environment index that the game rules ask for.
		public GameObject[] scenery;
		// The piece colours this area allows.
		public BoardObject.BoardColor[] colors;
	}

	private const string lastAreaKey = "lastArea";

	// One entry per Area, in the enum's order.
	public Environment[] environments;

	private Area selectedArea = Area.Island;
	private Area loadedArea = Area.Island;
	private bool tutorialLevel;
	private GameObject shownScenery;

	private static LevelSelect instance = null;

	public static LevelSelect GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
		string saved;
		if( LocalStorage.Load( lastAreaKey, out saved ) )
		{
			selectedArea = (Area)System.Enum.Parse( typeof(Area), saved );
		}
	}

	public void Load()
	{
		loadedArea = tutorialLevel ? Area.Island : selectedArea;
		tutorialLevel = false;
		SetEnvironmentIndex( 0 );
	}

	public void SetEnvironmentIndex( int index )
	{
		HideEnvironment();
		// Areas with fewer variants use their last one.
		GameObject[] scenery = environments[ (int)loadedArea ].scenery;
		shownScenery = scenery[ Mathf.Min( index, scenery.Length - 1 ) ];
		Utils.SetActiveRecursively( shownScenery, true );
	}

	public void HideEnvironment()
	{
		if( shownScenery != null )
		{
			Utils.SetActiveRecursively( shownScenery, false );
		}
	}

	public void ChangeLevelTutorial()
	{
		tutorialLevel = true;
	}

	public bool ColorAcceptable( BoardObject.BoardColor color )
	{
		return System.Array.IndexOf( environments[ (int)loadedArea ].colors, color ) >= 0;
	}

	public string GetSelectedEnvironment()
	{
		return environments[ (int)selectedArea ].name;
	}

	private void SelectArea( Area area )
	{
		if( UnlockManager.GetInstance().IsEnvironmentUnlocked( area ) )
		{
			selectedArea = area;
			LocalStorage.Save( lastAreaKey, area.ToString() );
		}
	}

	private void TryItNow( Area area, BooleanStore.BooleanName clicked )
	{
		SelectArea( area );
		BooleanStore.GetInstance().Set( clicked, true );
		UnlockManager.GetInstance().AcknowledgedNotification();
	}

	public void SetIsland() { SelectArea( Area.Island ); }
	public void SetDesert() { SelectArea( Area.Desert ); }
	public void SetArctic() { SelectArea( Area.Arctic ); }
	public void SetSwamp() { SelectArea( Area.Swamp ); }
	public void SetForest() { SelectArea( Area.Forest ); }
	public void SetMoon() { SelectArea( Area.Moon ); }
	public void SetCandy() { SelectArea( Area.Candy ); }
	public void SetWukArea() { SelectArea( Area.WukArea ); }

	public void SetDesertTryItNow() { TryItNow( Area.Desert, BooleanStore.BooleanName.DesertClicked ); }
	public void SetArcticTryItNow() { TryItNow( Area.Arctic, BooleanStore.BooleanName.ArcticClicked ); }
	public void SetSwampTryItNow() { TryItNow( Area.Swamp, BooleanStore.BooleanName.SwampClicked ); }
	public void SetForestTryItNow() { TryItNow( Area.Forest, BooleanStore.BooleanName.ForestClicked ); }
	public void SetMoonTryItNow() { TryItNow( Area.Moon, BooleanStore.BooleanName.MoonAreaClicked ); }
	public void SetCandyTryItNow() { TryItNow( Area.Candy, BooleanStore.BooleanName.CandylandClicked ); }
	public void SetWukAreaTryItNow() { TryItNow( Area.WukArea, BooleanStore.BooleanName.WukAreaClicked ); }
}
