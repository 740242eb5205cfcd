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
            nest.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
            CreatePacks();

            UIUtilities.RefreshLayout(nest.transform as RectTransform);
            UIUtilities.RefreshLayout(transform.parent as RectTransform);

            openArrow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        else
        {
            createdPacks = new List<string>();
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
            foreach (PackInfo i in PackInfoManager.instance.allPacks.OrderByDescending(x => PackAuthManager.PackAuthenticated(x.Identifier)).ThenBy(x => x.Name))
            {
                if(!string.IsNullOrEmpty(i.StoreURL) || PackAuthManager.PackAuthenticated(i.Identifier))
                {
                    if (i.Creator == myCreator && !createdPacks.Contains(i.Identifier))
                    {
                        CreatePackObject(i);
                        createdPacks.Add(i.Identifier);
                    }
                }
            }
        }
        else if (myCreator == "Community Packs")
        {
            foreach(string s in ContentPackPanel.instance.customPacksOrderedByCreator.Keys)
            {
                foreach(PackInfo i in ContentPackPanel.instance.customPacksOrderedByCreator[s].OrderBy(x => x.Name))
                {
                    if (i != null)
                    {
                        CreatePackObject(i);
                    }
                }
            }
        }
        else
        {
            foreach (string s in PackAuthManager.GetAllowedProducts().OrderBy(x => x))
            {
                PackInfo i = PackInfoManager.instance.GetPackForIdentifier(s);
                if (i != null)
                {
                    if (i.Creator == myCreator && !createdPacks.Contains(s)) {
                        CreatePackObject(i);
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
