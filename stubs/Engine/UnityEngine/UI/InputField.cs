// Stand-in for Unity UI's InputField: holds typed text and raises onValueChanged and onEndEdit; `type` types into it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ITypeTarget
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public int characterLimit { get; set; }

        public Text textComponent { get; set; }

        public Graphic placeholder { get; set; }

        public bool isFocused { get; private set; }

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                {
                    v = v.Substring(0, characterLimit);
                }
                if (v == _text)
                {
                    return;
                }
                _text = v;
                if (textComponent != null)
                {
                    textComponent.text = v;
                }
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Skips characterLimit and leaves textComponent unchanged, unlike Unity, which truncates
        /// the text and updates the label without raising the event.
        /// </summary>
        public void SetTextWithoutNotify(string input) => _text = input ?? "";

        /// <summary>
        /// Focuses the field at once, unlike Unity, which waits until the next update to focus it.
        /// </summary>
        public void ActivateInputField() => isFocused = true;

        public void DeactivateInputField() => isFocused = false;

        public void Type(string text)
        {
            isFocused = true;
            this.text = text;
            isFocused = false;
            onEndEdit.Invoke(_text);
        }

        public override string Describe() => $"input \"{_text}\"" + InteractableText();
    }
}
