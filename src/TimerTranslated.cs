/*
 * Counts down to a UTC end time, writes the remaining time into a TextMeshPro label about three
 * times a second, and raises TimeOut at zero. SetTimeLeft must run before Run: it fixes the end
 * time, optionally fetches localized unit labels and marks the timer ready. Run fetches the
 * localized format if TranslatePattern is set, shows the label and restarts the TimeGo coroutine
 * by name; Stop halts it by that name. The text either joins the enabled parts with their raw
 * labels or comes from one format string given all eight values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TimerTranslated : MonoBehaviour
{

    public bool UseHours = true;
    public bool UseMinutes = true;
    public bool UseSeconds = true;
    public bool UseMiliseconds = true;
    public bool UseTotal = false;
    public bool TranslatePattern = false;
    public bool TranslateTimeLabels = false;
    /// <summary>
    /// Without concatenation the format receives {0} hours, {1} hour label, {2} minutes, {3} minute
    /// label, {4} seconds, {5} second label, {6} milliseconds and {7} millisecond label. With
    /// concatenation only {0}, the joined string, is used.
    /// </summary>
    public string TextFromat = "{0}";
    public string HourLabel = "ч  ";
    public string MinuteLabel = "м ";
    public string SecondLabel = "с ";
    public string MsecondLabel = "мс ";
    public bool ConcatinateTimeParts = false;



    public TextMeshProUGUI lblTimer;
    private DateTime _endTime;
    private bool _initiated;
    public event Action TimeOut;

    //Translate
    private string _hText;
    private string _mText;
    private string _sText;
    private string _msText;
    private string _translatedFormat;

    public void SetTimeLeft(TimeSpan timeLeft)
    {
        // The end time is absolute, so the countdown stays correct however long the coroutine
        // waits between updates.
        _endTime = DateTime.UtcNow + timeLeft;
        if (TranslateTimeLabels)
        {
            _hText = I2.Loc.ScriptLocalization.Get(HourLabel);
            _mText = I2.Loc.ScriptLocalization.Get(MinuteLabel);
            _sText = I2.Loc.ScriptLocalization.Get(SecondLabel);
            _msText = I2.Loc.ScriptLocalization.Get(MsecondLabel);
        }
        _initiated = true;
    }

    public void Run()
    {
        if (!_initiated)
        {
            Debug.LogError("Timer !initiated");
            return;
        }
        if (TranslatePattern)
        {
            _translatedFormat = I2.Loc.ScriptLocalization.Get(TextFromat);
        }
        // Stopping first keeps a repeated Run from leaving two coroutines writing the label.
        Stop();
        Show();
        StartCoroutine("TimeGo");
    }

    public void Stop()
    {
        StopCoroutine("TimeGo");
    }

    public void Hide()
    {
        lblTimer.gameObject.SetActive(false);
    }

    public void Show()
    {
        lblTimer.gameObject.SetActive(true);
    }

    IEnumerator TimeGo()
    {
        var timeLeft = _endTime - DateTime.UtcNow;
        // If the end time has already passed, the loop never runs and TimeOut fires at once.
        while (timeLeft.CompareTo(TimeSpan.Zero) > 0)
        {
            if (lblTimer != null)
            {
                var resultText = string.Empty;
                // With UseTotal each unit is the whole remaining span in that unit, rounded. For
                // 1h20m left that gives h = 1 and m = 80; without UseTotal, m is the clock
                // component 20.
                var h = UseTotal ? Mathf.RoundToInt((float)timeLeft.TotalHours) : timeLeft.Hours;
                var m = UseTotal ? Mathf.RoundToInt((float)timeLeft.TotalMinutes) : timeLeft.Minutes;
                var s = UseTotal ? Mathf.RoundToInt((float)timeLeft.TotalSeconds) : timeLeft.Seconds;
                var ms = UseTotal ? Mathf.RoundToInt((float)timeLeft.TotalMilliseconds) : timeLeft.Milliseconds;
                // Concatenation appends the raw label fields, not the translated ones. With only
                // hours and minutes enabled and 1h20m left, it yields "1" + HourLabel + "20" +
                // MinuteLabel.
                if (ConcatinateTimeParts)
                {
                    resultText = "";
                    if (UseHours)
                    {
                        resultText += h + HourLabel;
                    }
                    if (UseMinutes)
                    {
                        resultText += m + MinuteLabel;
                    }
                    if (UseSeconds)
                    {
                        resultText += s + SecondLabel;
                    }
                    if (UseMiliseconds)
                    {
                        resultText += ms + MsecondLabel;
                    }
                    if (TranslatePattern)
                    {
                        lblTimer.text = String.Format(I2.Loc.ScriptLocalization.Get(TextFromat), resultText);
                    }
                    else
                    {
                        lblTimer.text = String.Format(TextFromat, resultText);
                    }
                }
                else
                {
                    if (TranslatePattern)
                    {
                        lblTimer.text = string.Format(_translatedFormat, h, _hText, m, _mText, s, _sText, ms, _msText);
                    }
                    else
                    {
                        lblTimer.text = String.Format(TextFromat, h, _hText, m, _mText, s, _sText, ms, _msText);
                    }
                }
            }
            // WaitForSeconds uses scaled time. The remaining time is then recomputed from the wall
            // clock.
            yield return new WaitForSeconds(0.33f);
            timeLeft = _endTime - DateTime.UtcNow;
        }
        OnTimeOut();
    }

    /// <summary>
    /// Reached only when the loop runs out; Stop ends the coroutine without raising TimeOut.
    /// </summary>
    private void OnTimeOut()
    {
        Debug.Log("OnTimeOut");
        if (TimeOut != null)
        {
            TimeOut();
        }
    }
}
