/*
 * Settings panel for resolution, fullscreen mode and UI size. On start it lists the monitor's
 * distinct resolutions at least 1280 wide, selects the current one, and loads the stored
 * fullscreen choice. A change in either dropdown applies and stores the chosen mode. For the
 * fullscreen dropdown, option 0 means fullscreen and 1 means windowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VideoSettingsPanel : MonoBehaviour
{
    [SerializeField] TMP_Dropdown resolutions;
    [SerializeField] TMP_Dropdown fullscreenDropdown;
    [SerializeField] DrasavoDropdown uiSizeOption;

    /// <summary>
    /// Runs parallel to the resolution dropdown, so option i of the dropdown is entry i in this
    /// list.
    /// </summary>
    List<Vector2> supportedResolutions;

    void Start()
    {
        PopulateResolutionDropdown(Screen.fullScreen);

        uiSizeOption.value = UISettings.UISize;
        uiSizeOption.RefreshShownValue();

        // The listeners are attached after the initial values are set, so filling the dropdowns
        // does not apply any settings.
        resolutions.onValueChanged.AddListener(DropdownApply);
        fullscreenDropdown.value = ConfigFileManager.GetVariable("MainScreenFullscreen", 1);
        fullscreenDropdown.RefreshShownValue();

        fullscreenDropdown.onValueChanged.AddListener(DropdownApply);
    }

    void DropdownApply(int value)
    {
        ApplySettings();
    }

    public void ApplySettings()
    {
        // When no resolution passes the filter, the current window size is kept and only the
        // fullscreen mode is applied, and nothing is saved.
        if (supportedResolutions.Count == 0)
        {
            DisplayManager.SetMainDisplayProperties(0, Screen.width, Screen.height, fullscreenDropdown.value == 0);
            return;
        }

        ConfigFileManager.SetConfigVariable("MainScreenX", (int)supportedResolutions[resolutions.value].x);
        ConfigFileManager.SetConfigVariable("MainScreenY", (int)supportedResolutions[resolutions.value].y);
        ConfigFileManager.SetConfigVariable("MainScreenFullscreen", fullscreenDropdown.value);

        DisplayManager.SetMainDisplayProperties(0, (int)supportedResolutions[resolutions.value].x, (int)supportedResolutions[resolutions.value].y, fullscreenDropdown.value == 0);
    }

    void PopulateResolutionDropdown(bool full)
    {
        supportedResolutions = new List<Vector2>();

        foreach (Resolution resolution in Screen.resolutions)
        {
            Vector2 newResolution = new Vector2(resolution.width, resolution.height);
            // Drops duplicates, such as one size listed at several refresh rates, and drops widths
            // below 1280.
            if (!supportedResolutions.Contains(newResolution) && newResolution.x >= 1280)
            {
                supportedResolutions.Add(newResolution);
            }
        }

        TMP_Dropdown.OptionDataList options = new TMP_Dropdown.OptionDataList();
        // Stays 0 when the current window size is not listed, so the first resolution is shown.
        int selectionIndex = 0;
        for (int i = 0; i < supportedResolutions.Count; i++)
        {
            Vector2 res = supportedResolutions[i];
            if (res == new Vector2(Screen.width, Screen.height))
            {
                selectionIndex = i;
            }
            TMP_Dropdown.OptionData data = new TMP_Dropdown.OptionData(res.x + " x " + res.y);
            options.options.Add(data);
        }
        resolutions.options = options.options;

        // Reflects the actual mode; Start then loads the stored choice over it.
        fullscreenDropdown.value = Screen.fullScreen ? 0 : 1;
        resolutions.value = selectionIndex;

        resolutions.RefreshShownValue();
    }

    public void SetUISize(int value)
    {
        UISettings.SetUISize(value);
    }
}
