/*
 * A reduced user view with only league frame, league mark and avatar. SetState resets the avatar
 * to the transparent sprite and, when the user has a thumbnail, starts loading it from the
 * configured host. SetEmptyState swaps in the empty placeholder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserItemAvatarView : MonoBehaviour {
  public GameObject FullState;
  public GameObject EmptyState;
  
  public SpriteNormalizer Avatar;
  public Sprite Transparent;
  public Image LeagueFrame;
  public Image LeagueMark;

  public SpriteDictionary FlagDictionary;
  public SpriteDictionary LeagueDictionary;
  
  public void SetEmptyState() {
    EmptyState.SetActive(true);
    FullState.SetActive(false);
  }

  public void SetState(UserItem user) {
    EmptyState.SetActive(false);
    FullState.SetActive(true);

    LeagueFrame.sprite = LeagueDictionary.GetSprite("league frame " + user.League);
    LeagueMark.sprite = LeagueDictionary.GetSprite("league mark " + user.League);
    Avatar.Normalize(Transparent);
    if (!string.IsNullOrEmpty(user.Thumb)) {
      Singleton<ImagesLoader>.Instance.LoadImg(Managers.Instance.Settings.HttpHost + user.Thumb, Avatar, false);
    }
  }
}
