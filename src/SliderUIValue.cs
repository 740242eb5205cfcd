/*
 * Mirrors the slider into the input field on this object as a whole number times multiplier, and
 * maps typed numbers back onto the slider.
 */
using UnityEngine;
using TMPro;

public class SliderUIValue : MonoBehaviour
{
    public float multiplier = 1;
    public UnityEngine.UI.Slider mySlider;

    TMP_InputField myField;

    // Start is called before the first frame update
    void Start()
    {
        myField = GetComponent<TMP_InputField>();
        mySlider.onValueChanged.AddListener(ValueChanged);
        // Runs before the field listener exists, so this first write never reaches the slider.
        ValueChanged(mySlider.value);

        myField.onValueChanged.AddListener(ValueChanged);
    }

    void ValueChanged(float value)
    {
        myField.text = (value * multiplier).ToString("F0");
    }

    void ValueChanged(string value)
    {
        float actualValue;
        if (!float.TryParse(value, out actualValue))
            return;
        
        // Skipping equal values stops the echo between the two listeners; with multiplier 100, a
        // slider at 0.375 shows "38", which moves the slider to 0.38.
        if(mySlider.value != actualValue / multiplier)
            mySlider.value = actualValue / multiplier;
    }
}
