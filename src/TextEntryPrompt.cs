/*
 * Popup that asks for text and reports one answer through OnPromptAnswered. Enter or AnswerPrompt
 * sends the field text, and ClosePrompt sends null. Both clear the listeners and destroy the
 * popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TextEntryPrompt : MonoBehaviour
{
    public DrasavoText promptText;
    public TextButton confirmButton;

    public DrasavoInputField textInput;

    public event StringEvent OnPromptAnswered;

    public void Initialize(string value, System.Action<string> resultMethod, string defaultValue)
    {
        transform.localPosition = Vector2.zero;
        promptText.Text = value;
        textInput.text = defaultValue;
        // This global Enter subscription is removed in OnDestroy, so a destroyed prompt is not
        // called.
        InputManager.OnEnter += AnswerPrompt;
        if (resultMethod != null)
        {
            OnPromptAnswered += new StringEvent(resultMethod);
        }
    }

    void ValueUpdated(string value)
    {
        confirmButton.interactable = !string.IsNullOrEmpty(value);
    }

    public void AnswerPrompt()
    {
        string text = textInput.text;

        if (OnPromptAnswered != null)
        {
            OnPromptAnswered(text);
        }
        // Listeners are cleared before the deferred Destroy, so a second Enter in the same frame
        // cannot report again.
        OnPromptAnswered = null;
        Destroy(gameObject);
    }

    public void ClosePrompt()
    {
        if (OnPromptAnswered != null)
        {
            OnPromptAnswered(null);
        }
        OnPromptAnswered = null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        InputManager.OnEnter -= AnswerPrompt;
    }
}
