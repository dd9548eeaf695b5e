/*
 * Returns its object to the pool, or just deactivates it, once Timeout seconds have passed since
 * it was last enabled. Each re-enable restarts the countdown.
 */
using UnityEngine;

public sealed class RecycleAfterTime : MonoBehaviour
{
    public float Timeout = 1f;
    private float _endTime = 0;
    private PoolObject _poolObject;

    void OnEnable()
    {
        _endTime = Time.time + Timeout;
    }

    void LateUpdate()
    {
        // Time.time is scaled time, so a zero timeScale holds the countdown.
        if (Time.time >= _endTime)
        {
            OnRecycle();
        }
    }

    private void OnRecycle()
    {
        var poolObject = GetComponent<PoolObject>();
        if (poolObject != null)
        {
            poolObject.ReturnToPool();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
