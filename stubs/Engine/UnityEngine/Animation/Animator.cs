// Stand-in for Unity's Animator: parameters kept by name; a trigger or state with a registered clip plays it and sends its events.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// There is no state machine: `AddClip(stateOrTrigger, clip)` (a stand-in seam used by the start) registers the clip that
    /// SetTrigger(name) or Play(name) plays; SetBool(name, value) plays a clip registered as "name=true"/"name=false".
    /// The clip's events are sent with SendMessage to this object.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private ClipPlayer _player;

        private ClipPlayer Player => _player ??= new ClipPlayer(this);

        public float speed
        {
            get { return Player.Speed; }
            set { Player.Speed = value; }
        }

        public void AddClip(string stateOrTrigger, AnimationClip clip) => _clips[stateOrTrigger] = clip;

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            PlayRegistered(name);
        }

        public void ResetTrigger(string name) => _parameters[name] = false;

        public void SetBool(string name, bool value)
        {
            bool changed = !_parameters.TryGetValue(name, out object old) || !(old is bool b) || b != value;
            _parameters[name] = value;
            if (changed)
            {
                PlayRegistered(name + "=" + (value ? "true" : "false"));
            }
        }

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetInteger(string name, int value) => _parameters[name] = value;

        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void SetFloat(string name, float value) => _parameters[name] = value;

        public float GetFloat(string name) => _parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => PlayRegistered(stateName);

        public void StartPlayback()
        {
        }

        public void StopPlayback()
        {
        }

        public void Rebind()
        {
        }

        private void PlayRegistered(string name)
        {
            if (_clips.TryGetValue(name, out AnimationClip clip))
            {
                _parameters[name] = false;
                Player.Play(clip, name);
            }
        }

        private void Update() => Player.Advance(Time.deltaTime);

        public override string Describe() => Player.Playing ? "playing " + Player.Name : null;
    }
}
