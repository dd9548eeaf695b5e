/*
 * Drives a boosters popup: on enable it fetches the user's boosters from the server, caches them
 * in _usersBoosters and redraws each product view and the slot tabs from that data. Each view
 * receives Install, Buy and Uninstall as callbacks. Install and Uninstall send an activation
 * request and, on success, replace the cache and redraw; Buy starts an in-app purchase, and the
 * purchase event triggers a fresh fetch. _updateProfile records that something changed, so the
 * user profile is refreshed once when the popup is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Contol popup of boosters of user
/// </summary>
public class BoostersControl : MonoBehaviour
{
    /// <summary>
    /// UpdateListState matches each view to a booster setting by its Codename, and every view is
    /// re-initialized on each refresh.
    /// </summary>
    public List<VirtualProductView> BoosterViews;
    /// <summary>
    /// Switcher at index i stands for slot i + 1 in CurrentSlot.
    /// </summary>
    public TabSwitcher[] Switchers;
    /// <summary>
    /// Tab icons and lock screens share their index with slots: index i shows slot i + 1 and is
    /// unlocked when the rating group is at least i.
    /// </summary>
    public Image[] TabsIcons;
    public GameObject[] LockScreens;

    public Sprite LockSprite;
    public Sprite AddSprite;

    public UserProfileMenu UserProfile;

    /// <summary>
    /// Last server snapshot of the user's boosters; it stays null until GetUserBoosters or an
    /// activation call succeeds, and the public actions return early while it is null.
    /// </summary>
    private UsersBoosterDTO _usersBoosters;

    /// <summary>
    /// Set when a booster was activated, deactivated or bought while the popup was open; OnDisable
    /// reads it to decide whether to refresh the user profile.
    /// </summary>
    private bool _updateProfile;

	/// <summary>
	/// Activate booster
	/// </summary>
	/// <param name="product">Product.</param>
	public void Install(VirtualProduct product)
    {
        if (_usersBoosters == null)
        {
            return;
        }

        // Walks the user's entries for this product and activates the first one still usable; the
        // break after sending stops the loop, so only one request goes out.
        foreach (var item in _usersBoosters.Boosters)
        {
            if(item.BoosterId.Equals(product.ProductId))
            {
                var active = false;

                // Usability by limit type: none is always usable, size needs a count above zero,
                // and time needs an end date still in the future in UTC. For example, a size entry
                // with Size 0 is skipped and the next matching entry is checked.
                switch (product.LimitType)
                {
                    case LimitType.none:
                        active = true;
                        break;

                    case LimitType.size:
                        if (item.Size > 0)
                        {
                            active = true;
                        }
                        break;

                    case LimitType.time:
                        if((item.EndDate - System.DateTime.UtcNow).TotalSeconds > 0)
                        {
                            active = true;
                        }
                        break;
                }

                if (active)
                {
                    var userBoosterId = item.Id;
                    // The request targets the slot of the first open tab, or slot 1 when none is
                    // open.
                    var slot = CurrentSlot();

                    // On success the server returns the whole updated booster list, which replaces
                    // the cache so the list and tabs are redrawn from one snapshot; on failure the
                    // UI stays as it was.
                    Singleton<Managers>.Instance.HttpWrapper.ActivateBooster(userBoosterId, slot.ToString(), (success, usersBoosters) =>
                    {
                        if(!success)
                        {
                            return;
                        }

                        _usersBoosters = usersBoosters;
                        UpdateListState(usersBoosters);
                        UpdateTabsState(usersBoosters);

                        _updateProfile = true;
                    });
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Deactivate booster
	/// </summary>
	/// <param name="product">Product.</param>
	public void Uninstall(VirtualProduct product)
    {
        if (_usersBoosters == null)
        {
            return;
        }

        foreach (var item in _usersBoosters.Boosters)
        {
            if (item.BoosterId.Equals(product.ProductId))
            {
                // Active holds the 1-based slot the booster sits in, or 0 when it is not
                // installed, so only an installed entry can be removed.
                if (item.Active > 0)
                {
                    var userBoosterId = item.Id;
                    var deactivateSlot = item.Active;

                    // Deactivation goes through the same ActivateBooster call, passing the slot
                    // the booster currently occupies rather than the selected tab.
                    Singleton<Managers>.Instance.HttpWrapper.ActivateBooster(userBoosterId, deactivateSlot.ToString(), (success, usersBoosters) =>
                    {
                        if(!success)
                        {
                            return;
                        }

                        _usersBoosters = usersBoosters;
                        UpdateListState(usersBoosters);
                        UpdateTabsState(usersBoosters);

                        _updateProfile = true;
                    });
                    
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Starts a purchase only when the user owns no still-usable booster of this product. Any
	/// matching entry with no limit, a positive size or an unexpired end date returns early; owning
	/// nothing of this product leads straight to the purchase.
	/// </summary>
	public void Buy(VirtualProduct product)
    {
        if (_usersBoosters == null)
        {
            return;
        }

        foreach (var item in _usersBoosters.Boosters)
        {
            if (item.BoosterId.Equals(product.ProductId))
            {
                switch (product.LimitType)
                {
                    case LimitType.none:
                        return;

                    case LimitType.size:
                        if (item.Size > 0)
                        {
                            return;
                        }

                        break;

                    case LimitType.time:
                        if ((item.EndDate - System.DateTime.UtcNow).TotalSeconds > 0)
                        {
                            return;
                        }

                        break;
                }
            }
        }

        // The purchase result is handled through the ProductPurchasedProcess subscription made in
        // OnEnable; no callback is passed here.
        Singleton<Managers>.Instance.InApp.PurchaseConsumableProduct(product.Codename, null);
    }

    private void OnEnable()
    {
        // Reset on each opening, so the refresh in OnDisable reflects only changes made during
        // this showing.
        _updateProfile = false;

        UpdatePopupState();

        // Paired with the unsubscribe in OnDisable, so purchase events are handled only while the
        // popup is enabled.
        Singleton<Managers>.Instance.InApp.SubscribeProductPurchasedEvent(ProductPurchasedProcess);
    }

    private void OnDisable()
    {
        if(_updateProfile)
        {
            // The profile is refreshed only when changes were made, instead of on every close.
            UserProfile.UpdateProfile();
        }

        Singleton<Managers>.Instance.InApp.UnSubscribeProductPurchasedEvent(ProductPurchasedProcess);
    }

    private void UpdatePopupState()
    {
        // The fetch is asynchronous: views keep their previous state until the callback runs, and
        // a failed fetch leaves the cache unchanged.
        Singleton<Managers>.Instance.HttpWrapper.GetUserBoosters((success, usersBoosters) =>
        {
            if (!success)
            {
                return;
            }

            _usersBoosters = usersBoosters;

            UpdateListState(usersBoosters);
            UpdateTabsState(usersBoosters);
        });
    }

    /// <summary>
    /// Each view gets one of three states. An installed entry (Active &gt; 0) shows installed;
    /// failing that, the first usable owned entry shows opened; otherwise the view is closed. The
    /// second line shows the remaining count for size limits and whole days left for time limits.
    /// For example, 2 days 5 hours left gives "(2 " plus the localized day word and ")".
    /// </summary>
    private void UpdateListState(UsersBoosterDTO usersBoosters)
    {
        foreach (var view in BoosterViews)
        {
            // The view's Codename selects the booster setting whose ProductId is matched against
            // the user's entries.
            var product = Singleton<Managers>.Instance.Settings.GetBoosterByCodename(view.Codename);
            var stateSet = false;

            // Collect same boosters
            var sameBoosters = new List<UsersBooster>();

            foreach (var item in usersBoosters.Boosters)
            {
                if (item.BoosterId.Equals(product.ProductId))
                {
                    sameBoosters.Add(item);
                }
            }

            // Update item state 
            if (sameBoosters.Count > 0)
            {
                // If one of user boosters is active
                foreach (var item in sameBoosters)
                {
                    // An installed entry is shown as installed even if its size or time is used
                    // up.
                    if (item.Active > 0)
                    {
                        stateSet = true;

                        var state = VirtualProductView.ItemState.installed;

                        var secondStateParams = new[] { string.Empty };

                        switch (product.LimitType)
                        {
                            case LimitType.none:
                                break;

                            case LimitType.size:
                                secondStateParams = new[] { "(" + item.Size + ")" };

                                break;

                            case LimitType.time:
                                var span = item.EndDate - System.DateTime.UtcNow;
                                var dayWord = LocalizationManager.GetTermTranslation("Common/Time/DayGenitive");
                                // TimeSpan.Days drops the partial day, so less than a day left
                                // shows 0.
                                secondStateParams = new[] { string.Format("({0} {1})", span.Days, dayWord) };

                                break;
                        }

                        view.Initialize(product, secondStateParams, Install, Buy, Uninstall);
                        view.SetState(state);

                        break;
                    }
                }

                // If boosters is not active
                if (!stateSet && sameBoosters.Count > 0)
                {
                    foreach (var item in sameBoosters)
                    {
                        var active = false;
                        switch (product.LimitType)
                        {
                            case LimitType.none:

                                active = true;
                                break;

                            case LimitType.size:
                                if (item.Size > 0)
                                {
                                    active = true;
                                }
                                break;

                            case LimitType.time:
                                if ((item.EndDate - System.DateTime.UtcNow).TotalSeconds > 0)
                                {
                                    active = true;
                                }
                                break;
                        }

                        if (active)
                        {
                            stateSet = true;

                            // Every entry reaching this pass has Active 0, because an installed
                            // one would have been handled above, so the state resolves to opened.
                            var state = item.Active > 0 ? VirtualProductView.ItemState.installed : VirtualProductView.ItemState.opened;

                            var secondStateParams = new[] { string.Empty };

                            switch (product.LimitType)
                            {
                                case LimitType.none:
                                    break;

                                case LimitType.size:
                                    secondStateParams = new[] { "(" + item.Size + ")" };
                                    break;

                                case LimitType.time:
                                    var span = item.EndDate - System.DateTime.UtcNow;
                                    var dayWord = LocalizationManager.GetTermTranslation("Common/Time/DayGenitive");
                                    secondStateParams = new[] { string.Format("({0} {1})", span.Days, dayWord) };

                                    break;
                            }

                            view.Initialize(product, secondStateParams, Install, Buy, Uninstall);
                            view.SetState(state);

                            break;
                        }
                    }
                }
            }

            // If none active nor opened
            if (!stateSet)
            {
                // No owned entry is usable, so the view is shown closed with an empty second line.
                var secondStateParams = new[] { string.Empty };

                view.Initialize(product, secondStateParams, Install, Buy, Uninstall);
                view.SetState(VirtualProductView.ItemState.closed);
            }
        }
    }
    
    /// <summary>
    /// Tab i is locked when the rating group value is below i, so group 0 unlocks only the first
    /// tab. Each installed booster then replaces its slot's icon with the product sprite.
    /// </summary>
    private void UpdateTabsState(UsersBoosterDTO usersBoosters)
    {
        var rating = Singleton<Managers>.Instance.Preferences.UserRating;

        for (int i = 0; i < LockScreens.Length; ++i)
        {
            LockScreens[i].SetActive((int)rating.Group < i);
        }

        for (int i = 0; i < TabsIcons.Length; ++i)
        {
            TabsIcons[i].sprite = (int)rating.Group < i ? LockSprite : AddSprite;
            TabsIcons[i].SetNativeSize();
        }

        foreach (var item in usersBoosters.Boosters)
        {
            if (item.Active > 0)
            {
                var product = Singleton<Managers>.Instance.Settings.GetBoosterByProductId(item.BoosterId);

                // Active is a 1-based slot, so slot 1 maps to TabsIcons[0].
                TabsIcons[item.Active - 1].sprite = product.Sprite;
                TabsIcons[item.Active - 1].SetNativeSize();
            }
        }
    }

    /// <summary>
    /// Any completed purchase, whatever its id, marks the profile for refresh and reloads the
    /// booster list so the new item appears.
    /// </summary>
    private void ProductPurchasedProcess(string id)
    {
        _updateProfile = true;

        UpdatePopupState();
    }

    /// <summary>
    /// Returns the 1-based index of the first open switcher; for example, closed, open, open gives
    /// 2. With none open it falls back to 1.
    /// </summary>
    int CurrentSlot()
    {
        for (int i = 0; i < Switchers.Length; ++i)
        {
            if (Switchers[i].IsOpen)
            {
                return i + 1;
            }
        }

        return 1;
    }
}
