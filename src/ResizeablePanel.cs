/*
 * Scales a panel's width by the UI percentage from UISettings, leaving its height alone.
 */
using UnityEngine;

public class ResizeablePanel : MonoBehaviour
{
    /// <summary>
    /// -1 means not captured yet. OnEnable runs before Start, so the width is read once there, and
    /// later scaling starts from it, such as 400 at 0.75 giving 300.
    /// </summary>
    private float startWidth = -1;

    // Start is called before the first frame update
    void Start()
    {
        if (startWidth == -1) startWidth = GetComponent<RectTransform>().sizeDelta.x;
        UISettings.OnUISizeChanged += SizeChanged;
    }

    private void OnEnable()
    {
        if (startWidth == -1) startWidth = GetComponent<RectTransform>().sizeDelta.x;
        SizeChanged(UISettings.UIPercentage);
    }

    private void SizeChanged(float percentage)
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(startWidth * percentage, GetComponent<RectTransform>().sizeDelta.y);
    }

    private void OnDestroy()
    {
        UISettings.OnUISizeChanged -= SizeChanged;
    }
}
