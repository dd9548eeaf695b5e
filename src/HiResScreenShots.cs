/*
 * Renders a camera into an off-screen texture scaled to a fixed height, crops a fractional
 * rectangle from it and writes the crop as a PNG under the persistent data path. TakeHiResShot
 * only sets a flag and activates the target objects. The capture runs in the next LateUpdate,
 * which then clears the flag and deactivates those objects again.
 */
using System.IO;
using UnityEngine;

public class HiResScreenShots : MonoBehaviour
{
    public float maxHeight = 520f;
    /// <summary>
    /// The area fields are fractions of the rendered size: width and height choose how much to
    /// keep, X and Y where the crop starts.
    /// </summary>
    public float areaWidth = 1f;
    public float areaHeight = 1f;
    public float areaX = 0f;
    public float areaY = 0f;
    public bool cutWidht = false;
    public float cutWidhtCoeff = 1f;

    public Camera cameraForScrenShots;

    private bool takeHiResShot = false;
    float resWidth = 1136;
    float resHeight = 640;

    private string _localPatch = "unname.png";

    public GameObject[] targetObjects;


    /// <summary>
    /// Joins the persistent data path directly to the stored local path with no separator, so any
    /// leading slash has to come from the caller.
    /// </summary>
    public string ScreenShotPatch(int width, int height)
    {
        return Application.persistentDataPath + _localPatch;
    }

    public void TakeHiResShot(string localPatch)
    {
        gameObject.SetActive(true);
        takeHiResShot = true;
        _localPatch = localPatch;
        foreach(var go in targetObjects)
        {
            go.SetActive(true);
        }
    }

    void LateUpdate()
    {
        if (takeHiResShot)
        {

            resWidth = Screen.width;
            resHeight = Screen.height;

            // Example: on a 1920x1080 screen with maxHeight 520, width becomes 1920 * 520 / 1080 ≈
            // 924.4 and height 520, keeping the aspect ratio.
            resWidth = resWidth * (maxHeight / resHeight);
            resHeight = maxHeight; 

            // The kept width comes from the kept height times cutWidhtCoeff and is centred. With
            // height 520, areaHeight 1 and coeff 1, w = 520, so on width 924.4 areaWidth ≈ 0.5625
            // and areaX ≈ 0.219; both fields keep these values afterwards.
            if (cutWidht)
            {
                var w  = resHeight * areaHeight * cutWidhtCoeff;
                areaX = (1f - (w / resWidth)) / 2;
                areaWidth = w / resWidth;
            }

            RenderTexture rt = new RenderTexture((int)resWidth, (int)resHeight, 24);
            cameraForScrenShots.targetTexture = rt;
            Texture2D screenShot = new Texture2D((int)(resWidth * areaWidth), (int)(resHeight * areaHeight), TextureFormat.RGB24, false);

            cameraForScrenShots.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(resWidth * areaX, resHeight *  areaY, resWidth * areaWidth, resHeight * areaHeight), 0, 0);


            // The camera target and the active render texture are cleared before the temporary
            // texture is destroyed.
            cameraForScrenShots.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            Debug.Log("Save screenshot");
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);

            File.WriteAllBytes(Application.persistentDataPath + _localPatch, bytes);
            takeHiResShot = false;
            foreach (var go in targetObjects)
            {
                go.SetActive(false);
            }

        }
    }
}
