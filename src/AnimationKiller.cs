/*
 * Tracks tweens that subclasses register so they can be stopped together or checked for activity.
 * The list is created on first registration, and KillAllAnimations swaps in a fresh empty list, so
 * later registrations start over.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AnimationKiller : MonoBehaviour
{
    protected List<Tween> _tweens;

    protected void AddTweenInList(Tween tween)
    {
        if (_tweens == null)
        {
            _tweens = new List<Tween>();
        }
        _tweens.Add(tween);
    }

    public void KillAllAnimations()
    {
        if (_tweens == null)
        {
            return;
        }

        foreach (var tween in _tweens)
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }
        _tweens = new List<Tween>();
    }

    /// <summary>
    /// Only IsPlaying is checked, so paused tweens count as not animated.
    /// </summary>
    public bool IsAnimated()
    {
        if (_tweens == null)
        {
            return false;
        }

        foreach (var tween in _tweens)
        {
            if (tween != null && tween.IsPlaying())
            {
                return true;
            }
        }
        return false;
    }
}
