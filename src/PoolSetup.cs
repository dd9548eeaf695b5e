/*
 * Hands its serialized pool list to PoolManager.Initialize. When this component is destroyed, it
 * destroys the pooled entries of every pool part PoolManager reports. AddPoolPart only takes
 * effect if Initialize is called afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Pool/PoolSetup")]
public class PoolSetup : MonoBehaviour
{
    [SerializeField]
    private List<PoolManager.PoolPart> pools;

    public void AddPoolPart(PoolManager.PoolPart pool)
    {
        pools.Add(pool);
    }

    public void Initialize()
    {
        PoolManager.Initialize(pools.ToArray());
    }

    void OnDestroy()
    {
        var poolParts = PoolManager.GetPoolParts();
        for (int j = 0; j < poolParts.Length; j++)
        {
            var poolObjects = poolParts[j].pooling.GetAllObjects();

            for (int i = 0; i < poolObjects.Count; i++)
            {
                Object.Destroy(poolObjects[i]);
                poolObjects[i] = null;
            }
            poolObjects = null;
        }
    }
}
