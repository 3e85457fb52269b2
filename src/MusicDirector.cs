// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class MusicDirector : MonoBehaviour { public static MusicDirector GetInstance() { return null; } public bool MusicEnabled; public void Play(AudioClip c) {} public void Stop() {} public void StopImmediate() {} public void PlaySyncImmediate(AudioClip c) {} }
