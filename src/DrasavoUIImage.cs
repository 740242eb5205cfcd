using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image made to support DRASAVO's UI size settings
/// </summary>
public class DrasavoUIImage : Image {
    public float percentageInfluence = 1f;

    float originalX;
    float originalY;

    protected override void Start() {
        UISettings.OnUISizeChanged += RefreshUI;

        base.Start();

        //Record the original size so we can refresh from a default point
        if (originalX == 0 || originalY == 0) {
            originalX = (transform as RectTransform).sizeDelta.x;
            originalY = (transform as RectTransform).sizeDelta.y;
        }

        RefreshUI(UISettings.UIPercentage);
    }

    protected override void OnRectTransformDimensionsChange() {
        base.OnRectTransformDimensionsChange();
    }

    protected override void OnEnable() {
        //Record the original size so we can refresh from a default point
        if (originalX == 0 || originalY == 0) {
            originalX = (transform as RectTransform).sizeDelta.x;
            originalY = (transform as RectTransform).sizeDelta.y;
        }

        RefreshUI(UISettings.UIPercentage);
        base.OnEnable();
    }

    private void RefreshUI(float percentage) {
        //Adjust the size of the control, but only if it doesn't anchor to both sides
        bool anchorLeftRight = ((RectTransform)transform).anchorMin.x == 0 && ((RectTransform)transform).anchorMax.x == 1;
        bool anchorTopBot = ((RectTransform)transform).anchorMin.y == 0 && ((RectTransform)transform).anchorMax.y == 1;
        ((RectTransform)transform).sizeDelta = new Vector2(anchorLeftRight ? originalX : originalX * Mathf.Lerp(1f, percentage, percentageInfluence), anchorTopBot ? originalY : originalY * Mathf.Lerp(1f, percentage, percentageInfluence));

        UIUtilities.RefreshLayout(GetComponent<RectTransform>());
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= RefreshUI;

        base.OnDestroy();
    }
}
