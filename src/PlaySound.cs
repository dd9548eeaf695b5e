/*
 * Plays a sound through the shared audio manager from UI or animation events, using the inspector
 * clip name or one passed in, with "click" for an empty name.
 */
using System;
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public string clipName;
    public void PlayClipFromAnimation()
    {
        PlayClip();
    }

    public void PlayClip()
    {
        if(clipName.Equals(string.Empty))
            Singleton<Managers>.Instance.Audio.PlaySound("click");
        else
            Singleton<Managers>.Instance.Audio.PlaySound(clipName);
    }

    public void PlayClip(string name)
    {
        if (name.Equals(string.Empty))
            Singleton<Managers>.Instance.Audio.PlaySound("click");
        else
            Singleton<Managers>.Instance.Audio.PlaySound(name);
    }
}
