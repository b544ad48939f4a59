/*
 * Keeps one persistent audio object that builds an AudioSource for every configured Sound and
 * plays or stops them by name. In Awake a second copy destroys itself; otherwise the sounds are
 * sorted into music and weapons lists, and each sound gets its own source routed to the mixer
 * group that matches its type. Other scripts reach it with FindObjectOfType and call PlaySound or
 * StopSound with a Sound name.
 */
using UnityEngine;
using System;

using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    [HideInInspector] public float mainVolume = 1f;
    [HideInInspector] public float musicVolume = 1f;
    [HideInInspector] public float weaponsVolume = 1f;

    public AudioMixerGroup mainGroup;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup weaponsGroup;

    public Sound[] sounds;

    [HideInInspector] public Sound[] music;
    [HideInInspector] public Sound[] weapons;

    public static AudioManager instance;

    private void Awake()
    {
        // This runs before the duplicate check, so the first instance carries across scene loads
        // and later copies are destroyed.
        DontDestroyOnLoad(gameObject);

        if (instance == null )
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        //sorts music and weapons into their own arrays
        foreach (Sound s in sounds)
        {
            if (s.type == "Music")
            {
                // The array grows by one per match, so music and weapons keep the order the sounds
                // have in the sounds array.
                Array.Resize(ref music, music.Length + 1);
                music[music.Length - 1] = s;
            }

            if (s.type == "Weapons")
            {
                Array.Resize(ref weapons, weapons.Length + 1);
                weapons[weapons.Length - 1] = s;
            }
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;

            // A type outside these three cases leaves the source without a mixer group.
            switch (s.type)
            {
                case "Master":
                    s.source.outputAudioMixerGroup = mainGroup;
                    break;
                case "Music":
                    s.source.outputAudioMixerGroup = musicGroup;
                    break;
                case "Weapons":
                    s.source.outputAudioMixerGroup = weaponsGroup;
                    break;
            }
        }
    }

    public void PlaySound (string name)
    {
        // Array.Find returns the first match, so when names repeat only the earliest Sound plays.
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.Log("Track name \"" + name + "\" does not exist");
            return;
        }

        s.source.Play();
    }

    public void StopSound(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.Log("Track name \"" + name + "\" does not exist");
            return;
        }

        s.source.Stop();

    }
}
