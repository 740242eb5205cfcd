// The right-click menu prefabs (Prefabs/UI/RightClick/...): the menu, its buttons and dividers.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class RightClick
{
    [PrefabAsset("Prefabs/UI/RightClick/RightClickMenu")]
    static GameObject RightClickMenu()
    {
        // Entries are added under the Buttons child, not the root. Its VerticalLayoutGroup stacks
        // each button and divider that RightClickMenu2 instantiates into buttonList.
        GameObject root = PrefabParts.Obj("RightClickMenu", null);
        root.AddComponent<Image>();
        RightClickMenu2 menu = root.AddComponent<RightClickMenu2>();
        GameObject buttons = PrefabParts.Obj("Buttons", root.transform);
        buttons.AddComponent<VerticalLayoutGroup>();
        menu.buttonList = buttons.transform;
        return root;
    }

    [PrefabAsset("Prefabs/UI/RightClick/RightClickButton")]
    static GameObject RightClickButton()
    {
        GameObject root = PrefabParts.Obj("RightClickButton", null);
        TextMeshProUGUI text = PrefabParts.Add<TextMeshProUGUI>("Text", root.transform);
        root.AddComponent<TextButton>().targetGraphic = text;
        RightClickButton2 button = root.AddComponent<RightClickButton2>();
        // The SubOptions child starts inactive, and RightClickButton2 holds it as
        // subOptionsButton.
        button.subOptionsButton = PrefabParts.Obj("SubOptions", root.transform);
        button.subOptionsButton.SetActive(false);
        return root;
    }

    [PrefabAsset("Prefabs/UI/RightClick/RightClickDivider")]
    static GameObject RightClickDivider()
    {
        // A divider is an empty RectTransform that still takes its own slot in the menu's vertical
        // layout.
        return PrefabParts.Obj("RightClickDivider", null);
    }
}
