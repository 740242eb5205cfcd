using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KSBackerText : MonoBehaviour
{
	public TextAsset backers;

	private void Start()
	{
		StartCoroutine(LoadBackers());
	}

	private IEnumerator LoadBackers()
	{
		string[] backer = backers.text.Split(',');
		foreach (string b in backer)
		{
			DrasavoText at = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/DrasavoText"), base.transform) as GameObject).GetComponent<DrasavoText>();
			at.isTranslated = false;
			at.Text = b.Trim();
			at.alignment = TextAlignmentOptions.TopLeft;
			at.selectedTextSize = 2;
			at.RefreshTextWithoutUIRefresh();
			yield return null;
		}
	}
}
