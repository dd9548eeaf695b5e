/*
 * Plays one music track at a time, picked by scene name: "main menu" and "game play" map to their
 * own clips, and switching clips fades the old track out as the new one fades in. Tracks come from
 * SoundTrack, survive scene loads and report through a destroy event, which restarts the clip when
 * a track ends while music is enabled. Volume lives on the mixer as a decibel parameter.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioMusicPlayer : MonoBehaviour
{
	public AudioInfoContainer MusicContainer;

	private AudioMixerGroup _mixerGroup;
	private SoundTrack _currentTrack;
	private bool _isMenu;
	private bool _initiated;

	private bool _enabledInit;
	private float _volumeInit;

	public float Volume
	{
		get
		{
			float num;
			// Inverse of the setter: -40 dB maps to (-40 + 80) / 80 = 0.5, and cubing gives 0.125.
			this._mixerGroup.audioMixer.GetFloat("Music Volume", out num);
			num += 80f;
			num /= 80f;
			return Mathf.Pow(num, 3f);
		}
		set
		{
			float num = value;
			// Takes the cube root, then scales into -80..0 dB: 0.125 gives 0.5, then 40, then -40
			// dB; 1 gives 0 dB and 0 gives -80 dB.
			num = Mathf.Pow(num, 0.33333334f);
			num *= 80f;
			num -= 80f;
			this._mixerGroup.audioMixer.SetFloat("Music Volume", num);
		}
	}

	public bool MusicEnabled
	{
		get
		{
			return this._musicEnabled;
		}
		set
		{
			if (!value)
			{
				this.Stop();
			}
			if (!this._musicEnabled && value)
			{
				// The field is set before LevelWasLoaded because that method returns early while
				// music is disabled.
				this._musicEnabled = value;
				this.LevelWasLoaded(Application.loadedLevelName);
			}
			this._musicEnabled = value;
		}
	}

	public void Init(AudioMixerGroup group, float volume, bool enabled)
	{
		this._mixerGroup = group;
		this._initiated = true;
		this._enabledInit = enabled;
		this._volumeInit = volume;
		base.Invoke("SetVolume", 0.25f);
	}

	private void SetVolume()
	{
		// Enabling runs first; if the flag is already true, as it is by default, no track is
		// started here.
		this.MusicEnabled = this._enabledInit;
		this.Volume = this._volumeInit;
	}

	public void Stop()
	{
		if (!this._initiated)
		{
			return;
		}
		if (this.MusicContainer == null)
		{
			return;
		}
		if (this._currentTrack != null)
		{
			this._currentTrack.DestroyTrack();
		}
	}

	public void StartPlayMusic()
	{
		this.LevelWasLoaded("main menu");
	}

	public void LevelWasLoaded(string levelName)
	{
		if (!this.MusicEnabled)
		{
			return;
		}
		if (this.MusicContainer == null)
		{
			return;
		}
		string clipName = null;
		if (levelName != null)
		{
			if (!(levelName == "game play"))
			{
				if (levelName == "main menu")
				{
					this._isMenu = true;
					clipName = this._menuClip;
				}
			}
			else
			{
				this._isMenu = false;
				clipName = this._gamePlayClip;
			}
		}
		if (this._currentTrack != null)
		{
			// A track already playing the wanted clip is left untouched, so reloading the same
			// scene does not restart the music.
			if (!this._currentTrack.AudioSrc.clip.name.Equals(clipName))
			{
				base.StartCoroutine(this.FadeOut(this._currentTrack));
				AudioClipInfo audioClipInfo = this.MusicContainer.GetAudioClipInfo(clipName);
				this._currentTrack = SoundTrack.PlaySound(audioClipInfo.clips[0], audioClipInfo.volume, 1f, 0f, 0f, this._mixerGroup);
				this._currentTrack.destroy_action += new DestroySound(this.OnDestroySound);
				UnityEngine.Object.DontDestroyOnLoad(this._currentTrack);
				base.StartCoroutine(this.FadeIn(this._currentTrack, audioClipInfo.volume));
			}
		}
		else
		{
			AudioClipInfo audioClipInfo = this.MusicContainer.GetAudioClipInfo(clipName);
			this._currentTrack = SoundTrack.PlaySound(audioClipInfo.clips[0], audioClipInfo.volume, 1f, 0f, 0f, this._mixerGroup);
			this._currentTrack.destroy_action += new DestroySound(this.OnDestroySound);
			UnityEngine.Object.DontDestroyOnLoad(this._currentTrack);
			base.StartCoroutine(this.FadeIn(this._currentTrack, audioClipInfo.volume));
		}
	}

	private IEnumerator FadeOut(SoundTrack track)
	{
		while (track.volume > 0.1f)
		{
			// Each frame keeps (1 - fadeRate * deltaTime) of the level, so with fadeRate 1 a level
			// of 1 takes about 2.3 s to fall below 0.1 at typical frame rates.
			track.volume = Mathf.Lerp(track.volume, 0f, this.fadeRate * Time.deltaTime);
			yield return null;
		}
		track.volume = 0f;
		yield return new WaitForSeconds(2.6f);
		track.DestroyTrack();
		yield break;
	}

	private IEnumerator FadeIn(SoundTrack track, float maxVolume)
	{
		while (track.volume < maxVolume - 0.05f)
		{
			// Volume follows playing_time directly; with maxVolume 0.8 the loop ends once
			// playing_time reaches 0.75, and the level then snaps to 0.8.
			track.volume = track.playing_time;
			yield return null;
		}
		track.volume = maxVolume;
		yield break;
	}

	private void OnProcessing(SoundTrack track)
	{
		// Starts a fade when under 2.5 s remain and unsubscribes, so the fade starts only once.
		if (track.length - track.playing_time < 2.5f)
		{
			base.StartCoroutine(this.FadeOut(track));
			track.processing -= new ProcessingSound(this.OnProcessing);
		}
	}

	private void OnDestroySound(SoundTrack track, bool atEndOfSound, float time_offset)
	{
		if (!this.MusicEnabled)
		{
			return;
		}
		// Only a track that ended by reaching its end restarts music, using the clip for the last
		// mapped scene kind; this restart has no fade-in.
		if (atEndOfSound)
		{
			if (this._currentTrack != null)
			{
				this._currentTrack.DestroyTrack();
			}
			string name = (!this._isMenu) ? this._gamePlayClip : this._menuClip;
			AudioClipInfo audioClipInfo = this.MusicContainer.GetAudioClipInfo(name);
			this._currentTrack = SoundTrack.PlaySound(audioClipInfo.clips[0], audioClipInfo.volume, 1f, 0f, 0f, this._mixerGroup);
			this._currentTrack.destroy_action += new DestroySound(this.OnDestroySound);
			UnityEngine.Object.DontDestroyOnLoad(this._currentTrack);
		}
	}

	public bool _musicEnabled = true;

	private string _menuClip = "main menu music";

	private string _gamePlayClip = "game play music";

	private float fadeRate = 1f;
}
