/*
 * Loads the stored UI and music volumes into two sliders on start, with defaults of 1 and 0.5. It
 * then wires each slider to its setter.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSettingsPanel : MonoBehaviour
{
    public DrasavoSlider UIVolumeSlider;
    public DrasavoSlider musicVolumeSlider;

    void Start()
    {
        UIVolumeSlider.value = ConfigFileManager.GetVariable("UIVolume", 1f);
        musicVolumeSlider.value = ConfigFileManager.GetVariable("MusicVolume", 0.5f);

        // The listeners are added after the stored values are assigned, so loading those values
        // does not call the setters.
        UIVolumeSlider.onValueChanged.AddListener(SetUIVolume);
        musicVolumeSlider.onValueChanged.AddListener(SetMusicVolume);
    }

    public void SetUIVolume(float volume)
    {
        // The second argument is passed straight to UISoundManager.
        UISoundManager.SetVolume(volume, true);
    }
    public void SetMusicVolume(float volume)
    {
    }
}
