/*
 * Plays short sounds through a fixed ring of AudioSources created by Init, all routed to one mixer
 * group. Play picks a random variant of a named entry and can refuse or restart a clip that is
 * already playing. It then takes the next source in the ring, cutting off whatever that source
 * held. Stop halts sources by clip name or all at once, and disabling sounds or loading a level
 * halts them all.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioPlayer : MonoBehaviour
{
	public AudioInfoContainer SoundsContainer;

	private bool _initiated;
	private AudioSource[] _audioSources;
	private int _currentSource;
	private AudioMixerGroup _mixerGroup;

	private bool _enabledInit;
	private float _volumeInit;

	public float Volume
	{
		get
		{
			float num;
			// Uses the same cubic mapping as the music player, on the "Sound Volume" parameter:
			// 0.125 corresponds to -40 dB.
			this._mixerGroup.audioMixer.GetFloat("Sound Volume", out num);
			num += 80f;
			num /= 80f;
			return Mathf.Pow(num, 3f);
		}
		set
		{
			float num = value;
			num = Mathf.Pow(num, 0.33333334f);
			num *= 80f;
			num -= 80f;
			this._mixerGroup.audioMixer.SetFloat("Sound Volume", num);
		}
	}

	public bool SoundsEnabled
	{
		get
		{
			return this._soundsEnabled;
		}
		set
		{
			if (!value)
			{
				this.Stop();
			}
			this._soundsEnabled = value;
		}
	}

	public void Init(int sourcesCount, AudioMixerGroup group, float volume, bool enabled)
	{
		this._mixerGroup = group;
		this._audioSources = new AudioSource[sourcesCount];
		for (int i = 0; i < sourcesCount; i++)
		{
			GameObject sourceObject = new GameObject();
			sourceObject.name = "Audio Source";
			sourceObject.transform.SetParent(base.transform);
			AudioSource audioSource = sourceObject.AddComponent<AudioSource>();
			audioSource.outputAudioMixerGroup = this._mixerGroup;
			this._audioSources[i] = audioSource;
		}
		this._initiated = true;
		this._enabledInit = enabled;
		this._volumeInit = volume;
		// The given volume and enabled state are applied by SetVolume 0.25 s later; until then
		// Play uses the default enabled flag.
		base.Invoke("SetVolume", 0.25f);
	}

	private void SetVolume()
	{
		this.SoundsEnabled = this._enabledInit;
		this.Volume = this._volumeInit;
	}

	public void Play(string name, float volume = -1f, float playbackPosition = 0f)
	{
		if (!this._initiated)
		{
			return;
		}
		if (this.SoundsContainer == null)
		{
			return;
		}
		if (!this.SoundsEnabled)
		{
			return;
		}
		AudioClipInfo audioClipInfo = this.SoundsContainer.GetAudioClipInfo(name);
		int clipIndex = UnityEngine.Random.Range(0, audioClipInfo.clips.Length);
		AudioClip audioClip = audioClipInfo.clips[clipIndex];
		// For solo entries, a matching clip already playing blocks the new play unless the entry
		// has priority, in which case every matching source is stopped and the sound starts again.
		if (audioClipInfo.solo)
		{
			AudioSource[] audioSources = this._audioSources;
			for (int i = 0; i < audioSources.Length; i++)
			{
				AudioSource audioSource = audioSources[i];
				if (audioSource.isPlaying && audioSource.clip != null && audioSource.clip.name.Equals(audioClip.name))
				{
					if (audioClipInfo.priority)
					{
						audioSource.Stop();
					}
					else
					{
						return;
					}
				}
			}
		}
		// Source volume is the requested level, or full since the mixer group applies the current
		// level, times the entry volume, e.g. 0.5 * 0.8 = 0.4.
		this._audioSources[this._currentSource].volume = ((volume < 0f) ? 1f : volume) * audioClipInfo.volume;
		this._audioSources[this._currentSource].clip = audioClip;
		this._audioSources[this._currentSource].loop = audioClipInfo.loop;
		this._audioSources[this._currentSource].time = playbackPosition;
		this._audioSources[this._currentSource].Play();
		// Round robin: with ten sources, the play after index 9 uses index 0 again, even if that
		// source is still playing.
		this._currentSource++;
		this._currentSource %= this._audioSources.Length;
	}

	public void Stop(string clipName)
	{
		if (!this._initiated)
		{
			return;
		}
		if (this.SoundsContainer == null)
		{
			return;
		}
		AudioSource[] audioSources = this._audioSources;
		for (int i = 0; i < audioSources.Length; i++)
		{
			AudioSource audioSource = audioSources[i];
			// Matches the AudioClip's own name, not the container entry name used by Play, so a
			// stop only hits clips whose asset name equals clipName.
			if (audioSource.isPlaying && audioSource.clip != null && audioSource.clip.name.Equals(clipName))
			{
				audioSource.Stop();
				audioSource.loop = false;
			}
		}
	}

	public void Stop()
	{
		if (!this._initiated)
		{
			return;
		}
		if (this.SoundsContainer == null)
		{
			return;
		}
		AudioSource[] audioSources = this._audioSources;
		for (int i = 0; i < audioSources.Length; i++)
		{
			AudioSource audioSource = audioSources[i];
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
				audioSource.loop = false;
			}
		}
	}

	public void LevelWasLoaded()
	{
		this.Stop();
	}

	public bool _soundsEnabled = true;
}
