// The prompt prefabs (Prefabs/UI/Prompts/...) that PromptManager instantiates under the PopupCanvas.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

static class Prompts
{
    /// <summary>
    /// Most prompt builders follow one pattern: a root with no parent, the prompt component, a
    /// PromptText label, and buttons wired straight to that component's methods.
    /// </summary>
    [PrefabAsset("Prefabs/UI/Prompts/AlertPrompt")]
    static GameObject AlertPrompt()
    {
        GameObject root = PrefabParts.Obj("AlertPrompt", null);
        AlertPrompt prompt = root.AddComponent<AlertPrompt>();
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        // The OK button is not kept in a variable, because all it has to do is call ClosePrompt.
        PrefabParts.MakeButton("OKButton", root.transform, prompt.ClosePrompt);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/DontShowAgainPrompt")]
    static GameObject DontShowAgainPrompt()
    {
        GameObject root = PrefabParts.Obj("DontShowAgainPrompt", null);
        DontShowAgainAlertPrompt prompt = root.AddComponent<DontShowAgainAlertPrompt>();
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        // No listener is added to this toggle. The prompt only gets a reference to it through
        // dontShowAgainToggle.
        prompt.dontShowAgainToggle = PrefabParts.Add<Toggle>("DontShowAgainToggle", root.transform);
        PrefabParts.MakeButton("OKButton", root.transform, prompt.ClosePrompt);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/YesNoPrompt")]
    static GameObject YesNoPrompt()
    {
        GameObject root = PrefabParts.Obj("YesNoPrompt", null);
        YesNoPrompt prompt = root.AddComponent<YesNoPrompt>();
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        // Both buttons call the one AnswerPrompt method, each through a lambda that captures the
        // same prompt and passes a fixed answer.
        PrefabParts.MakeButton("YesButton", root.transform, () => prompt.AnswerPrompt(true));
        PrefabParts.MakeButton("NoButton", root.transform, () => prompt.AnswerPrompt(false));
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/TextEntryPrompt")]
    static GameObject TextEntryPrompt()
    {
        GameObject root = PrefabParts.Obj("TextEntryPrompt", null);
        TextEntryPrompt prompt = root.AddComponent<TextEntryPrompt>();
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        // The visible text and the field's target graphic are the same TextMeshProUGUI child, so
        // the field's states show on its text.
        GameObject field = PrefabParts.Obj("TextInput", root.transform);
        TextMeshProUGUI fieldText = PrefabParts.Add<TextMeshProUGUI>("Text", field.transform);
        prompt.textInput = field.AddComponent<DrasavoInputField>();
        prompt.textInput.textComponent = fieldText;
        prompt.textInput.targetGraphic = fieldText;
        // TextButton takes a parameterless UnityAction, so the AnswerPrompt bound here takes no
        // argument, unlike the yes/no prompts.
        prompt.confirmButton = PrefabParts.TextButton("ConfirmButton", root.transform, prompt.AnswerPrompt);
        PrefabParts.MakeButton("CancelButton", root.transform, prompt.ClosePrompt);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/TempPrompt")]
    static GameObject TempPrompt()
    {
        GameObject root = PrefabParts.Obj("TempPrompt", null);
        root.AddComponent<TempPrompt>().promptText = PrefabParts.Label("PromptText", root.transform);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/ListPrompt")]
    static GameObject ListPrompt()
    {
        GameObject root = PrefabParts.Obj("ListPrompt", null);
        ListPrompt prompt = root.AddComponent<ListPrompt>();
        // Here promptText is a plain TextMeshProUGUI, not the DrasavoText label the other prompts
        // use.
        prompt.promptText = PrefabParts.Add<TextMeshProUGUI>("PromptText", root.transform);
        PrefabParts.MakeButton("CloseButton", root.transform, prompt.ClosePrompt);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/IUnderstandPrompt")]
    static GameObject IUnderstandPrompt()
    {
        return IUnderstand("IUnderstandPrompt");
    }

    [PrefabAsset("Prefabs/UI/Prompts/IUnderstandPromptUpdate")]
    static GameObject IUnderstandPromptUpdate()
    {
        return IUnderstand("IUnderstandPromptUpdate");
    }

    /// <summary>
    /// Both I-understand prefabs are built by this method and differ only in their root object's
    /// name.
    /// </summary>
    static GameObject IUnderstand(string name)
    {
        GameObject root = PrefabParts.Obj(name, null);
        IUnderstandPrompt prompt = root.AddComponent<IUnderstandPrompt>();
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        // The toggle passes each new value to prompt.Understood. The confirm button is built
        // non-interactable, so clicking it does nothing until something sets interactable to true.
        PrefabParts.Add<Toggle>("UnderstoodToggle", root.transform).onValueChanged.AddListener(prompt.Understood);
        prompt.confirmButton = PrefabParts.TextButton("ConfirmButton", root.transform, () => prompt.AnswerPrompt(true));
        prompt.confirmButton.interactable = false;
        PrefabParts.MakeButton("CancelButton", root.transform, () => prompt.AnswerPrompt(false));
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/PendingPrompt")]
    static GameObject PendingPrompt()
    {
        GameObject root = PrefabParts.Obj("PendingPrompt", null);
        // This prompt has two labels, MainText and PromptText, and no buttons, so nothing inside
        // the prefab itself closes it.
        PendingPromptClass prompt = root.AddComponent<PendingPromptClass>();
        prompt.mainText = PrefabParts.Label("MainText", root.transform);
        prompt.promptText = PrefabParts.Label("PromptText", root.transform);
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/MacUpdatePrompt")]
    static GameObject MacUpdatePrompt()
    {
        GameObject root = PrefabParts.Obj("MacUpdatePrompt", null);
        // The OpenURL sits on the root next to the prompt, and the Yes and No buttons only call
        // AnswerPrompt with a fixed answer.
        MacUpdatePrompt prompt = root.AddComponent<MacUpdatePrompt>();
        root.AddComponent<OpenURL>().url = "https://launcher.example/download";
        PrefabParts.MakeButton("YesButton", root.transform, () => prompt.AnswerPrompt(true));
        PrefabParts.MakeButton("NoButton", root.transform, () => prompt.AnswerPrompt(false));
        return root;
    }

    [PrefabAsset("Prefabs/UI/Prompts/PleaseWaitPrompt")]
    static GameObject PleaseWaitPrompt()
    {
        // This is just a named, empty RectTransform, with no component and no text.
        return PrefabParts.Obj("PleaseWaitPrompt", null);
    }
}
