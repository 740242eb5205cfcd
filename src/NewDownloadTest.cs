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

		var r = UnityWebRequest.Head(productLink);

		yield return r.SendWebRequest();

		Debug.Log("File size: " + r.GetResponseHeader("Content-Length"));
		Debug.Log("Accepts range:" + r.GetResponseHeader("Accept-Ranges"));
		Debug.Log("Response code: " + r.responseCode);
		



		var rDL = UnityWebRequest.Get(productLink);

		rDL.SetRequestHeader("Range", "bytes=" + 321087000 + "-");
		var dh = new DownloadHandlerFile("E:/Temp2/Test.obj", true);
		rDL.downloadHandler = dh;
		rDL.useHttpContinue = false;
		

		var op = rDL.SendWebRequest();

		while (op.isDone == false)
		{
			yield return null;
		}

		Debug.Log("Download complete!");
	}
}
