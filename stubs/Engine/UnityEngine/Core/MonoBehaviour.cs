// Stand-in for Unity's MonoBehaviour: the scripts' base, with Invoke by method name and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f)
            {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            }
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);

        public bool IsInvoking() => Scheduler.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new System.NullReferenceException("routine is null");
            }
            return Scheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            foreach (MethodInfo m in Lifecycle.MethodsNamed(GetType(), methodName))
            {
                int count = m.GetParameters().Length;
                if (count == (value == null ? 0 : 1) || (value == null && count == 1))
                {
                    object[] args = count == 0 ? null : new[] { value };
                    if (Lifecycle.Invoke(this, m, args) is IEnumerator routine)
                    {
                        return Scheduler.Start(this, routine, methodName);
                    }
                    return null;
                }
            }
            Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.MethodName == methodName);

        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => c.Starts(routine));

        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => ReferenceEquals(c, routine));

        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);
    }
}
