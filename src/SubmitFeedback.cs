/*
 * Collects a feedback form, encodes the toggle choices as small integers and posts them together
 * with the free text. It then thanks the user and destroys the form whether or not the post
 * succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class SubmitFeedback : MonoBehaviour
{
    public UnityEngine.UI.Toggle enjoyedToggle;
    public UnityEngine.UI.Toggle didntEnjoyToggle;

    public UnityEngine.UI.Toggle purchaseToggle;
    public UnityEngine.UI.Toggle wontPurchaseToggle;
    public UnityEngine.UI.Toggle alreadyPurchasedToggle;

    public TMP_InputField feedbackField;

    public void SubmitPressed()
    {
        // Hiding the canvas at once removes the form from view while the coroutine keeps running
        // on this still-active object.
        GetComponent<Canvas>().enabled = false;

        // Toggles are checked in order and the first one that is on wins; -1 means none was
        // chosen. Enjoyment is 1 or 0, and purchase intent is 1 (will buy), 0 (won't) or 2
        // (already bought).
        int enjoyed = -1;
        if(enjoyedToggle.isOn) enjoyed = 1;
        else if(didntEnjoyToggle.isOn) enjoyed = 0;

        int wouldBuy = -1;
        if(purchaseToggle.isOn) wouldBuy = 1;
        else if(wontPurchaseToggle.isOn) wouldBuy = 0;
        else if(alreadyPurchasedToggle.isOn) wouldBuy = 2;

        string feedback = feedbackField.text;

        StartCoroutine(SendFeedback(enjoyed, wouldBuy, feedback));
    }

    IEnumerator SendFeedback(int enjoyed, int wouldBuy, string feedback)
    {
        WWWForm form = new WWWForm();
        form.AddField("key", "YOUR_API_KEY");
        form.AddField("enjoyed", enjoyed);
        form.AddField("wouldpurchase", wouldBuy);
        form.AddField("feedback", feedback);

        using (UnityWebRequest www = UnityWebRequest.Post("https://launcher.example/plugins/auth/feedback.php", form))
        {
            www.chunkedTransfer = false;
            www.SetRequestHeader("User-Agent", "DefaultBrowser");
            yield return www.SendWebRequest();

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }

            // Runs after both success and error, so the thank-you prompt appears even if the post
            // failed.
            CloseForm();
        }
    }

    void CloseForm()
    {
        PromptManager.AlertPrompt("Thankyou for submitting your feedback!");
        Destroy(gameObject);
    }
}
