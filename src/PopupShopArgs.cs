/*
 * Argument type for a popup, carrying a single integer Tab.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PopupShopArgs : PopupArgs
{
    public int Tab;
}
