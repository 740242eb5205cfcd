/*
 * Mirrors a Toggle's on/off state as one of two sprites on this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleReplacement : MonoBehaviour
{
    public Toggle toggleToReplace;
    public Sprite onToggle;
    public Sprite offToggle;

    void Start()
    {
        toggleToReplace.onValueChanged.AddListener(ValueChanged);
        // The listener fires only on changes, so the starting state is applied once by hand.
        ValueChanged(toggleToReplace.isOn);
    }

    void ValueChanged(bool value)
    {
        GetComponent<Image>().sprite = value ? onToggle : offToggle;
    }
}
