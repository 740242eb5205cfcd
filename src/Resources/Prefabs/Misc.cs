// The other prefabs: load bar, update queue entry, text and text button, tooltip box, map wall.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Misc
{
    /// <summary>
    /// The title, progress slider and status label are each a child of the root, and LoadBar's
    /// fields point straight at them, so the component never has to search for them.
    /// </summary>
    [PrefabAsset("Prefabs/UI/LoadbarPrompt")]
    static GameObject LoadbarPrompt()
    {
        GameObject root = PrefabParts.Obj("LoadbarPrompt", null);
        LoadBar bar = root.AddComponent<LoadBar>();
        bar.titleText = PrefabParts.Label("TitleText", root.transform);
        bar.progressBar = PrefabParts.MakeSlider("ProgressBar", root.transform);
        bar.statusText = PrefabParts.Label("StatusText", root.transform);
        return root;
    }

    /// <summary>
    /// Clicking anywhere on a queue entry calls that entry's own Cancel, because the Button sits on
    /// the root. The three state labels are stored as their GameObjects, not as text components.
    /// </summary>
    [PrefabAsset("Prefabs/UI/UpdateQueueButton")]
    static GameObject UpdateQueueButton()
    {
        GameObject root = PrefabParts.Obj("UpdateQueueButton", null);
        UpdateQueueButton entry = root.AddComponent<UpdateQueueButton>();
        entry.image = PrefabParts.Add<DrasavoUIRawImage>("Image", root.transform);
        entry.versionText = PrefabParts.Label("VersionText", root.transform);
        entry.updatingText = PrefabParts.Label("UpdatingText", root.transform).gameObject;
        entry.installingText = PrefabParts.Label("InstallingText", root.transform).gameObject;
        entry.cancelText = PrefabParts.Label("CancelText", root.transform).gameObject;
        root.AddComponent<Button>().onClick.AddListener(entry.Cancel);
        return root;
    }

    [PrefabAsset("Prefabs/UI/DrasavoTextButton")]
    static GameObject DrasavoTextButton()
    {
        return PrefabParts.TextButton("DrasavoTextButton", null, null).gameObject;
    }

    [PrefabAsset("Prefabs/UI/DrasavoText")]
    static GameObject DrasavoText()
    {
        return PrefabParts.Label("DrasavoText", null).gameObject;
    }

    [PrefabAsset("Prefabs/UI/TooltipTextBox")]
    static GameObject TooltipTextBox()
    {
        GameObject root = PrefabParts.Obj("TooltipTextBox", null);
        root.AddComponent<Image>();
        TooltipText tooltip = root.AddComponent<TooltipText>();
        tooltip.myText = PrefabParts.Add<TextMeshProUGUI>("Text", root.transform);
        // BlankSprite makes a new 4×4 texture and sprite every time this prefab is built, so the
        // tooltip always has a multi-line sprite assigned.
        tooltip.multiLineSprite = PrefabParts.BlankSprite();
        return root;
    }

    [PrefabAsset("Prefabs/Map/MapInvisibleWall")]
    static GameObject MapInvisibleWall()
    {
        // Unlike the other builders, this uses a plain GameObject, so the wall gets an ordinary
        // Transform instead of a RectTransform. Its LineRenderer and EdgeCollider2D keep their
        // defaults here.
        GameObject root = new GameObject("MapInvisibleWall");
        root.AddComponent<LineRenderer>();
        root.AddComponent<EdgeCollider2D>();
        return root;
    }
}
