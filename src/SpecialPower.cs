/*
 * Base class for special powers on board objects. It provides appearance flags, virtual hooks that
 * subclasses override for activation, popping, loading, placing and explosion, and a lookup of pop
 * effects by color.
 */
using System;
using UnityEngine;

public class SpecialPower : MonoBehaviour {
	[Serializable]
	public class BlobPopEffect {
		public BoardObject.BoardColor color;
		public GameObject fxPrefab;
	}

	/// <summary>
	/// The priority value is exposed only to subclasses.
	/// </summary>
	protected static readonly int EXPLOSION_SOUND_PRIORITY = 110;
  public bool bloatParent;
  public GameObject clickOnFX;
  public bool canBeEjected;
  public bool hideEyes;
  public bool closeEyes;
  public GameObject attachToBaseFX;
	public BlobPopEffect[] blobPopEffects;
	public bool specialExplosionForMushrooms;

	public bool BloatParent {
    get { return bloatParent; }
  }
  public bool CanBeEjected {
    get { return canBeEjected; }
  }
  public bool HideEyes {
    get { return hideEyes; }
  }
  public bool CloseEyes {
    get { return closeEyes; }
  }
  public GameObject AttachToBaseFX {
    get { return attachToBaseFX; }
  }

	public virtual void Activate(Puzzle puzzle, int row, int column){
		// The click effect is skipped on low-quality devices. When spawned, it takes the rotation
		// of the cell's lane.
		if(clickOnFX && QualityControlManager.GetInstance().Quality != QualityControlManager.DeviceQuality.Low){
			Instantiate(clickOnFX, transform.position, puzzle.Lanes[column].transform.rotation);
		}
		// The default activation explodes the cell at the given row and column.
		puzzle.Explode(row, column);
	}

  public virtual void Popped(Puzzle puzzle, int row, int column) {
  }
  
  public virtual void Loaded(BoardObject newParent) {
  }
  
  public virtual void Placed(Puzzle puzzle, BoardObject newParent) {
  }
  
  public virtual void Explode(Puzzle puzzle, int row, int column){
  }

	protected GameObject GetFxForColor(BoardObject.BoardColor color, BlobPopEffect[] effects){
		GameObject toSpawn = null;
		for(int i = 0;i < effects.Length;++i){
			// The first entry matching the color or Any wins, so an Any entry placed before a
			// specific color shadows it. With no match the result is null.
			if(effects[i].color == color || effects[i].color == BoardObject.BoardColor.Any){
				toSpawn = effects[i].fxPrefab;
				break;
			}
		}
		return toSpawn;
	}

	public GameObject GetBlobPopFX(BoardObject.BoardColor color){
		return GetFxForColor(color, blobPopEffects);
	}
}
