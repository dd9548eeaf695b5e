/*
 * Calls Init on the listed tabs in its own Awake, so they register whatever order their own Awake
 * calls run in.
 */
using UnityEngine;

public class TabsInitiator : MonoBehaviour
{
    public TabSwitcher[] Tabs;

    void Awake()
    {
        if(Tabs == null)
        {
            return;
        }

        for(int i =0; i < Tabs.Length; i++)
        {
            Tabs[i].Init();
        }
    }
}
