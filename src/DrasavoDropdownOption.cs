/*
 * Dropdown option toggle that styles its text graphic directly for each selection state. It is
 * light and normal when idle, highlight or selected colour in bold when hovered or pressed, and
 * dark when disabled. It plays a dropdown sound on hover and a click sound after each click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class DrasavoDropdownOption : Toggle
{
	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		switch (state)
		{
			case SelectionState.Normal:
				targetGraphic.color = UISettings.UILightColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Normal;
				break;
			case SelectionState.Highlighted:
				targetGraphic.color = UISettings.UIHighlightColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Bold;
				break;
			case SelectionState.Pressed:
				targetGraphic.color = UISettings.UISelectedColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Bold;
				break;
			case SelectionState.Disabled:
				targetGraphic.color = UISettings.UIDarkColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Normal;
				break;
			// Any state not listed above falls back to the idle look.
			default:
				targetGraphic.color = UISettings.UILightColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Normal;
				break;
		}
	}
    
	public override void OnPointerEnter(PointerEventData eventData)
	{
		UISoundManager.PlaySound(UISoundManager.SoundType.Dropdown, transform.position.x);
		base.OnPointerEnter(eventData);
	}

    public override void OnPointerClick(PointerEventData eventData)
    {
        // The click sound plays only after the base handler has processed the click.
        base.OnPointerClick(eventData);
        UISoundManager.PlaySound(UISoundManager.SoundType.Click, transform.position.x);
    }
}
