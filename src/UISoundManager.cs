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
    private static bool inFocus = false;


    void Awake()
    {
        instance = this;
        allSources = new List<AudioSource>();
        if (PlayerPrefs.HasKey("UIVolume"))
        {
            ConfigFileManager.SetConfigVariable("UIVolume", PlayerPrefs.GetFloat("UIVolume"));
            PlayerPrefs.DeleteKey("UIVolume");
        }

        muted = ConfigFileManager.GetVariable("UIMuted", true);
    }


    void OnApplicationFocus(bool focus)
    {
        inFocus = focus;
    }

    public static void SetVolume(float volume, bool fireEvent = true)
    {
        ConfigFileManager.SetConfigVariable("UIVolume", volume);
        muted = volume == 0;
        ConfigFileManager.SetConfigVariable("UIMuted", muted);
        if(fireEvent && OnUISoundChanged!= null) OnUISoundChanged();
    }

    public static void SetMute(bool value)
    {
        muted = value;
        if (!muted)
            SetVolume(ConfigFileManager.GetVariable("UIVolume", 1f), false);
        else
            ConfigFileManager.SetConfigVariable("UIMuted", muted);
    }

    public static void ToggleMute()
    {
        muted = !muted;
        ConfigFileManager.SetConfigVariable("UIMuted", muted);
    }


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
        List <AudioSource> markList = new List<AudioSource>();
        foreach(AudioSource a in allSources)
        {
            if (!a.isPlaying) markList.Add(a);
        }

        foreach (AudioSource a in markList)
        {
            allSources.Remove(a);
            Destroy(a);
        }
    }

    void PlaySFX(SoundType sound, float position, float pitch, float volume)
    {
        if (muted || !inFocus) return;

        AudioSource msc = gameObject.AddComponent<AudioSource>();
        
        msc.volume = ConfigFileManager.GetVariable("UIVolume", 1f) * volume;
        msc.panStereo = position;
        msc.pitch = pitch;

        if (msc.volume == 0)
        {
            Destroy(msc);
            return;
        }
        switch (sound)
        {
            case SoundType.Click:
                msc.clip = clips[0];
                msc.Play();
                break;
            case SoundType.Delete:
                msc.clip = clips[1];
                msc.Play();
                break;
            case SoundType.Placement:
                msc.clip = clips[2];
                msc.Play();
                break;
            case SoundType.Dropdown:
                msc.clip = clips[3];
                msc.Play();
                break;
            case SoundType.Slider:
                msc.clip = clips[4];
                msc.Play();
                break;
            case SoundType.Hover:
                msc.clip = clips[5];
                msc.Play();
                break;
            case SoundType.Ping:
                msc.clip = clips[6];
                msc.Play();
                break;
            case SoundType.PingA:
                msc.clip = clips[7];
                msc.Play();
                break;
            case SoundType.PingQ:
                msc.clip = clips[8];
                msc.Play();
                break;
            case SoundType.Notification:
                msc.clip = clips[9];
                msc.Play();
                break;
            case SoundType.Stretch:
                msc.clip = stretchSounds[Random.Range(0, stretchSounds.Count)];
                msc.Play();
                break;
        }

        allSources.Add(msc);
    }
}
