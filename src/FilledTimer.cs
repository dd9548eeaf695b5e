/*
 * Drains two fill images from full to empty over a duration measured in UTC clock time, so
 * Time.timeScale has no effect. The second image fades in as it empties. Run restarts the
 * coroutine, and Stop, or the time running out, hides both images.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FilledTimer : MonoBehaviour
{
    public Image FirstFilledImage;
    public Image SecondFilledImage;

    protected DateTime _endTime;
    protected TimeSpan _duration;

	void Start ()
	{
	    FirstFilledImage.enabled = false;
	    SecondFilledImage.enabled = false;
	    SetAlpha(SecondFilledImage, 0);
	}

    public void Run(TimeSpan duration)
    {
        _endTime = DateTime.UtcNow + duration;
        _duration = duration;

        FirstFilledImage.enabled = true;
        SecondFilledImage.enabled = true;

        // Stopping by name before starting keeps a single coroutine running when Run is called
        // again. The string form is needed so that StopCoroutine can match it.
        StopCoroutine("UpdateTimer");
        StartCoroutine("UpdateTimer");
    }

    public void Stop()
    {
        FirstFilledImage.enabled = false;
        SecondFilledImage.enabled = false;
        SetAlpha(SecondFilledImage, 0);

        StopCoroutine("UpdateTimer");
    }

    private void SetAlpha(Image image, float value)
    {
        var color = image.color;
        color.a = value;
        image.color = color;
    }

    IEnumerator UpdateTimer()
    {
        // This first value only decides whether the loop runs; a zero or negative duration skips
        // straight to Stop.
        var timeLeft = _endTime - DateTime.UtcNow;
        double secondsLeft = timeLeft.TotalSeconds;

        double secondsDuration = _duration.TotalSeconds;

        while (secondsLeft > 0)
        {
            timeLeft = _endTime - DateTime.UtcNow;
            secondsLeft = timeLeft.TotalSeconds;

            // This is the fraction of time left. For example, 3 s left of 10 gives fill 0.3 and
            // alpha 0.7 on the second image.
            float value = (float)(secondsLeft / secondsDuration);
            FirstFilledImage.fillAmount = value;
            SecondFilledImage.fillAmount = value;
            SetAlpha(SecondFilledImage, 1-value);

            yield return null;
        }

        Stop();

        yield return null;
    }
}
