/*
 * Shows another player's profile in a popup. Init takes the uid from PopupProfileArgs and asks the
 * HTTP wrapper for that user's rating, and on success SetRating fills every view in one pass.
 * SetRating covers the mini header, booster slots, league points with a change badge, either a
 * division progress bar or a promo series view, game statistics, a looping arrow tween for the
 * account group, and two medal lists that are rebuilt from scratch. Failed requests are only
 * logged, so the views keep whatever they last showed.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Security.AccessControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Init casts the incoming PopupArgs to this type, so the popup must be shown with an instance of
/// it.
/// </summary>
public class PopupProfileArgs : PopupArgs
{    
    public string uid;
}


public class OtherUserProfile : Popup
{
    public SpriteNormalizer Avatar;

    public Image LeagueFrameMini;
    public Image LeagueMarkMini;
    public TextMeshProUGUI ScreenNameMini;
    public TextMeshProUGUI CoinsMini;
    public TextMeshProUGUI ChipsMini;
    public TextMeshProUGUI RatingMini;
    public Image CountryMini;
    public Image Online;
    public Sprite OfflineDot;
    public Sprite OnlineDot;

    public Image LeagueMark;
    public TextMeshProUGUI LegaueName;
    public TextMeshProUGUI Points;
    public TextMeshProUGUI PointsChange;
    public Image PointsChangeBackground;
    public Sprite PositiveChange;
    public Sprite NegativeChange;
    public GameObject PointsChangeGO;
    public RectTransform Progress, OldProgress, NewProgress;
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

    /// <summary>
    /// Looping arrow tween for the account group, kept so the next SetRating can kill it before
    /// starting a new one.
    /// </summary>
    protected Sequence _arrowSequence;

    public GameObject AchivmentPrefab;
    public RectTransform AchivmentsProfileRoot;
    public RectTransform AchivmentsGratitudeRoot;
    public Sprite Transparent;

    public SpriteDictionary FlagsDict;
    public SpriteDictionary LeaguesDict;

    public AchivmentDescription AchivmentDescription;

    public Image[] BoosterIcons;

    public Sprite AddBoosterSprite;

    protected override void Init(PopupArgs info)
    {
        base.Init(info);
        // With any other args type the cast throws InvalidCastException, and with null args
        // reading uid throws.
        var args = (PopupProfileArgs)info;
        UpdateProfile(args.uid);
        var aspect = (float)Screen.width / (float)Screen.height;
        if (aspect < 1.49f)
        {
            var show = (float)Screen.width / (float)Screen.height > 1.49f;
            ProfileArrowContainer.SetActive(show);
        }
    }

    public void UpdateProfile(string uid)
    {
        // Can be called again to refresh the same popup; the callback uses uid only for the log
        // line.
        Singleton<Managers>.Instance.HttpWrapper.GetRating((success, rating) =>
        {
            Debug.Log(string.Format("GetRating success: {0}, uid: {1}, rating:\n{2}", success, uid, rating.ToString(string.Empty)));
            if (success)
            {
                SetRating(rating);
            }
        }, uid);
    }

    private void SetRating(UserRating rating)
    {
        // Resetting to the transparent sprite first keeps the previous user's picture from showing
        // while the new one loads, or at all when there is no photo.
        Avatar.Normalize(Transparent);
        // An empty Photo or the value "0" means no picture; otherwise the path is appended to the
        // configured HTTP host.
        if (!string.IsNullOrEmpty(rating.Photo) && !rating.Photo.Equals("0"))
        {
            Singleton<ImagesLoader>.Instance.LoadImg(Singleton<Managers>.Instance.Settings.HttpHost + rating.Photo, Avatar, false);
        }

        // League sprites are looked up by a key prefix plus the league value, so LeaguesDict needs
        // both a frame and a mark entry for every league the server returns.
        LeagueFrameMini.sprite = LeaguesDict.GetSprite("league frame " + rating.League);
        LeagueMarkMini.sprite = LeaguesDict.GetSprite("league mark " + rating.League);
        ScreenNameMini.text = rating.ScreenName;
        RatingMini.text = Mathf.RoundToInt(rating.Points).ToString();
        CountryMini.sprite = FlagsDict.GetSprite(rating.Country);
        Online.sprite = rating.Online ? OnlineDot : OfflineDot;
        ChipsMini.text = rating.Chips.ToString();
        CoinsMini.text = rating.Coins.ToString();

        // Slots with an index up to the integer value of Group are shown and the rest hidden; a
        // Group value of 1 shows slots 0 and 1. Each shown slot starts as the add-booster sprite
        // and is replaced by a booster whose Active value equals the slot index plus one, so an
        // Active of 0 matches no slot.
        for(int i = 0; i < BoosterIcons.Length; i++)
        {
            if ((int)rating.Group >= i)
            {
                BoosterIcons[i].gameObject.SetActive(true);
                BoosterIcons[i].sprite = AddBoosterSprite;
                BoosterIcons[i].SetNativeSize();
                // If several boosters name the same slot, the last one in the list sets the icon.
                foreach (var booster in rating.Boosters)
                {
                    var slot = booster.Active;
                    if (slot == i + 1)
                    {
                        var data = Singleton<Managers>.Instance.Settings.GetBoosterByProductId(booster.BoosterId);
                        BoosterIcons[i].sprite = data.Sprite;
                        BoosterIcons[i].SetNativeSize();
                    }
                }
            }
            else
            {
                BoosterIcons[i].gameObject.SetActive(false);
            }
        }

        LeagueMark.sprite = LeaguesDict.GetSprite("league mark " + rating.League);
        LegaueName.text = LocalizationManager.GetTermTranslation("Common/Leagues/" + rating.League);
        Points.text = Mathf.RoundToInt(rating.Points).ToString();
        // The rounded change gets a plus sign only when positive; negative values already carry a
        // minus from ToString.
        var pc = Mathf.RoundToInt(rating.PointsChange).ToString();
        if (rating.PointsChange > 0)
        {
            pc = "+" + pc;
        }
        PointsChange.text = pc;
        // The badge is hidden at zero, and its background is chosen only when it is shown.
        PointsChangeGO.SetActive(rating.PointsChange != 0);
        if (rating.PointsChange != 0)
        {
            PointsChangeBackground.sprite = rating.PointsChange > 0 ? PositiveChange : NegativeChange;
        }

        // During a promotion or demotion series the series view replaces the progress bar.
        if (rating.PromoDTO.PromoGame || rating.PromoDTO.DeflationGame)
        {
            Progress.gameObject.SetActive(false);
            PromoSeries.gameObject.SetActive(true);
            PromoSeries.Set(rating.PromoDTO, rating.League, rating.Division);
        }
        else
        {
            Progress.gameObject.SetActive(true);
            PromoSeries.gameObject.SetActive(false);
            // Progress is the share of the division range. With DivisionMin 100, DivisionMax 200,
            // Points 150 and PointsChange 20, newPoints is 50 and oldPoints 30, giving positions
            // 0.5 and 0.3. Both are clamped to the range first, and a zero-width range puts both
            // at 0 instead of dividing by zero.
            var deltaPoints = rating.DivisionMax - rating.DivisionMin;
            var oldPoints = (rating.Points - rating.DivisionMin) - rating.PointsChange;
            var newPoints = rating.Points - rating.DivisionMin;

            newPoints = Mathf.Clamp(newPoints, 0, deltaPoints);
            oldPoints = Mathf.Clamp(oldPoints, 0, deltaPoints);

            var oldPos = deltaPoints > 0 ? oldPoints / deltaPoints : 0;
            var newPos = deltaPoints > 0 ? newPoints / deltaPoints : 0;

            var rectWidth = Progress.rect.width;
            Debug.Log("Set Profile. Progress.rect.width: " + rectWidth);
            var nps = NewProgress.sizeDelta;
            // The width offset runs from -rectWidth + 20 at position 0 up to 0 at position 1; on a
            // 420-wide bar, 0.5 gives -200 and 0.3 gives -280, so the difference between the two
            // bars shows the latest change.
            nps.x = -rectWidth + 20f + (rectWidth - 20f) * newPos;
            NewProgress.sizeDelta = nps;
            var ops = OldProgress.sizeDelta;
            ops.x = -rectWidth + 20f + (rectWidth - 20f) * oldPos;
            OldProgress.sizeDelta = ops;

            // The localized format takes the division as argument 0 and the position within it as
            // argument 1.
            var format = LocalizationManager.GetTermTranslation("MainMenu/Profile/Division");
            Division.text = string.Format(format, rating.Division, rating.DivisionPosition);
        }
        Place.text = rating.Position.ToString();
        // Games total is the sum of the four finishing places, and wins count first places only.
        var gt = rating.FirstPlace + rating.SecondPlace + rating.ThirdPlace + rating.ForthPlace;
        GamesTotal.text = gt.ToString();
        WinsTotal.text = rating.FirstPlace.ToString();
        // With no wins the text reads 0%, which also avoids dividing by zero when no games are
        // played. Otherwise 3 wins in 12 games gives 25%.
        FirstPlace.text = rating.FirstPlace == 0 ? "0%" : Mathf.RoundToInt((100f * rating.FirstPlace / (float)(gt))).ToString() + "%";

        // Killing the previous arrow loop keeps two tweens from rotating the arrow when the
        // profile is refreshed.
        if (_arrowSequence != null)
            _arrowSequence.Kill();

        // Each group snaps the arrow to a start angle, then swings it a few degrees back and forth
        // in an endless 0.2-second yoyo loop; the premium and VIP sectors switch on cumulatively
        // with the group.
        switch (rating.Group)
        {
            case ProfileType.normal:
                ProfileGroup.text = "Стандарт";
                PremumSector.SetActive(false);
                VipSector.SetActive(false);
                ProfileArrow.rotation = Quaternion.Euler(new Vector3(0, 0, 70.28f));
                _arrowSequence = DOTween.Sequence();
                _arrowSequence.Append(ProfileArrow.DORotate(new Vector3(0f, 0f, 66.06f), 0.2f));
                break;
            case ProfileType.premium:
                ProfileGroup.text = "Премиум";
                PremumSector.SetActive(true);
                VipSector.SetActive(false);
                ProfileArrow.rotation = Quaternion.Euler(new Vector3(0, 0, 32.72f));
                _arrowSequence = DOTween.Sequence();
                _arrowSequence.Append(ProfileArrow.DORotate(new Vector3(0f, 0f, 28.48f), 0.2f));
                break;
            case ProfileType.vip:
                ProfileGroup.text = "VIP";
                PremumSector.SetActive(true);
                VipSector.SetActive(true);
                ProfileArrow.rotation = Quaternion.Euler(new Vector3(0, 0, -28.3f));
                _arrowSequence = DOTween.Sequence();
                _arrowSequence.Append(ProfileArrow.DORotate(new Vector3(0f, 0f, -31.1f), 0.2f));
                break;
            default:
                Debug.Log("Error. Unknown profile type");
                break;
        }
        _arrowSequence.SetLoops(-1, LoopType.Yoyo);
        _arrowSequence.Play();

        // The child count is read once and child 0 is destroyed each pass, since DestroyImmediate
        // removes it from the hierarchy at once and the next child moves into index 0.
        var achivCount = AchivmentsProfileRoot.childCount;
        for (var i = 0; i < achivCount; i++)
        {
            DestroyImmediate(AchivmentsProfileRoot.GetChild(0).gameObject);
        }
        achivCount = AchivmentsGratitudeRoot.childCount;
        for (var i = 0; i < achivCount; i++)
        {
            DestroyImmediate(AchivmentsGratitudeRoot.GetChild(0).gameObject);
        }

        // Each medal gets one view under the profile root and a copy under the gratitude root; the
        // copy is cloned from the configured first view and then set again with the same medal.
        for(int i = 0; i < rating.Medals.Length; i++)
        {
            var achiv = Instantiate(AchivmentPrefab);
            achiv.SetActive(true);
            achiv.transform.SetParent(AchivmentsProfileRoot);
            // Scale and z are reset after reparenting because SetParent keeps the world transform
            // by default, which can leave the item scaled or offset in depth under the canvas.
            achiv.transform.localScale = Vector3.one;
            var po = achiv.transform.localPosition;
            po.z = 0;
            achiv.transform.localPosition = po;
            achiv.GetComponent<AchivmentView>().Set(rating.Medals[i], AchivmentDescription);

            var g = GameObject.Instantiate(achiv);
            g.GetComponent<AchivmentView>().Set(rating.Medals[i], AchivmentDescription);
            g.transform.SetParent(AchivmentsGratitudeRoot);
            g.transform.localScale = Vector3.one;
            po = g.transform.localPosition;
            po.z = 0;
            g.transform.localPosition = po;
        }

    }
}
