/*
 * Dropdown that scales with the UI size setting and styles its label and arrow itself for each
 * selection state. While the option list is open, the flag dropdownListCreated keeps both in the
 * highlight style, and the arrow is turned to 90 degrees; closing the list turns it back to 270.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DrasavoDropdown : TMP_Dropdown
{
	private bool dropdownListCreated;
	private Image arrow;

	protected override void Awake()
	{
		// Needs a child named "Arrow" that has an Image.
		arrow = transform.Find("Arrow").GetComponent<Image>();
		base.Awake();
		ChangeSize(UISettings.UIPercentage);
		UISettings.OnUISizeChanged += ChangeSize;
	}

	private void ChangeSize(float percentage)
	{
		transform.localScale = Vector3.one * percentage;
		// After rescaling, the parent's layout is rebuilt. For example, percentage 1.5 scales the
		// control by 1.5 on every axis.
		UIUtilities.RefreshLayout(transform.parent as RectTransform);
	}

	/// <summary>
	/// Expects targetGraphic to be a TextMeshProUGUI, since the font style is set through that
	/// cast.
	/// </summary>
	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		switch (state)
		{
			case SelectionState.Normal:
				// With the list open, the Normal state keeps the highlight colour and bold font,
				// so the control stays marked as active after the pointer leaves.
				targetGraphic.color = (dropdownListCreated ? UISettings.UIHighlightColor : UISettings.UILightColor);
				arrow.color = (dropdownListCreated ? UISettings.UIHighlightColor : UISettings.UILightColor);
				(targetGraphic as TextMeshProUGUI).fontStyle = (dropdownListCreated ? FontStyles.Bold : FontStyles.Normal);
				break;
			case SelectionState.Highlighted:
				targetGraphic.color = UISettings.UIHighlightColor;
				arrow.color = UISettings.UIHighlightColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Bold;
				// The hover sound plays only while the list is closed and is given the control's x
				// position.
				if (!dropdownListCreated)
				{
					UISoundManager.PlaySound(UISoundManager.SoundType.Hover, transform.position.x);
				}
				break;
			case SelectionState.Pressed:
				targetGraphic.color = UISettings.UISelectedColor;
				arrow.color = UISettings.UIHighlightColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Bold;
				break;
			case SelectionState.Disabled:
				targetGraphic.color = UISettings.UIDarkColor;
				arrow.color = UISettings.UIDarkColor;
				(targetGraphic as TextMeshProUGUI).fontStyle = FontStyles.Normal;
				break;
		}
	}

	protected override GameObject CreateDropdownList(GameObject template)
	{
		dropdownListCreated = true;
		arrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		return base.CreateDropdownList(template);
	}

	protected override void DestroyDropdownList(GameObject dropdownList)
	{
		dropdownListCreated = false;
		arrow.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
		base.DestroyDropdownList(dropdownList);
	}
    
	protected override void OnDestroy()
	{
		// Unsubscribes so a destroyed dropdown is no longer rescaled by later size changes.
		UISettings.OnUISizeChanged -= ChangeSize;
		base.OnDestroy();
	}
}
