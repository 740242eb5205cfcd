using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExpandOnHover2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float expandAmount = 1.2f;
    private Vector3 baseScale = Vector3.one;
    private Vector3 fullBaseScale;
    private Button myButton;

    void Start()
    {
        baseScale = new Vector3(((RectTransform)transform).sizeDelta.x, ((RectTransform)transform).sizeDelta.y);
        fullBaseScale = baseScale;
        myButton = GetComponent<Button>();
        UISettings.OnUISizeChanged += UISizeChanged;
        UISizeChanged(UISettings.UIPercentage);
    }

    void UISizeChanged(float percentage)
    {
        baseScale = fullBaseScale * percentage;
        ((RectTransform)transform).sizeDelta = baseScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (myButton != null)
        {
            if (myButton.interactable)
            {
                ((RectTransform)transform).sizeDelta = baseScale * expandAmount;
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
                    ((RectTransform)transform).sizeDelta = baseScale;
                    return;
                }
                ((RectTransform)transform).sizeDelta = baseScale;
            }
        }
    }

    private void OnDisable()
    {
        ((RectTransform)transform).sizeDelta = baseScale;
    }

    private void OnDestroy()
    {
        UISettings.OnUISizeChanged -= UISizeChanged;
    }
}
