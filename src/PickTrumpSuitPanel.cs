/*
 * Toggles an Animator's "open" flag to show or hide a trump-choice panel, and sends the picked
 * suit to JokerGame.
 */
using UnityEngine;

public class PickTrumpSuitPanel : MonoBehaviour {
    protected Animator _animator;

    private void Start() {
        _animator = GetComponent<Animator>();
    }

    public void Show() {
        _animator.SetBool("open", true);
    }

    public void Hide() {
        _animator.SetBool("open", false);
    }

    public void PickTrumpSuit(int value) {
        // Zero picks a random value from 1 to 5, as the int Random.Range excludes its upper bound.
        CardSuit suit = (CardSuit) (value == 0 ? Random.Range(1, 6) : value);
        JokerGame.Instance.SendTrump(suit);
        Hide();
    }
}
