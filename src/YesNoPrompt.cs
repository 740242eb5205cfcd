/*
 * Popup that asks a yes or no question and reports one answer. Enter or Y answers yes and N
 * answers no, and AnswerPrompt is also public.
 */
using UnityEngine;
using TMPro;

public class YesNoPrompt : MonoBehaviour
{
    public DrasavoText promptText;

    public event BoolEvent OnPromptAnswered;

    public void Initialize(string value, System.Action<bool> resultMethod)
    {
        transform.localPosition = Vector2.zero;
        promptText.Text = value;
        // This global Enter subscription is removed in OnDestroy.
        InputManager.OnEnter += YesAnswer;
        if (resultMethod != null)
        {
            OnPromptAnswered += new BoolEvent(resultMethod);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            AnswerPrompt(true);
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            AnswerPrompt(false);
        }
    }
    void YesAnswer()
    {
        AnswerPrompt(true);
    }

    public void AnswerPrompt(bool value)
    {
        if (OnPromptAnswered != null)
        {
            OnPromptAnswered(value);
        }
        // Listeners are cleared before the deferred Destroy, so pressing Y and N in the same frame
        // reports only the first answer.
        OnPromptAnswered = null;
        Destroy(gameObject);
    }
    void OnDestroy()
    {
        InputManager.OnEnter -= YesAnswer;
    }
}
