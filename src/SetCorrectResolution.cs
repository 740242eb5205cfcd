/*
 * Restores the window size from the screen percentages stored at the last quit, and stores the
 * current percentages when the application quits.
 */
using UnityEngine;

public class SetCorrectResolution : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Correct resolution start!");

        // -1 marks a size that was never stored, so a first run keeps the default window size.
        if (ConfigFileManager.GetVariable("ScreenSizeXPercent", -1f) == -1)
        {
            Debug.Log("Resolution hasn't been set");
            return;
        }

        DisplayManager.SetScreenSizeByPercentage(ConfigFileManager.GetVariable("ScreenSizeXPercent", 0.5f), ConfigFileManager.GetVariable("ScreenSizeYPercent", 0.5f));
    }
    void OnApplicationQuit()
    {
        DisplayManager.StoreCurrentScreenSizeByPercentage();
    }
}
