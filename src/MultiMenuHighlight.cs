/*
 * Makes DrasavoButtons behave as a radio group named by myButtonGroup. A press broadcasts the
 * sender and its group through the static OnButtonPressed event. Every instance in that group then
 * marks itself selected only if it was the sender, and refreshes its button. Passing null as the
 * sender clears the group, which is what buttons with selectsOnClick off do on click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MultiMenuHighlight : MonoBehaviour
{
    [SerializeField] private string myButtonGroup;
    private bool myButtonSelected = false;
    public bool selectsOnClick = true;
    public bool startActive = false;
    public bool activeOnEnable;
    public bool staysToggledOnMultiClick;

    private void Start()
    {
        if (selectsOnClick)
        {
            GetComponent<DrasavoButton>().onClick.AddListener(ButtonPressed);
        }
        else
        {
            GetComponent<DrasavoButton>().onClick.AddListener(ClearSelection);
        }
        // Subscribed before the startActive click so this instance also receives its own
        // broadcast.
        OnButtonPressed += ButtonPressedEvent;
        if (startActive) GetComponent<DrasavoButton>().onClick.Invoke();
    }

    private void OnEnable()
    {
        if (activeOnEnable)
        {
            // On the first enable, OnEnable runs before Start, so this instance is not yet
            // subscribed when it broadcasts.
            ButtonPressed();
            
        }
    }

    public void SetButtonGroup(string group)
    {
        myButtonGroup = group;
    }

    public void ButtonPressed()
    {
        if (OnButtonPressed != null) OnButtonPressed.Invoke(gameObject, myButtonGroup);
    }

    public void ClearSelection()
    {
        ClearSelection(myButtonGroup);
    }

    public void ClearSelection(string group)
    {
        if (OnButtonPressed != null) OnButtonPressed.Invoke(null, group);
    }

    public static event GameObjectStringEvent OnButtonPressed;

    void ButtonPressedEvent(GameObject obj, string group)
    {
        if (group != myButtonGroup) return;
        // Pressing the selected button again unselects it unless staysToggledOnMultiClick is set;
        // pressing another button of the group unselects this one.
        if (myButtonSelected && obj == gameObject && !staysToggledOnMultiClick)
        {
            myButtonSelected = false;
        }
        else
        {
            myButtonSelected = obj == gameObject;
        }
        
        GetComponent<DrasavoButton>().RefreshButton();
    }

    public bool Selected 
    { 
        get 
        {
            return myButtonSelected;
        }
        private set { }
    }

    void OnDestroy()
    {
        OnButtonPressed -= ButtonPressedEvent;
    }
}
