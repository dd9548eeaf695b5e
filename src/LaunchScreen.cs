/*
 * Waits one second after start, then loads the scene named main menu.
 */
using UnityEngine;

public class LaunchScreen : MonoBehaviour 
{
    void Start()
    {
        // The string must match the method name below exactly.
        Invoke("LoadMainMenu", 1f);
    }
    void LoadMainMenu()
    {
        Application.LoadLevel("main menu");
	}
}
