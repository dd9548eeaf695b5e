/*
 * Fills two leaderboards, a top list and a rich list, with one row per item fetched over HTTP.
 * When Top20Screen is enabled it requests whichever list has not yet been received, and it builds
 * rows only once the screen is opened and the data has arrived, whichever comes last. Each list is
 * built at most once. Each row is a Top20ItemView whose Set shows rank, avatar, league, stats and
 * flag.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Top20ItemView : MonoBehaviour
{
    public Image Background;

    public Sprite GoldSprite;
    public Sprite SilverSprite;
    public Sprite BronzeSprite;
    public Sprite GreySprite;

    public TextMeshProUGUI Place;

    public SpriteNormalizer Avatar;
    public Sprite Transparent;

    public Image LeagueFrame;
    public Image LeagueMark;

    public TextMeshProUGUI ScreenName;
    public TextMeshProUGUI Points;
    public TextMeshProUGUI Coins;
    public TextMeshProUGUI Medals;

    public Image Country;

    public SpriteDictionary LeaguesDict;
    public SpriteDictionary FlagsDict;

    public void Set(int place, Top20Item item)
    {
        // Places 1–3 get gold, silver and bronze; any other value, including 0 or negatives, gets
        // grey.
        switch (place)
        {
            case 1:
                Background.sprite = GoldSprite;
                break;
            case 2:
                Background.sprite = SilverSprite;
                break;
            case 3:
                Background.sprite = BronzeSprite;
                break;
            default:
                Background.sprite = GreySprite;
                break;
        }

        Place.text = place.ToString();

        // Reset to Transparent first so the avatar shows nothing while the image loads.
        Avatar.Normalize(Transparent);
        // The URL is HttpHost with item.Photo appended unchanged, so Photo has to be a path
        // relative to that host.
        Singleton<ImagesLoader>.Instance.LoadImg(Singleton<Managers>.Instance.Settings.HttpHost + item.Photo, Avatar, false);

        // Sprite keys join a fixed prefix with the league value, e.g. league 3 gives "league frame
        // 3" and "league mark 3".
        LeagueFrame.sprite = LeaguesDict.GetSprite("league frame " + item.League);
        LeagueMark.sprite = LeaguesDict.GetSprite("league mark " + item.League);

        ScreenName.text = item.ScreenName.ToString();
        // Points and Coins are null-checked so either may be left unassigned on a row prefab;
        // Mathf.RoundToInt rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
        if (Points != null)
        {
            Points.text = Mathf.RoundToInt(item.Points).ToString();
        }

        if (Coins != null)
        {
            Coins.text = Mathf.RoundToInt(item.Coins).ToString();
        }
        Medals.text = item.Medals.ToString();

        Country.sprite = FlagsDict.GetSprite(item.Country);
    }
}

public class Top20Screen : MonoBehaviour
{

    public RectTransform Top20Root;

    public RectTransform Rich20Root;

    public GameObject Top20ItemPrefab;

    public GameObject Rich20ItemPrefab;

    /// <summary>
    /// These flags persist across disable and enable, so OnEnable refetches only lists that have
    /// not yet succeeded; a failed request is retried on the next enable.
    /// </summary>
    private bool _receivedTop20;
    private bool _receivedRich20;
    private bool _isOpened;
    private bool _instantiatedTop20;
    private bool _instantiatedRich20;

    private Top20DTO _top20;
    private Top20DTO _rich20;

    private void OnEnable()
    {
        this.GetTops();
    }

    private void GetTops()
    {
        if (!_receivedTop20)
            Singleton<Managers>.Instance.HttpWrapper.GetTop((bool success, Top20DTO top20) =>
          {
              if (success)
              {
                  _top20 = top20;
                  _receivedTop20 = true;
                  this.TryShowTop20();
              }
          });
        if (!_receivedRich20)
            Singleton<Managers>.Instance.HttpWrapper.GetRich((bool success, Top20DTO rich20) =>
          {
              if (success)
              {
                  _rich20 = rich20;
                  _receivedRich20 = true;
                  this.TryShowRich20();
              }
          });
    }

    public void OnOpened()
    {
        _isOpened = true;
        this.TryShowTop20();
        this.TryShowRich20();
    }

    public void OnClosed()
    {
        _isOpened = false;
    }

    private void TryShowTop20()
    {
        // Called from both the HTTP callback and OnOpened, so whichever happens second passes all
        // three checks and builds the list.
        if (!_isOpened)
        {
            return;
        }

        if (!_receivedTop20)
        {
            return;
        }

        // Built rows stay across close and reopen; this flag stops a second set of rows being
        // added.
        if (_instantiatedTop20)
        {
            return;
        }

        for (int i = 0; i < _top20.Items.Length; i++)
        {
            var obj = Instantiate(Top20ItemPrefab);
            obj.SetActive(true);
            // SetParent keeps the world transform, which can change the local scale under a scaled
            // parent, so the scale is reset to one.
            obj.transform.SetParent(Top20Root);
            obj.transform.localScale = Vector3.one;

            var view = obj.GetComponent<Top20ItemView>();
            // Ranks are 1-based: the item at index 0 is shown as place 1 with the gold background.
            view.Set(i + 1, _top20.Items[i]);
        }

        _instantiatedTop20 = true;
    }

    private void TryShowRich20()
    {
        if (!_isOpened)
        {
            return;
        }

        if (!_receivedRich20)
        {
            return;
        }

        if (_instantiatedRich20)
        {
            return;
        }

        // Same build as TryShowTop20, but from the rich list into Rich20Root with its own prefab,
        // which must also carry a Top20ItemView.
        for (int i = 0; i < _rich20.Items.Length; i++)
        {
            var obj = Instantiate(Rich20ItemPrefab);
            obj.SetActive(true);
            obj.transform.SetParent(Rich20Root);
            obj.transform.localScale = Vector3.one;

            var view = obj.GetComponent<Top20ItemView>();
            view.Set(i + 1, _rich20.Items[i]);
        }

        _instantiatedRich20 = true;
    }
}
