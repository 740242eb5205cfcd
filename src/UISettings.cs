/*
 * Holds static UI colours, text sizes and a UI size level shared across the program. LoadSettings
 * reads them from ConfigFileManager with built-in defaults, while SetUISize turns a size level
 * into a scale, rescales the text sizes, saves the level and notifies listeners through two
 * events.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettings
{
    public static Color32 UILightColor = new Color32(0xa3, 0xa4, 0xa4, 0xff);
    public static Color32 UIHighlightColor = new Color32(0xff, 0xff, 0xff, 0xff);
    public static Color32 UISelectedColor = new Color32(0xb9, 0xce, 0xff, 0xff);
    public static Color32 UIDarkColor = new Color32(0x5a, 0x5a, 0x5a, 0xff);
    public static Color32 UIBackgroundColor = new Color32(0x19, 0x19, 0x19, 0xff);

    public static int textSizeFolder = 250;
    public static int textSizeLarge = 72;
    public static int textSizeMedium = 60;
    public static int textSizeSmall = 48;

    public static Color32 sliderBackgroundColor = new Color32(0x4b, 0x46, 0x4a, 0xff);
    public static Color32 sliderFillColor = new Color32(0xa3, 0xa4, 0xa4, 0xff);
    public static Color32 sliderHandleColor = new Color32(0xff, 0xff, 0xff, 0xff);

    /// <summary>
    /// Size level 0, 1 or 2; SetUISize treats any other value like 2.
    /// </summary>
    public static int UISize = 2;
    /// <summary>
    /// Scale relative to the largest size, from about 0.667 up to 1.
    /// </summary>
    public static float UIPercentage = 1f;

    public static event FloatEvent OnUISizeChanged;
    public static event VoidEvent OnRefreshText;

    public static void LoadSettings()
    {
        UILightColor = ConfigFileManager.GetVariable("UILightColor", new Color32(0xa3, 0xa4, 0xa4, 0xff));
        UIHighlightColor = ConfigFileManager.GetVariable("UIHighlightColor", new Color32(0xff, 0xff, 0xff, 0xff));
        UISelectedColor = ConfigFileManager.GetVariable("UISelectedColor", new Color32(0xb9, 0xce, 0xff, 0xff));
        UIDarkColor = ConfigFileManager.GetVariable("UIDarkColor", new Color32(0x5a, 0x5a, 0x5a, 0xff));
        UIBackgroundColor = ConfigFileManager.GetVariable("UIBackgroundColor", new Color32(0x19, 0x19, 0x19, 0xff));

        textSizeLarge = ConfigFileManager.GetVariable("TextSizeLarge", 72);
        textSizeMedium = ConfigFileManager.GetVariable("TextSizeMedium", 60);
        textSizeSmall = ConfigFileManager.GetVariable("TextSizeSmall", 48);

        sliderBackgroundColor = ConfigFileManager.GetVariable("SliderBGColour", new Color32(0x19, 0x19, 0x19, 0xff));
        sliderFillColor = ConfigFileManager.GetVariable("SliderFillColour", new Color32(0xa3, 0xa4, 0xa4, 0xff));
        sliderHandleColor = ConfigFileManager.GetVariable("SliderHandleColour", new Color32(0xff, 0xff, 0xff, 0xff));

        // The level is loaded here, but text sizes are not rescaled and no event fires until
        // SetUISize runs.
        UISize = ConfigFileManager.GetVariable("UISize", 2);
    }

    public static void SetUISize(int size)
    {
        UISize = size;

        float maxSize = 150;
        float newSize = 100;

        switch(UISize)
        {
            case 0:
                newSize = 100;
                break;
            case 1:
                newSize = 125;
                break;
            case 2:
                newSize = 150;
                break;
            default:
                newSize = 150;
                break;
        }

        // Stores the scale in UIPercentage and passes it on. Example: level 0 gives 100/150 ≈
        // 0.667, so folder, large, medium and small text become 166, 48, 40 and 32.
        SetTextSize(UIPercentage = newSize / maxSize);
        ConfigFileManager.SetConfigVariable("UISize", size);
        RefreshUI();
    }

    static void SetTextSize(float size)
    {
        // Always scales the fixed base values rather than the current ones, so values read in
        // LoadSettings are replaced and repeated calls do not compound.
        textSizeFolder = Mathf.FloorToInt(250 * size);
        textSizeLarge = Mathf.FloorToInt(72 * size);
        textSizeMedium = Mathf.FloorToInt(60 * size);
        textSizeSmall = Mathf.FloorToInt(48 * size);
    }

    public static void RefreshUI()
    {
        // Each event is null-checked so a call with no listeners does nothing; the size event
        // fires before the text event.
        if(OnUISizeChanged != null)
        {
            OnUISizeChanged(UIPercentage);
        }
        if(OnRefreshText != null)
        {
            OnRefreshText();
        }
    }
}
