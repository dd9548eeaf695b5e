// Stand-in for MegaFiers' MegaCopyObject: a deep copy of an object tree, made with Object.Instantiate.
using UnityEngine;

public static class MegaCopyObject
{
    public static GameObject DeepCopy(GameObject subject)
    {
        if (subject == null)
        {
            return null;
        }
        GameObject copy = Object.Instantiate(subject);
        return copy;
    }
}
