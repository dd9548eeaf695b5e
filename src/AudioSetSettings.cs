/*
 * Links two sliders and two toggle actions to the shared audio settings: OnEnable copies the
 * stored music and sound volumes into whichever sliders are assigned, and the public methods write
 * slider values back or flip the enabled flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSetSettings : MonoBehaviour
{
  public Slider MusicSlider;

  public Slider SoundSlider;

  void OnEnable()
  {
    if (MusicSlider != null)
    {
      MusicSlider.value = Managers.Instance.Audio.MusicVolume;
    }
    if (SoundSlider != null)
    {
      SoundSlider.value = Managers.Instance.Audio.SoundsVolume;
    }
  }

  public void SetMusicVolume()
  {
    Managers.Instance.Audio.MusicVolume = MusicSlider.value;
  }

  public void SwitchMusic()
  {
    Managers.Instance.Audio.MusicEnabled = !Managers.Instance.Audio.MusicEnabled;
  }

  public void SetSoundVolume()
  {
    Managers.Instance.Audio.SoundsVolume = SoundSlider.value;
  }

  public void SwitchSound()
  {
    Managers.Instance.Audio.SoundsEnabled = !Managers.Instance.Audio.SoundsEnabled;
  }
}
