// The content pack prefabs: a creator row (Prefabs/CreatorUI), the nest its packs go in
// (Prefabs/UI/PackNest) and a pack tile (Prefabs/PackUI).
using UnityEngine;
using UnityEngine.UI;

static class Packs
{
    [PrefabAsset("Prefabs/CreatorUI")]
    static GameObject CreatorUI()
    {
        // The row's own DrasavoText is the button's target graphic, so the text itself shows the
        // button's states. A click calls PackCreatorUI.Select.
        GameObject root = PrefabParts.Obj("CreatorUI", null);
        DrasavoText text = root.AddComponent<DrasavoText>();
        DrasavoTextImageButton button = root.AddComponent<DrasavoTextImageButton>();
        button.targetGraphic = text;
        PackCreatorUI creator = root.AddComponent<PackCreatorUI>();
        creator.myButton = button;
        // OpenArrow is an empty RectTransform child, and only its transform is stored.
        creator.openArrow = PrefabParts.Obj("OpenArrow", root.transform).transform;
        button.onClick.AddListener(creator.Select);
        return root;
    }

    [PrefabAsset("Prefabs/UI/PackNest")]
    static GameObject PackNest()
    {
        GameObject root = PrefabParts.Obj("PackNest", null);
        // The nest has no script of its own. Its VerticalLayoutGroup stacks whatever pack tiles
        // are placed under it.
        root.AddComponent<VerticalLayoutGroup>();
        return root;
    }

    [PrefabAsset("Prefabs/PackUI")]
    static GameObject PackUI()
    {
        GameObject root = PrefabParts.Obj("PackUI", null);
        PackUI pack = root.AddComponent<PackUI>();
        pack.packName = PrefabParts.Label("PackName", root.transform);
        pack.packVersion = PrefabParts.Label("PackVersion", root.transform);
        pack.myPackArt = PrefabParts.Add<RawImage>("PackArt", root.transform);
        // The update and delete buttons call this tile's own Install and DeletePack. The update
        // button also gets a TooltipTextObject.
        pack.packUpdateButton = PrefabParts.MakeButton("UpdateButton", root.transform, pack.Install).gameObject;
        pack.packUpdateButton.AddComponent<TooltipTextObject>();
        pack.packDeleteButton = PrefabParts.MakeButton("DeleteButton", root.transform, pack.DeletePack).gameObject;
        GameObject purchase = PrefabParts.Obj("PurchaseButton", root.transform);
        OpenURL url = purchase.AddComponent<OpenURL>();
        purchase.AddComponent<Button>().onClick.AddListener(url.GoToURL);
        // The purchase button starts inactive, and its OpenURL has no url set here.
        purchase.SetActive(false);
        pack.packPurchaseButton = purchase;
        return root;
    }
}
