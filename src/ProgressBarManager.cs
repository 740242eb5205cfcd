/*
 * Drives two progress sliders and two text labels that other code reaches through the static
 * instance. DownloadProgress fills the bottom bar and writes the percentage, the sizes and a
 * transfer speed that is measured about once per second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MHLab.PATCH.Utilities;

public class ProgressBarManager : MonoBehaviour
{
    public static ProgressBarManager instance;

    public Slider topBar;
    public Slider bottomBar;

    public DrasavoText mainTextLeft;
    public DrasavoText detailTextRight;
    private System.DateTime _lastTime = System.DateTime.UtcNow;
    private long _lastSize = 0;
    private int _downloadSpeed = 0;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ResetBars();
    }

    public void ResetBars()
    {
        topBar.value = 0;
        // With maxValue 1, callers pass progress as a fraction from 0 to 1.
        topBar.maxValue = 1;

        bottomBar.value = 0;
        bottomBar.maxValue = 1;

        mainTextLeft.Text = "";
        detailTextRight.Text = "";
    }
    
    public void BarsComplete()
    {
        topBar.value = 1;
        bottomBar.value = 1;
    }

    public void SetTopBar(float val)
    {
        topBar.value = val;
    }

    public void SetBottomBar(float val)
    {
        bottomBar.value = val;
    }

    public void SetMainText(string text, bool logText = true)
    {
        if(logText) Debug.Log("Main text set: " + text);
        mainTextLeft.Text = text;
    }

    public void SetDetailText(string text, bool logText = true)
    {
        if(logText) Debug.Log("Detail text set: " + text);
        detailTextRight.Text = text;
    }

    public void DownloadProgress(long currentFileSize, long totalFileSize, float percentage)
    {
        // Speed is recomputed only after at least a second has passed; in between, the last value
        // is shown. E.g. 3,000,000 bytes now, 1,000,000 at the last sample and 2.0 s elapsed give
        // 1,000,000 bytes/s.
        if (_lastTime.AddSeconds(1) <= System.DateTime.UtcNow)
        {
            _downloadSpeed = (int)((currentFileSize - _lastSize) / (System.DateTime.UtcNow - _lastTime).TotalSeconds);
            _lastSize = currentFileSize;
            _lastTime = System.DateTime.UtcNow;
        }
        SetBottomBar(percentage);
        // Percentage is a 0–1 fraction and is truncated for display, so 0.999 shows 99%; logging
        // is off here so frequent updates stay out of the log.
        SetDetailText(((int)(percentage * 100)).ToString() + "% - (" + Utility.FormatSizeBinary(currentFileSize, 2) + "/" + Utility.FormatSizeBinary(totalFileSize, 2) + ") @ " + Utility.FormatSizeBinary(_downloadSpeed, 2) + "/s", false);
    }
}
