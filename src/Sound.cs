/*
 * Holds one audio entry's clip and playback settings; the Inspector limits volume to 0–1 and pitch
 * to 0.1–3.
 */
using UnityEngine.Audio;
using UnityEngine;
using System;

[System.Serializable]
public class Sound
{
    public string name;
    public string type;

    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;

    [Range(.1f, 3f)]
    public float pitch;

    public bool loop;
    [HideInInspector]
    public AudioSource source;
}
