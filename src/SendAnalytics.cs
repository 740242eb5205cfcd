/*
 * Queues LoggedEvents in a static list and posts them one at a time to an analytics endpoint from
 * a coroutine started in Awake. Each post sends the event's fields as a form. The event is removed
 * once the request finishes, whether it succeeded or failed. Once the queue is empty, the loop
 * waits three seconds between passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SendAnalytics : MonoBehaviour
{
    static List<LoggedEvent> sendingEvents;
    static SendAnalytics instance;

    void Awake()
    {
        instance = this;
        sendingEvents = new List<LoggedEvent>();
        StartCoroutine(SendData(true));
    }

    public static void AddEvent(LoggedEvent e)
    {
        // Depends on Awake having created the list; before that, sendingEvents is null.
        sendingEvents.Add(e);
    }

    public IEnumerator SendData(bool initialDelay = false)
    {
        // Waits a single frame before the first pass.
        yield return 1;

        while(true)
        {
            while(sendingEvents.Count > 0)
            {
                WWWForm form = new WWWForm();
                form.AddField("key","YOUR_API_KEY");
                form.AddField("username",sendingEvents[0].username);
                form.AddField("eventtype",sendingEvents[0].eventType);
                form.AddField("eventvalue",sendingEvents[0].value);
                form.AddField("software",sendingEvents[0].software);
                // The platform is always sent as a fixed value.
                form.AddField("platform","OSX");

                using(UnityWebRequest www = UnityWebRequest.Post("https://www.products.example/wp-content/plugins/Quavobex/QuavobexAnalytics.php",form))
                {
                    www.SetRequestHeader("Content-Type","application/x-www-form-urlencoded");
                    www.SetRequestHeader("User-Agent","DefaultBrowser");
                    www.chunkedTransfer = false;

                    yield return www.SendWebRequest();
                    

                    Debug.Log("Request sent: "+www.error+" -- "+www.downloadHandler.text);

                    // Always removes the first entry, so the queue is drained front to back and
                    // each request waits for the previous one to finish.
                    sendingEvents.RemoveAt(0);
                }
            }
            sendingEvents = new List<LoggedEvent>();
            yield return new WaitForSeconds(3);
        }
    }
}
