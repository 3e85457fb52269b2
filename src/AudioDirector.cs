using UnityEngine;
using System.Collections.Generic;

public class AudioDirector : MonoBehaviour {
	
	static readonly string SOUND_ENABLED_KEY = "SoundEnabled";
	
	/// <summary>
	/// Seconds within which a repeat of the same clip is dropped when collapse is requested.
	/// </summary>
	public float collapseTimeTolerance = 0.1f;
	
	public AudioChannelBank audioBank;
	
	public float ambientFXVolume;
	
	private GameObject listener;
	
	private Dictionary<AudioClip, float> lastPlayedTime = new Dictionary<AudioClip, float>();
	private Dictionary<AudioClip, LoopingClip> loopingClips = new Dictionary<AudioClip, LoopingClip>();
	
	private bool soundEnabled = true;
	
	private bool soundPaused;
	
	/// <summary>
	/// The setter only flips the state when it differs, so setting the same value does not write
	/// PlayerPrefs.
	/// </summary>
	public bool SoundEnabled {
		get {
			return soundEnabled;
		}
		set {
			if (soundEnabled != value) {
				ToggleSound();
			}
		}
	}

	public float AmbientFXVolume {
		get { return ambientFXVolume; }
	}

	/// <summary>
	/// One record per clip. source is null while sound is off or paused, or after its channel was
	/// taken by another sound; it is then started again on enable or resume.
	/// </summary>
	private struct LoopingClip {
		public AudioClip clip;
		public AudioSource source;
		public float volume;
		public int priority;
	}

