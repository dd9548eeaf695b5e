/*
 * Toggles music or sounds on the shared audio manager from UI buttons and refreshes an icon when
 * shown and after each toggle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SoundsOnOff : MonoBehaviour
{
	public Image image;
	public Sprite soundOn;
	public Sprite soundOff;
	public TextMeshProUGUI label;
	public string labelOn;
	public string labelOff;

	private void Start()
	{
		this.UpdateImage();
	}

	private void OnEnable()
	{
		this.UpdateImage();
	}

	public void SwitchMusic()
	{
		// Going through the manager's property also saves the new value to preferences.
		Singleton<Managers>.Instance.Audio.MusicEnabled = !Singleton<Managers>.Instance.Audio.MusicEnabled;
		this.UpdateImage();
	}

	public void SwitchSounds()
	{
		Singleton<Managers>.Instance.Audio.SoundsEnabled = !Singleton<Managers>.Instance.Audio.SoundsEnabled;
		this.UpdateImage();
	}

	private void UpdateImage()
	{
		if (this.image != null)
		{
			// The sprite shows the music state only, also after SwitchSounds.
			this.image.sprite = ((!Singleton<Managers>.Instance.Audio.MusicEnabled) ? this.soundOff : this.soundOn);
		}
	}
}
