/*
 * Runs a loading screen. LounchLoading picks a random hint and plays the show trigger, and Update
 * mirrors ProgressBarValue (0 to 100) onto the slider and percent label. LoadingGamePlay keeps the
 * screen alive across the scene load, and the object is destroyed once the hide animation reports
 * completion.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenLogic : MonoBehaviour
{
	public Animator Animator;

	public Slider Slider;
	public TextMeshProUGUI SliderLabel;
	public LoadingScreenFlyingText FlyingText;
	public TextMeshProUGUI Hint;
	public float ProgressBarValue;
    public int HintsCount = 6;

    /// <summary>
    /// Starts at a value the progress does not take, so the first Update always draws.
    /// </summary>
    private float _lastProgressBarValue = -100;

	public void LounchLoading()
	{
        if (Hint != null)
        {
			int index = Random.Range(0, HintsCount) + 1;
			Hint.text = I2.Loc.LocalizationManager.GetTermTranslation("HintsAndPhrases/LoadingScreen/Hint" + index);
        }

		gameObject.SetActive(true);

		Animator.SetTrigger("show");
	}

	public void RunFlyingText()
	{
		FlyingText.Run();
	}

	public void StopFlyingText()
	{
		FlyingText.Stop();
	}

	private void Update()
	{
		// Show progress
		if (ProgressBarValue != _lastProgressBarValue)
		{
			Slider.value = ProgressBarValue / 100f;
			// The label is clamped to 1 to 100, so a value of 0 shows "1%".
			SliderLabel.text = Mathf.RoundToInt(Mathf.Clamp(ProgressBarValue, 1, 100)) + "%";
			_lastProgressBarValue = ProgressBarValue;
		}
	}

	public void LoadingGamePlay()
	{
		Debug.LogError("loading scene " + Time.realtimeSinceStartup);
		DontDestroyOnLoad(gameObject);
		Application.LoadLevel("game play");
	}

	public void HideLoadingScreen()
    {
        Animator.SetTrigger("hide");
    }

	public void OnHideLoadingScreenComplete()
	{
		Destroy(gameObject);
	}
}
