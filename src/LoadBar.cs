/*
 * Shows a titled progress slider for a counted task. It destroys its own GameObject once the count
 * reaches the maximum in Update, on SetPercentage(1), or on Abort.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class LoadBar : MonoBehaviour
{
    public DrasavoText titleText;
    public DrasavoSlider progressBar;
    public DrasavoText statusText;
    private int maxValue;
    private int currentValue;

    public void Initialize(int max, string title)
    {
        maxValue = max;
        titleText.Text = title;
        statusText.Text = "";
        currentValue = 0;
        progressBar.maxValue = maxValue;
        progressBar.value = currentValue;
    }

    private void Update()
    {
        progressBar.value = currentValue;
        progressBar.maxValue = maxValue;
        // Checked every frame, so a bar initialised with a maximum of 0 is removed on its first
        // Update. Raising the maximum with AddToMaxValue keeps the bar alive only while
        // currentValue stays below it.
        if (currentValue >= maxValue)
        {
            Destroy(gameObject);
        }
    }

    public void SetStatusText(string text)
    {
        statusText.text = text;
        UIUtilities.RefreshLayout(transform as RectTransform);
    }

    public void SetPercentage(float percentage)
    {
        // With a maximum of 10 and 0.55, currentValue becomes 5 while the slider shows 5.5 until
        // the next Update sets it back to 5.
        currentValue = Mathf.FloorToInt(maxValue * percentage);
        progressBar.value = progressBar.maxValue * percentage;
        if (percentage == 1)
        {
            Destroy(gameObject);
        }
    }

    public void AddCurrentValue(int count)
    {
        currentValue += count;
    }

    public void AddToMaxValue(int count)
    {
        maxValue += count;
    }

    public void Abort()
    {
        Destroy(gameObject);
    }
}
