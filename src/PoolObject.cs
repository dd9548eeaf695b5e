/*
 * Marks the object free for ObjectPooling by deactivating it, and unparents it.
 */
using UnityEngine;

[AddComponentMenu("Pool/PoolObject")]
public class PoolObject : MonoBehaviour
{
    public void ReturnToPool()
    {
        gameObject.SetActive(false);
        gameObject.transform.parent = null;
    }
}
