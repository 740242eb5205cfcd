/*
 * Lists queued updates as one button per software id under holder. UpdateManager's queued event
 * adds an entry, and its complete and cancelled events both remove it. After each change the queue
 * label is shown only while entries exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateQueue : MonoBehaviour
{
    public Transform holder;
    public GameObject updateQueueText;
    /// <summary>
    /// Maps each software id to its queue entry, one entry per id.
    /// </summary>
    private Dictionary<string, GameObject> updates;
    void Awake()
    {
        updates = new Dictionary<string, GameObject>();

        // Subscribing in Awake rather than Start also catches events raised from other objects'
        // Start methods.
        UpdateManager.OnSoftwareUpdateQueued += UpdateQueued;
        UpdateManager.OnSoftwareUpdateComplete += UpdateFinished;
        UpdateManager.OnSoftwareUpdateCancelled += UpdateFinished;
    }

    private void UpdateQueued(string software, string patch)
    {
        // A second queue report for the same id is ignored, so the original entry and its patch
        // text stay.
        if (updates.ContainsKey(software))
        {
            return;
        }
        else
        {
            GameObject entry = Instantiate(Resources.Load("Prefabs/UI/UpdateQueueButton"), holder) as GameObject;
            entry.GetComponent<UpdateQueueButton>().Initialize(software, patch);
            Debug.Log("Update queue added: " + software);
            updates.Add(software, entry);
            QueueTextCheck();
        }
    }

    private void UpdateFinished(string software)
    {
        Debug.Log("Update complete! " + software);
        Debug.Log("Updates has software 1: " + updates.ContainsKey(software));
        // An id with no entry here only triggers the label check.
        if (updates.ContainsKey(software))
        {
            GameObject.Destroy(updates[software]);
            updates.Remove(software);
        }
        Debug.Log("Updates has software 2: " + updates.ContainsKey(software));
        QueueTextCheck();
    }

    private void QueueTextCheck()
    {
        updateQueueText.SetActive(updates.Count > 0);
        // Moved to the end of its parent's child list, so in a layout it comes after the entries.
        updateQueueText.transform.SetAsLastSibling();
    }
}
