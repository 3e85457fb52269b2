/*
 * Keeps a fixed pool of AudioSource components on this object and hands them out for one-shot,
 * positioned and looping clips. Each request takes the least recently used idle channel or,
 * failing that, one less important than the request, and tells the director so it drops any loop
 * that owned it. Positioned sounds get volume and pan recomputed each frame in Update by the
 * director. Director must be set before any play call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioChannelBank : MonoBehaviour {
	
	public int channelCount;
	public int minimumChannelCount;
	private AudioDirector director;
	
	/// <summary>
	/// Ordered from least to most recently started, because PlayOnChannel moves each channel it
	/// uses to the end, so both searches reach the oldest channels first.
	/// </summary>
	private List<ChannelRecord> recentlyUsedChannels = new List<ChannelRecord>();
	
	private ChannelRecord[] channels;
	
	private List<ChannelRecord> channelsIn3D = new List<ChannelRecord>();

	private bool soundEnabled;

	private class ChannelRecord {
		public AudioSource channel;
		public Vector3 position;
		public float maxVolume;
		public bool fake3D;
		public bool wasPlayingBeforePause;
	}
	
	public AudioDirector Director {
		set { director = value; }
	}
	
	void Awake() {
		// On any device quality other than Normal, the pool is cut to minimumChannelCount before
		// the sources are created.
		if (QualityControlManager.GetInstance().Quality != QualityControlManager.DeviceQuality.Normal) {
			channelCount = minimumChannelCount;
		}
		
		channels = new ChannelRecord[channelCount];
		
		for (int i = 0; i < channelCount; ++i) {
			channels[i] = new ChannelRecord();
			
			channels[i].channel = gameObject.AddComponent<AudioSource>();
			channels[i].channel.playOnAwake = false;
			channels[i].channel.loop = false;
			
			recentlyUsedChannels.Add(channels[i]);
		}
	}

	private ChannelRecord FindFreeChannel(int maxPriority) {
		ChannelRecord channel = null;
		
		for (int i = 0; i < recentlyUsedChannels.Count; ++i) {
			ChannelRecord record = recentlyUsedChannels[i];
			if (!record.channel.isPlaying && !record.channel.loop) {
				channel = record;
				break;
			}	
		}
		
		if (channel == null) {
			for (int i = 0; i < recentlyUsedChannels.Count; ++i) {
				ChannelRecord record = recentlyUsedChannels[i];
				// Unity priority counts up from 0 as most important, so this steals a channel less
				// important than the request, even one still playing or looping. Example: a
				// request at 128 may take a channel at 200 but not one at 128.
				if (record.channel.priority > maxPriority) {
					channel = record;
					break;
				}
			}
		}
		
		if (channel != null) {
			// The director clears the looping record that held this source, so that loop no longer
			// treats the source as its own.
			director.OnSourceReuse(channel.channel);
		}
				
		return channel;
	}

	private ChannelRecord FindChannelBySource(AudioSource source) {
		ChannelRecord record = null;
		
		for (int i = 0; i < channels.Length; ++i) {
			if (channels[i].channel == source) {
				record = channels[i];
				break;
			}
		}
		
		return record;
	}
	
	private ChannelRecord FindChannelByClip(AudioClip clip) {
		ChannelRecord record = null;
		
		for (int i = 0; i < channels.Length; ++i) {
			if (channels[i].channel.clip == clip) {
				record = channels[i];
				break;
			}
		}
		
		return record;
	}

	private void PlayOnChannel(AudioClip clip, ChannelRecord channel, float volume, int priority) {
		recentlyUsedChannels.Remove(channel);
		recentlyUsedChannels.Add(channel);
		
		channel.fake3D = false;
		channelsIn3D.Remove(channel);
		channel.maxVolume = volume;
		channel.position = Vector3.zero;
		// With sound off the flag stays false, so ToggleSound(true) will not replay this clip.
		channel.wasPlayingBeforePause = soundEnabled;
		
		AudioSource source = channel.channel;
		source.Stop();
		
		source.volume = volume;
		source.pan = 0;
		source.priority = priority;
		source.clip = clip;
		source.Play();
	}
	
	private void SetAs3D(ChannelRecord channel, Vector3 position, float minDistance, float maxDistance) {
		channel.fake3D = true;
		channel.position = position;

		AudioSource source = channel.channel;
		// PlayOnChannel already started the source, so it is restarted here to apply the new
		// distances.
		source.Stop();
		
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		
		source.Play();
		
		channelsIn3D.Add(channel);
	}
	
	public void PlayOneShot(AudioClip clip, float volume, int priority) {
		ChannelRecord record = FindFreeChannel(priority);
		if (record != null) {
			PlayOnChannel(clip, record, volume, priority);
			// PlayOnChannel leaves loop unchanged, so a channel taken from a loop by priority
			// would keep looping without this.
			record.channel.loop = false;
		}
	}
	
	public void PlayOneShot3D(AudioClip clip, float volume, int priority, Vector3 position, float minDistance, float maxDistance) {
		ChannelRecord record = FindFreeChannel(priority);
		if (record != null) {
			PlayOnChannel(clip, record, volume, priority);
			record.channel.loop = false;
			
			SetAs3D(record, position, minDistance, maxDistance);
		}
	}
	
	public AudioSource PlayLooping(AudioClip clip, float volume, int priority) {
		ChannelRecord record = FindFreeChannel(priority);
		
		AudioSource source = null;
		
		if (record != null) {
			PlayOnChannel(clip, record, volume, priority);
			record.channel.loop = true;
			source = record.channel;
		}
		
		return source;
	}
	
	public void StopLooping(AudioClip clip, AudioSource source) {
		ChannelRecord record = FindChannelBySource(source);
		
		if (record != null) {
			// The source may have been handed to another clip since; then nothing is touched.
			if (record.channel.clip == clip) {
				record.channel.Stop();
				record.channel.loop = false;
				record.wasPlayingBeforePause = false;
			}
		}
	}

	public void PauseLooping(AudioClip clip, AudioSource source) {
		ChannelRecord record = FindChannelBySource(source);
		
		if (record != null) {
			if (record.channel.clip == clip) {
				record.channel.Pause();
			}
		}
	}

	public void ResumeLooping(AudioClip clip, AudioSource source) {
		ChannelRecord record = FindChannelBySource(source);

		if (record != null) {
			if (record.channel.clip == clip) {
				if (!record.channel.isPlaying) {
					record.channel.Play();
				}
			}
		}
	}

	void Update() {
		if (soundEnabled) {
			// Walking backwards makes the swap-with-last removal safe, since the element moved
			// into slot i was already visited. Example: with three entries and entry 0 stopped,
			// entry 2 moves to slot 0 and the list shrinks to two.
			for (int i = channelsIn3D.Count - 1; i >= 0; --i) {
				if (channelsIn3D[i].channel.isPlaying) {
					director.Fake3DSound(channelsIn3D[i].channel, channelsIn3D[i].position, channelsIn3D[i].maxVolume);
				} else {
					// remove since it isn't playing anymore
					channelsIn3D[i] = channelsIn3D[channelsIn3D.Count - 1];
					channelsIn3D.RemoveAt(channelsIn3D.Count - 1);
				}
			}
		}
	}

	public void ToggleSound(bool enabled) {
		soundEnabled = enabled;

		// toggle all non-looping sounds that are playing
		if (!enabled) {
			// Looping channels are skipped; the director pauses and resumes them itself.
			for (int i = 0; i < channelCount; ++i) {
				if (!channels[i].channel.loop) {
					channels[i].wasPlayingBeforePause = channels[i].channel.isPlaying;
					channels[i].channel.Pause();
				}
			}
		} else {
			for (int i = 0; i < channelCount; ++i) {
				if (!channels[i].channel.loop && channels[i].wasPlayingBeforePause) {
					channels[i].channel.Play();
				}
			}
		}
	}
}
