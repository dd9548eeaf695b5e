// Stand-in for Unity's WaitForSecondsRealtime: waits in unscaled time, as a custom yield instruction.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.unscaledTime + time;
        }

        public override bool keepWaiting => Time.unscaledTime < _until;
    }
}
