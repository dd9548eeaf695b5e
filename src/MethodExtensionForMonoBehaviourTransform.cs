using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
    /// <summary>
    /// Get the specified component.
    /// </summary>
    /// <returns>The T.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        var result = child.GetComponent<T>();
        // Adds T only when none exists, so repeated calls return the same component.
        if (result == null)
        {
            result = child.gameObject.AddComponent<T>();
        }
        return result;
    }
}
