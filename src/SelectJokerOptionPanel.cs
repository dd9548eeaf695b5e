/*
 * Shows a panel for choosing how a joker card is played. Show stores the card and fills the label
 * from a localized format that takes the screen name. Each option method sets its option on that
 * stored card, with a suit for the take variants, sends it through JokerGame.SendHit and closes
 * the panel.
 */
using TMPro;
using UnityEngine;

public class SelectJokerOptionPanel : MonoBehaviour
{
    public Animator Animator;

    public TextMeshProUGUI MainLabel;

    private CardValue _cardValue;
    public string LabelPattern = "GamePlay/JokerOptionPanel/MainLabel";

    public void Show(CardValue cardValue, string screenName = null)
    {
        Animator.SetBool("open", true);

        _cardValue = cardValue;

        if (MainLabel != null)
        {
            // The screen name fills the format's first placeholder; a null name inserts an empty
            // string.
            MainLabel.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation(LabelPattern), screenName);
        }
    }

    public void Hide()
    {
        Animator.SetBool("open", false);
    }

    public void SetOptionPlay()
    {
        _cardValue.SetOption(JokerOption.Play);
        JokerGame.Instance.SendHit(_cardValue);

        Hide();
    }
    public void SetOptionPutUnder()
    {
        _cardValue.SetOption(JokerOption.PutUnder);
        JokerGame.Instance.SendHit(_cardValue);

        Hide();
    }

    public void SetOptionTakeMax(int suit)
    {
        // The int from the UI is cast straight to CardSuit.
        _cardValue.SetOption(JokerOption.TakeMax, (CardSuit)suit);
        JokerGame.Instance.SendHit(_cardValue);

        Hide();
    }

    public void SetOptionTake(int suit)
    {
        _cardValue.SetOption(JokerOption.Take, (CardSuit)suit);
        JokerGame.Instance.SendHit(_cardValue);

        Hide();
    }
}
