// Stand-in for Unity UI's Button: raises onClick when pressed; `send <path> Press` presses it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>What a tap on the button does: raises onClick when it is active and interactable.</summary>
        private void Press()
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }

        public override string Describe() => "button" + InteractableText();
    }
}
