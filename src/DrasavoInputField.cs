/*
 * Resizes a TextMeshPro input field with the global UI size percentage and restyles it by
 * selection state. The original size is recorded in Start and scaled on every size-change event.
 * The text takes the small text size, the label colour and underline follow hover or press with a
 * hover sound, and the cursor shape switches while the pointer is over the field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An input field made to support DRASAVO's UI size settings
/// </summary>
public class DrasavoInputField : TMP_InputField {
    /// <summary>
    /// Blends how strongly the UI percentage applies: 0 keeps the original size, 1 applies the full
    /// percentage.
    /// </summary>
    public float percentageInfluence = 1f;

    float originalX;
    float originalY;

    protected override void Start() {
        // The handler is attached before the original size is recorded, so an event raised during
        // base.Start would scale from zero sizes.
        UISettings.OnUISizeChanged += RefreshUI;

        base.Start();

        //Record the original size so we can refresh from a default point
        originalX = (transform as RectTransform).sizeDelta.x;
        originalY = (transform as RectTransform).sizeDelta.y;

        RefreshUI(UISettings.UIPercentage);
    }

    private void RefreshUI(float percentage) {
        //Adjust the size of the control, but only if it doesn't anchor to both sides
        bool anchorLeftRight = ((RectTransform)transform).anchorMin.x == 0 && ((RectTransform)transform).anchorMax.x == 1;
        bool anchorTopBot = ((RectTransform)transform).anchorMin.y == 0 && ((RectTransform)transform).anchorMax.y == 1;
        // Example: influence 0.5 and percentage 2 give a scale of 1.5, so an original width of 100
        // becomes 150.
        float scale = Mathf.Lerp(1f, percentage, percentageInfluence);
        ((RectTransform)transform).sizeDelta = new Vector2(anchorLeftRight ? originalX : originalX * scale, anchorTopBot ? originalY : originalY * scale);

        //Set content
        m_TextComponent.fontSize = UISettings.textSizeSmall;
        UIUtilities.RefreshLayout(GetComponent<RectTransform>());
    }

    /// <summary>
    /// Assumes targetGraphic is a TextMeshProUGUI, because each branch casts it to set the font
    /// style.
    /// </summary>
    protected override void DoStateTransition(Selectable.SelectionState state, bool instant) {
        switch (state) {
            case Selectable.SelectionState.Normal:
                targetGraphic.color = UISettings.UILightColor;
                ((TextMeshProUGUI)targetGraphic).fontStyle = FontStyles.Normal;
                break;
            case Selectable.SelectionState.Highlighted:
                targetGraphic.color = UISettings.UIHighlightColor;
                ((TextMeshProUGUI)targetGraphic).fontStyle = FontStyles.Underline;
                UISoundManager.PlaySound(UISoundManager.SoundType.Hover, transform.position.x);
                break;
            case Selectable.SelectionState.Pressed:
                targetGraphic.color = UISettings.UISelectedColor;
                ((TextMeshProUGUI)targetGraphic).fontStyle = FontStyles.Underline;
                break;
            case Selectable.SelectionState.Disabled:
                targetGraphic.color = UISettings.UIDarkColor;
                ((TextMeshProUGUI)targetGraphic).fontStyle = FontStyles.Normal;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the text cursor while the pointer is over the field; OnPointerExit restores the
    /// default cursor.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData) {
        CursorManager.SetCursor(CursorManager.CursorHovering.Text);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        CursorManager.SetCursor(CursorManager.CursorHovering.None);
        base.OnPointerExit(eventData);
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= RefreshUI;

        base.OnDestroy();
    }
}
