/*
 * Keeps static state for whether the pointer is over any object with this component. It records
 * the last object entered, so disabling or destroying that object clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CursorOnUI : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	public static bool cursorOnUI;

	public static GameObject thisObj;

	public void SetCursorOnUI(bool isInUI)
	{
		cursorOnUI = isInUI;
		// Exiting clears the flag but leaves thisObj pointing at the last object entered.
		if (isInUI)
		{
			thisObj = gameObject;
		}
	}

	private void OnDisable()
	{
		if (gameObject == thisObj)
		{
			cursorOnUI = false;
		}
	}

	private void OnDestroy()
	{
		if (gameObject == thisObj)
		{
			cursorOnUI = false;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		SetCursorOnUI(true);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		SetCursorOnUI(false);
	}
}
