/*
 * Drives an update-all button and its counter badge. Clicking queues every available update, and
 * Update polls the count each frame to show the badge and enable the button, or hide and disable
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpdateAll : MonoBehaviour
{
    public GameObject updateNoCounter;
    public DrasavoUIImage updateButton;
    public TextMeshProUGUI updateCount;
    private bool clicked = false;
    public void UpdateAllContent()
    {
        UpdateManager.UpdateAll();
        // clicked is never set back to false, so after one click the badge and button stay off for
        // this component's lifetime.
        clicked = true;
    }

    private void ConfirmUpdateAll(bool confirm)
    {
        if (confirm)
        {
            UpdateManager.UpdateAll();
            clicked = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        int count = UpdateManager.NoOfAvailableUpdates();
        // Hidden when there is nothing to update, while LauncherPatcher is in the software queue,
        // or after a click.
        if (count > 0 && !UpdateManager.softwareQueue.Contains("LauncherPatcher") && !clicked)
        {
            updateNoCounter.SetActive(true);
            updateButton.enabled = true;
            updateCount.text = count.ToString();
        }
        else
        {
            updateNoCounter.SetActive(false);
            updateButton.enabled = false;
        }
    }

    public void RefreshUpdates()
    {
        // Asks the update manager to check for patches again; Update picks up any new count.
        UpdateManager.RefreshPatchCheck();
    }
}
