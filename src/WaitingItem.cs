/*
 * Shows one player slot in an empty or full state. The full state shows the league frame and mark,
 * looked up by a prefix plus the league value, along with the country flag, the rounded rating,
 * the name, and an avatar loaded from HttpHost plus the thumbnail path. Kick asks the server to
 * remove this slot's user from the room whose id is stored in preferences.
 */
using I2.Loc;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WaitingItem : MonoBehaviour {
    public GameObject FullState;
    public GameObject EmptyState;

    public Image LeagueFrame;
    public Image LeagueMark;
    public SpriteNormalizer Avatar;
    public Sprite Transparent;
    public TextMeshProUGUI ScreenName;
    public Image Flag;
    public TextMeshProUGUI Points;

    public SpriteDictionary FlagDictionary;
    public SpriteDictionary LeagueDictionary;

    private UserItem _userItem;

    public void Start()
    {
        SetEmptyState();
    }

    public void SetEmptyState()
    {
        EmptyState.SetActive(true);
        FullState.SetActive(false);
    }

    public void SetInitState()
    {
        // Replaces the avatar with the transparent sprite so an earlier player's picture is not
        // left behind; the full or empty state is not changed.
        Avatar.Normalize(Transparent);
    }

    public void SetFullState(UserItem item)
    {
        _userItem = item;
        EmptyState.SetActive(false);
        FullState.SetActive(true);

        LeagueFrame.sprite = LeagueDictionary.GetSprite("league frame " + item.League);
        LeagueMark.sprite = LeagueDictionary.GetSprite("league mark " + item.League);

        // With an empty thumbnail the avatar keeps whatever sprite it already had.
        if (!string.IsNullOrEmpty(item.Thumb))
        {
            Singleton<ImagesLoader>.Instance.LoadImg(Singleton<Managers>.Instance.Settings.HttpHost + item.Thumb, Avatar, false);
        }

        ScreenName.text = item.ScreenName;
        Flag.sprite = FlagDictionary.GetSprite(item.Country);
        // RoundToInt rounds halves to the even number: 2.5 shows 2 and 3.5 shows 4.
        Points.text = Mathf.RoundToInt(item.Rating).ToString();
    }

    public void Kick()
    {
        // Uses the user from the last SetFullState call; before any such call _userItem is null.
        string roomId = Singleton<Managers>.Instance.Preferences.RoomId;

        Singleton<Managers>.Instance.HttpWrapper.KickFromRoom(roomId, _userItem.Uid, (bool success, string response) =>
        {
            Debug.Log("Kick. response: " + response);
        });
    }

}
