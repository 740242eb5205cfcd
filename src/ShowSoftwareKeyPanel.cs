/*
 * Opens the software key panel and destroys this object.
 */
using UnityEngine;

public class ShowSoftwareKeyPanel : MonoBehaviour
{
    public GameObject softwareKeyPanel;

    public void ShowKeyPanel()
    {
        softwareKeyPanel.SetActive(true);
        Destroy(this.gameObject);
    }
}
