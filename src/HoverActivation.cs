/*
 * Shows a target object on hover and hides it 0.75 seconds after the pointer leaves; entering
 * again cancels the pending hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverActivation : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	public GameObject g;

	public bool hoverEnabled = true;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (hoverEnabled)
		{
			g.SetActive(true);
			// This stops every coroutine on the component, not only the pending hide.
			StopAllCoroutines();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// The delayed hide starts even when hover is disabled.
		StartCoroutine(CloseMenu());
	}

	private IEnumerator CloseMenu()
	{
		yield return new WaitForSeconds(0.75f);
		g.SetActive(false);
	}
}
