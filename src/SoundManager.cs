using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SoundManager handle the playing of sounds. It uses pool of AudioSource objects and handle priority
/// </summary>
public class SoundManager : MonoBehaviour
{

	#region Singleton
	/// <summary>
	/// Set in Awake, so callers that run before this object's Awake see null; a second SoundManager
	/// replaces the first.
	/// </summary>
	private static SoundManager instance;
	public static SoundManager Instance { get { return instance; } }
	private void Awake()
	{
		instance = this;
	}
	#endregion

	private List<AudioSource> audioSourcePool = new List<AudioSource>();

	/// <summary>
	/// Plays a sound. If the sound is already playing it is restarted. When pool of AudioSource empty, create a new AudioSource OBJ. This keeps memory use to minimum
	/// and only create new AudioSource obj when its needed.
	/// </summary>
	/// <param name="sound">AudioClip to play.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	/// <param name="pitch">Pitch.</param>
	/// <param name="priority">if set to 0 - it will be most important, if set to 256 - it will be least important.</param>
	public AudioSource PlaySound(AudioClip sound, bool loop, float pitch=1, int priority=128)
	{
		if(sound == null)
			return null;

		AudioSource unusedAudioSource = null;

		// One pass both looks for the same clip already playing and remembers the first idle
		// source, so a busy pool gets no duplicate channel for a repeated clip.
		foreach (var item in audioSourcePool)
		{
			if(item.isPlaying)
			{
				if(item.clip == sound)
				{
					// A restarted clip keeps its old loop and priority; only pitch is updated
					// here.
					item.pitch = pitch;
					item.Play();
					return item;
				}
			}
			else if(unusedAudioSource == null)
			{
				unusedAudioSource = item;
			}
		}

		// Only if we have open Audio Source

		if(unusedAudioSource != null)
		{
			unusedAudioSource.clip = sound;
			unusedAudioSource.loop = loop;
			unusedAudioSource.pitch = pitch;
			unusedAudioSource.priority = priority;			
			unusedAudioSource.Play();
			return unusedAudioSource;
		}
		// If we have no open Audio Source
		else
		{
			// Create a new Audio Source GameObject for later use
			GameObject newAudioSource = new GameObject("Audio Source " + (audioSourcePool.Count+1));
			// Parented to the manager so the pooled sources share its lifetime and position.
			newAudioSource.transform.parent = transform;
			AudioSource newAudioSourceComponent = newAudioSource.AddComponent<AudioSource>();
			// The pool only grows; sources are never removed, so its size is the peak number of
			// sounds playing at once.
			audioSourcePool.Add(newAudioSourceComponent);
			
			newAudioSourceComponent.clip = sound;
			newAudioSourceComponent.loop = loop;
			newAudioSourceComponent.pitch = pitch;
			newAudioSourceComponent.priority = priority;
			newAudioSourceComponent.Play();
			return newAudioSourceComponent;
		}
	}

	/// <summary>
	/// Kills all sounds.
	/// </summary>
	public void KillAllSounds()
	{
		// Stops sources but keeps them in the pool for reuse.
		foreach (var item in audioSourcePool)
		{
			item.Stop ();
		}
	}
}
