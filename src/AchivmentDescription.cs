/*
 * Shows a popup describing one medal. On first use it loads a JSON table of names and descriptions
 * from Resources. Each Show then fills the icon, name, description and count for the medal's
 * codename and plays a pop-in animation near the given point. The animation is held in one
 * sequence, so a new Show replaces any animation still running. Hide switches the panel and its
 * dimming background off at once, without animating.
 */
using DG.Tweening;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchivmentDescription : MonoBehaviour
{
    public SpriteDictionary AchievmentsDict;
    public Image ImgAchievment;
    public TextMeshProUGUI LblName;
    public TextMeshProUGUI LblDescription;
    public TextMeshProUGUI LblCount;
    public RectTransform Panel;
    public RectTransform Background;

    private bool _initiated;
    /// <summary>
    /// Parsed on first Show and indexed first by medal codename, then by the "name" and
    /// "description" keys.
    /// </summary>
    private JSONNode _achivmentsDescription;
    private Sequence _sequence;
    private AnimationCurve _defaultCurve;

    private void Init()
    {
        // Zero tangents at both ends give a 0-to-1 curve that starts and ends flat; it is the ease
        // for both scale steps.
        Keyframe keyStart = new Keyframe(0, 0, 0, 0);
        Keyframe keyEnd = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(keyStart, keyEnd);
        
        TextAsset asset = (TextAsset)Resources.Load("Joker/achievements_description", typeof(TextAsset));
        _achivmentsDescription = JSONNode.Parse(asset.text);

        _initiated = true;
    }

    public void Show(UsersMedal medal, Vector3 position)
    {
        if (!_initiated)
        {
            Init();
        }
        
        ImgAchievment.sprite = AchievmentsDict.GetSprite(medal.Codename);
        LblName.text = _achivmentsDescription[medal.Codename]["name"].Value;
        LblDescription.text = _achivmentsDescription[medal.Codename]["description"].Value;
        LblCount.text = medal.MedalSize + " раз";

        // Places the popup 8 units left of and 50 above the tapped point; for example, (100, 200)
        // becomes (92, 250).
        position.x = position.x - 8;
        position.y = position.y + 50;

        PlayAnimationShow(position);
    }

    public void Hide()
    {
        Panel.gameObject.SetActive(false);
        Background.gameObject.SetActive(false);
    }

    private void PlayAnimationShow(Vector3 position)
    {
        if (_sequence != null)
        {
            // Kill(false) stops the old animation where it is, without jumping to its end, so the
            // reset to scale 0.1 below starts cleanly.
            _sequence.Kill(false);
        }

        Panel.gameObject.SetActive(true);
        Panel.position = position;
        Panel.localScale = Vector3.one * 0.1f;
        Background.gameObject.SetActive(true);
        Background.GetComponent<Image>().color = new Color(0, 0, 0, 0);

        // The panel grows from 0.1 to 1.07 in 8/60 s, then settles to 1 in 3/60 s, 11/60 s in all.
        Sequence core = DOTween.Sequence();
        core.Append(Panel.DOScale(Vector3.one * 1.07f, 8.0f / 60).SetEase(_defaultCurve));
        core.Append(Panel.DOScale(Vector3.one * 1, 3.0f / 60).SetEase(_defaultCurve));

        Sequence b = DOTween.Sequence();
        // The background fades from transparent to alpha 90/255 over the same 11/60 s, and both
        // parts are inserted at time 0 so they run together.
        b.Append(Background.GetComponent<Image>().DOColor(new Color(0, 0, 0, 90.0f / 255), 11.0f / 60));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, core);
        _sequence.Insert(0, b);
        _sequence.SetAutoKill();
        _sequence.Play();
    }
}
