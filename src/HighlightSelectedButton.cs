/*
 * Groups buttons so that clicking one marks it "on" and resets every listed button to "off". The
 * Text type uses text colour; Panel and Tab use image colour, each with its own colour pair.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighlightSelectedButton : MonoBehaviour
{
	public enum ButtonType
	{
		Panel,
		Tab,
		Text
	}

	public Button[] allbuttons;

	public bool startActive;

	public ButtonType myType;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(ButtonPressed);
		// A start-active button applies its highlight at once and, when a SwapTabs component is
		// present, also swaps its tab.
		if (startActive)
		{
			ButtonPressed();
			if (GetComponent<SwapTabs>())
			{
				GetComponent<SwapTabs>().SwapTab();
			}
		}
	}

	private void ButtonPressed()
	{
		// Every listed button is reset first, including this one if it is listed, so the "on"
		// colour applied afterwards wins.
		foreach (Button button in allbuttons)
		{
			if (myType == ButtonType.Text)
			{
				button.GetComponentInChildren<TextMeshProUGUI>().color = DrasavoColor.TextOffColor;
			}
			else
			{
				button.GetComponent<Image>().color = ((myType == ButtonType.Panel) ? DrasavoColor.ButtonOffColor : DrasavoColor.TabOffColor);
			}
		}
		if (myType == ButtonType.Text)
		{
			GetComponentInChildren<TextMeshProUGUI>().color = DrasavoColor.TextOnColor;
		}
		else
		{
			GetComponent<Image>().color = ((myType == ButtonType.Panel) ? DrasavoColor.ButtonOnColor : DrasavoColor.TabOnColor);
		}
	}
}
