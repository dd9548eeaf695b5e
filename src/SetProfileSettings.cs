/*
 * Profile settings panel: on enable, it shows the stored country flag, league frame and photo, and
 * subscribes to country choices. A chosen country or picked image is sent to the server, and only
 * on success is the view updated and a pending-refresh flag set. When the panel is disabled, that
 * flag triggers a single UserProfile.UpdateProfile call before unsubscribing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetProfileSettings : MonoBehaviour
{

  public ChooseCountry ChooseCountry;
  public RectTransform ChooseCountryRectTransform;

  public Image CountryImage;
  public SpriteDictionary FlagsDictionary;

  public SpriteNormalizer Avatar;

  public Image LeagueFrame;
  public SpriteDictionary LeaguesDict;
  public UserProfileMenu UserProfile;

  private bool _needToUpdateProfile = false;
  
  void OnEnable() {
    // Reset each time the panel opens, so only changes made during this visit cause a profile
    // refresh.
    _needToUpdateProfile = false;
    UpdateInformation();
    ChooseCountry.OnCountryChanged += SetFlag;
  }

  private void OnDisable() {
    if (_needToUpdateProfile) {
      UserProfile.UpdateProfile();
    }

    ChooseCountry.OnCountryChanged -= SetFlag;
  }

  private void UpdateInformation() {
    Debug.Log("Profile settings UpdateInformation");
    var userRating = Managers.Instance.Preferences.UserRating;
    
    CountryImage.sprite = FlagsDictionary.GetSprite(userRating.Country);
    
    LeagueFrame.sprite = LeaguesDict.GetSprite("league frame " + userRating.League);

    // A photo value of "0" is handled like no photo.
    if (!string.IsNullOrEmpty(userRating.Photo) && !userRating.Photo.Equals("0"))
    {
      Singleton<ImagesLoader>.Instance.LoadImg(Managers.Instance.Settings.HttpHost + userRating.Photo, Avatar, true);
    }
  }

  public void SetFlag(string countryCode) {
    Debug.Log("SetFlag: " + countryCode);
    
    Managers.Instance.HttpWrapper.SetCountry(countryCode, delegate(bool success, string responce) {
      if (success) {
        CountryImage.sprite = FlagsDictionary.GetSprite(countryCode);
        _needToUpdateProfile = true;
      }
    });
  }

  public void PickPhoto() {
    Managers.Instance.ImagePicker.Pick(PickImageFinished);
  }
  
  private void PickImageFinished(Texture2D texture) {
    if (texture != null) {
      Managers.Instance.HttpWrapper.SetAvatar(texture.EncodeToPNG(), delegate(bool success, string responce) {
        if (success) {
          Debug.Log("Set avatar responce: " + responce);
          // Builds a sprite from the whole picked texture with a centred pivot, so the avatar
          // shows the new picture without reloading it from the server.
          var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
          Avatar.Normalize(sprite);
          _needToUpdateProfile = true;
        }
      });
    }
  }
}
