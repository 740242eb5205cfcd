/*
 * Resizes a scrollbar's thickness and handle with the global UI size percentage and recolours it
 * by state. The bar's thickness (width for vertical bars, height for horizontal ones) and the
 * handle size are recorded once, then scaled on enable, start and size-change events. The handle's
 * first child image is only shown while the pointer is over the bar or dragging it, and it takes
 * the same colour as the target graphic. Dragging plays a slider sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scrollbar made to support DRASAVO's UI size settings
/// </summary>
public class DrasavoScrollbar : Scrollbar {
    /// <summary>
    /// -1 marks these sizes as not yet recorded. OnEnable normally records them before Start runs.
    /// </summary>
    float primaryAxisStartSize = -1;
    float handleStartSize = -1;

    /// <summary>
    /// Together these decide whether the handle's child image is visible and whether the bar keeps
    /// its selected colour.
    /// </summary>
    bool dragging = false;
    bool pointerIn = false;

    protected override void Start() {
        //Disable the image I have here for the editors' sake only
        handleRect.transform.GetChild(0).gameObject.SetActive(false);

        //Record initial size
        if (primaryAxisStartSize == -1) {
            // For a vertical bar the cross axis is x, so the recorded thickness is the width;
            // otherwise it is the height.
            if (direction == Direction.BottomToTop || direction == Direction.TopToBottom) {
                primaryAxisStartSize = (transform as RectTransform).sizeDelta.x;
            } else {
                primaryAxisStartSize = (transform as RectTransform).sizeDelta.y;
            }
            // Only the handle's x size is recorded, and it is later used for both handle
            // dimensions.
            handleStartSize = handleRect.sizeDelta.x;
        }

        //First size call
        UISizeChanged(UISettings.UIPercentage);

        //Subscribe, then call base start
        UISettings.OnUISizeChanged += UISizeChanged;
        // Subscribes only after the first resize, then lets base.Start run.
        base.Start();
    }

    protected override void OnEnable() {
        if (primaryAxisStartSize == -1) {
            if (direction == Direction.BottomToTop || direction == Direction.TopToBottom) {
                primaryAxisStartSize = (transform as RectTransform).sizeDelta.x;
            } else {
                primaryAxisStartSize = (transform as RectTransform).sizeDelta.y;
            }
            handleStartSize = handleRect.sizeDelta.x;
        }

        UISizeChanged(UISettings.UIPercentage);

        base.OnEnable();
    }

    /// <summary>
    /// Only the cross axis is scaled; the length along the scroll direction keeps its current
    /// value. Example: a vertical bar 20 wide at percentage 1.5 becomes 30 wide.
    /// </summary>
    private void UISizeChanged(float percentage) {
        if (direction == Direction.BottomToTop || direction == Direction.TopToBottom) {
            (transform as RectTransform).sizeDelta = new Vector2(primaryAxisStartSize * percentage, (transform as RectTransform).sizeDelta.y);
        } else {
            (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, primaryAxisStartSize * percentage);
        }

        // The handle becomes square: a recorded size of 12 at percentage 1.5 gives 18 by 18.
        handleRect.sizeDelta = new Vector2(handleStartSize, handleStartSize) * percentage;
    }

    protected override void DoStateTransition(SelectionState state, bool instant) {
        switch (state) {
            case SelectionState.Normal:
                // While dragging, every state shows the selected colour, so the bar does not dim
                // mid-drag when the pointer leaves it.
                targetGraphic.color = dragging ? UISettings.UISelectedColor : UISettings.UILightColor;
                handleRect.transform.GetChild(0).GetComponent<Image>().color = targetGraphic.color;
                break;
            case SelectionState.Highlighted:
                targetGraphic.color = dragging ? UISettings.UISelectedColor : UISettings.UIHighlightColor;
                handleRect.transform.GetChild(0).GetComponent<Image>().color = targetGraphic.color;
                break;
            case SelectionState.Pressed:
                targetGraphic.color = dragging ? UISettings.UISelectedColor : UISettings.UISelectedColor;
                handleRect.transform.GetChild(0).GetComponent<Image>().color = targetGraphic.color;
                break;
            case SelectionState.Disabled:
                targetGraphic.color = dragging ? UISettings.UISelectedColor : UISettings.UIDarkColor;
                handleRect.transform.GetChild(0).GetComponent<Image>().color = targetGraphic.color;
                break;
            default:
                break;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        pointerIn = true;
        // Each pointer handler updates its own flag first, then shows the image if either flag is
        // set.
        handleRect.transform.GetChild(0).gameObject.SetActive(pointerIn || dragging);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        pointerIn = false;
        handleRect.transform.GetChild(0).gameObject.SetActive(pointerIn || dragging);
        base.OnPointerExit(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        dragging = true;
        handleRect.transform.GetChild(0).gameObject.SetActive(pointerIn || dragging);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        dragging = false;
        handleRect.transform.GetChild(0).gameObject.SetActive(pointerIn || dragging);
        base.OnPointerUp(eventData);
    }

    public override void OnDrag(PointerEventData eventData) {
        base.OnDrag(eventData);

        // Plays once per drag event, at the bar's horizontal position.
        UISoundManager.PlaySound(UISoundManager.SoundType.Slider, transform.position.x);
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= UISizeChanged;

        base.OnDestroy();
    }
}
