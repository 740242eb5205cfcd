/*
 * Every frame, shows the number of available updates as a badge and sets the matching hover text,
 * which TooltipTextObject reads the next time the pointer enters.
 */
using UnityEngine;
using TMPro;

public class NotificationsButton : MonoBehaviour
{
    public TooltipTextObject myTextObject;
    public TextMeshProUGUI myNumberText;

    // Update is called once per frame
    void Update()
    {
        int count = UpdateManager.NoOfAvailableUpdates();
        myNumberText.text = count.ToString();
        if (count == 0)
        {
            myTextObject.highlightText = "No updates available";
        }
        else
        {
            myTextObject.highlightText = count.ToString() + " updates available!";
        }
    }
}
