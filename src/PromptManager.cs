/*
 * Static entry point for popups. Each method loads a prompt prefab from Resources, places it under
 * the canvas tagged PopupCanvas, and passes the text and callback to that prompt's Initialize.
 * Answers come back through the callbacks, not through return values. The canvas and the instance
 * are cached statically in Awake, so a PromptManager must have woken before any of these calls; an
 * instance that wakes later replaces the cached values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PromptManager : MonoBehaviour
{

    /// <summary>
    /// This is the parent of every prompt. It is found by tag, so Awake throws if no object carries
    /// the PopupCanvas tag.
    /// </summary>
    static Transform popupCanvas;

    /// <summary>
    /// Only HangPrompt uses this, because a coroutine has to be started from an instance, not from
    /// a static method.
    /// </summary>
    static PromptManager instance;
    void Awake()
    {
        popupCanvas = GameObject.FindGameObjectWithTag("PopupCanvas").transform;
        instance = this;
    }

    public static void AlertPrompt(string text)
    {
        Debug.Log("Alert: " + text);
        AlertPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/AlertPrompt") as GameObject, popupCanvas).GetComponent<AlertPrompt>();
        newPrompt.Initialize(text, null);
    }

    public static void DontShowAgainAlertPrompt(string text, string promptName)
    {
        // The key is "dontshow|" followed by the prompt name, for example "dontshow|Intro". When
        // it is stored as true, no prompt is created.
        if (ConfigFileManager.GetVariable("dontshow|" + promptName, false))
        {
            return;
        }
        DontShowAgainAlertPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/DontShowAgainPrompt") as GameObject, popupCanvas).GetComponent<DontShowAgainAlertPrompt>();
        newPrompt.Initialize(text, promptName, null);
    }

    public static void InputPrompt(string text, System.Action<string> method, string defaultValue)
    {
        TextEntryPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/TextEntryPrompt") as GameObject, popupCanvas).GetComponent<TextEntryPrompt>();
        newPrompt.Initialize(text, method, defaultValue);
    }

    public static void ListPrompt(string text)
    {
        ListPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/ListPrompt") as GameObject, popupCanvas).GetComponent<ListPrompt>();
        newPrompt.Initialize(text);
    }

    public static void YesNoPrompt(string text, System.Action<bool> method)
    {
        YesNoPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/YesNoPrompt") as GameObject, popupCanvas).GetComponent<YesNoPrompt>();
        newPrompt.Initialize(text, method);
    }

    public static void TempPrompt(string text, float duration)
    {
        TempPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/TempPrompt") as GameObject, popupCanvas).GetComponent<TempPrompt>();
        newPrompt.Initialize(text, duration);
    }

    public static void MacUpdatePrompt()
    {
        MacUpdatePrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/MacUpdatePrompt") as GameObject, popupCanvas).GetComponent<MacUpdatePrompt>();
        newPrompt.Initialize();
    }

    public static void IUnderstandPrompt(string text, string confirmBtnText, System.Action<bool> method)
    {
        IUnderstandPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/IUnderstandPrompt") as GameObject, popupCanvas).GetComponent<IUnderstandPrompt>();
        newPrompt.Initialize(text, confirmBtnText, method);
    }

    public static void IUnderstandUpdatePrompt(string text, string confirmBtnText, System.Action<bool> method)
    {
        // This uses the same component type as IUnderstandPrompt, built from a different prefab.
        IUnderstandPrompt newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/IUnderstandPromptUpdate") as GameObject, popupCanvas).GetComponent<IUnderstandPrompt>();
        newPrompt.Initialize(text, confirmBtnText, method);
    }

    public static void PendingPrompt(string heading, string text)
    {
        PendingPromptClass newPrompt = Instantiate(Resources.Load("Prefabs/UI/Prompts/PendingPrompt") as GameObject, popupCanvas).GetComponent<PendingPromptClass>();
        newPrompt.Initialize(heading, text);
    }

    public static void ClosePendingPrompt()
    {
        // Does nothing when no pending prompt is open.
        if (PendingPromptClass.instance != null)
        {
            PendingPromptClass.instance.ClosePrompt();
        }
    }

    public static void HangPrompt()
    {
        Instantiate(Resources.Load("Prefabs/UI/Prompts/PleaseWaitPrompt") as GameObject, popupCanvas);
        instance.HangPromptInitialize();
    }

    void HangPromptInitialize()
    {
        StartCoroutine(PleaseWaitPrompt());
    }

    IEnumerator PleaseWaitPrompt()
    {
        yield return new WaitForSeconds(0.2f);
    }
}