	void Awake() {
		// set the sound available state
		soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED_KEY, 1) != 0;
		soundPaused = false;
	}

	// Use this for initialization
	void Start () {
		listener = Camera.main.gameObject;
		
		audioBank.Director = this;
		audioBank.ToggleSound(soundEnabled);
	}
	
	public static AudioDirector GetDirector() {
		AudioDirector director = null;
		GameObject obj = GameObject.Find("Audio Director");
		if (obj) {
			director = obj.GetComponent<AudioDirector>();
		}
		
		return director;
	}
	
	private bool ValidToPlay(AudioClip clip, bool collapse) {
		bool result = true;
		
		// sound is disabled, don't play
		if (!soundEnabled || clip == null) {
			result = false;
		}
		// if we are collapsing and the clip played too recently, don't play
		else if (collapse) {
			float lastTimePlayed = 0;
			if (lastPlayedTime.TryGetValue(clip, out lastTimePlayed)) {
				// Real time, so repeats are still collapsed while the game's time is stopped or scaled.
				if (Time.realtimeSinceStartup - lastTimePlayed < collapseTimeTolerance) {
					result = false;
				}
			}
		}
		
		return result;
	}
	
	public void PlayOneShot(AudioClip clip, bool collapse) {
		PlayOneShot(clip, 1, collapse);
	}

	public void PlayOneShot(AudioClip clip, float volume, bool collapse) {
		bool passed = ValidToPlay(clip, collapse);
		
		// if the clip passes, play it and store the time it was played
		if (passed && clip != null) {
			audioBank.PlayOneShot(clip, volume, 128);
			lastPlayedTime[clip] = Time.realtimeSinceStartup;
		}
	}
	
	public void PlayOneShot(AudioClip clip, AudioSource source, bool collapse) {
		bool passed = ValidToPlay(clip, collapse);
		
		// if the clip passes, play it and store the time it was played
		if (passed && clip != null) {
			audioBank.PlayOneShot(clip, source.volume, source.priority);
			lastPlayedTime[clip] = Time.realtimeSinceStartup;
		}
	}
	
	public void PlayOneShot3D(AudioClip clip, AudioSource source, bool collapse) {
		bool passed = ValidToPlay(clip, collapse);
		
		// if the clip passes, play it and store the time it was played
		if (passed && clip != null) {
			audioBank.PlayOneShot3D(clip, source.volume, source.priority, source.transform.position, source.minDistance, source.maxDistance);
			lastPlayedTime[clip] = Time.realtimeSinceStartup;
		}
	}
	
	public void PlayOneShotWithPriority(AudioClip clip, float volume, bool collapse, int priority) {
		bool passed = ValidToPlay(clip, collapse);
		
		// if the clip passes, play it and store the time it was played
		if (passed && clip != null) {
			audioBank.PlayOneShot(clip, volume, priority);
			lastPlayedTime[clip] = Time.realtimeSinceStartup;
		}
	}

	// play a sound no matter what, no collapse, no priority modifiers
	public void PlayOneShotForce(AudioClip clip, float volume) {
		if (clip != null) {
			audioBank.PlayOneShot(clip, volume, 128);
			lastPlayedTime[clip] = Time.realtimeSinceStartup;
		}
	}
	
	public void PlayLooping(AudioClip clip) {
		PlayLooping(clip, 1, 128);
	}
	
	public void PlayLooping(AudioClip clip, float volume) {
		PlayLooping(clip, volume, 128);
	}
	
	public void PlayLooping(AudioClip clip, float volume, int priority) {
		// A clip already in the table is ignored, so one clip has at most one loop running.
		if (clip != null && !loopingClips.ContainsKey(clip)) {
			LoopingClip loop;
			loop.clip = clip;
			loop.volume = volume;
			loop.priority = priority;
			
			// If it can't play now, it is still recorded with a null source and started later by
			// ToggleSound or PauseLoopingSound.
			if (soundEnabled && !soundPaused) {
				loop.source = audioBank.PlayLooping(clip, volume, priority);
			} else {
				loop.source = null;
			}
			
			loopingClips[clip] = loop;
		}
	}
	
	public void StopLooping(AudioClip clip) {
		if (clip != null && loopingClips.ContainsKey(clip)) {
			LoopingClip loop = loopingClips[clip];
			
			if (loop.source != null)
				audioBank.StopLooping(clip, loop.source);
			
			loopingClips.Remove(clip);
		}
	}
	
	public void SetLoopingVolume(AudioClip clip, float volume) {
		if (clip != null && loopingClips.ContainsKey(clip)) {
			LoopingClip loop = loopingClips[clip];
			
			if (loop.source != null)
				loop.source.volume = volume;
			
			loop.volume = volume;
			// LoopingClip is a struct, so the changed copy must be written back.
			loopingClips[clip] = loop;
		}
	}
	
	public void StopAllLooping() {
		foreach (KeyValuePair<AudioClip, LoopingClip> entry in loopingClips) {
			LoopingClip loop = entry.Value;
			
			if (loop.source != null)
				audioBank.StopLooping(loop.clip, loop.source);
		}
		
		loopingClips.Clear();
	}
	
	/// <summary>
	/// Sets volume and pan from the distance to the camera. Example: min 2, max 12, distance 7
	/// gives vol 1 - 5/10 = 0.5 and pan 0.5, negated when the sound is to the listener's left.
	/// </summary>
	public void Fake3DSound(AudioSource source, Vector3 position, float maxVolume) {
		float distSq = (position - listener.transform.position).sqrMagnitude;
		
		if (distSq < source.maxDistance * source.maxDistance) {
			float dist = Mathf.Sqrt(distSq);
			
			float vol = 1;
			if (dist > source.minDistance) {
				float distRange = (source.maxDistance - source.minDistance);
				vol = 1 - (dist - source.minDistance) / distRange;
			}
	
			float pan = 1 - vol;
			if (position.x < listener.transform.position.x) {
				pan = -pan;
			}
			
			source.volume = vol * maxVolume;
			source.pan = pan;
		} else {
			source.volume = 0;
		}
	}
	
	private void ToggleSound() {
		soundEnabled = !soundEnabled;

		// make the audio bank pause channels as appropriate
		audioBank.ToggleSound(soundEnabled);

		// The clips are copied first and each record is read when its turn comes, because starting
		// a loop can take another loop's channel, and OnSourceReuse then changes that loop's record.
		// loop over all of the sounds and either play, or pause looping sounds
		foreach (AudioClip clip in new List<AudioClip>(loopingClips.Keys)) {
			LoopingClip loop = loopingClips[clip];
			
			if (soundEnabled) {
				if (!soundPaused) {
					if (loop.source == null) {
						loop.source = audioBank.PlayLooping(loop.clip, loop.volume, loop.priority);
					} else {
						audioBank.ResumeLooping(loop.clip, loop.source);
					}
				}
			} else {
				if (loop.source != null) {
					audioBank.PauseLooping(loop.clip, loop.source);
				}
			}
			
			loopingClips[loop.clip] = loop;
		}
		
		// save sound enabled state to the player prefs
		PlayerPrefs.SetInt(SOUND_ENABLED_KEY, soundEnabled ? 1 : 0);
	}

	public void PauseLoopingSound(bool paused) {
		// pause all of the looping sounds that are playing
		if (soundEnabled && soundPaused != paused) {
			// loop over all of the sounds and either play, or pause looping sounds
			foreach (AudioClip clip in new List<AudioClip>(loopingClips.Keys)) {
				LoopingClip loop = loopingClips[clip];
				
				if (paused) {
					if (loop.source != null) {
						audioBank.PauseLooping(loop.clip, loop.source);
					}
				} else {
					if (loop.source != null) {
						audioBank.ResumeLooping(loop.clip, loop.source);
					} else {
						loop.source = audioBank.PlayLooping(loop.clip, loop.volume, loop.priority);
					}
				}
				
				loopingClips[loop.clip] = loop;
			}
		}
		
		soundPaused = paused;
	}

	public void OnSourceReuse(AudioSource source) {
		if (source != null) {
			LoopingClip loop = new LoopingClip();
			
			bool found = false;
			
			foreach (KeyValuePair<AudioClip, LoopingClip> entry in loopingClips) {
				if (entry.Value.source != null) {
					if (entry.Value.source == source) {
						// reset looping record's source
						loop = entry.Value;
						loop.source = null;
						found = true;
						break;
					}
				}
			}
			
			if (found) {
				// Re-storing under the same key clears the source, so the loop is started again on
				// its next enable or resume.
				loopingClips.Remove(loop.clip);
				loopingClips[loop.clip] = loop;
			}
		}
	}
}
