/*
 * Lets the user choose an image from the Android album through the Etcetera plugin and returns it
 * as a texture. Pick stores the callback and opens the chooser, and the plugin's album and photo
 * success events call imageLoaded, which loads the file and hands the texture to that callback.
 */
using UnityEngine;
using System;
using Prime31;

public class ImagePicker : MonoBehaviour, IManager {

    System.Action<Texture2D> _callback;
    private const int maxTextureSize = 1024;


    public void Init (ManagerArgs args) {

    }

    public void Pick(System.Action<Texture2D> callback)
    {
        // Only the latest callback is kept, and it is not cleared after use, so a later chooser
        // success reuses it.
        _callback = callback;
        EtceteraAndroid.promptForPictureFromAlbum("albumImage.jpg");
    }

    void OnEnable() {
        // Listens to all the events.  All event listeners MUST be removed before this object is disposed!
        EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
        EtceteraAndroidManager.photoChooserSucceededEvent += imageLoaded;
    }

    void OnDisable() {
        // Remove all the event handlers
        EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
        EtceteraAndroidManager.photoChooserSucceededEvent -= imageLoaded;
    }

    /// <summary>
    /// Returns without a texture when the path is null or Pick was never called.
    /// </summary>
    public void imageLoaded( string imagePath ) {
        if (imagePath == null)
        {
            return;
        }
        if (_callback == null)
        {
            return;
        }
        Debug.Log("Image Picker. imageLoaded: " + imagePath);
        Texture2D t = EtceteraAndroid.textureFromFileAtPath(imagePath);

        _callback(t);
    }
}
