/*
 * Shows a refill button and countdown for one currency balance, coins or chips, and requests
 * recharges through HttpWrapper. TryShowCoins and TryShowChips pick what to display from a
 * CurrencyDTO and schedule the next refresh, either through the Timer's TimeOut event or a delayed
 * Invoke. That refresh fetches the balance again and feeds it back into the same method, so the
 * display keeps polling itself. A successful recharge updates the profile label, plays a
 * coin-flight animation when the balance grew, and re-runs the display logic. Container, Timer and
 * _isBusy are shared by both currencies on one instance.
 */
using System;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.Purchasing;

public class RechargeButton : MonoBehaviour
{
    public GameObject Container;

    public TextMeshProUGUI RefillLabel;
    public TextMeshProUGUI ProfileCoinsLabel;
    public TextMeshProUGUI ProfileChipsLabel;

    public TimerTranslated Timer;
    /// <summary>
    /// Set while a recharge request is in flight so repeated taps send no second request. It is
    /// cleared in the callback whatever the result, and one flag covers both coins and chips.
    /// </summary>
    bool _isBusy = false;

    public GameObject CurrencyPrefab;

    public RectTransform CurrencySource;
    public RectTransform CurrencyDestination;
    public RectTransform AnimationsRoot;

    private AnimationCurve _defaultCurve;

    /// <summary>
    /// Builds the ease curve used by PlayAnimations: keyframes at (0,0) and (1,1) with zero
    /// tangents give an S-shaped ease that starts and ends with zero slope. It must exist before
    /// any animation plays.
    /// </summary>
    void Start ()
    {
        Keyframe first = new Keyframe ( 0, 0, 0, 0 );
        Keyframe second = new Keyframe ( 1, 1, 0, 0 );
        _defaultCurve = new AnimationCurve ( first , second );
    }

    /// <summary>
    /// Cancels any pending delayed refresh and stops the timer first, so a schedule from an earlier
    /// call cannot fire alongside the new one.
    /// </summary>
    public void TryShowCoins (CurrencyDTO currency)
    {
        CancelInvoke ( "UpdateCoins" );
        Timer.Stop ();

        if ( currency.Refill > 0 ) {
            // Refill still fits under Max: the label shows the refill and the timer counts Seconds
            // rounded up plus one. For example, 12.3 becomes 13 + 1 = 14 seconds, after which
            // UpdateCoins fetches fresh values.
            if ( currency.Refill + currency.Amount < currency.Max ) {
                Container.SetActive ( true );

                RefillLabel.text = currency.Refill.ToString ();

                Debug.Log ( "Time lest : " + ( Mathf.CeilToInt ( currency.Seconds ) + 1 ).ToString () );

                Timer.SetTimeLeft ( new TimeSpan ( 0 , 0 , Mathf.CeilToInt ( currency.Seconds ) + 1 ) );
                // Removing before adding keeps exactly one UpdateCoins subscription however often
                // this runs.
                Timer.TimeOut -= UpdateCoins;
                Timer.TimeOut += UpdateCoins;
                Timer.Run ();
            }
            else {
                // The refill would overshoot Max, so the label shows only the room left. With Max
                // 100, Amount 90 and Refill 20 it shows 10 and hides the timer. A full balance
                // hides the button.
                if ( currency.Amount < currency.Max ) {
                    Container.SetActive ( true );

                    int rechargeValue = currency.Max - currency.Amount;

                    RefillLabel.text = rechargeValue.ToString ();

                    Timer.Hide ();
                }
                else {
                    Container.SetActive ( false );
                    Timer.Hide ();
                }
            }
        }
        else {
            // No refill is available, so the button is hidden. If the balance is below Max, a
            // silent refresh is scheduled after Seconds + 1 to catch the next refill.
            Container.SetActive ( false );

            if ( currency.Refill + currency.Amount < currency.Max ) {
                Timer.Hide ();
                Invoke ( "UpdateCoins" , currency.Seconds + 1 );
            }
            else {
                Timer.Hide ();
            }
        }
    }

    /// <summary>
    /// Called by the timer or by Invoke; on success it re-enters TryShowCoins, which sets up the
    /// next cycle. A failed request schedules nothing further.
    /// </summary>
    void UpdateCoins ()
    {
        Debug.Log ( "UpdateCoins" );

        Managers.Instance.HttpWrapper.GetCoins ( ( success , coins ) =>
        {
            if ( success ) {

                Debug.Log ( "UpdateCoins success: \n" + coins.ToString ( string.Empty ) );

                TryShowCoins ( coins );
            }
        } );
    }

    public void RechargeCoins ()
    {
        if ( _isBusy ) {
            return;
        }

        _isBusy = true;

        // Only a successful response changes the label; Diff above zero means coins were added,
        // and five animated coins play.
        Managers.Instance.HttpWrapper.RechargeCoins ( ( success , responce ) =>
        {
            Debug.Log ( "RechargeCoins success: " + success );

            if ( success ) {
                Debug.Log ( "RechargeCoins responce: " + responce );

                ProfileCoinsLabel.text = responce.Amount.ToString ();

                if ( responce.Diff > 0 ) {
                    PlayAnimations ( 5 );
                }

                TryShowCoins ( responce );
            }

            _isBusy = false;
        } );
    }

