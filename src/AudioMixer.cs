/*
 * Crossfades background music between two looping AudioSources; channel1IsMain picks which one is
 * main and which is alternate. Each source has a fade level from 0 to 1, and its real volume is
 * that level times Volume. In Fade mode a new clip goes on the alternate, the roles swap and it
 * starts at level 0; Update then raises the main toward 1 and lowers the alternate toward 0,
 * stopping it there. Plays requested while paused are deferred until Resume.
 */
using UnityEngine;

public class AudioMixer : MonoBehaviour {

	public enum PlayMode {
		Fade,
		Immediate
	}
	
	public AudioSource loopingChannel1;
	public AudioSource loopingChannel2;
	
	private bool channel1IsMain = false;

	/// <summary>
	/// Fade levels, kept apart from the sources' volumes so Volume can rescale both.
	/// </summary>
	private float channel1Volume;
	private float channel2Volume;
	
	private float maxVolume = 1;
	
	private bool paused = false;
	private bool channel1Paused = false;
	private bool channel2Paused = false;

	private float lastRealTime;
	
	public float collapseTimeTolerance = 0.1f;
	
	public float fadeSpeed = 0.5f;
	
	public float Volume {
		get { return maxVolume; }
		set {
			maxVolume = value;
			// Rescales both sources at their fade levels, so the change is heard at once.
			SetMainLoopChannelVolume(GetMainChannelVolume());
			SetAlternateLoopChannelVolume(GetAlternateChannelVolume());
		}
	}

	void Awake() {
		channel1IsMain = true;
		
		loopingChannel1.loop = true;
		loopingChannel2.loop = true;
		
		maxVolume = loopingChannel1.volume;
		
		channel1Volume = 0;
		channel2Volume = 0;
	}

	void Update() {
		// Real time keeps fades moving when the game's time scale changes. Example: fadeSpeed 0.5
		// and a 0.1 s frame step the level by 0.2, so a full fade takes 0.5 s.
		float deltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		AudioSource mainChannel = GetMainLoopChannel();
		
		float volume = GetMainChannelVolume();
		
		if (mainChannel.isPlaying && volume < 1) {
			volume = Mathf.Min(volume + (deltaTime / fadeSpeed), 1);
			SetMainLoopChannelVolume(volume);
		}
		
		AudioSource altChannel = GetAlternateLoopChannel();
		
		float altVolume = GetAlternateChannelVolume();

		if (altChannel.isPlaying && altVolume > 0) {
			altVolume = Mathf.Max(altVolume - (deltaTime / fadeSpeed), 0);
			if (altVolume == 0) {
				// Clearing the clip means PlayLooping no longer finds it on the alternate.
				altChannel.Stop();
				altChannel.clip = null;
			}
			SetAlternateLoopChannelVolume(altVolume);
		}
	}
	
	public void PlayLoopingSync(AudioClip clip, PlayMode mode) {
		// Read from the old main and written to whichever source is main afterwards, so a new clip
		// starts at the old clip's playback time.
		float playingTime = GetMainLoopChannel().time;
		PlayLooping(clip, mode);
		GetMainLoopChannel().time = playingTime;
	}

	public void PlayLooping(AudioClip clip, PlayMode mode) {

		if (mode == PlayMode.Immediate) {
			AudioSource mainChannel = GetMainLoopChannel();
			
			if (mainChannel.clip != clip) {
				mainChannel.clip = clip;
				SetMainLoopChannelVolume(1);
				PlayMainChannel();
			} else if (!mainChannel.isPlaying) {
				PlayMainChannel();
				SetMainLoopChannelVolume(1);
			}
		} else if (mode == PlayMode.Fade) {
			AudioSource mainChannel = GetMainLoopChannel();
			AudioSource altChannel = GetAlternateLoopChannel();
			
			if (mainChannel.clip != clip) {
				// The clip is still fading out on the alternate, so swapping back reverses the
				// fade from its current level instead of restarting it.
				if (altChannel.clip == clip && GetAlternateChannelVolume() < 1) {
					if (!altChannel.isPlaying) {
						PlayAlternateChannel();
					}
					
					SwapChannels();
				} else {
					altChannel.clip = clip;
					PlayAlternateChannel();
					
					SwapChannels();
					
					// The new main starts silent while the old main, now alternate, fades out.
					SetMainLoopChannelVolume(0);
				}
			}
		}
	}

