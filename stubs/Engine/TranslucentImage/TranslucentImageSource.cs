// Stand-in for LeTai's TranslucentImageSource: holds the blur settings; nothing is rendered.
using UnityEngine;

public class TranslucentImageSource : MonoBehaviour
{
    public float maxUpdateRate = float.PositiveInfinity;
    public float size = 5f;
    public int iteration = 4;
}
