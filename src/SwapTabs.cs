/*
 * Makes a button open its tab and close every other tab in the group. The click is wired here only
 * when no HighlightSelectedButton is attached; otherwise SwapTab must be called from elsewhere.
 */
using UnityEngine;

public class SwapTabs : MonoBehaviour
{
    /// <summary>
    /// When true, a second click closes the open tab; when false, a click always opens it.
    /// </summary>
    public bool toggleTab = true;

    public GameObject myTab;
    public GameObject[] allTabs;

    public bool startActive;

    void Start()
    {
        if (GetComponent<HighlightSelectedButton>() == null)
        {
            UnityEngine.UI.Button myButton = GetComponent<UnityEngine.UI.Button>();
            if (myButton != null)
            {
                myButton.onClick.AddListener(SwapTab);
            }
        }
        if (startActive)
        {
            SwapTab();
        }
    }

    /// <summary>
    /// Closes this tab and clears any MultiMenuHighlight selection on the same object.
    /// </summary>
    void CloseTabOnModuleChange()
    {
        if (myTab != null)
        {
            myTab.SetActive(false);
            if (GetComponent<MultiMenuHighlight>() != null)
            {
                GetComponent<MultiMenuHighlight>().ClearSelection();
            }
        }
    }

    public void SwapTab()
    {
        foreach (GameObject g in allTabs)
        {
            // myTab is skipped so that the toggle below reads its real state, not one just forced
            // off.
            if (g != myTab)
            {
                g.SetActive(false);
            }
        }

        if (myTab != null)
        {
            if (toggleTab)
            {
                myTab.SetActive(!myTab.activeSelf);
            }
            else
            {
                myTab.SetActive(true);
            }
        }
    }

    public void CloseMyTab()
    {
        myTab.SetActive(false);
    }
}
