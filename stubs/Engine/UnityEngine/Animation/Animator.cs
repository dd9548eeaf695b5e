// Stand-in for Unity's Animator: parameters kept by name; a trigger or state with a registered clip plays it and sends its events; `show` prints the state.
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
        [System.NonSerialized]
        private readonly HashSet<string> _triggers = new HashSet<string>();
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
            _triggers.Add(name);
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

        /// <summary>What the screen would show of the state: the clip playing, each bool that is on and each int that is not 0.</summary>
        public override string Describe()
        {
            List<string> shown = new List<string>();
            if (Player.Playing)
            {
                shown.Add("playing " + Player.Name);
            }
            foreach (KeyValuePair<string, object> parameter in _parameters)
            {
                if (parameter.Value is bool on && on && !_triggers.Contains(parameter.Key))
                {
                    shown.Add(parameter.Key);
                }
                else if (parameter.Value is int number && number != 0)
                {
                    shown.Add(parameter.Key + " " + number);
                }
            }
            return shown.Count > 0 ? string.Join(", ", shown) : null;
        }
    }
}
