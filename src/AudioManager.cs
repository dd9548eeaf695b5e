/*
 * Creates and owns a sounds player with ten pooled sources and a music player. Each player sits on
 * its own child object with an instantiated clip container and is seeded from the values in Init's
 * args. The volume and enabled properties keep a local copy, write the value to the Managers
 * preferences and forward it to the matching player. After a one-second delay the class hooks
 * scene loads, so each load stops sounds and lets the music player choose a track.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class AudioManagerArgs : ManagerArgs
{
	public bool SoundsEnabled;
	public bool MusicEnabled;
	public float SoundsVolume;
	public float MusicVolume;
	public AudioMixerGroup SoundsGroup;
	public AudioMixerGroup MusicGroup;
	public GameObject SoundsAudioContainerPrefab;
	public GameObject MusicAudioContainerPrefab;
}

public class AudioManager : MonoBehaviour, IManager
{
	protected AudioPlayer SoundsPlayer;
	protected AudioMusicPlayer MusicPlayer;

	private bool _musicEnabled;
	private bool _soundEnabled;
	private float _musicVolume;
	private float _soundVolume;

	public float SoundsVolume
	{
		get
		{
			return this._soundVolume;
		}
		set
		{
			// Preferences and the player are updated only on a real change; the backing field is
			// set either way.
			if (value != this._soundVolume)
			{
				Singleton<Managers>.Instance.Preferences.SoundVolume = value;
				this.SoundsPlayer.Volume = value;
			}
			this._soundVolume = value;
		}
	}

	public bool SoundsEnabled
	{
		get
		{
			return this._soundEnabled;
		}
		set
		{
			// Unlike the volume setters, the enabled setters write preferences and notify the
			// player on every assignment, even with an unchanged value.
			Singleton<Managers>.Instance.Preferences.SoundsEnabled = value;
			this._soundEnabled = value;
			this.SoundsPlayer.SoundsEnabled = this._soundEnabled;
		}
	}

	public float MusicVolume
	{
		get
		{
			return this._musicVolume;
		}
		set
		{
			if (value != this._musicVolume)
			{
				Singleton<Managers>.Instance.Preferences.MusicVolume = value;
				this.MusicPlayer.Volume = value;
			}
			this._musicVolume = value;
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
			Singleton<Managers>.Instance.Preferences.MusicEnabled = value;
			this._musicEnabled = value;
			this.MusicPlayer.MusicEnabled = this._musicEnabled;
		}
	}

	public void Init(ManagerArgs args)
	{
		// The cast throws InvalidCastException if args is not an AudioManagerArgs.
		AudioManagerArgs audioManagerArgs = (AudioManagerArgs)args;
		// Fields are set directly, not through the properties, because the players do not exist
		// yet and the setters dereference them.
		this._soundEnabled = audioManagerArgs.SoundsEnabled;
		this._soundVolume = audioManagerArgs.SoundsVolume;
		GameObject soundsPlayerObject = new GameObject();
		soundsPlayerObject.name = "Sounds Player";
		soundsPlayerObject.transform.parent = base.transform;
		this.SoundsPlayer = soundsPlayerObject.AddComponent<AudioPlayer>();
		GameObject soundsContainerObject = UnityEngine.Object.Instantiate<GameObject>(audioManagerArgs.SoundsAudioContainerPrefab);
		soundsContainerObject.name = "Audio Container Sounds";
		soundsContainerObject.transform.parent = soundsPlayerObject.transform;
		// GetComponent returns null if the prefab has no AudioInfoContainer, and the player's Play
		// and Stop then do nothing.
		this.SoundsPlayer.SoundsContainer = soundsContainerObject.GetComponent<AudioInfoContainer>();
		this.SoundsPlayer.Init(10, audioManagerArgs.SoundsGroup, this._soundVolume, this._soundEnabled);
		
		this._musicEnabled = audioManagerArgs.MusicEnabled;
		this._musicVolume = audioManagerArgs.MusicVolume;
		GameObject musicPlayerObject = new GameObject();
		musicPlayerObject.name = "Music Player";
		musicPlayerObject.transform.parent = base.transform;
		this.MusicPlayer = musicPlayerObject.AddComponent<AudioMusicPlayer>();
		GameObject musicContainerObject = UnityEngine.Object.Instantiate<GameObject>(audioManagerArgs.MusicAudioContainerPrefab);
		musicContainerObject.name = "Audio Container Music";
		musicContainerObject.transform.parent = musicPlayerObject.transform;
		this.MusicPlayer.MusicContainer = musicContainerObject.GetComponent<AudioInfoContainer>();
		this.MusicPlayer.Init(audioManagerArgs.MusicGroup, this._musicVolume, this._musicEnabled);
		// Subscribing to sceneLoaded is delayed by one second, so scene loads within that window
		// are not forwarded to the players.
		base.Invoke("SetLoadSceneEvents", 1f);
	}

	private void SetLoadSceneEvents()
	{
		SceneManager.sceneLoaded += delegate(Scene scene, LoadSceneMode loadSceneMode)
		{
			// Sounds are stopped on every load; the music player receives the scene name and
			// switches track only for names it maps.
			SoundsPlayer.LevelWasLoaded();
			MusicPlayer.LevelWasLoaded(scene.name);
		};
	}

	public void PlaySound(string name, float volume = -1f, float playbackPosition = 0f)
	{
		if (!this.SoundsEnabled)
		{
			return;
		}
		this.SoundsPlayer.Play(name, volume, playbackPosition);
	}

	public void StopSound(string name)
	{
		this.SoundsPlayer.Stop(name);
	}

	private void StopSound()
	{
		this.SoundsPlayer.Stop();
	}

	public void StartPlayMusic()
	{
		this.MusicPlayer.StartPlayMusic();
	}

	public void StopMusic()
	{
		this.MusicPlayer.Stop();
	}
}
