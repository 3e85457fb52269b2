using UnityEngine;
using System.Collections;

/// <summary>
/// The game camera circles the tower. A sideways swipe turns it with the finger and, on release,
/// settles it on the nearest lane, which is where the falling piece lands; a downward swipe sends
/// the piece straight down.
/// </summary>
public class PuzzleCamera : MonoBehaviour
{
	public enum DropMode { Normal, Immediate }

	public Puzzle puzzle;
	public float distance = 12.0f;
	public float height = 6.0f;
	public float pitch = 15.0f;
	public float degreesPerPixel = 0.3f;
	public float turnSpeed = 360.0f;
	// Pixels a release must lie below its touch to count as a downward swipe.
	public float dropSwipePixels = 80.0f;

	private float angle;
	private float targetAngle;
	private bool dragging;
	private Vector2 touchStart;
	private float dragStartAngle;
	private Vector3 shake;

	public DropMode CurrentDropMode { get; set; }

	void Start()
	{
		angle = targetAngle = LaneAngle(0);
		PlaceCamera();
		// A drop sent down after the last piece landed (a swipe as a game ends) does not carry
		// into the next game.
		puzzle.RegisterNewGameCallback(delegate { CurrentDropMode = DropMode.Normal; });
	}

	/// <summary>
	/// The lane whose face points most directly at the camera.
	/// </summary>
	public int FindClosestLane()
	{
		Transform[] lanes = puzzle.Lanes;
		int closest = 0;
		float best = 2.0f;
		for (int i = 0; i < lanes.Length; ++i)
		{
			float dot = Vector3.Dot(lanes[i].forward, transform.forward);
			if (dot < best)
			{
				best = dot;
				closest = i;
			}
		}
		return closest;
	}

	public void ShakeCamera(CameraShakeParameters parameters)
	{
		StopCoroutine("Shake");
		StartCoroutine("Shake", parameters);
	}

	private IEnumerator Shake(CameraShakeParameters parameters)
	{
		for (int i = 0; i < parameters.count; ++i)
		{
			shake = new Vector3(Random.Range(-1.0f, 1.0f) * parameters.verticalMagnitudeInDegrees,
			                    Random.Range(-1.0f, 1.0f) * parameters.horizontalMagnitudeInDegrees, 0.0f);
			yield return new WaitForSeconds(parameters.timePerShakeInSeconds);
		}
		shake = Vector3.zero;
	}

	void Update()
	{
		InputManager input = InputManager.Instance;
		// While the game's time is stopped (paused, or a lesson's popup), swipes do nothing.
		if (input.GetTouchPointCount() > 0 && Time.timeScale > 0f)
		{
			Vector2 point = input.GetTouchPoint(0);
			if (input.GetTouchTriggered(0))
			{
				dragging = true;
				touchStart = point;
				dragStartAngle = angle;
			}
			else if (dragging)
			{
				targetAngle = angle = dragStartAngle - (point.x - touchStart.x) * degreesPerPixel;
				if (input.GetTouchReleased(0))
				{
					dragging = false;
					PlaceCamera();
					targetAngle = LaneAngle(FindClosestLane());
					if (touchStart.y - point.y > dropSwipePixels)
					{
						CurrentDropMode = DropMode.Immediate;
					}
				}
			}
		}

		float delta = Mathf.Repeat(targetAngle - angle + 180.0f, 360.0f) - 180.0f;
		angle += Mathf.Clamp(delta, -turnSpeed * Time.deltaTime, turnSpeed * Time.deltaTime);
		PlaceCamera();
	}

	// The heading, in degrees about the tower's axis, of the given lane's face.
	private float LaneAngle(int lane)
	{
		Vector3 face = puzzle.Lanes[lane].forward;
		return Mathf.Atan2(face.x, face.z) * Mathf.Rad2Deg;
	}

	private void PlaceCamera()
	{
		float radians = angle * Mathf.Deg2Rad;
		Vector3 centre = puzzle.transform.position;
		transform.position = centre + new Vector3(Mathf.Sin(radians) * distance, height, Mathf.Cos(radians) * distance);
		transform.rotation = Quaternion.Euler(pitch + shake.x, angle + 180.0f + shake.y, 0.0f);
	}
}
