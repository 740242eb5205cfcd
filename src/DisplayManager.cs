/*
 * Sets the main window's size and mode, and keeps its size as a fraction of the display in the
 * config (ScreenSizeXPercent/YPercent) so the next start can restore it.
 */
using UnityEngine;

public static class DisplayManager
{
    public static void SetMainDisplayProperties(int display, int width, int height, bool fullscreen)
    {
        Screen.SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
    }

    public static void SetScreenSizeByPercentage(float x, float y)
    {
        int width = Mathf.RoundToInt(Display.main.systemWidth * x);
        int height = Mathf.RoundToInt(Display.main.systemHeight * y);
        SetMainDisplayProperties(0, width, height, Screen.fullScreen);
    }

    public static void StoreCurrentScreenSizeByPercentage()
    {
        ConfigFileManager.SetConfigVariable("ScreenSizeXPercent", (float)Screen.width / Display.main.systemWidth);
        ConfigFileManager.SetConfigVariable("ScreenSizeYPercent", (float)Screen.height / Display.main.systemHeight);
    }
}
