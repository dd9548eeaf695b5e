// Stand-in for Unity's AudioMixer: stores exposed parameter values; no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (_values.TryGetValue(name, out value))
            {
                return true;
            }
            // Unknown names still return true here, whereas Unity returns false.
            value = 0f;
            return true;
        }
    }
}
