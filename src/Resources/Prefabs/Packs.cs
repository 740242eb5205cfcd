// The content pack prefabs: a creator row (Prefabs/CreatorUI), the nest its packs go in
// (Prefabs/UI/PackNest) and a pack tile (Prefabs/PackUI).
using UnityEngine;
using UnityEngine.UI;

static class Packs
{
    [PrefabAsset("Prefabs/CreatorUI")]
    static GameObject CreatorUI()
    {
        GameObject root = PrefabParts.Obj("CreatorUI", null);
        DrasavoText text = root.AddComponent<DrasavoText>();
        DrasavoTextImageButton button = root.AddComponent<DrasavoTextImageButton>();
        button.targetGraphic = text;
        PackCreatorUI creator = root.AddComponent<PackCreatorUI>();
        creator.myButton = button;
        creator.openArrow = PrefabParts.Obj("OpenArrow", root).transform;
        button.onClick.AddListener(creator.Select);
        return root;
    }

    [PrefabAsset("Prefabs/UI/PackNest")]
    static GameObject PackNest()
    {
        GameObject root = PrefabParts.Obj("PackNest", null);
        root.AddComponent<VerticalLayoutGroup>();
        return root;
    }

    [PrefabAsset("Prefabs/PackUI")]
    static GameObject PackUI()
    {
        GameObject root = PrefabParts.Obj("PackUI", null);
        PackUI pack = root.AddComponent<PackUI>();
        pack.packName = PrefabParts.Text("PackName", root);
        pack.packVersion = PrefabParts.Text("PackVersion", root);
        pack.myPackArt = PrefabParts.Add<RawImage>("PackArt", root);
        pack.packUpdateButton = PrefabParts.Button("UpdateButton", root, pack.Install).gameObject;
        pack.packUpdateButton.AddComponent<TooltipTextObject>();
        pack.packDeleteButton = PrefabParts.Button("DeleteButton", root, pack.DeletePack).gameObject;
        GameObject purchase = PrefabParts.Obj("PurchaseButton", root);
        OpenURL url = purchase.AddComponent<OpenURL>();
        purchase.AddComponent<Button>().onClick.AddListener(url.GoToURL);
        purchase.SetActive(false);
        pack.packPurchaseButton = purchase;
        return root;
    }
}
