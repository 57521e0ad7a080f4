/*
 * Plays one of several clips chosen at random, picking the next clip right after each play so the
 * following call sounds different. Awake picks the first clip.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameSound : MonoBehaviour
{
    public List<AudioClip> variants;

	private AudioSource _audio;

	private AudioSource Audio
	{
		get
		{
			if (_audio == null)
			{
			    _audio = GetComponent<AudioSource>();
			}
			return _audio;
		}
	}

	void Awake()
	{
		Audio.clip = ChooseClip();
	}

    public void Play()
    {
		// A call made while a clip is still playing is dropped, not queued.
		if (Audio.isPlaying)
		{
			return;
		}
        Audio.PlayOneShot(Audio.clip);
		Audio.clip = ChooseClip();
    }

	private AudioClip ChooseClip()
	{
		// An empty variants list yields a null clip.
		if (variants.Count == 0)
		{
			return null;
		}
		return variants[Random.Range(0, variants.Count)];
	}
}
