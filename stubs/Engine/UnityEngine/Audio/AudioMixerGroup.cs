// Stand-in for Unity's AudioMixerGroup: a named group of a mixer.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        private static AudioMixer _defaultMixer;
        private AudioMixer _audioMixer;

        public AudioMixer audioMixer
        {
            get { return _audioMixer ?? (_defaultMixer ??= new AudioMixer { name = "Mixer" }); }
            internal set { _audioMixer = value; }
        }
    }
}