    /// <summary>
    /// Same decision logic as TryShowCoins, driving the chips refresh cycle through UpdateChips.
    /// </summary>
    public void TryShowChips (CurrencyDTO currency)
    {
        CancelInvoke ( "UpdateChips" );
        Timer.Stop ();

        if ( currency.Refill > 0 ) {
            if ( currency.Refill + currency.Amount < currency.Max ) {
                Container.SetActive ( true );

                RefillLabel.text = currency.Refill.ToString ();

                Timer.SetTimeLeft ( new TimeSpan ( 0 , 0 , Mathf.CeilToInt ( currency.Seconds ) + 1 ) );
                Timer.TimeOut -= UpdateChips;
                Timer.TimeOut += UpdateChips;
                Timer.Run ();
            }
            else {
                if ( currency.Amount < currency.Max ) {
                    Container.SetActive ( true );

                    int rechargeValue = currency.Max - currency.Amount;

                    RefillLabel.text = rechargeValue.ToString ();

                    Timer.Hide ();
                }
                else {
                    Container.SetActive ( false );
                    Timer.Hide ();
                }
            }
        }
        else {
            Container.SetActive ( false );

            if ( currency.Refill + currency.Amount < currency.Max ) {
                Timer.Hide ();
                Invoke ( "UpdateChips" , currency.Seconds + 1 );
            }
            else {
                Timer.Hide ();
            }
        }
    }

    void UpdateChips ()
    {
        Managers.Instance.HttpWrapper.GetChips ( ( success , chips ) =>
        {
            if ( success ) {
                TryShowChips ( chips );
            }
        } );
    }

    /// <summary>
    /// Shares _isBusy with RechargeCoins, so a coin recharge in flight also blocks a chip recharge.
    /// </summary>
    public void RechargeChips ()
    {
        if ( _isBusy ) {
            return;
        }

        _isBusy = true;

        Managers.Instance.HttpWrapper.RechargeChips ( ( success , responce ) =>
        {
            if ( success ) {
                ProfileChipsLabel.text = responce.Amount.ToString ();

                if ( responce.Diff > 0 ) {
                    PlayAnimations ( 5 );
                }

                TryShowChips ( responce );
            }

            _isBusy = false;
        } );
    }

    /// <summary>
    /// Each of count coin copies is wrapped in a fresh container. The container moves to
    /// CurrencyDestination while the coin itself bobs and scales inside it, so the world move and
    /// the local bob never overwrite each other.
    /// </summary>
    void PlayAnimations (int count)
    {
        for ( int i = 0 ; i < count ; i++ ) {
            GameObject anim = Instantiate ( CurrencyPrefab );
            anim.SetActive ( true );

            RectTransform rt = anim.GetComponent<RectTransform> ();

            GameObject container = new GameObject ();
            Transform root = container.transform;

            root.SetParent ( AnimationsRoot );
            root.position = CurrencySource.position;
            root.SetAsLastSibling ();

            rt.SetParent ( root );
            rt.position = CurrencySource.position;
            rt.localScale = Vector3.one * 1f;

            Sequence moveSequence = DOTween.Sequence ();
            // A 1-second move of the container from CurrencySource to CurrencyDestination.
            TweenSettingsExtensions.Append ( moveSequence , ShortcutExtensions.DOMove ( root , CurrencyDestination.position , 1f , false ).SetEase ( _defaultCurve ) );
            
            Sequence bounceSequence = DOTween.Sequence ();
            // Up 50 units in local Y over 0.5 seconds, then back to 0 over 0.5 seconds, matching
            // the 1-second move.
            TweenSettingsExtensions.Append ( bounceSequence , ShortcutExtensions.DOLocalMoveY ( rt , 50f , 0.5f , false ).SetEase ( _defaultCurve ) );
            TweenSettingsExtensions.Append ( bounceSequence , ShortcutExtensions.DOLocalMoveY ( rt , 0f , 0.5f , false ).SetEase ( _defaultCurve ) );

            Sequence scaleSequence = DOTween.Sequence ();
            TweenSettingsExtensions.Append ( scaleSequence , ShortcutExtensions.DOScale ( rt , Vector3.one * 1.3812f , 1f ).SetEase ( _defaultCurve ) );

            // All three sequences are inserted at time 0, so they run together inside one
            // sequence.
            Sequence sequence = DOTween.Sequence ();
            TweenSettingsExtensions.Insert ( sequence , 0f , moveSequence );

            TweenSettingsExtensions.Insert ( sequence , 0f , bounceSequence );

            TweenSettingsExtensions.Insert ( sequence , 0f , scaleSequence );

            // Destroying the container also removes the coin parented under it.
            TweenSettingsExtensions.OnComplete ( sequence , () =>
            {
                Destroy ( container );
            } );

            // Staggers the coins: with count 5 they start at 0, 0.1 … 0.4 seconds, and the last
            // finishes at 1.4 seconds.
            TweenSettingsExtensions.SetDelay ( sequence , i * 0.1f );

            TweenSettingsExtensions.SetAutoKill ( sequence );
            TweenExtensions.Play ( sequence );
        }
    }
}
