/*
 * Quits on request and writes out the config variables whenever the application quits.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }

    void OnApplicationQuit()
    {
        ConfigFileManager.WriteConfigVariables();
    }
}
