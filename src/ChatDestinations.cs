/*
 * Lets the player pick a chat receiver from a toggle group and slides the panel in or out with
 * DOTween. Init fills the radio slots and the toggles hold the choice. ChangeState sets the
 * animator size and starts a slide. Show and Hide share one sequence and kill any running one, so
 * two tweens never move Mover at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChatDestinations : MonoBehaviour
{
    public ToggleGroup ToggleGroup;
    public Toggle FirstToggle;
    public Toggle SecondToggle;
    public ChatRadioItem[] RadioItems;

    public Animator Animator;
    public RectTransform Mover;
    private Sequence _sequence;
    private bool _hidden;
    private float _totalDuration = 0.4f;
    private float _hiddenPos = -80f;

    private bool _normalSize = true;

    /// <summary>
    /// Slot 0 gets receiver 0. Each other user, skipping the current player, fills the next slot
    /// with their position, so the slots follow userList order.
    /// </summary>
    public void Init(int currentPlayerPosition, List<UserItem> userList)
    {
        int index = 0;
        RadioItems[index].Init(index, "всем");
        foreach (var userItem in userList)
        {
            if (userItem.Position != currentPlayerPosition)
            {
                index++;
                RadioItems[index].Init(userItem.Position, userItem.ScreenName);
            }
        }
    }

    /// <summary>
    /// Returns the receiver of the first active toggle, or 0 when none is on, which is the value
    /// slot 0 carries.
    /// </summary>
    public int GetReceiverPosition()
    {
        foreach (Toggle toggle in ToggleGroup.ActiveToggles())
        {
            return toggle.GetComponent<ChatRadioItem>().Receiver;
        }
        return 0;
    }

    public void SetReceiver(int receiver)
    {
        for (int i = 0; i < RadioItems.Length; i++)
        {
            if (RadioItems[i].Receiver == receiver)
            {
                RadioItems[i].GetComponent<Toggle>().isOn = true;
            } 
            else
            {
                RadioItems[i].GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// The size flag and the toggle change apply only when the panel stays visible; shrinking while
    /// FirstToggle is on moves the choice to SecondToggle.
    /// </summary>
    public void ChangeState(bool normalSize, bool hidden)
    {
        if (false == hidden)
        {
            Animator.SetBool("normal size", normalSize);
            if (false == normalSize && FirstToggle.isOn) // меняем, если ничего не выбрано
            {
                SecondToggle.isOn = true;
            }
        }

        if (hidden)
        {
            Hide();
        } else
        {
            Show();
        }

        _normalSize = normalSize;
        _hidden = hidden;
    }

    private void Show()
    {
        float duration = _totalDuration;
        if (_sequence != null && _sequence.IsPlaying())
        {
            // While a slide is running, the duration scales with the distance left: at y = -40 of
            // -80 the ratio is 0.5, giving 0.2 s instead of 0.4 s.
            duration = Mathf.Abs(Mover.anchoredPosition.y / _hiddenPos) * _totalDuration;
        }

        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        Sequence moveSequence = DOTween.Sequence()
            .Append(Mover.DOAnchorPosY(0f, duration));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0f, moveSequence);
        _sequence.SetAutoKill().Play();
    }

    private void Hide()
    {
        float duration = _totalDuration;
        if (_sequence != null && _sequence.IsPlaying())
        {
            // Uses the opposite ratio: from y = -20 the panel has 60 of 80 units to go, so (1 -
            // 0.25) × 0.4 = 0.3 s.
            duration = (1f - Mathf.Abs(Mover.anchoredPosition.y / _hiddenPos)) * _totalDuration;
        }

        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        Sequence moveSequence = DOTween.Sequence()
            .Append(Mover.DOAnchorPosY(_hiddenPos, duration));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0f, moveSequence);
        _sequence.SetAutoKill().Play();
    }
}
