/*
 * Plays positional game sounds and UI sounds through static methods backed by the
 * Manager<SoundManager> instance. Init must run before PlaySound, because it builds the lookup
 * from gameSounds and a fixed pool of maxAudioSources sources. PlaySound takes the first idle
 * pooled source, picks one of the entry's clips at random, moves the source to the given position
 * and plays it. If every source is busy, the sound is dropped. UI sounds play as one-shots on
 * uiAudio, and Update keeps the listener above the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Manager<SoundManager>
{
    /// <summary>
    /// Static and rebuilt by each Init; when gameSound entries are duplicated, the later one wins.
    /// </summary>
    private static Dictionary<GameSound, SoundEntry> soundLookup;
    public List<SoundEntry> gameSounds;

    public bool gameSoundsEnabled = true;

    public Dictionary<UISound, AudioClip> uiSounds;

    public AudioSource audioPrefab;

    public int maxAudioSources = 10;
    private static List<AudioSource> audioSources;

    public enum GameSound
    {
        TURRET_WARMUP = 100,
        TURRET_FIRE = 101,
        MISSILE_LAUNCH = 201,
        MISSILE_BLAST = 205,
        PROJECTILE_IMPACT = 500,
        SHIP_COLLISION = 501,
        MODULE_BREAK = 601,
        MODULE_SHATTER = 602,
        MODULE_DEATH = 610,
        WARP_OUT = 1001,
        WARP_IN = 1002,
        NEXUS_ACTIVATE = 1100,
        PICKUP_DEFAULT = 2001
    }

    public static void PlaySound(GameSound sound, Vector3 position, float volume = 0.5f)
    {
        if (!Manager<SoundManager>.Instance.gameSoundsEnabled) return;

        AudioSource audioSource = GetAudioSource();
        // Null means every pooled source is playing, so the sound is skipped, not queued.
        if (audioSource != null)
        {
            SoundEntry sndEntry;
            soundLookup.TryGetValue(sound, out sndEntry);

            if (sndEntry != null && sndEntry.sounds != null && sndEntry.sounds.Count > 0)
            {
                AudioClip clip;
                if (sndEntry.sounds.Count == 1) clip = sndEntry.sounds[0];
                else
                {
                    // The int maximum is exclusive, so three clips give an index of 0, 1 or 2.
                    int index = UnityEngine.Random.Range(0, sndEntry.sounds.Count);
                    clip = sndEntry.sounds[index];
                }
                audioSource.clip = clip;
                audioSource.volume = volume;
                audioSource.transform.position = position;
                audioSource.Play();
            }
            else
            {
                Debug.Log("No sound entries for " + sound);
            }
        }
    }

    private static AudioSource GetAudioSource()
    {
        foreach (AudioSource audio in audioSources)
        {
            if (!audio.isPlaying)
            {
                return audio;
            }
        }

        return null;
    }

    public static void PlayUI(UISound sound)
    {
        if (Manager<SoundManager>.Instance.uiSounds.ContainsKey(sound))
        {
            // PlayOneShot lets UI sounds overlap on the single uiAudio source without cutting each
            // other off.
            Manager<SoundManager>.Instance.uiAudio.PlayOneShot(Manager<SoundManager>.Instance.uiSounds[sound]);
        }
        else
        {
            // UI sounds with no mapping fall back to the MISSING clip.
            Manager<SoundManager>.Instance.uiAudio.PlayOneShot(Manager<SoundManager>.Instance.uiSounds[UISound.MISSING]);
        }
    }

    public override void Init()
    {
        base.Init();

        // Assign our reference list of game sounds to a dictionary for easy lookup
        soundLookup = new Dictionary<GameSound, SoundEntry>();
        foreach(SoundEntry se in gameSounds)
        {
            soundLookup[se.gameSound] = se;
        }

        // Create all the sources available to our prefab so that we have a good idea how many we can play at any given time, without
        // worry about creating new ones
        audioSources = new List<AudioSource>();
        for (int i = 0; i < maxAudioSources; i++)
        {
            AudioSource audioSource = GameObject.Instantiate(audioPrefab);
            // The pool size is fixed at Init; changing maxAudioSources afterwards has no effect.
            audioSource.transform.parent = this.transform;
            audioSources.Add(audioSource);
        }
    }

    private void Awake()
    {
        if (uiSounds == null) uiSounds = new Dictionary<UISound, AudioClip>();
    }

    #region Trucks

    public float micElevation;

    public AudioListener microphone;
    public AudioSource uiAudio;
    void Update()
    {
        // Keeps the listener micElevation units above the player's position each frame.
        microphone.transform.position = Player.PlayerPosition + Vector3.up*micElevation;
    }

    #endregion
}

/// <summary>
/// Maps one GameSound to its candidate clips; PlaySound picks among them at random.
/// </summary>
[System.Serializable]
public class SoundEntry
{
    public SoundManager.GameSound gameSound;
    public List<AudioClip> sounds;
}
