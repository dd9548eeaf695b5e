/*
 * Shows Container at start only when the settings' DebugMode flag is on, and hides it otherwise.
 */
using UnityEngine;

public class DebugModeControl : MonoBehaviour
{
    public GameObject Container;

	// Use this for initialization
	void Start ()
    {
        Container.SetActive(Singleton<Managers>.Instance.Settings.DebugMode);
    }
}
