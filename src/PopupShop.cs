/*
 * Shop popup that, when given arguments, opens the TabSwitchers entry whose index
 * PopupShopArgs.Tab names.
 */
using UnityEngine;
public class PopupShop : Popup {

    public TabGroup TabGroup;
    public TabSwitcher[] TabSwitchers;

    protected override void Init(PopupArgs info) {
        base.Init(info);
        if (info == null) {
            return;
        }

        // The cast throws if info is some other PopupArgs type.
        var tab = ((PopupShopArgs) info).Tab;
        TabGroup.SwitchToTab(TabSwitchers[tab]);
    }

}    
