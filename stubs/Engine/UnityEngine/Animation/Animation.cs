// Stand-in for Unity's legacy Animation: named clips played over frames, curves applied, events sent to the object.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private ClipPlayer _player;

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        /// <summary>
        /// Stored only: playback follows the clip's own wrapMode, while Unity uses this as the
        /// default for clips.
        /// </summary>
        public WrapMode wrapMode { get; set; }

        private ClipPlayer Player => _player ??= new ClipPlayer(this);

        public bool isPlaying => Player.Playing;

        public bool IsPlaying(string name) => Player.Playing && Player.Name == name;

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips[newName] = clip;
        }

        public AnimationClip GetClip(string name) => _clips.TryGetValue(name, out AnimationClip c) ? c : null;

        public int GetClipCount() => _clips.Count;

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            Player.Play(clip, clip.name);
            return true;
        }

        public bool Play(string animation)
        {
            AnimationClip found = GetClip(animation) ?? (clip != null && clip.name == animation ? clip : null);
            if (found == null)
            {
                Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            Player.Play(found, animation);
            return true;
        }

        public void Stop() => Player.Stop();

        public void Stop(string name)
        {
            if (Player.Name == name)
            {
                Player.Stop();
            }
        }

        private void OnEnable()
        {
            if (playAutomatically && clip != null && !Player.Playing)
            {
                Play();
            }
        }

        private void Update() => Player.Advance(Time.deltaTime);

        public override string Describe() => Player.Playing ? "playing " + Player.Name : null;
    }
}
