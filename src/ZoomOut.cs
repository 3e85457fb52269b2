using UnityEngine;

/// <summary>
/// Big centre text: after timerStart seconds it shrinks away over zoomTime and is destroyed.
/// </summary>
public class ZoomOut : MonoBehaviour
{
	public float timerStart;
	public float zoomTime = 0.5f;

	private float timer;
	private Vector3 startScale;

	void Start()
	{
		startScale = transform.localScale;
	}

	void Update()
	{
		timer += Time.deltaTime;
		float t = Mathf.Clamp01( ( timer - timerStart ) / zoomTime );
		transform.localScale = startScale * ( 1.0f - t );
		if( t >= 1.0f )
		{
			Destroy( gameObject );
		}
	}
}
