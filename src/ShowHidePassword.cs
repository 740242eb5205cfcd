/*
 * Shows the password field's text only while the pointer is held on this object and masks it again
 * on release; ForceLabelUpdate redraws the field in the new mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowHidePassword : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public DrasavoInputField passField;
    public void OnPointerDown(PointerEventData eventData)
    {
        passField.contentType = TMPro.TMP_InputField.ContentType.Standard;
        passField.ForceLabelUpdate();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        passField.contentType = TMPro.TMP_InputField.ContentType.Password;
        passField.ForceLabelUpdate();
    }
}
