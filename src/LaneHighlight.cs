/*
 * Keeps this highlight attached to the lane closest to the puzzle camera, repositioning it
 * whenever that lane changes. If the camera is not available at start, Update asks the puzzle for
 * it each frame until it appears.
 */
using UnityEngine;

// Lane highlighter sets its parent transform to the lane transform
// closest to the puzzle camera
public class LaneHighlight : MonoBehaviour
{
	public Puzzle puzzle;
    private PuzzleCamera puzzleCamera;

    private int targetColumn = 0;

    private int     column = 0;
    private int     row = 0;

	void Start ()
	{
        puzzleCamera = puzzle.MainCamera;
        if (puzzleCamera == null)
        {
            return;
        }
        targetColumn = puzzleCamera.FindClosestLane();
        
        Transform lane = puzzle.Lanes[targetColumn];

        transform.parent = lane;
        transform.localScale = new Vector3(1,1,1);
        // The first placement uses a local offset of (0,5,0), while lane changes in Update use
        // (0,5,0.8).
        transform.localPosition = new Vector3(0,5,0);
        transform.rotation = lane.rotation;
    }
    
    void Update()
    {
        if (puzzleCamera == null)
        {
            puzzleCamera = puzzle.MainCamera;
            if (puzzleCamera == null)
            {
                return;
            }
        }
        
        targetColumn = puzzleCamera.FindClosestLane();
            
        // Reparents only when the closest lane changes, leaving the transform untouched on other
        // frames.
        if (targetColumn != column)
        {
            column = targetColumn;

            transform.parent = puzzle.Lanes[column];
            transform.localPosition = new Vector3(0,5,0.8f);
            transform.rotation = puzzle.Lanes[column].rotation;
        }
    }
}
