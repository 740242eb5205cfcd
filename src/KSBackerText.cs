/*
 * Fills this object with one untranslated, trimmed, top-left aligned text entry per
 * comma-separated name in the backers asset. One entry is created per frame, so a long list is
 * spread over many frames.
 */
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
		string[] backerNames = backers.text.Split(',');
		foreach (string b in backerNames)
		{
			DrasavoText backerText = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/DrasavoText"), base.transform) as GameObject).GetComponent<DrasavoText>();
			backerText.isTranslated = false;
			backerText.Text = b.Trim();
			backerText.alignment = TextAlignmentOptions.TopLeft;
			backerText.selectedTextSize = 2;
			backerText.RefreshTextWithoutUIRefresh();
			yield return null;
		}
	}
}
