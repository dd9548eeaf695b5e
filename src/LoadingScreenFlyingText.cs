/*
 * Shows or hides an animated label and fills it with a random localized phrase chosen from
 * numbered terms 1 to PhrasesCount.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class LoadingScreenFlyingText : MonoBehaviour
{
	public TextMeshProUGUI Label;
	public Animation Animation;

	public int PhrasesCount = 6;

	public void Run()
	{
		Label.gameObject.SetActive(true);
		Animation.Play();
	}

    public void Stop()
    {
        Animation.Stop();
        Label.gameObject.SetActive(false);
	}

	public void ChangeText()
	{
		// Integer Random.Range excludes its upper bound, so adding 1 gives 1 to PhrasesCount (1 to
		// 6 by default).
		int index = Random.Range(0, PhrasesCount) + 1;
		Label.text = LocalizationManager.GetTermTranslation("HintsAndPhrases/LoadingScreen/FlyPhrase_" + index);
	}
}
