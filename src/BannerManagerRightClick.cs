/*
 * Forwards every pointer click on this object, whatever the button, to the assigned banner
 * manager's right-click handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BannerManagerRightClick : MonoBehaviour, IPointerClickHandler
{
	public BannerManager bannerManager;

	public void OnPointerClick(PointerEventData eventData)
	{
		bannerManager.BannerRightclicked(eventData);
	}
}
