/*
 * Scales a vertical layout group's spacing by the global UI size percentage. The spacing set in
 * the editor is recorded once, and then re-scaled from that recorded value on enable, on start and
 * on every size-change event until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical layout group made to support DRASAVO's UI size settings
/// </summary>
[ExecuteInEditMode]
public class DrasavoVerticalLayoutGroup : VerticalLayoutGroup {
    private float startingSpacing = -1f;

    protected override void Awake() {
        childForceExpandHeight = false;
        childForceExpandWidth = false;
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        // -1 marks the spacing as not recorded. OnEnable runs before Start, so this check keeps
        // Start from recording a spacing that is already scaled.
        if (startingSpacing == -1) {
            startingSpacing = spacing;
        }

        UISettings.OnUISizeChanged += RefreshUI;
        RefreshUI(UISettings.UIPercentage);
    }

    protected override void OnEnable() {
        if (startingSpacing == -1) {
            startingSpacing = spacing;
        }

        RefreshUI(UISettings.UIPercentage);

        base.OnEnable();
    }

    private void RefreshUI(float percentage) {
        // Always scales from the recorded spacing: 8 at percentage 0.75 gives 6.
        spacing = startingSpacing * percentage;
        UIUtilities.RefreshLayout(GetComponent<RectTransform>());
    }

    protected override void OnDestroy() {
        UISettings.OnUISizeChanged -= RefreshUI;

        base.OnDestroy();
    }
}
