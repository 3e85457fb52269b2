/*
 * Slides a marker line vertically toward the tallest stack in the puzzle. Each frame it takes
 * every lane's highest occupied row, clamps it to minRow..maxRow and turns it into a height, then
 * eases toward the largest of those heights along a Hermite curve.
 */
using UnityEngine;

public class WarningLine : MonoBehaviour
{
	public Puzzle	puzzle;

	public float	offset		= 0;
	public float	slideSpeedUp;
	public float	slideSpeedDown;

	public int		minRow;
	public int		maxRow;

	float lastHeight = 0;

	float targetHeight = 0;
	float startHeight = 0;
	float speed = 0;

	/// <summary>
	/// Progress from 0 to 1 along the current slide; -1 means idle, with the line resting on its
	/// last target.
	/// </summary>
	float step = -1f;

	void Start ()
	{
		Vector3 position = transform.position;
		position.y = offset;
		transform.position = position;
	}

	void Update ()
	{
		int laneCount = puzzle.Lanes.Length;
		float maxHeight = 0;

		for (int lane=0; lane<laneCount ; lane++)
		{
			int highestRow = puzzle.GetHighestOccupiedRow(lane);
			highestRow = Mathf.Clamp(highestRow, minRow, maxRow);
			float height = puzzle.GetRowOffset(highestRow);

			if (height > maxHeight)
				maxHeight = height;
		}

		if (maxHeight != lastHeight)
		{
			targetHeight = maxHeight;

			if (targetHeight < lastHeight)
				speed = slideSpeedDown;
			else
				speed = slideSpeedUp;

			// A new target during a slide keeps the current progress and start height, so only the
			// end point moves.
			if (step < 0)
			{
				step = 0f;
				startHeight = lastHeight;
			}
		}

		lastHeight = maxHeight;

		// if we're moving towards our goal
		if (step >= 0)
		{
			// Speed is progress per second, so at 2 a slide takes half a second.
			step += Time.deltaTime * speed;

			float pos = targetHeight;

			if (step >= 1)
			{
				step = -1f;
			}
			else
			{
				pos = Mathfx.Hermite(startHeight, targetHeight, step);
			}

			// if we think pos will go past the target position, then just snap
			Vector3 p = transform.position;
			p.y = pos + offset;
			transform.position = p;
		}
	}
}
