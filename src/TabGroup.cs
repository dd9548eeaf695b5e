/*
 * Holds the tabs that registered themselves and keeps one open at a time by closing every other
 * registered tab. Switching before any tab has registered does nothing.
 */
using System.Collections.Generic;
using UnityEngine;


public class TabGroup : MonoBehaviour
{
    protected List<TabSwitcher> Tabs;

    public void RegisterTab(TabSwitcher tab)
    {
        if (Tabs == null)
        {
            Tabs = new List<TabSwitcher>();
        }
        Tabs.Add(tab);
    }

    public void SwitchToTab(TabSwitcher currentTab)
    {
        if (Tabs == null)
        {
            return;
        }

        foreach (var tab in Tabs)
        {
            if (tab != currentTab)
            {
                tab.IsOpen = false;
            }
        }
        // The target is opened after the others close, even if it never registered.
        currentTab.IsOpen = true;
    }

    public void SwitchToTab(int index)
    {
        if (Tabs == null)
        {
            return;
        }
        // The index follows registration order, which is set by the order in which tabs run Init.
        SwitchToTab(Tabs[index]);
    }
}
