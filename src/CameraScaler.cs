using UnityEngine;

/// <summary>
/// The screen's size in UI units: the UI is laid out 1080 units high and the width follows the
/// screen's aspect.
/// </summary>
public static class CameraScaler
{
    public static float HeightInUnit = 1080f;
    public static float WidhtInUnit = HeightInUnit * Screen.width / Screen.height;
}
