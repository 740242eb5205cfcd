using UnityEngine.UI;

/// <summary>
/// A Image Button with custom visual logic to match DRASAVO's UI style
/// </summary>
public class DrasavoImageButton : DrasavoButton {
    protected override void DoStateTransition(SelectionState state, bool instant) {
        //Make sure we don't disable the highlight for custom menus
        MultiMenuHighlight highlight = GetComponent<MultiMenuHighlight>();
        if (highlight != null && highlight.Selected) {
            state = SelectionState.Pressed;
        }

        //Make sure we don't make a dead button look like an active one
        if (!interactable) {
            state = SelectionState.Disabled;
        }

        //Make sure we don't make an on button look like an off one
        if (toggledOn) {
            state = SelectionState.Pressed;
        }

        switch (state) {
            case SelectionState.Normal:
                if (!GetComponent<RevealOnHover>()) {
                    targetGraphic.color = UISettings.UILightColor;
                }
                break;
            case SelectionState.Highlighted:
                targetGraphic.color = UISettings.UIHighlightColor;
                UISoundManager.PlaySound(UISoundManager.SoundType.Hover, transform.position.x);
                break;
            case SelectionState.Pressed:
                targetGraphic.color = UISettings.UISelectedColor;
                break;
            case SelectionState.Disabled:
                if (!GetComponent<RevealOnHover>()) {
                    targetGraphic.color = UISettings.UIDarkColor;
                }
                break;
            default:
                break;
        }
    }
}
