// Stand-in for Unity's AudioSource: keeps clip, volume, loop and whether it plays; no sound is made.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float time
        {
            get { return _playing ? Time.unscaledTime - _startedAt : 0f; }
            set { _startedAt = Time.unscaledTime - value; }
        }

        /// <summary>Plays while the clip lasts, or until stopped when looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && clip != null && Time.unscaledTime - _startedAt >= clip.length)
                {
                    _playing = false;
                }
                return _playing && isActiveAndEnabled;
            }
        }

        public void Play()
        {
            _playing = clip != null;
            _startedAt = Time.unscaledTime;
        }

        /// <summary>
        /// Does nothing here, whereas Unity plays the clip over the current sound.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void Stop() => _playing = false;

        /// <summary>
        /// Acts as Stop here, so time reads 0 afterwards, whereas Unity keeps the position for
        /// UnPause.
        /// </summary>
        public void Pause() => _playing = false;

        public override string Describe()
        {
            return clip == null ? null : $"{clip.name}{(isPlaying ? " playing" : "")} volume {volume:0.##}";
        }
    }
}
