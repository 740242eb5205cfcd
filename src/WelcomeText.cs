/*
 * Shows the logged-in user's name, adds a hover tooltip with the full name when the label
 * truncates it, and clears both on logout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WelcomeText : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AccountManager.OnValidUserLogin += WelcomeUser;
        AccountManager.OnLogOut += LoggedOut;
        // Login may have happened before this subscribed, so the current user is shown at once.
        if (AccountManager.validUser)
        {
            WelcomeUser(AccountManager.currentUser);
        }
    }

    void OnDestroy()
    {
        AccountManager.OnValidUserLogin -= WelcomeUser;
        AccountManager.OnLogOut -= LoggedOut;
    }

    void WelcomeUser(string user)
    {
        GetComponent<DrasavoText>().Text = user;
        StartCoroutine(TextCheck(user));
    }

    void LoggedOut()
    {
        GetComponent<DrasavoText>().Text = "";
        if(GetComponent<TooltipTextObject>())
        {
            Destroy(GetComponent<TooltipTextObject>());
        }
    }

    IEnumerator TextCheck(string user)
    {
        // Waits a frame so layout has run and the truncation flag reflects the new name.
        yield return null;
        if (GetComponent<DrasavoText>().isTextTruncated)
        {
            gameObject.AddComponent<TooltipTextObject>().highlightText = user;
            // Raycast target is turned on so the pointer events that drive the tooltip reach this
            // label.
            GetComponent<DrasavoText>().raycastTarget = true;
        }
    }


}
