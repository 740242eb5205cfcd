/*
 * Plays short UI sound effects, each on a new AudioSource component added to this GameObject, and
 * Update removes sources once they stop playing. Volume and mute state are kept in
 * ConfigFileManager, and on Awake an older PlayerPrefs volume is moved there once. Sounds play
 * only while the application has focus and is not muted. The static PlaySound goes through the
 * single instance, so a UISoundManager must have woken before any call.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void VoidEvent();

public class UISoundManager : MonoBehaviour
{
    private static UISoundManager instance;

    public static event VoidEvent OnUISoundChanged;

    public List<AudioClip> clips;
    public List<AudioClip> stretchSounds;

    private List<AudioSource> allSources;

    private static bool muted;
    /// <summary>
    /// Starts false, so nothing plays until the first focus callback reports true.
    /// </summary>
    private static bool inFocus = false;


    void Awake()
    {
        instance = this;
        allSources = new List<AudioSource>();
        if (PlayerPrefs.HasKey("UIVolume"))
        {
            // The old PlayerPrefs key is copied into the config and then deleted, so this runs
            // only once.
            ConfigFileManager.SetConfigVariable("UIVolume", PlayerPrefs.GetFloat("UIVolume"));
            PlayerPrefs.DeleteKey("UIVolume");
        }

        // When the config has no "UIMuted" value, sounds start muted.
        muted = ConfigFileManager.GetVariable("UIMuted", true);
    }


    void OnApplicationFocus(bool focus)
    {
        inFocus = focus;
    }

    public static void SetVolume(float volume, bool fireEvent = true)
    {
        ConfigFileManager.SetConfigVariable("UIVolume", volume);
        // A volume of zero counts as muted, and the mute flag is saved with the volume.
        muted = volume == 0;
        ConfigFileManager.SetConfigVariable("UIMuted", muted);
        if(fireEvent && OnUISoundChanged!= null) OnUISoundChanged();
    }

    public static void SetMute(bool value)
    {
        muted = value;
        // Unmuting restores the saved volume through SetVolume, which derives muted from that
        // volume, so a saved volume of 0 leaves sound muted; the change event is not fired.
        if (!muted)
            SetVolume(ConfigFileManager.GetVariable("UIVolume", 1f), false);
        else
            ConfigFileManager.SetConfigVariable("UIMuted", muted);
    }

    /// <summary>
    /// Flips and saves only the mute flag, leaving the volume unchanged and firing no event.
    /// </summary>
    public static void ToggleMute()
    {
        muted = !muted;
        ConfigFileManager.SetConfigVariable("UIMuted", muted);
    }


    /// <summary>
    /// Declaration order does not match clip indices; the mapping lives in PlaySFX.
    /// </summary>
    public enum SoundType { Click, Delete,Placement, Stretch,Dropdown,Slider, Hover, PingQ, PingA, Ping, Notification }
    public static void PlaySound(SoundType sound, float position, float pitch = 1f, float volume = 1)
    {
        if (!inFocus) return;
        if (!ConfigFileManager.GetVariable("SpacializeUIAudio", true))
            position = 0;
        else
            position = -0.75f + (Mathf.Clamp(position / Screen.width, 0f, 1f) * 1.5f);
        instance.PlaySFX(sound, position, pitch, volume);
    }

    void Update()
    {
        // Finished sources are collected first and removed afterwards, because changing allSources
        // while looping over it throws.
        List <AudioSource> markList = new List<AudioSource>();
        foreach(AudioSource source in allSources)
        {
            if (!source.isPlaying) markList.Add(source);
        }

        foreach (AudioSource source in markList)
        {
            allSources.Remove(source);
            Destroy(source);
        }
    }

    void PlaySFX(SoundType sound, float position, float pitch, float volume)
    {
        if (muted || !inFocus) return;

        AudioSource source = gameObject.AddComponent<AudioSource>();
        
        source.volume = ConfigFileManager.GetVariable("UIVolume", 1f) * volume;
        source.panStereo = position;
        source.pitch = pitch;

        // A zero-volume source is destroyed at once and never added to allSources.
        if (source.volume == 0)
        {
            Destroy(source);
            return;
        }
        switch (sound)
        {
            case SoundType.Click:
                source.clip = clips[0];
                source.Play();
                break;
            case SoundType.Delete:
                source.clip = clips[1];
                source.Play();
                break;
            case SoundType.Placement:
                source.clip = clips[2];
                source.Play();
                break;
            case SoundType.Dropdown:
                source.clip = clips[3];
                source.Play();
                break;
            case SoundType.Slider:
                source.clip = clips[4];
                source.Play();
                break;
            case SoundType.Hover:
                source.clip = clips[5];
                source.Play();
                break;
            case SoundType.Ping:
                source.clip = clips[6];
                source.Play();
                break;
            case SoundType.PingA:
                source.clip = clips[7];
                source.Play();
                break;
            case SoundType.PingQ:
                source.clip = clips[8];
                source.Play();
                break;
            case SoundType.Notification:
                source.clip = clips[9];
                source.Play();
                break;
            // Random.Range with integers excludes the upper bound, so any index from 0 to Count-1
            // can be picked.
            case SoundType.Stretch:
                source.clip = stretchSounds[Random.Range(0, stretchSounds.Count)];
                source.Play();
                break;
        }

        // Tracking the source lets Update destroy it once it stops playing.
        allSources.Add(source);
    }
}
