/*
 * Asks a yes/no question by keyboard or button: Y or Enter answers yes, N answers no. Yes calls
 * GoToURL on the attached OpenURL component; either answer destroys the prompt, and OnDestroy
 * drops the Enter subscription.
 */
using UnityEngine;

public class MacUpdatePrompt : MonoBehaviour
{
    public void Initialize()
    {
        transform.localPosition = Vector2.zero;

        InputManager.OnEnter += YesAnswer;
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
        if (value)
        {
            GetComponent<OpenURL>().GoToURL();
        }

        Destroy(gameObject);
    }

    void OnDestroy()
    {
        InputManager.OnEnter -= YesAnswer;
    }
}
