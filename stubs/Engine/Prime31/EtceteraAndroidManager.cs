// Stand-in for Prime31's EtceteraAndroidManager: the events by which the photo picker answers.
using System;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroidManager : MonoBehaviour
    {
        public static event Action<string> albumChooserSucceededEvent;
        private static Action<string> _photoChooserSucceeded;

        /// <summary>
        /// Handlers are only stored: this stub never raises this event.
        /// </summary>
        public static event Action<string> photoChooserSucceededEvent
        {
            add { _photoChooserSucceeded += value; }
            remove { _photoChooserSucceeded -= value; }
        }

        internal static void RaiseAlbumChooserSucceeded(string imagePath)
        {
            Action<string> handler = albumChooserSucceededEvent;
            if (handler != null)
            {
                handler(imagePath);
            }
        }
    }
}
