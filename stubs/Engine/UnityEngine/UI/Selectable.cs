// Stand-in for Unity UI's Selectable: interactable switch and target graphic of a control.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Graphic _targetGraphic;

        public bool interactable { get; set; } = true;

        public Graphic targetGraphic
        {
            // This falls back to this object's Graphic, where Unity returns only the assigned one.
            get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public bool IsInteractable() => interactable && isActiveAndEnabled;

        internal string InteractableText() => interactable ? "" : " (not interactable)";
    }
}
