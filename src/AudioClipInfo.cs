using System;
using UnityEngine;

/// <summary>
/// One named sound of an AudioInfoContainer: the clips to pick from and how to play them.
/// </summary>
[Serializable]
public class AudioClipInfo
{
    public string name;
    public AudioClip[] clips = new AudioClip[0];
    public float volume = 1f;
    public bool loop;
    public bool solo;
    public bool priority;
}
