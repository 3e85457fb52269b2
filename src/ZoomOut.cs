using UnityEngine;

/// <summary>
/// Big centre text: timerStart seconds after it starts it shrinks away over zoomTime and is
/// destroyed. The time counts from its start, hidden or not, so a text hidden with the game at its
/// end is gone, not resumed, when the next game shows.
/// </summary>
public class ZoomOut : MonoBehaviour
{
	public float timerStart;
	public float zoomTime = 0.5f;

	private float startTime;
	private Vector3 startScale;

	void Start()
	{
		startScale = transform.localScale;
		startTime = Time.time;
	}

	void Update()
	{
		float t = Mathf.Clamp01( ( Time.time - startTime - timerStart ) / zoomTime );
		transform.localScale = startScale * ( 1.0f - t );
		if( t >= 1.0f )
		{
			Destroy( gameObject );
		}
	}
}
