using UnityEngine;

/// <summary>
/// Fades and iris wipes between the game and black. They run on real time, so they finish while
/// the game is paused; TransitionInProgress stays true until the running one ends.
/// </summary>
public class TransitionController : MonoBehaviour
{
	public float fadeTime = 0.3f;
	public float irisTime = 0.5f;

	// Black full-screen widget: its alpha is the fade.
	public UIWidget fadeCover;
	// Iris mask: scaled from irisOpenScale (open) down to zero (closed).
	public Transform irisCover;
	public float irisOpenScale = 1.0f;

	private bool inProgress;
	private bool iris;
	private float startTime;
	private float duration;
	private float fromBlack;
	private float toBlack;

	public bool TransitionInProgress
	{
		get { return inProgress; }
	}

	public void FadeGameToBlack()
	{
		StartTransition( false, fadeTime, 0, 1 );
	}

	public void FadeBlackToGame()
	{
		StartTransition( false, fadeTime, 1, 0 );
	}

	public void IrisGameToBlack()
	{
		StartTransition( true, irisTime, 0, 1 );
	}

	public void IrisBlackToGame()
	{
		StartTransition( true, irisTime, 1, 0 );
	}

	private void StartTransition( bool useIris, float time, float from, float to )
	{
		iris = useIris;
		duration = time;
		fromBlack = from;
		toBlack = to;
		startTime = Time.realtimeSinceStartup;
		inProgress = true;
		Apply( from );
	}

	void Update()
	{
		if( inProgress )
		{
			float t = ( duration > 0 ) ? Mathf.Clamp01( ( Time.realtimeSinceStartup - startTime ) / duration ) : 1;
			Apply( Mathf.Lerp( fromBlack, toBlack, t ) );
			inProgress = t < 1;
		}
	}

	// Only the cover of the running kind moves; the other keeps its last state.
	private void Apply( float black )
	{
		if( iris )
		{
			irisCover.localScale = Vector3.one * ( irisOpenScale * ( 1 - black ) );
		}
		else
		{
			Color c = fadeCover.color;
			c.a = black;
			fadeCover.color = c;
		}
	}
}