	public void EndLooping(PlayMode mode) {
		if (mode == PlayMode.Immediate) {
			StopMainChannel();
		} else if (mode == PlayMode.Fade) {
			// Any clip already fading out is cut off, then the swap makes the current main fade
			// out; the new main has no clip and stays silent.
			StopAlternateChannel();
			SetAlternateLoopChannelVolume(0);
			SwapChannels();
		}
	}

	private void SwapChannels() {
		channel1IsMain = !channel1IsMain;
	}
	
	private AudioSource GetMainLoopChannel() {
		AudioSource channel = loopingChannel1;
		if (!channel1IsMain) {
			channel = loopingChannel2;
		}
		
		return channel;
	}
	
	private AudioSource GetAlternateLoopChannel() {
		AudioSource channel = loopingChannel2;
		if (!channel1IsMain) {
			channel = loopingChannel1;
		}
		
		return channel;
	}
	
	private void StopMainChannel() {
		GetMainLoopChannel().Stop();
		GetMainLoopChannel().clip = null;
	}

	private void StopAlternateChannel() {
		GetAlternateLoopChannel().Stop();
		GetAlternateLoopChannel().clip = null;
	}

	private void SetMainLoopChannelVolume(float volume) {
		if (!channel1IsMain) {
			channel2Volume = volume;
			loopingChannel2.volume = volume * maxVolume;
		} else {
			channel1Volume = volume;
			loopingChannel1.volume = volume * maxVolume;
		}
	}

	private void SetAlternateLoopChannelVolume(float volume) {
		if (!channel1IsMain) {
			channel1Volume = volume;
			loopingChannel1.volume = volume * maxVolume;
		} else {
			channel2Volume = volume;
			loopingChannel2.volume = volume * maxVolume;
		}
	}

	private float GetMainChannelVolume() {
		float volume = channel1Volume;
		if (!channel1IsMain) {
			volume = channel2Volume;
		}
		
		return volume;
	}

	private float GetAlternateChannelVolume() {
		float volume = channel2Volume;
		if (!channel1IsMain) {
			volume = channel1Volume;
		}
		
		return volume;
	}
	
	private void PlayMainChannel() {
		if (!paused) {
			AudioSource mainChannel = GetMainLoopChannel();
			mainChannel.Play();
		} else {
			// Flagged instead of started, so Resume plays it.
			if (channel1IsMain) {
				channel1Paused = true;
			} else {
				channel2Paused = true;
			}
		}
	}

	private void PlayAlternateChannel() {
		if (!paused) {
			AudioSource altChannel = GetAlternateLoopChannel();
			altChannel.Play();
		} else {
			if (channel1IsMain) {
				channel2Paused = true;
			} else {
				channel1Paused = true;
			}
		}
	}

	public void Pause() {
		if (!paused) {
			paused = true;
			
			// Only sources that were playing are flagged for Resume.
			channel1Paused = loopingChannel1.isPlaying;
			if (channel1Paused) {
				loopingChannel1.Pause();
			}
			
			channel2Paused = loopingChannel2.isPlaying;
			if (channel2Paused) {
				loopingChannel2.Pause();
			}
		}
	}
	
	public void Resume() {
		if (paused) {
			paused = false;

			if (channel1Paused) {
				loopingChannel1.Play();
			}
			
			if (channel2Paused) {
				loopingChannel2.Play();
			}
			
			channel2Paused = false;
			channel1Paused = false;
		}
	}
}
