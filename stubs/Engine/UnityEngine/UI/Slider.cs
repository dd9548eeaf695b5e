// Stand-in for Unity UI's Slider: a clamped value raising onValueChanged; `type` moves it.
using System;
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable, ITypeTarget
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>
        /// Changing minValue or maxValue leaves the stored value as it is here, while Unity clamps
        /// it again.
        /// </summary>
        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v == _value)
                {
                    return;
                }
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, _value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        /// <summary>
        /// Skips wholeNumbers rounding, unlike Unity, which also rounds when setting without
        /// notify.
        /// </summary>
        public void SetValueWithoutNotify(float input) => _value = Mathf.Clamp(input, minValue, maxValue);

        /// <summary>A finger moving the handle: sets the typed value and raises onValueChanged.</summary>
        public void Type(string text)
        {
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float typed))
            {
                value = typed;
            }
        }

        public override string Describe() => $"value {_value:0.###}" + InteractableText();
    }
}
