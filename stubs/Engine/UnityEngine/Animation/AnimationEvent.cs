// Stand-in for Unity's AnimationEvent: a function name called through SendMessage when a clip reaches its time.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; }

        public string stringParameter { get; set; }

        public float floatParameter { get; set; }

        public int intParameter { get; set; }

        public Object objectReferenceParameter { get; set; }
    }
}
