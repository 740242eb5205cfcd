/*
 * Shows a localised tooltip while the pointer is over this UI object. Entering creates or reuses
 * one tooltip box on the popup canvas; leaving, disabling or destroying the object destroys that
 * box. Subclasses can override the hover and drag hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipTextObject : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler
{
    public string highlightText;
    protected GameObject myTextBox;
    public Vector2 offset;

    public virtual void MouseStartHover()
    {
        if (myTextBox == null)
        {
            // Reused if enter fires again before exit, so one object never owns two boxes.
            myTextBox = Instantiate(Resources.Load("Prefabs/UI/TooltipTextBox"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject; 
        }

        myTextBox.GetComponent<TooltipText>().SetText(LocalisationManager.Translation(highlightText), offset);
        // This is only the starting spot; TooltipText.Update takes over positioning once the box
        // is sized.
        myTextBox.transform.position = (Vector2)Input.mousePosition + new Vector2(100, -30) + offset;
        
    }

    public virtual void MouseDrag()
    {

    }

    public virtual void MouseStopHover()
    {
        Destroy(myTextBox);
        myTextBox = null;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseStartHover();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseStopHover();
    }

    private void OnDestroy()
    {
        Destroy(myTextBox);
        myTextBox = null;
    }

    private void OnDisable()
    {
        Destroy(myTextBox);
        myTextBox = null;
    }

    /// <summary>
    /// Because this object has a drag handler, drags that start on it are sent here and routed to
    /// MouseDrag.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        MouseDrag();
    }
}
