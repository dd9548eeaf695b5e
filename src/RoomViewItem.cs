/*
 * Renders one seat of a room, empty until SetState gets a user. It then shows the league frame and
 * mark, avatar, name, flag and rounded rating. SetState also stores the user and room id that Kick
 * later sends to the server. The kick button appears only when the viewer is the room master and
 * this seat is not the master.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomViewItem : MonoBehaviour {
  public GameObject FullState;
  public GameObject EmptyState;
  public SpriteNormalizer Avatar;
  public Sprite Transparent;
  public Image LeagueFrame;
  public Image LeagueMark;
  public TextMeshProUGUI ScreenNameLabel;
  public TextMeshProUGUI PointsLabel;
  public Image FlagImage;
  public GameObject ReadyLabel;
  public GameObject KickButton;
  public SpriteDictionary FlagDictionary;
  public SpriteDictionary LeagueDictionary;
  private UserItem _user;
  private string _roomId;

  public void Start() {
    SetEmptyState();
  }

  public void SetEmptyState() {
    EmptyState.SetActive(true);
    FullState.SetActive(false);
  }

  public void SetState(bool isMasterView, bool isMaster, UserItem user, string roomId) {
    _user = user;
    _roomId = roomId;
    
    EmptyState.SetActive(false);
    FullState.SetActive(true);
    
    LeagueFrame.sprite = LeagueDictionary.GetSprite("league frame " + user.League);
    LeagueMark.sprite = LeagueDictionary.GetSprite("league mark " + user.League);
    // Clears the avatar first, so an earlier occupant's picture is not left showing while the new
    // thumbnail loads, or kept when the user has none.
    Avatar.Normalize(Transparent);
    if (!string.IsNullOrEmpty(user.Thumb)) {
      Singleton<ImagesLoader>.Instance.LoadImg(Managers.Instance.Settings.HttpHost + user.Thumb, Avatar, false);
    }
    ScreenNameLabel.text = user.ScreenName;
    FlagImage.sprite = FlagDictionary.GetSprite(user.Country);
    PointsLabel.text = Mathf.RoundToInt(user.Rating).ToString();
    if (isMasterView) {
      KickButton.SetActive(!isMaster);
    } else {
      KickButton.SetActive(false);
    }
  }

  public void SetReady(bool ready) {
    ReadyLabel.SetActive(ready);
  }
  
  public void Kick() {
    Debug.Log("Kick roomId: " + _roomId + ", uid: " + _user.Uid);
    // The callback only logs the result; the seat is not cleared here.
    Managers.Instance.HttpWrapper.KickFromRoom(_roomId, _user.Uid, 
      delegate(bool success, string response) {
        Debug.Log("Kick. success: " + success);
        if (success) {
          Debug.Log("Kick. response: " + response);
        }
      }); 
  }
}
