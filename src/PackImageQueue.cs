/*
 * Queues pack identifiers and, one at a time, sends an HTTP HEAD request for each pack's square
 * image so its size can be read from the response headers and reported through OnFileSizeFound.
 * Update starts the next request only while awaitingRequest is clear, and the coroutine clears it
 * again on both failure and success, so requests never overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public delegate void StringLongEvent(string s, long l);
public class PackImageQueue : MonoBehaviour
{
    public static PackImageQueue instance;
    public static event StringLongEvent OnFileSizeFound;

    /// <summary>
    /// Static, so all callers share one queue; Awake creates it, so AddURLToTest needs Awake to
    /// have run first.
    /// </summary>
    private static Queue<string> identifiers;
    private static bool awaitingRequest;

    void Awake()
    {
        instance = this;
        identifiers = new Queue<string>();
        awaitingRequest = false;
    }

    public void AddURLToTest(string identifier)
    {
        identifiers.Enqueue(identifier);
    }

    void Update()
    {
        if(identifiers.Count > 0 && !awaitingRequest)
        {
            awaitingRequest = true;
            StartCoroutine(GetContentFileSize(identifiers.Dequeue()));
        }
    }

    IEnumerator GetContentFileSize(string identifier)
    {
        string url = "http://content.example/StoreContent/Pack%20Images%20Square/" + identifier + ".jpg";
        // Spaces in the identifier are percent-encoded so the URL stays valid, e.g. "Big Pack"
        // becomes "Big%20Pack".
        url = url.Replace(" ", "%20");
        
        using (UnityWebRequest uwr = UnityWebRequest.Head(url))
		{
			yield return uwr.Send();

			while (uwr.result == UnityWebRequest.Result.InProgress)
				yield return null;

			if (uwr.result != UnityWebRequest.Result.Success)
			{
				Debug.Log("Could not get pack image");
                awaitingRequest = false;
                yield break;
			}
            else
            {
                // A HEAD response carries no body, so the size comes from the Content-Length
                // header rather than from downloaded bytes.
                string sizeString = uwr.GetResponseHeader("Content-Length");
                if(OnFileSizeFound != null) OnFileSizeFound(identifier, long.Parse(sizeString));
            }
		}

        awaitingRequest = false;
    }
}
