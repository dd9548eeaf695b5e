// Stand-in for Unity's Behaviour: a component that can be enabled and disabled, with the life-cycle state the player keeps.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _enableCalled;
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                Lifecycle.Reconcile(this);
            }
        }

        public bool isActiveAndEnabled => _enableCalled;

        public override string Describe() => GUI.LabelsOf(this);
    }
}
