// Stand-in for Unity UI's Toggle: an on/off value in an optional group, raising onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public Graphic graphic { get; set; }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null)
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (_isOn == value)
            {
                return;
            }
            // Here the only toggle that is on in a group without allowSwitchOff stays on silently,
            // and SetIsOnWithoutNotify can still turn it off; Unity keeps it on in both cases and,
            // when notifying, raises onValueChanged(true).
            if (!value && _group != null && !_group.allowSwitchOff && _group.IsOnlyOn(this) && notify)
            {
                return;
            }
            _isOn = value;
            if (graphic != null)
            {
                graphic.enabled = value;
            }
            if (value && _group != null)
            {
                _group.NotifyToggleOn(this);
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>What a tap on the toggle does.</summary>
        private void Press()
        {
            if (IsInteractable())
            {
                isOn = !isOn;
            }
        }

        private void OnEnable()
        {
            _group?.RegisterToggle(this);
        }

        private void OnDestroy()
        {
            _group?.UnregisterToggle(this);
        }

        public override string Describe() => (isOn ? "[x]" : "[ ]") + InteractableText();
    }
}
