/*
 * Finds the first clip entry whose name matches exactly, or returns a new default entry for a
 * null, empty or unmatched name.
 */
using System;
using UnityEngine;

public class AudioInfoContainer : MonoBehaviour
{
	public AudioClipInfo[] clips;

	public AudioClipInfo GetAudioClipInfo(string name)
	{
		AudioClipInfo result = new AudioClipInfo();
		if (string.IsNullOrEmpty(name))
		{
			return result;
		}
		for (int i = 0; i < this.clips.Length; i++)
		{
			if (name.Equals(this.clips[i].name))
			{
				return this.clips[i];
			}
		}
		return result;
	}
}
