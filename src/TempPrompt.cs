/*
 * Centres a timed message popup, keeps its background sized to the text every frame, and destroys
 * it after the given number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TempPrompt : MonoBehaviour
{
    public DrasavoText promptText;

    public void Initialize(string value, float duration)
    {
        transform.localPosition = Vector2.zero;
        promptText.Text = value;
        SetSize();
        StartCoroutine(ClosePromptDelay(duration));
    }

    void Update()
    {
        SetSize();
    }

    void SetSize()
    {
        // The text size is scaled by its x scale and padded by 100 by 40; for example, a 200x30
        // text at scale 1 gives a 300x70 box.
        Vector2 textSize = promptText.GetComponent<RectTransform>().sizeDelta * promptText.transform.localScale.x;
        GetComponent<RectTransform>().sizeDelta = new Vector2(textSize.x + 100, textSize.y + 40);
        promptText.enabled = true;
    }

    IEnumerator ClosePromptDelay(float duration)
    {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
}
