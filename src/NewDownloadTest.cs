/*
 * On Start, sends a HEAD request to productLink and logs its size, range support and status code,
 * then downloads from a fixed byte offset to the end into a local file.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NewDownloadTest : MonoBehaviour
{
	public string productLink;

	void Start()
	{
		StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		Debug.Log("Starting download test!");

		yield return null;

		var headRequest = UnityWebRequest.Head(productLink);

		yield return headRequest.SendWebRequest();

		Debug.Log("File size: " + headRequest.GetResponseHeader("Content-Length"));
		Debug.Log("Accepts range:" + headRequest.GetResponseHeader("Accept-Ranges"));
		Debug.Log("Response code: " + headRequest.responseCode);
		



		var downloadRequest = UnityWebRequest.Get(productLink);

		// The open-ended Range asks the server for every byte from that offset onward; the HEAD
		// results show whether ranges are accepted.
		downloadRequest.SetRequestHeader("Range", "bytes=" + 321087000 + "-");
		// Passing true makes the handler append to an existing file instead of overwriting it.
		var handler = new DownloadHandlerFile("E:/Temp2/Test.obj", true);
		downloadRequest.downloadHandler = handler;
		downloadRequest.useHttpContinue = false;
		

		var op = downloadRequest.SendWebRequest();

		// Polls once per frame until the request has finished.
		while (op.isDone == false)
		{
			yield return null;
		}

		Debug.Log("Download complete!");
	}
}
