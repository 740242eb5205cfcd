/*
 * Resizes a slider with the global UI size percentage, colours its fill by state, and shows the
 * handle only while the pointer is over the slider or dragging it and the slider is interactable.
 * The starting size and handle size are recorded once in Start and rescaled on each size-change
 * event. Dragging plays a slider sound whose pitch rises with the value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Slider made to support DRASAVO's UI size settings
/// </summary>
public class DrasavoSlider : Slider {
    /// <summary>
    /// A zero vector marks the size as not yet recorded.
    /// </summary>
    Vector2 startDimensions = Vector2.zero;
    float handleStartSize = -1;

    bool dragging = false;
    bool pointerIn = false;

    protected override void Start() {
        //Disable the image I have here for the editors' sake only
        handleRect.gameObject.SetActive(false);

        //Record initial size
        if (startDimensions == Vector2.zero) {
            // Recorded before base.Start so that the starting size is captured before any
            // rescaling.
            startDimensions = (transform as RectTransform).sizeDelta;
            handleStartSize = handleRect.sizeDelta.x;
        }

        //Call base to set the correct values first!
        base.Start();

        // Resized only after base.Start has set its values, and then subscribed so later size
        // changes follow.
        ChangeSize(UISettings.UIPercentage);
        UISettings.OnUISizeChanged += ChangeSize;
    }

    private void ChangeSize(float percentage) {
        // An axis stretched between anchors 0 and 1 keeps its recorded sizeDelta, because there it
        // is an offset from the parent and scaling it would shift the edges.
        bool anchorLeftRight = ((RectTransform)transform).anchorMin.x == 0 && ((RectTransform)transform).anchorMax.x == 1;
        bool anchorTopBot = ((RectTransform)transform).anchorMin.y == 0 && ((RectTransform)transform).anchorMax.y == 1;
        ((RectTransform)transform).sizeDelta = new Vector2(anchorLeftRight ? startDimensions.x : startDimensions.x * percentage, anchorTopBot ? startDimensions.y : startDimensions.y * percentage);
        // The handle is as wide as its recorded width and its height is offset by the slider's
        // height. Example: handle 20 and slider height 10 at percentage 1.5 give 30 by 15.
        handleRect.sizeDelta = new Vector2(handleStartSize, handleStartSize - startDimensions.y) * percentage;

        // Rebuilds the parent's layout so siblings adjust to the new size.
        UIUtilities.RefreshLayout(transform.parent as RectTransform);
    }

    protected override void DoStateTransition(SelectionState state, bool instant) {
        switch (state) {
            case SelectionState.Normal:
                targetGraphic.color = UISettings.UIBackgroundColor;
                handleRect.GetComponent<Image>().color = UISettings.sliderHandleColor;
                // Only the fill changes with the state. The background and handle colours are the
                // same in every branch, and dragging keeps the fill at the selected colour.
                fillRect.GetComponent<Image>().color = dragging ? UISettings.UISelectedColor : UISettings.UILightColor;
                break;
            case SelectionState.Highlighted:
                targetGraphic.color = UISettings.UIBackgroundColor;
                handleRect.GetComponent<Image>().color = UISettings.sliderHandleColor;
                fillRect.GetComponent<Image>().color = dragging ? UISettings.UISelectedColor : UISettings.UIHighlightColor;
                UISoundManager.PlaySound(UISoundManager.SoundType.Hover, handleRect.position.x);
                break;
            case SelectionState.Pressed:
                targetGraphic.color = UISettings.UIBackgroundColor;
                handleRect.GetComponent<Image>().color = UISettings.sliderHandleColor;
                fillRect.GetComponent<Image>().color = dragging ? UISettings.UISelectedColor : UISettings.UISelectedColor;
                break;
            case SelectionState.Disabled:
                targetGraphic.color = UISettings.UIBackgroundColor;
                handleRect.GetComponent<Image>().color = UISettings.sliderHandleColor;
                fillRect.GetComponent<Image>().color = dragging ? UISettings.UISelectedColor : UISettings.UIDarkColor;
                break;
            default:
                break;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        pointerIn = true;
        // A slider that is not interactable never shows its handle, even while pressed.
        handleRect.gameObject.SetActive((pointerIn || dragging) && interactable);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        pointerIn = false;
        handleRect.gameObject.SetActive((pointerIn || dragging) && interactable);
        base.OnPointerExit(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        dragging = true;
        handleRect.gameObject.SetActive((pointerIn || dragging) && interactable);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        dragging = false;
        handleRect.gameObject.SetActive((pointerIn || dragging) && interactable);
        base.OnPointerUp(eventData);
    }

    public override void OnDrag(PointerEventData eventData) {
        //Slightly modify the pitch for User Settings cohesion
        base.OnDrag(eventData);
        // Pitch runs from 0.8 at zero to 1.2 at maxValue. Example: value 5 of 10 gives 0.8 + 0.4 ×
        // 0.5 = 1.0.
        UISoundManager.PlaySound(UISoundManager.SoundType.Slider, handleRect.position.x, 0.8f + (0.4f * (value / this.maxValue)));
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= ChangeSize;

        base.OnDestroy();
    }
}
