/*
 * Shows text centred on its parent and destroys itself when ClosePrompt is called.
 */
using UnityEngine;
using TMPro;

public class ListPrompt : MonoBehaviour
{
    public TextMeshProUGUI promptText;

    public void Initialize(string value)
    {
        transform.localPosition = Vector2.zero;
        promptText.text = value;
    }

    public void ClosePrompt()
    {
        Destroy(gameObject);
    }
}
