/*
 * Colours the indicator image green or red and sets its tooltip to ONLINE or OFFLINE from
 * NetworkTest, applying the current state at Start and again on each connectivity event.
 */
using UnityEngine;

public class OnlineIndicator : MonoBehaviour
{
    public DrasavoUIImage image;

    // Start is called before the first frame update
    void Start()
    {
        // Applies the state already known, rather than leaving the indicator unset until the next
        // event.
        NetworkChecked(NetworkTest.connected);
        NetworkTest.OnNetworkConnectivity += NetworkChecked;
    }

    void NetworkChecked(bool online)
    {
        if(online)
        {
            image.color = new Color32(0x26, 0x8d, 0x4f, 0xff);
            GetComponent<TooltipTextObject>().highlightText = "ONLINE";
        }
        else
        {
            image.color = new Color32(0xc8, 0x1f, 0x10, 0xff);
            GetComponent<TooltipTextObject>().highlightText = "OFFLINE";
        }
    }

    public void RefreshNetwork()
    {
        NetworkTest.RefreshNetworkTest();
    }
}
