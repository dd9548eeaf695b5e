/*
 * Plays its clip after a delay of time seconds each time the component is enabled, and with
 * autoStop set stops that clip on disable.
 */
using UnityEngine;

public class PlaySoundAuto : MonoBehaviour
{
	public string clipName;
	public float time;
	public bool autoStop;

	private void OnEnable()
	{
		base.Invoke("PlaySound", this.time);
	}

	private void PlaySound()
	{
		Singleton<Managers>.Instance.Audio.PlaySound(this.clipName, -1f, 0f);
	}

	private void OnDisable()
	{
		if (this.autoStop)
		{
			Singleton<Managers>.Instance.Audio.StopSound(this.clipName);
		}
	}
}
