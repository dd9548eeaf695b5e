using UnityEngine;

public static partial class Program
{
    /// <summary>
    /// The profile, hall of fame, top 20, shop, settings and their popups in the main menu.
    /// </summary>
    private static void BuildMenuScreens(GameObject canvas, MenuAnimator menuAnimator, PopupController popups)
    {
    }
}
