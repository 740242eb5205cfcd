/*
 * Builds one collapsible creator row in a pack list. Initialize labels the row's button, and
 * Select toggles a nest object that is inserted just below the row and filled with PackUI entries.
 * Which packs appear depends on the creator string, with separate rules for one hard-coded
 * creator, for community packs and for every other creator. The createdPacks list blocks duplicate
 * identifiers while filling and is reset whenever the nest opens or closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PackCreatorUI : MonoBehaviour
{
    string myCreator;

    GameObject nest;

    public DrasavoTextImageButton myButton;

    public Transform openArrow;

    List<string> createdPacks;

    public void Initialize(string creator)
    {
        myCreator = creator;
        createdPacks = new List<string>();

        myButton.Text = myCreator;

        // The hard-coded creator row opens itself as soon as it is initialized.
        if (myCreator == "Quavobex")
            Select();
    }

    // Open nest and show all packs
    public void Select()
    {
        if(nest == null)
        {
            createdPacks = new List<string>();
            nest = Instantiate(Resources.Load("Prefabs/UI/PackNest"), transform.parent) as GameObject;
            // The next sibling index puts the nest directly under this row in the parent layout.
            nest.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
            CreatePacks();

            // The nest is laid out first so its size is known before the parent layout is
            // recalculated.
            UIUtilities.RefreshLayout(nest.transform as RectTransform);
            UIUtilities.RefreshLayout(transform.parent as RectTransform);

            openArrow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        else
        {
            createdPacks = new List<string>();
            // DestroyImmediate removes the nest now, so the parent refresh below no longer counts
            // it; Destroy would leave it until the end of the frame.
            DestroyImmediate(nest);
            nest = null;
            UIUtilities.RefreshLayout(transform.parent as RectTransform);
            openArrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
    }

    void CreatePacks()
    {
        if (myCreator == "Quavobex")
        {
            CreatePackObject(new PackInfo("Arkencore", "Quavobex", "Arkencore", false));
            createdPacks.Add("Arkencore");
            // Authenticated packs sort first (true ranks above false when descending), then by
            // name; only packs with a store URL or authentication are listed.
            foreach (PackInfo pack in PackInfoManager.instance.allPacks.OrderByDescending(x => PackAuthManager.PackAuthenticated(x.Identifier)).ThenBy(x => x.Name))
            {
                if(!string.IsNullOrEmpty(pack.StoreURL) || PackAuthManager.PackAuthenticated(pack.Identifier))
                {
                    if (pack.Creator == myCreator && !createdPacks.Contains(pack.Identifier))
                    {
                        CreatePackObject(pack);
                        createdPacks.Add(pack.Identifier);
                    }
                }
            }
        }
        else if (myCreator == "Community Packs")
        {
            // Community packs are listed per creator key, sorted by name within each, with no
            // duplicate check.
            foreach(string s in ContentPackPanel.instance.customPacksOrderedByCreator.Keys)
            {
                foreach(PackInfo pack in ContentPackPanel.instance.customPacksOrderedByCreator[s].OrderBy(x => x.Name))
                {
                    if (pack != null)
                    {
                        CreatePackObject(pack);
                    }
                }
            }
        }
        else
        {
            // Other creators list only allowed products whose pack exists and matches this
            // creator, in alphabetical identifier order.
            foreach (string s in PackAuthManager.GetAllowedProducts().OrderBy(x => x))
            {
                PackInfo pack = PackInfoManager.instance.GetPackForIdentifier(s);
                if (pack != null)
                {
                    if (pack.Creator == myCreator && !createdPacks.Contains(s)) {
                        CreatePackObject(pack);
                        createdPacks.Add(s);
                    }
                }
            }
        }
    }

    void CreatePackObject(PackInfo pack)
    {
        GameObject packObject = Instantiate(Resources.Load("Prefabs/PackUI"), nest.transform) as GameObject;
        packObject.GetComponent<PackUI>().Initialize(pack);
    }
}
