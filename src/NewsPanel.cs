/*
 * Downloads news text on start and shows it, or shows a fallback message on any error. After a
 * successful load it rebuilds the parent layout and updates canvases so the panel fits the new
 * text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewsPanel : MonoBehaviour
{
	public TextMeshProUGUI newsText;

	private void Start()
	{
		StartCoroutine(GetNews());
	}

	private IEnumerator GetNews()
	{
		WWW www = new WWW("https://news.example/NewsTicker.txt");
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			newsText.text = "No news right now";
			yield break;
		}
		newsText.text = www.text;
		LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent as RectTransform);
		Canvas.ForceUpdateCanvases();
	}
}
