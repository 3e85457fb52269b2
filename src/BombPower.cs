/*
 * Drives a bomb placed on the puzzle board until it goes off, either by clearing an area around
 * its cell or by clearing every piece of one colour. Start fixes the blast radius from the
 * player's upgrade level and starts the bomb's own sound. Placed starts a turn-based countdown
 * coroutine that blinks the bomb faster as turns run out. The countdown ends by registering the
 * bomb's cell for activation with the puzzle controller, which later calls Activate. Loaded
 * registers for activation straight away. The shared activating flag stops the countdown and keeps
 * the cell from being registered twice.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class BombPower : SpecialPower
{
    public enum BombType { ColorMatch, Radial };
    public BombType bombType;
    
    /// <summary>
    /// turnsToExplode is counted in game turns (TurnsSinceStart), not in seconds.
    /// </summary>
    public int explosionRadius, turnsToExplode;
    public float initialBlinkSpeedInSeconds;
    public Color blinkColor1, blinkColor2;

    /// <summary>
    /// Extra radius added to explosionRadius at upgrade levels 2 to 5. Level 1 has no increase.
    /// </summary>
    public int explosionRadiusIncrease2;
    public int explosionRadiusIncrease3;
    public int explosionRadiusIncrease4;
    public int explosionRadiusIncrease5;

    // Model bits
    public Renderer bombRenderer;
    
    public AudioClip explodeSFX;
    public AudioClip warningSFX;
    
    public TransactionalNames stat;
    /// <summary>
    /// Set by Loaded. Without it, a ColorMatch bomb falls back to a radial blast in Activate.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// True once this bomb's cell has been registered for activation. The countdown coroutine
    /// checks it after every wait and quits, so it never registers the cell again.
    /// </summary>
    private bool activating;
    private BoardObject boardObject;
    private long upgradeLevel;
    private int newExplosionRadius;
    private bool isLooping;
    /// <summary>
    /// Makes Activate one-shot, so a second activation of the same bomb does nothing.
    /// </summary>
    private bool exploded;
    private bool counting;
    
    public CameraShakeParameters cameraShakeParameters;

    // Use this for initialization
    private void Start ()
    {
        // Any level outside 1 to 5, including 0, keeps the base radius. For example, a base radius
        // of 2 with explosionRadiusIncrease3 of 1 gives a radius of 3 at level 3.
        upgradeLevel = Statistics.GetInstance().GetTransactional(stat);
        switch (upgradeLevel)
        {
            case 1:
                newExplosionRadius = explosionRadius;
                break;
            case 2:
                newExplosionRadius = explosionRadius + explosionRadiusIncrease2;
                break;
            case 3:
                newExplosionRadius = explosionRadius + explosionRadiusIncrease3;
                break;
            case 4:
                newExplosionRadius = explosionRadius + explosionRadiusIncrease4;
                break;
            case 5:
                newExplosionRadius = explosionRadius + explosionRadiusIncrease5;
                break;
            default:
                newExplosionRadius = explosionRadius;
                break;
        }
        
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
        {
            // The loop flag is remembered here so OnDisable and Activate know whether a looping
            // sound must be stopped through the director.
            isLooping = audioSource.loop;
            // We can only loop one AudioSource for bomb sounds.
            if (isLooping)
            {
                AudioDirector.GetDirector().PlayLooping( audioSource.clip, audioSource.volume, audioSource.priority );
            }
            else
            {
                AudioDirector.GetDirector().PlayOneShot( audioSource.clip, audioSource, true );
            }
        }
    }

    /// <summary>
    /// Stops the looping sound if the bomb is disabled or destroyed before it explodes. It checks
    /// the clip's loop flag again before stopping it.
    /// </summary>
    public void OnDisable()
    {
        if (isLooping)
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            if (audioSource != null && audioSource.loop)
            {
                AudioDirector.GetDirector().StopLooping( audioSource.clip );
            }
        }
    }

    public override void Activate(Puzzle puzzle, int row, int column)
    {
        if (exploded)
        {
            return;
        }

        // Set before the blast runs, so a re-entrant Activate that comes from the explosion itself
        // returns at once.
        exploded = true;
        
        if (!loaded && bombType == BombType.ColorMatch)
            bombType = BombType.Radial; // Changing this will cause the prefabs to become dirty!
        
        switch (bombType)
        {
            case BombType.Radial: 
                // Uses the upgraded radius worked out in Start, not the raw explosionRadius.
                puzzle.ExplodeRadial(row, column, newExplosionRadius);
                break;
            case BombType.ColorMatch:
                puzzle.ExplodeAllOfColor(row, column);
                break;
        }

        // Do camera shake effect
        puzzle.mainCamera.ShakeCamera(cameraShakeParameters);

        if (isLooping)
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            if (audioSource != null)
            {
                AudioDirector.GetDirector().StopLooping( audioSource.clip );
            }
        }

        if (explodeSFX)
        {
            AudioDirector.GetDirector().PlayOneShotWithPriority( explodeSFX, 1f, true, EXPLOSION_SOUND_PRIORITY );
        }
    }

    public override void Loaded(BoardObject newParent)
    {
        loaded = true;
        boardObject = newParent;
        // If the bomb has already been registered, registering again is skipped. The flag is set
        // even when registration comes from here, which also stops any running countdown.
        if (!activating)
        {
            boardObject.PuzzleController.RegisterForActivation(boardObject.Row, boardObject.Column);
            activating = true;
        }
    }

    public override void Placed (Puzzle puzzle, BoardObject newParent)
    {
        // Hack: Coconut Emergency's Power Up does not end the game, so in order to prevent bomb-detonations each turn extended from zero we need to ignore the placed event.
        if (puzzle.Rules.IsCoconutEmergency())
        {
            // Here the cell is registered right away, without a countdown. The activating flag is
            // not set on this path.
            boardObject = newParent;
            boardObject.PuzzleController.RegisterForActivation(boardObject.Row, boardObject.Column);
        }
        else if (!counting)
        {
            // Guards against a second Placed call starting a second countdown coroutine.
            counting = true;
            boardObject = newParent;
            StartCoroutine("ExplodeAfterTime");
        }
    }

    private IEnumerator ExplodeAfterTime()
    {
        if (activating)
            yield break;

        // The countdown is measured against the turn count when it started, so it ignores turns
        // played before the bomb was placed.
        int initialTurn = boardObject.PuzzleController.Rules.TurnsSinceStart;
        
        Material material = bombRenderer.material;
        Color originalColor = material.color;
        Color blink1 = blinkColor1;
        // Only RGB comes from the blink colours. Alpha is kept from the material so blinking does
        // not change the bomb's transparency.
        blink1.a = originalColor.a;
        Color blink2 = blinkColor2;
        blink2.a = originalColor.a;
        
        int remainingTurns = turnsToExplode;
        while (remainingTurns > 0)
        {
            int currentTurn = boardObject.PuzzleController.Rules.TurnsSinceStart;
            int turnsElapsed = currentTurn - initialTurn;
            if (Time.timeScale > 0f)
            {
                // Recomputed only while the game is not paused. When timeScale is 0, the last
                // value stands.
                remainingTurns = turnsToExplode - turnsElapsed;
            }
            
            if (remainingTurns > 0  &&  remainingTurns <= turnsToExplode)
            {
                // Each half of a blink lasts the remaining turns times half the base speed, so
                // blinking speeds up near the end. With 3 turns left and a 0.4 s base, each half
                // takes 0.6 s. With 1 turn left, it takes 0.2 s.
                float blinkTimeFactor = remainingTurns * (initialBlinkSpeedInSeconds / 2);
                
                material.color = blink1;
                yield return new WaitForSeconds(blinkTimeFactor);
                
                if (activating)
                    yield break;
                
                // Only blink if we're in a new turn.
                if (currentTurn != boardObject.PuzzleController.Rules.TurnsSinceStart)
                {
                    // If a turn passed during the first half-blink, the loop skips the second
                    // colour and the warning sound and recomputes the remaining turns at once.
                    continue;
                }
                
                // Play audio on this new turn.
                if (warningSFX && Time.timeScale > 0f)
                {
                    AudioDirector.GetDirector().PlayOneShot( warningSFX, true );
                }
                
                material.color = blink2;
                yield return new WaitForSeconds(blinkTimeFactor);
                
                if (activating)
                    yield break;
            }
            
            // Yields one frame so the loop never spins without a pause when it skips blinking.
            yield return null;
        }

        // Reached when remainingTurns drops to 0 or below. The boardObject check skips
        // registration if the board object has since been destroyed.
        if (boardObject && !activating)
        {
            boardObject.PuzzleController.RegisterForActivation(boardObject.Row, boardObject.Column);
            activating = true;
        }
    }
}
