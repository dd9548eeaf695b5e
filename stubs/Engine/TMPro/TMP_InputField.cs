// Stand-in for TextMesh Pro's TMP_InputField: holds the typed text and raises its events when text is typed in.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ITypeTarget
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? string.Empty;
                if (newText == _text)
                {
                    return;
                }
                _text = newText;
                onValueChanged.Invoke(_text);
            }
        }

        public void Type(string text)
        {
            this.text = text;
            onEndEdit.Invoke(_text);
        }

        public override string Describe()
        {
            return "input \"" + _text + "\"" + InteractableText();
        }
    }
}
