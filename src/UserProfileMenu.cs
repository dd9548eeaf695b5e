/*
 * Drives the profile panel. It switches between signed-in and guest content from the stored
 * session and the login events, then fetches the rating and afterwards coins and chips through
 * HttpWrapper. The results fill labels, league sprites, booster slots, the division progress bars
 * or promo series, an animated profile-type arrow and two medal lists. Failed fetches retry
 * through timed Invoke calls by method name, and purchase events trigger a refresh.
 * GetAdditionalPoints keeps two remembered point totals in Preferences to work out extra change
 * shown beside the server's PointsChange.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UserProfileMenu : MonoBehaviour
{
    public GameObject SignedInContent;
    public GameObject GuestContent;

    public SpriteNormalizer Avatar;
    public Image LeagueFrameMini;
    public Image LeagueMarkMini;
    public TextMeshProUGUI ScreenNameMini;
    public TextMeshProUGUI CoinsMini;
    public TextMeshProUGUI ChipsMini;
    public TextMeshProUGUI RatingMini;
    public Image CountryMini;
    public Image LeagueMark;
    public TextMeshProUGUI LegaueName;
    public TextMeshProUGUI Points;
    public TextMeshProUGUI PointsChange;
    public Image PointsChangeBackground;
    public Sprite PositiveChange;
    public Sprite NegativeChange;
    public GameObject PointsChangeGO;
    public RectTransform Progress;
    public RectTransform OldProgress;
    public RectTransform NewProgress;
    public TextMeshProUGUI Division;
    public PromoSeriesView PromoSeries;
    public TextMeshProUGUI Place;
    public TextMeshProUGUI GamesTotal;
    public TextMeshProUGUI WinsTotal;
    public TextMeshProUGUI FirstPlace;
    public GameObject ProfileArrowContainer;
    public RectTransform ProfileArrow;
    public GameObject PremumSector;
    public GameObject VipSector;
    public TextMeshProUGUI ProfileGroup;
    protected Sequence _arrowSequence;
    public GameObject AchivmentPrefab;
    public RectTransform AchivmentsProfileRoot;
    public RectTransform AchivmentsGratitudeRoot;
    public SpriteDictionary FlagsDict;
    public SpriteDictionary LeaguesDict;
    public AchivmentDescription AchivmentDescription;
    public RechargeButton RechargeCoinsButton;
    public RechargeButton RechargeChipsButton;

    /// <summary>
    /// Booster slots in order; SetRating shows slot i only while the numeric Group is at least i.
    /// </summary>
    public Image[] BoosterIcons;
    public Sprite AddBoosterSprite;
    
    private UserRating _rating;

    /// <summary>
    /// The stored session sets the first state, and the login status then overrides it. When not
    /// yet signed in, the login events finish the switch later; OnDestroy removes these
    /// subscriptions.
    /// </summary>
    void Start ()
    {
        if ( Managers.Instance.Preferences.IsHaveSession ) {
            SetStateAuthorized ();
        }
        else {
            SetStateNotAuthorized ();
        }

        if ( Managers.Instance.Login.IsSignedIn ) {
            SetStateAuthorized ();
            UpdateProfile ();
        }
        else {
            Managers.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
            Managers.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;
        }

        Managers.Instance.InApp.SubscribeProductPurchasedEvent( ProcessProductPurchased );
        Managers.Instance.InApp.VirtualProductPurchased += ProcessVirtualProductPurchased;
        // Below an aspect of 1.49 the condition passed to SetActive is false, so the arrow
        // container is hidden on narrower screens and left as authored otherwise.
        float aspect = ( float ) Screen.width / ( float ) Screen.height;
        if ( aspect < 1.49f ) {
            ProfileArrowContainer.SetActive ( aspect > 1.49f );
        }
    }

    /// <summary>
    /// These four product ids refresh the whole profile, since it depends on them; any other
    /// purchase only refreshes the balances.
    /// </summary>
    private void ProcessProductPurchased (string productId)
    {
        if ( productId.Equals ( "premium_profile" ) || productId.Equals ( "vip_profile" ) || productId.Equals ( "coffee_cup" ) || productId.Equals ( "full_version" ) ) {
            Debug.Log ( "UpdateProfile full" );
            UpdateProfile ();
        }
        else {
            UpdateCoins ();
            UpdateChips ();
        }
    }

    private void ProcessVirtualProductPurchased ()
    {
        Debug.Log ( "UpdateProfile coins" );
        UpdateCoins ();
        UpdateChips ();
    }

    /// <summary>
    /// The null check covers teardown after the managers are already gone.
    /// </summary>
    void OnDestroy ()
    {
        if ( Managers.Instance != null ) {

            Managers.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
            Managers.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;

            Managers.Instance.InApp.UnSubscribeProductPurchasedEvent( ProcessProductPurchased );
            Managers.Instance.InApp.VirtualProductPurchased -=  ProcessVirtualProductPurchased;
        }
    }

    void OnUserPassedAuthorization ()
    {
        SetStateAuthorized ();

        UpdateProfile ();
    }

    void OnUserFailedAuthorization ()
    {
        SetStateNotAuthorized ();
    }

    private void SetStateAuthorized ()
    {
        SignedInContent.SetActive ( true );
        GuestContent.SetActive ( false );
    }

    private void SetStateNotAuthorized ()
    {
        SignedInContent.SetActive ( false );
        GuestContent.SetActive ( true );
    }

    /// <summary>
    /// A successful fetch caches the rating in Preferences and chains the balance fetches. A
    /// failure retries after 4 seconds, and cancelling first keeps only one retry pending.
    /// </summary>
    public void UpdateProfile ()
    {
        Managers.Instance.HttpWrapper.GetRating ( ( success , rating ) =>
        {
            if ( success ) {
                Managers.Instance.Preferences.UserRating = rating;
                SetRating ( rating );
                UpdateCoins ();
                UpdateChips ();
            }
            else {
                CancelInvoke ( "UpdateProfile" );
                Invoke ( "UpdateProfile" , 4f );
            }
        } , null );
    }

    /// <summary>
    /// Passes fresh coins to the recharge button, whose own refresh cycle then continues. A failure
    /// retries after 5 seconds, chips after 6.
    /// </summary>
    void UpdateCoins ()
    {
        Managers.Instance.HttpWrapper.GetCoins ( ( success , coins ) =>
        {
            if ( success ) {
                CoinsMini.text = coins.Amount.ToString ();
                RechargeCoinsButton.TryShowCoins ( coins );
            }
            else {
                CancelInvoke ( "UpdateCoins" );
                Invoke ( "UpdateCoins" , 5f );
            }
        } );
    }

    void UpdateChips ()
    {
        Managers.Instance.HttpWrapper.GetChips ( ( success , chips ) =>
        {
            if ( success ) {
                ChipsMini.text = chips.Amount.ToString ();
                RechargeChipsButton.TryShowChips ( chips );
            }
            else {
                CancelInvoke ( "UpdateChips" );
                Invoke ( "UpdateChips" , 6f );
            }
        } );
    }

    private void SetRating (UserRating rating)
    {
        _rating = rating;

        // Skips the avatar download when Photo is empty or the string "0"; otherwise the server
        // host is prefixed to the path.
        if ( ! string.IsNullOrEmpty ( rating.Photo ) && !rating.Photo.Equals("0")) {
            Singleton<ImagesLoader>.Instance.LoadImg ( Managers.Instance.Settings.HttpHost + rating.Photo , Avatar, true );
        }
        LeagueFrameMini.sprite = LeaguesDict.GetSprite ( "league frame " + rating.League );
        LeagueMarkMini.sprite = LeaguesDict.GetSprite ( "league mark " + rating.League );
        ScreenNameMini.text = rating.ScreenName;
        RatingMini.text = Mathf.RoundToInt ( rating.Points ).ToString ();
        CountryMini.sprite = FlagsDict.GetSprite ( rating.Country );
        // Shown slots start with the add-booster sprite and take a booster's sprite when its
        // Active number equals i + 1, so Active counts slots from 1. If several boosters match one
        // slot, the last wins. With Group as 1, slots 0 and 1 show.
        for ( int i = 0 ; i < BoosterIcons.Length ; i++ ) {
            if ( (int)( rating.Group ) >= i ) {
                BoosterIcons[i].gameObject.SetActive ( true );
                BoosterIcons[i].sprite  =  AddBoosterSprite;
                BoosterIcons[i].SetNativeSize ();
                foreach ( UsersBooster booster in rating.Boosters ) {
                    if ( booster.Active == ( i + 1 ) ) {
                        VirtualProduct vp = Managers.Instance.Settings.GetBoosterByProductId ( booster.BoosterId );
                        BoosterIcons[i].sprite = vp.Sprite;
                        BoosterIcons[i].SetNativeSize ();
                    }
                }
            }
            else {
                BoosterIcons[i].gameObject.SetActive(false);
            }
        }

        LeagueMark.sprite = LeaguesDict.GetSprite ( "league mark " + rating.League );
        LegaueName.text = LocalizationManager.GetTermTranslation ( "Common/Leagues/" + rating.League  );
        Points.text = Mathf.RoundToInt ( rating.Points ).ToString ();

        // The displayed change is the server's PointsChange plus GetAdditionalPoints. It is
        // rounded, prefixed with "+" when positive, and hidden when zero.
        float plus = rating.PointsChange;
        int addPoints = GetAdditionalPoints ( rating.Points , rating.PointsChange );
        plus += addPoints;
        string plusStr = Mathf.RoundToInt ( plus ).ToString ();
        if ( plus > 0 ) {
            plusStr = "+" + plusStr;
        }
        PointsChange.text = plusStr;
        PointsChangeGO.SetActive ( plus != 0 );
        if ( plus != 0 ) {
            PointsChangeBackground.sprite = plus > 0 ? PositiveChange : NegativeChange;
        }
        // A promo game replaces the progress bar with the promo series view.
        if ( rating.PromoDTO.PromoGame ) {
            Progress.gameObject.SetActive ( false );
            PromoSeries.gameObject.SetActive ( true );

            PromoSeries.Set ( rating.PromoDTO , rating.League , rating.Division );
        }
        else {
            Progress.gameObject.SetActive ( true );
            PromoSeries.gameObject.SetActive ( false );

            // Positions are relative to DivisionMin and clamped to the division length. oldPos
            // subtracts the shown change, so the old bar shows the points before it.
            float len = rating.DivisionMax - rating.DivisionMin;
            float pos = rating.Points - rating.DivisionMin;
            float oldPos = pos - plus;

            pos = Mathf.Clamp ( pos , 0 , len );
            oldPos = Mathf.Clamp ( oldPos , 0 , len );

            // A division whose maximum equals its minimum shows empty bars.
            float newPercent = len > 0 ? pos / len : 0;
            float oldPercent = len > 0 ? oldPos / len : 0;

            // A bar's width offset runs from -(width - 20) at 0% to 0 at 100%. With a 220-wide
            // Progress at 50% the offset is -220 + 20 + 100 = -100.
            var rectWidth = Progress.rect.width;

            Vector2 size = NewProgress.sizeDelta;
            size.x = -rectWidth + 20 + ( rectWidth - 20 ) * newPercent;

            NewProgress.sizeDelta = size;

            size = OldProgress.sizeDelta;
            size.x = -rectWidth + 20 + ( rectWidth - 20 ) * oldPercent;

            OldProgress.sizeDelta = size;

            string divStr = LocalizationManager.GetTermTranslation ( "MainMenu/Profile/Division" );
            // The localized template receives the division and the position within it as its first
            // two arguments.
            Division.text = string.Format ( divStr , rating.Division , rating.DivisionPosition );
        }
        Place.text = rating.Position.ToString ();
        // Games total is the sum of the four placings, and the win rate is first places over that
        // total. With no games, "100%" is shown and no division happens.
        int total = rating.FirstPlace + rating.SecondPlace + rating.ThirdPlace + rating.ForthPlace;
        GamesTotal.text = total.ToString ();
        WinsTotal.text = rating.FirstPlace.ToString ();
        FirstPlace.text = total == 0 ? "100%" :
                           Mathf.RoundToInt ( ( 100f * rating.FirstPlace ) / total ).ToString () + "%";

        // Stops the previous arrow loop before a new one is built on each refresh.
        if ( _arrowSequence != null ) {
            TweenExtensions.Kill ( _arrowSequence );
        }

        // Each profile type sets its label and sectors, snaps the arrow to a base angle, and
        // builds a 0.2-second rotation to a slightly smaller angle.
        switch ( rating.Group ) {
            case ProfileType.normal:
                ProfileGroup.text = "Стандарт";
                PremumSector.SetActive ( false );
                VipSector.SetActive ( false );

                ProfileArrow.rotation = Quaternion.Euler ( new Vector3 ( 0f , 0f , 68.08f ) );

                _arrowSequence = DOTween.Sequence ();

                TweenSettingsExtensions.Append ( _arrowSequence ,
                                            ShortcutExtensions.DORotate (
                                                ProfileArrow ,
                                                new Vector3 ( 0f , 0f , 66.06f ) ,
                                                0.2f ,
                                                RotateMode.Fast ) );
            break;
            case ProfileType.premium:
                ProfileGroup.text = "Премиум";
                PremumSector.SetActive ( true );
                VipSector.SetActive ( false );

                ProfileArrow.rotation = Quaternion.Euler ( new Vector3 ( 0f , 0f , 30.02f ) );

                _arrowSequence = DOTween.Sequence ();

                TweenSettingsExtensions.Append ( _arrowSequence ,
                                            ShortcutExtensions.DORotate (
                                                ProfileArrow ,
                                                new Vector3 ( 0f , 0f , 28.48f ) ,
                                                0.2f ,
                                                RotateMode.Fast ) );
            break;
            case ProfileType.vip:
                ProfileGroup.text = "VIP";
                PremumSector.SetActive ( true );
                VipSector.SetActive ( true );

                ProfileArrow.rotation = Quaternion.Euler ( new Vector3 ( 0f , 0f , -29.3f ) );

                _arrowSequence = DOTween.Sequence ();

                TweenSettingsExtensions.Append ( _arrowSequence ,
                                            ShortcutExtensions.DORotate ( ProfileArrow ,
                                                                          new Vector3 ( 0f , 0f , -31.1f ) ,
                                                                          0.2f ,
                                                                          RotateMode.Fast ) );

            break;
            default:
                Debug.Log ( "Error. Unknown profile type" );
            break;
        }

        // Loops -1 repeat forever in yoyo mode, so the arrow swings back and forth around its base
        // angle.
        TweenSettingsExtensions.SetLoops ( _arrowSequence , -1 , LoopType.Yoyo );
        TweenExtensions.Play ( _arrowSequence );

        // The child count is read once, and index 0 is destroyed each time because
        // DestroyImmediate removes it from the list at once, shifting the next child into place.
        int count = AchivmentsProfileRoot.childCount;
        for ( int i = 0 ; i < count ; i++ ) {
            GameObject.DestroyImmediate ( AchivmentsProfileRoot.GetChild ( 0 ).gameObject );
        }

        count = AchivmentsGratitudeRoot.childCount;
        for ( int i = 0 ; i < count ; i++ ) {
            GameObject.DestroyImmediate ( AchivmentsGratitudeRoot.GetChild ( 0 ).gameObject );
        }

        // Each medal gets a view in the profile list and a copy in the gratitude list. Both are
        // reparented with unit scale and z reset to 0.
        for ( int i = 0 ; i < rating.Medals.Length ; i++ ) {
            GameObject go = GameObject.Instantiate ( AchivmentPrefab );
            go.SetActive ( true );
            go.transform.SetParent ( AchivmentsProfileRoot );
            go.transform.localScale = Vector3.one;

            Vector3 v = go.transform.localPosition;
            v.z = 0f;
            go.transform.localPosition = v;

            go.GetComponent<AchivmentView> ().Set ( rating.Medals[i] , AchivmentDescription );

            // The gratitude copy is cloned from the already set-up view, then set again and moved
            // under its own root.
            GameObject goGr = GameObject.Instantiate ( go );
            goGr.GetComponent<AchivmentView> ().Set ( rating.Medals[i] , AchivmentDescription );
            goGr.transform.SetParent ( AchivmentsGratitudeRoot );
            v = goGr.transform.localPosition;
            v.z = 0f;
            goGr.transform.localPosition = v;
        }
    }

    /// <summary>
    /// LastPoints1 and LastPoints2 in Preferences hold two earlier point totals. The result is the
    /// part of the rise since a stored total that ratingChange does not explain, within the 1-point
    /// tolerance; all comparisons use rounded values.
    /// </summary>
    public static int GetAdditionalPoints (float newPoints , float ratingChange)
    {
        int result = 0;

        float p1 = Managers.Instance.Preferences.LastPoints1;
        float p2 = Managers.Instance.Preferences.LastPoints2;

        bool added = false;
        // A stored total equal to newPoints needs no extra points. If p1 plus the change lands
        // within 1 of newPoints, newPoints is saved as LastPoints2 and the rounding remainder
        // returned. With p1 1000, change 14.6 (rounds to 15) and newPoints 1016, the remainder is
        // 1016 - 1000 - 15 = 1.
        if ( Mathf.RoundToInt ( p1 ) == Mathf.RoundToInt ( newPoints ) ) {
            added = true;
        }
        else if ( Mathf.Abs ( Mathf.RoundToInt ( p1 ) + Mathf.RoundToInt ( ratingChange ) - Mathf.RoundToInt( newPoints ) ) <= 1 ) {
            p2 = newPoints;
            Managers.Instance.Preferences.LastPoints2 = newPoints;
            result = Mathf.RoundToInt ( newPoints ) - Mathf.RoundToInt ( p1 ) - Mathf.RoundToInt ( ratingChange );
            added = true;
            return result;
        }
        // The same test against LastPoints2; a match there stores newPoints into LastPoints1
        // instead, so the two slots take new totals in turn.
        if ( Mathf.RoundToInt ( p2 ) == Mathf.RoundToInt ( newPoints ) ) {
            added = true;
        }
        else if ( Mathf.Abs ( Mathf.RoundToInt ( p2 ) + Mathf.RoundToInt ( ratingChange ) - Mathf.RoundToInt( newPoints ) ) <= 1 ) {
            p1 = newPoints;
            Managers.Instance.Preferences.LastPoints1 = newPoints;
            result = Mathf.RoundToInt ( newPoints ) - Mathf.RoundToInt ( p2 ) - Mathf.RoundToInt ( ratingChange );
            added = true;
            return result;
        }
        // If neither stored total matches, newPoints replaces LastPoints2 and 0 is returned.
        if ( !added ) {
            Managers.Instance.Preferences.LastPoints2 = newPoints;
        }

        return result;
    }
}
