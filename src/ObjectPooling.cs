/*
 * Keeps a list of clones of a sample PoolObject under a parent transform; a clone counts as free
 * whenever its GameObject is inactive. Initialize creates the list, so it must run before
 * GetObject. GetObject returns the first inactive clone or grows the pool by one. Clones are made
 * with Instantiate or, when deepCopy is set, with MegaCopyObject.DeepCopy.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Pool/ObjectPooling")]
public class ObjectPooling
{
    private List<PoolObject> objects;
    private Transform objectsParent;
    private bool _deepCopy;

    /// <summary>
    /// Initializes the specified count.
    /// </summary>
    /// <param name="count">Count.</param>
    /// <param name="sample">Sample.</param>
    /// <param name="objects_parent">Objects parent.</param>
    public void Initialize(int count, PoolObject sample, Transform objects_parent, bool deepCopy)
    {
        _deepCopy = deepCopy;
        objects = new List<PoolObject>();
        objectsParent = objects_parent;

        for (int i = 0; i < count; i++)
        {
            AddObject(sample, objects_parent);
        }
    }

    /// <summary>
    /// The returned object is not activated here. The caller has to activate it, or the next call
    /// returns the same clone. Example: with 3 clones all active, a fourth is copied from
    /// objects[0] and returned.
    /// </summary>
    public PoolObject GetObject()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            if (!objects[i].gameObject.activeSelf)
                return objects[i];
        }

        Debug.Log("pool add object");
        AddObject(objects[0], objectsParent);

        return objects[objects.Count - 1];
    }

    public List<PoolObject> GetAllObjects()
    {
        return objects;
    }

    private void AddObject(PoolObject sample, Transform objects_parent)
    {
        GameObject newObject;
        if (_deepCopy)
        {
            newObject = MegaCopyObject.DeepCopy(sample.gameObject);
        }
        else
        {
            newObject = GameObject.Instantiate(sample.gameObject);
        }
        newObject.name = sample.name;
        newObject.transform.SetParent(objects_parent);

        // The clone must carry a PoolObject component; GetComponent returns null if it has none.
        objects.Add(newObject.GetComponent<PoolObject>());

        // Если есть анимация под ненужной галкой=(
        if (newObject.GetComponent<Animator>())
            newObject.GetComponent<Animator>().StartPlayback();

        // Deactivated last, so GetObject reports the new clone as free.
        newObject.SetActive(false);
    }
}
