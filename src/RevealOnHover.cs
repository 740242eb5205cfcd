/*
 * Switches a Graphic's alpha between initialAlpha and finalAlpha as the pointer enters and leaves,
 * keeping its RGB untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RevealOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float initialAlpha;
    public float finalAlpha;

    void Start()
    {
        // Start applies initialAlpha so the element begins in its resting state before any hover.
        Color c = GetComponent<Graphic>().color;

        GetComponent<Graphic>().color = new Color(c.r, c.g, c.b, initialAlpha);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Color c = GetComponent<Graphic>().color;

        GetComponent<Graphic>().color = new Color(c.r, c.g, c.b, finalAlpha);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Color c = GetComponent<Graphic>().color;

        GetComponent<Graphic>().color = new Color(c.r, c.g, c.b, initialAlpha);
    }
}
