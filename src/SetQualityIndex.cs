/*
 * Two buttons choose between quality levels 1 and 2. Each handler disables its own button, enables
 * the other and stores the level, while OnEnable sets both buttons from the stored level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetQualityIndex : MonoBehaviour {
	public Button OnButton;

	public Button OffButton;
	
	void OnEnable()
	{
		var currentQuality = Managers.Instance.Quality.GetQuality();
		OnButton.interactable = currentQuality == 2;
		OffButton.interactable = currentQuality <= 1;
	}

	public void On()
	{
		OnButton.interactable = false;
		OffButton.interactable = true;
		Managers.Instance.Quality.SetQuality(1);
	}

	public void Off()
	{
		OnButton.interactable = true;
		OffButton.interactable = false;
		Managers.Instance.Quality.SetQuality(2);
	}
}
