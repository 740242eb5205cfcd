/*
 * Enlarges a UI element by expandAmount while the pointer is over it, provided it has an
 * interactable Button, and keeps its resting size scaled by the UI percentage from UISettings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExpandOnHover2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float expandAmount = 1.2f;
    private Vector3 baseSize = Vector3.one;
    private Vector3 fullBaseSize;
    private Button myButton;

    void Start()
    {
        baseSize = new Vector3(((RectTransform)transform).sizeDelta.x, ((RectTransform)transform).sizeDelta.y);
        // fullBaseSize keeps the size read at Start, so each UI scale change multiplies the
        // original size instead of compounding. At 0.8 a 200-wide element becomes 160, and
        // hovering with 1.2 makes it 192.
        fullBaseSize = baseSize;
        myButton = GetComponent<Button>();
        UISettings.OnUISizeChanged += UISizeChanged;
        // Applied once right away, since subscribing only delivers later changes.
        UISizeChanged(UISettings.UIPercentage);
    }

    void UISizeChanged(float percentage)
    {
        baseSize = fullBaseSize * percentage;
        ((RectTransform)transform).sizeDelta = baseSize;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (myButton != null)
        {
            if (myButton.interactable)
            {
                ((RectTransform)transform).sizeDelta = baseSize * expandAmount;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (expandAmount != 0)
        {
            if (myButton != null)
            {
                if (!myButton.interactable)
                {
                    ((RectTransform)transform).sizeDelta = baseSize;
                    return;
                }
                ((RectTransform)transform).sizeDelta = baseSize;
            }
        }
    }

    private void OnDisable()
    {
        ((RectTransform)transform).sizeDelta = baseSize;
    }

    /// <summary>
    /// Unsubscribes from the static event, which would otherwise keep calling into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        UISettings.OnUISizeChanged -= UISizeChanged;
    }
}
