// Stand-in for Unity UI's ToggleGroup: keeps at most one of its toggles on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

        internal bool IsOnlyOn(Toggle toggle) => toggle.isOn && ActiveToggles().Count() == 1;

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (!ReferenceEquals(other, toggle) && other != null && other.isOn)
                {
                    other.SetIsOnWithoutNotify(false);
                    other.onValueChanged.Invoke(false);
                }
            }
        }

        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t != null && t.isOn).ToList();

        public bool AnyTogglesOn() => ActiveToggles().Any();

        /// <summary>
        /// Turns every toggle off without raising onValueChanged, unlike Unity's SetAllTogglesOff,
        /// which raises it by default.
        /// </summary>
        public void SetAllTogglesOff()
        {
            foreach (Toggle t in _toggles.ToArray())
            {
                t.SetIsOnWithoutNotify(false);
            }
        }
    }
}
