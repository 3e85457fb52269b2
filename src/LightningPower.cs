using UnityEngine;

/// This is the class that represents the Lightning power.
/// There are instances of the class for the base and the actual power on the
/// blob so that the base can store values and objects to be cloned onto the
/// object after it spawns.
public class LightningPower : SpecialPower {

  /// Mapping of color to fx to spawn on death
  public SpecialPower.BlobPopEffect[] deathFX;

  /// Sound played when the power explodes
  public AudioClip explodeSFX;

  /// Particle tint to apply per parent color
  public ColorTint[] particleTint;

  /// <summary>
  /// Serializable so tint pairs can be set in the inspector.
  /// </summary>
  [System.Serializable]
  public class ColorTint {
    public BoardObject.BoardColor color;
    public Color tint;
  }

  /// Color of the prefab's parent when it is spawned
  private BoardObject.BoardColor parentColor;

  /// Callback for AI to use to activate a power (user tapping on piece with
  /// power)
  public override void Activate(Puzzle puzzle, int row, int column){
  }

  /// Callback for when a power is activated. In the case of a lightning
  /// power, it explodes all its neighbors.
  public override void Explode (Puzzle puzzle, int row, int column) {
    // Add the death FX
    if (null != deathFX) {
      // parentColor is captured in Loaded, so the effect matches the blob the power was attached
      // to.
      GameObject fx = GetFxForColor(parentColor, deathFX);
      Object.Instantiate(fx, transform.position,
          puzzle.Lanes[column].transform.rotation);
    }

    // Audio effect
    if (explodeSFX) {
      AudioDirector.GetDirector().PlayOneShotWithPriority(explodeSFX, 1.0f, true,
          EXPLOSION_SOUND_PRIORITY);
    }

    // Explode the surrounding blocks
    int left = (int)Mathf.Repeat(column - 1, puzzle.columnCount);
    // Columns wrap around the board: with 8 columns, column 0 hits 7 and 1. Rows do not wrap, so
    // the top and bottom rows skip the missing neighbour.
    puzzle.Explode(row, left);
    int right = (int)Mathf.Repeat(column + 1, puzzle.columnCount);
    puzzle.Explode(row, right);
    if ((row + 1) < puzzle.RowCount) {
      int up = row + 1;
      puzzle.Explode(up, column);
    }
    if ((row - 1) >= 0) {
      int down = row - 1;
      puzzle.Explode(down, column);
    }

    // Explode self
    puzzle.Explode(row, column);

    // Destroy the lightning FX, it is no longer needed
    Object.Destroy(gameObject);
  }

  /// Callback for when a power is loaded, we want to copy the color of the
  /// parent before the power is spawned.
  public override void Loaded(BoardObject newParent) {
    // The first tint entry whose color matches wins; with no match the particle colors are left as
    // they are.
    ColorTint tint = null;
    for (int i = 0; i < particleTint.Length; i++) {
      if (particleTint[i].color == newParent.Color) {
        tint = particleTint[i];
        break;
      }
    }

    if (tint != null) {
      var allParticles = AttachToBaseFX.GetComponentsInChildren<ParticleSystem>();
      for (int i = 0; i < allParticles.Length; i++) {
        allParticles[i].startColor = tint.tint;
      }
    }

    // Copy the parent's color
    parentColor = newParent.Color;
  }
}
