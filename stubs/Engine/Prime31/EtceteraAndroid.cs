// Stand-in for Prime31's EtceteraAndroid photo picker: the "chosen" picture is the file named by PICK_IMAGE; unset, the user picks nothing.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroid
    {
        private const string PickImageVariable = "PICK_IMAGE";

        /// <summary>
        /// The name argument is ignored, and no album chooser is shown.
        /// </summary>
        public static void promptForPictureFromAlbum(string name)
        {
            string path = Environment.GetEnvironmentVariable(PickImageVariable);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            string fullPath = Path.GetFullPath(path);
            Host.Enqueue(() => EtceteraAndroidManager.RaiseAlbumChooserSucceeded(fullPath));
        }

        public static Texture2D textureFromFileAtPath(string filePath)
        {
            if (!File.Exists(filePath))
            {
                Debug.LogWarning("EtceteraAndroid: no image at " + filePath);
                return null;
            }
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(File.ReadAllBytes(filePath));
            return texture;
        }
    }
}
