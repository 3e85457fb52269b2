using UnityEngine;

/// <summary>
/// Plays the looping music through the AudioMixer. The music setting is kept in PlayerPrefs; while
/// it is off the requested clip is only remembered, and it starts when music is turned back on.
/// </summary>
public class MusicDirector : MonoBehaviour
{
	static readonly string MUSIC_ENABLED_KEY = "MusicEnabled";

	public AudioMixer mixer;

	private AudioClip currentClip;
	private bool musicEnabled = true;

	private static MusicDirector instance = null;

	public static MusicDirector GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		instance = this;
		musicEnabled = PlayerPrefs.GetInt( MUSIC_ENABLED_KEY, 1 ) != 0;
	}

	public bool MusicEnabled
	{
		get { return musicEnabled; }
		set
		{
			if( musicEnabled != value )
			{
				musicEnabled = value;
				PlayerPrefs.SetInt( MUSIC_ENABLED_KEY, musicEnabled ? 1 : 0 );
				if( !musicEnabled )
				{
					mixer.EndLooping( AudioMixer.PlayMode.Immediate );
				}
				else if( currentClip != null )
				{
					mixer.PlayLooping( currentClip, AudioMixer.PlayMode.Fade );
				}
			}
		}
	}

	public void Play( AudioClip clip )
	{
		currentClip = clip;
		if( musicEnabled )
		{
			mixer.PlayLooping( clip, AudioMixer.PlayMode.Fade );
		}
	}

	public void PlaySyncImmediate( AudioClip clip )
	{
		currentClip = clip;
		if( musicEnabled )
		{
			mixer.PlayLoopingSync( clip, AudioMixer.PlayMode.Immediate );
		}
	}

	public void Stop()
	{
		currentClip = null;
		mixer.EndLooping( AudioMixer.PlayMode.Fade );
	}

	public void StopImmediate()
	{
		currentClip = null;
		mixer.EndLooping( AudioMixer.PlayMode.Immediate );
	}
}
