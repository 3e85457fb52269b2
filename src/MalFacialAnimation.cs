/*
 * Picks which expression mesh is drawn on the face each frame from how high the puzzle's lanes are
 * filled, and turns on sweat particles near the top. SetVictorious and SetFailed latch an end
 * state that stops Update from changing the face. Each one resets to the default mesh and, if the
 * mouth node is visible, shows a victory or worried mesh. Mouth visibility comes from
 * MalFaceControl, so hiding the mouth there forces the default mesh here.
 */
using UnityEngine;

public class MalFacialAnimation : MonoBehaviour
{
    public MeshRenderer defaultExpression;
    public MeshRenderer worried1;
    public MeshRenderer worried2;
    public MeshRenderer worried3;
    public MeshRenderer victory1;
    public MeshRenderer victory2;
    public MeshRenderer victory3;
    public ParticleSystem sweatParticles;

    /// <summary>
    /// Row thresholds, each compared with a strict greater-than against the highest occupied row
    /// across all lanes.
    /// </summary>
    public int worried1Height;
    public int worried2Height;
    public int worried3Height;
    public int sweatHeight;

    public MalFaceControl faceControl;

    private Puzzle puzzle;

    private bool isVictorious;
    private bool isFailure;

    public bool IsVictorious { get { return isVictorious; } }
    public bool IsFailure { get { return isFailure; } }

    public void SetVictorious(bool victorious)
    {
        isVictorious = victorious;

        defaultExpression.enabled = true;
        worried1.enabled = false;
        worried2.enabled = false;
        worried3.enabled = false;
        victory1.enabled = false;
        victory2.enabled = false;
        victory3.enabled = false;

        sweatParticles.enableEmission = false;

        if (isVictorious && faceControl.MouthVisible)
        {
            // Random.Range with ints excludes its upper bound, so 0 to 2 plus one gives 1, 2 or 3,
            // and each value picks one victory mesh.
            int dex = Random.Range(0, 3) + 1;
            switch (dex)
            {
                case 1:
                    victory1.enabled = true;
                    break;
                case 2:
                    victory2.enabled = true;
                    break;
                case 3:
                    victory3.enabled = true;
                    break;
            }
        }
    }

    public void SetFailed(bool failure)
    {
        isFailure = failure;

        defaultExpression.enabled = true;
        worried1.enabled = false;
        worried2.enabled = false;
        worried3.enabled = false;
        victory1.enabled = false;
        victory2.enabled = false;
        victory3.enabled = false;

        sweatParticles.enableEmission = false;

        if (isFailure && faceControl.MouthVisible)
        {
            // A failure uses the middle worry mesh as its face.
            worried2.enabled = true;
        }
    }

    void Start()
    {
        if (faceControl.MouthVisible == false)
        {
            defaultExpression.enabled = true;
            worried1.enabled = false;
            worried2.enabled = false;
            worried3.enabled = false;
            victory1.enabled = false;
            victory2.enabled = false;
            victory3.enabled = false;
        }

        sweatParticles.enableEmission = false;
        // The puzzle is fetched once here and read by Update every frame.
        puzzle = Puzzle.GetPuzzle();
        isVictorious = false;
        isFailure = false;
    }

    void Update()
    {
        // Once victory or failure is set, the face and sweat stay as the setters left them until
        // the flag is cleared.
        if (isVictorious || isFailure)
        {
            return;
        }


        // Starts at zero, so lanes reporting zero or below all leave it at zero.
        int highest = 0;
        Transform[] lanes = puzzle.Lanes;
        for (int i = 0, n = lanes.Length; i < n; ++i)
        {
            int occupied = puzzle.GetHighestOccupiedRow(i);
            if (occupied > highest)
            {
                highest = occupied;
            }
        }

        if (faceControl.MouthVisible)
        {
            bool worried = false;
            defaultExpression.enabled = false;
            worried1.enabled = false;
            worried2.enabled = false;
            worried3.enabled = false;
            victory1.enabled = false;
            victory2.enabled = false;
            victory3.enabled = false;

            // Checked from the highest threshold down. With worried1Height 3, worried2Height 5 and
            // worried3Height 7, a highest row of 6 fails the first test, passes the second and
            // shows worried2.
            if (highest > worried3Height)
            {
                worried3.enabled = true;
                worried = true;
            }
            else if (highest > worried2Height)
            {
                worried2.enabled = true;
                worried = true;
            }
            else if (highest > worried1Height)
            {
                // The lowest worry mesh is shown without setting the worried flag, so MalAnimation
                // is told worried only at the two higher levels.
                worried1.enabled = true;
            }
            else
            {
                defaultExpression.enabled = true;
            }

            // The component is looked up every frame, and the call is skipped when none is on this
            // object.
            MalAnimation mal = gameObject.GetComponent<MalAnimation>();
            if (mal != null)
            {
                mal.SetWorried(worried);
            }
        }
        else
        {
            defaultExpression.enabled = true;
            worried1.enabled = false;
            worried2.enabled = false;
            worried3.enabled = false;
            victory1.enabled = false;
            victory2.enabled = false;
            victory3.enabled = false;
        }


        // Sweat
        if (highest > sweatHeight && puzzle.GameInProgress)
        {
            // Sweat depends only on height and game state, whatever the mouth's visibility.
            sweatParticles.enableEmission = true;
        }
        else
        {
            sweatParticles.enableEmission = false;
        }
    }
}
