using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DrasavoUIRawImage : RawImage {
    float originalX;
    float originalY;

    protected override void Start() {
        UISettings.OnUISizeChanged += RefreshUI;

        base.Start();

        //Record the original size so we can refresh from a default point
        originalX = (transform as RectTransform).sizeDelta.x;
        originalY = (transform as RectTransform).sizeDelta.y;

        RefreshUI(UISettings.UIPercentage);
    }

    private void RefreshUI(float percentage) {
        //Adjust the size of the control
        ((RectTransform)transform).sizeDelta = new Vector2(originalX, originalY) * percentage;
        UIUtilities.RefreshLayout(GetComponent<RectTransform>());
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= RefreshUI;

        base.OnDestroy();
    }
}
