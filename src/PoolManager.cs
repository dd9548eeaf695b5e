using System;
using UnityEngine;

/// <summary>
/// Named pools of scene objects: each part keeps its own ObjectPooling under one pool root.
/// </summary>
public static class PoolManager
{
    [Serializable]
    public class PoolPart
    {
        public string name;
        public PoolObject prefab;
        public int count;
        public bool deepCopy;
        public ObjectPooling pooling;
    }

    private static PoolPart[] _poolParts = new PoolPart[0];

    public static void Initialize(PoolPart[] parts)
    {
        _poolParts = parts;
        var root = new GameObject("Pool").transform;
        for (int i = 0; i < _poolParts.Length; i++)
        {
            _poolParts[i].pooling = new ObjectPooling();
            _poolParts[i].pooling.Initialize(_poolParts[i].count, _poolParts[i].prefab, root, _poolParts[i].deepCopy);
        }
    }

    /// <summary>
    /// A free object of the named part, activated; null when no part has that name.
    /// </summary>
    public static GameObject GetObject(string name)
    {
        for (int i = 0; i < _poolParts.Length; i++)
        {
            if (_poolParts[i].name == name)
            {
                var result = _poolParts[i].pooling.GetObject().gameObject;
                result.SetActive(true);
                return result;
            }
        }

        return null;
    }

    public static PoolPart[] GetPoolParts()
    {
        return _poolParts;
    }
}
