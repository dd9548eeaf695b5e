/*
 * Shows the profile upgrade buttons and labels for the user's group. On enable, it reads the group
 * from the stored user rating, and while enabled it listens for purchases and switches the view to
 * premium or VIP when matching product ids arrive. For VIP, it also fills the remaining-time label
 * from the stored end date. The time is shown in months while a calendar month boundary remains,
 * otherwise in rounded days, and is blank once the date has passed.
 */
using I2.Loc;
using UnityEngine;
using TMPro;
using System;

public class ProfileGroupControl : MonoBehaviour {
  public GameObject PremiumButton;
  public GameObject PremiumInstalledLabel;
  
  public GameObject VipButton;
  public GameObject VipLabel;

  public TextMeshProUGUI TimeLeftLabel;
  
  void OnEnable()
  {
    Managers.Instance.InApp.SubscribeProductPurchasedEvent(ProcessProductPurchased);
    UpdateGroups();
  }

  private void OnDisable() {
    Managers.Instance.InApp.UnSubscribeProductPurchasedEvent(ProcessProductPurchased);
  }

  private void UpdateGroups() {
    var currentProfileGroup = Managers.Instance.Preferences.UserRating.Group;
    SetGroup(currentProfileGroup);
  }

  private void SetGroup(ProfileType group) {
    switch (group) {
      case ProfileType.normal: {
        PremiumButton.SetActive(true);
        PremiumInstalledLabel.SetActive(false);
        VipButton.SetActive(true);
        VipLabel.SetActive(false);
        break;
      }
      case ProfileType.premium: {
        PremiumButton.SetActive(false);
        PremiumInstalledLabel.SetActive(true);
        VipButton.SetActive(true);
        VipLabel.SetActive(false);
        break;
      }
      case ProfileType.vip: {
        PremiumButton.SetActive(false);
        PremiumInstalledLabel.SetActive(false);
        VipButton.SetActive(false);
        VipLabel.SetActive(true);

        var endDate = Managers.Instance.Preferences.UserRating.VipEndDate;
        // A year of 0 is treated as no end date, and the label is left blank.
        if (endDate.Year != 0) {
          var timeLeftTimeSpan = endDate.Subtract(DateTime.UtcNow); 
          // Counts calendar month changes and ignores days: end month 3 against current month 2 of
          // the same year gives 1, even if only a few days remain.
          var monthDifference = MonthDifference(endDate, DateTime.UtcNow);
          if (monthDifference > 0) {
            var monthLabel = LocalizationManager.GetTermTranslation("Common/Time/MonthShort");
            TimeLeftLabel.text = string.Format("{0} {1}", monthDifference, monthLabel);
          } else if (timeLeftTimeSpan.TotalDays >= 0) {
            var dayLabel = LocalizationManager.GetTermTranslation("Common/Time/DayShort");
            TimeLeftLabel.text = string.Format("{0} {1}", Mathf.RoundToInt((float)timeLeftTimeSpan.TotalDays), dayLabel);
          } else {
            TimeLeftLabel.text = string.Empty;
          }
        } else {
          TimeLeftLabel.text = string.Empty;
        }
        break;
      }
    }
  }

  private int MonthDifference(DateTime lValue, DateTime rValue)
  {
    return (lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year);
  }

  private void ProcessProductPurchased(string productId) {
    // Only the on-screen state changes here; the stored user rating is not touched.
    if (productId.Equals("premium_profile") || productId.Equals("full_version")) {
      SetGroup(ProfileType.premium);
    }

    if (productId.Equals("vip_profile")) {
      SetGroup(ProfileType.vip);
    }
  }
}
