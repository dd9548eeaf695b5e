/*
 * Switches a screen-darkening overlay between a blur effect and a plain translucent image based on
 * the quality level, and drives its strength from three public values each frame. Start subscribes
 * to the quality manager's change event and applies the current level at once, and OnDestroy
 * unsubscribes. EnableBlur and DisableBlur show or hide whichever object the current mode uses.
 * QualityChanged carries the visible state across when the mode flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurHelper : MonoBehaviour
{
    public TranslucentImageSource TranslucentImageSource;
    public float IterationValue;
    public float SizeValue;
    public float BlackoutValue;
    public float IterationMax = 4.05f;
    public float SizeMax = 5f;
    public GameObject BlurGO;
    public Image BlackoutImage;

    /// <summary>
    /// A starting value of -100 makes the first comparison in Update see a change, so the current
    /// settings get pushed, unless the public value is also -100.
    /// </summary>
    private float _lastIterationValue = -100f;
    private float _lastSizeValue = -100f;
    private float _lastBlackoutValue = -100f;
    [SerializeField] private bool _blurEnabled = true;

    public void EnableBlur()
    {
        if (_blurEnabled)
        {
            BlurGO.SetActive(true);
        }
        else if (BlackoutImage != null)
        {
            BlackoutImage.gameObject.SetActive(true);
        }
    }

    public void DisableBlur()
    {
        if (_blurEnabled)
        {
            BlurGO.SetActive(false);
        }
        else if (BlackoutImage != null)
        {
            BlackoutImage.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        Singleton<Managers>.Instance.Quality.QualityChanged += QualityChanged;
        QualityChanged(Singleton<Managers>.Instance.Quality.GetQuality());
    }

    private void Update()
    {
        if (_blurEnabled)
        {
            // Values are written to the effect only when they changed since the last push.
            // Example: IterationValue 1 with IterationMax 4.05 gives RoundToInt(4.05) = 4
            // iterations.
            if (IterationValue != _lastIterationValue)
            {
                TranslucentImageSource.iteration = Mathf.RoundToInt(IterationValue * IterationMax);
                _lastIterationValue = IterationValue;
            }

            if (SizeValue != _lastSizeValue)
            {
                TranslucentImageSource.size = SizeValue * SizeMax;
                _lastSizeValue = SizeValue;
            }
        }
        else if (BlackoutValue != _lastBlackoutValue)
        {
            if (BlackoutImage != null)
            {
                Color color = BlackoutImage.color;
                color.a = BlackoutValue;
                BlackoutImage.color = color;
            }

            _lastBlackoutValue = BlackoutValue;
        }
    }

    private void OnDestroy()
    {
        Singleton<Managers>.Instance.Quality.QualityChanged -= QualityChanged;
    }

    private void QualityChanged(int index)
    {
        // Only quality index 2 selects the blur; any other index uses the blackout image.
        _blurEnabled = index == 2;
        if (_blurEnabled)
        {
            TranslucentImageSource.enabled = true;
            if (BlackoutImage != null)
            {
                // If either overlay was showing, the newly selected one stays showing, so a
                // quality change while the overlay is up does not make it vanish.
                BlurGO.SetActive(BlurGO.activeSelf || BlackoutImage.gameObject.activeSelf);
            }

            if (BlackoutImage != null) BlackoutImage.gameObject.SetActive(false);
        }
        else
        {
            if (BlackoutImage != null)
            {
                BlackoutImage.gameObject.SetActive(BlackoutImage.gameObject.activeSelf || BlurGO.activeSelf);
            }

            BlurGO.SetActive(false);
            TranslucentImageSource.enabled = false;
        }
    }
}
