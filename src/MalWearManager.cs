using UnityEngine;
using System.Collections;

/// <summary>
/// Mal's wear: a piece is owned when its Malwear* transaction is above zero. The equipped piece is
/// kept in LocalStorage under "malWear" and dressed on the three Mal faces; the pieces inside it
/// that MalWearData lists are pinned to the face nodes, and the nodes it covers are hidden.
/// </summary>
public class MalWearManager : MonoBehaviour
{
	public enum MalWearNames
	{
		Headphones,
		Knight,
		Robot,
		WindupKnight,
		UFO,
		Professional,
		Mushroom,
		Graduate,
		Cop,
		Bunny,
		LuckyHat,
		Pirate,
		Cat,
		Arrow,
		NoveltyGlasses,
		Crown,
		Scotsman,
		NewYears,
		Valentines,
		Pumpkin,
		Turkey,
		Reindeer,
		FreedomHat,
		Angel
	}

	private const string equippedKey = "malWear";

	public MalFaceControl malUI;
	public MalFaceControl malTutorialUI;
	public MalFaceControl malMainMenuUI;

	// One prefab per MalWearNames entry, in the enum's order; each holds a MalWearData.
	public GameObject[] wearPrefabs;

	// Plays over Mal while the wear changes; the swap happens after the given time.
	public Animation changeAnimation;
	public float changeTime = 0.5f;
	public float quickChangeTime = 0.2f;

	private bool equipped;
	private MalWearNames equippedWear;

	private static MalWearManager instance = null;

	public static MalWearManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
		string saved;
		equipped = LocalStorage.Load( equippedKey, out saved );
		if( equipped )
		{
			equippedWear = (MalWearNames)System.Enum.Parse( typeof(MalWearNames), saved );
		}
	}

	void Start()
	{
		DressAll();
	}

	public void ChangeWear( MalWearNames wearName )
	{
		equipped = true;
		equippedWear = wearName;
		LocalStorage.Save( equippedKey, wearName.ToString() );
		DressAll();
	}

	public void RemoveWear()
	{
		equipped = false;
		LocalStorage.Delete( equippedKey );
		DressAll();
	}

	public bool GetEquippedMalWear( out MalWearNames wearName )
	{
		wearName = equippedWear;
		return equipped;
	}

	public int SwitchToNextAvailableMalwear( MalWearNames wearName )
	{
		return FindNextAvailable( (int)wearName );
	}

	/// <summary>
	/// The first owned wear after index, or -1 when there is none.
	/// </summary>
	public int FindNextAvailable( int index )
	{
		int count = System.Enum.GetNames( typeof(MalWearNames) ).Length;
		for( int i = index + 1; i < count; i++ )
		{
			TransactionalNames stat = (TransactionalNames)System.Enum.Parse( typeof(TransactionalNames), "Malwear" + (MalWearNames)i );
			if( Statistics.GetInstance().GetTransactional( stat ) > 0 )
			{
				return i;
			}
		}
		return -1;
	}

	public MalWearNames GetNameFromIndex( int index )
	{
		return (MalWearNames)index;
	}

	public void PlayChangeAnimation( MalWearNames wearName )
	{
		StartCoroutine( Change( true, wearName, changeTime ) );
	}

	public void PlayQuickChangeAnimation( MalWearNames wearName )
	{
		StartCoroutine( Change( true, wearName, quickChangeTime ) );
	}

	public void PlayRemoveWearAnimation()
	{
		StartCoroutine( Change( false, equippedWear, quickChangeTime ) );
	}

	private IEnumerator Change( bool wear, MalWearNames wearName, float time )
	{
		changeAnimation.Play();
		yield return new WaitForSeconds( time );
		if( wear )
		{
			ChangeWear( wearName );
		}
		else
		{
			RemoveWear();
		}
	}

	private void DressAll()
	{
		Dress( malUI );
		Dress( malTutorialUI );
		Dress( malMainMenuUI );
	}

	private void Dress( MalFaceControl face )
	{
		face.DestroyAttachments();
		face.ResetVisibility();
		if( equipped )
		{
			GameObject wear = (GameObject)Instantiate( wearPrefabs[ (int)equippedWear ] );
			MalWearData data = wear.GetComponent<MalWearData>();
			Pin( face, data.attachToLeftEye, MalFaceControl.AttachNode.EyeLeft );
			Pin( face, data.attachToRightEye, MalFaceControl.AttachNode.EyeRight );
			Pin( face, data.attachToLeftBrow, MalFaceControl.AttachNode.BrowLeft );
			Pin( face, data.attachToRightBrow, MalFaceControl.AttachNode.BrowRight );
			Pin( face, data.attachToMouth, MalFaceControl.AttachNode.Mouth );
			face.Attach( wear.transform, MalFaceControl.AttachNode.Root );
			face.SetNodeVisibility( MalFaceControl.AttachNode.BrowLeft, !data.browLeft );
			face.SetNodeVisibility( MalFaceControl.AttachNode.BrowRight, !data.browRight );
			face.SetNodeVisibility( MalFaceControl.AttachNode.EyeLeft, !data.eyeLeft );
			face.SetNodeVisibility( MalFaceControl.AttachNode.EyeRight, !data.eyeRight );
			face.SetNodeVisibility( MalFaceControl.AttachNode.Mouth, !data.mouth );
		}
	}

	private void Pin( MalFaceControl face, Transform[] pieces, MalFaceControl.AttachNode node )
	{
		for( int i = 0; i < pieces.Length; i++ )
		{
			face.Attach( pieces[i], node );
		}
	}
}
