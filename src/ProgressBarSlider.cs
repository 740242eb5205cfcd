/*
 * A slider with no state visuals: colour changes and hover sounds are skipped.
 */
using UnityEngine.UI;

public class ProgressBarSlider : DrasavoSlider {
    protected override void DoStateTransition(Selectable.SelectionState state, bool instant) { }
}
