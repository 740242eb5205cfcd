/*
 * Shows a single waiting prompt whose main text cycles trailing dots and whose panel resizes every
 * frame to fit the prompt text. A new prompt destroys the one held in the static instance and
 * takes its place; ClosePrompt clears instance only if it still points at this object.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class PendingPromptClass : MonoBehaviour
{
    public static PendingPromptClass instance;

    string originalMainText;
    public DrasavoText mainText;
    public DrasavoText promptText;

    public void Initialize(string main, string value)
    {
        if(instance != null)
        {
            Destroy(instance.gameObject);
        }

        instance = this;

        transform.localPosition = Vector2.zero;
        originalMainText = main;
        mainText.Text = main;
        promptText.Text = value;

        SetSize();

        StartCoroutine(AddDots());
    }

    IEnumerator AddDots()
    {
        int noOfDots = 1;
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            // Cycles 2, 3, 1, 2, ...: starting from 1 the first tick shows two dots, since 1 % 3 +
            // 1 = 2, and 3 % 3 + 1 = 1.
            noOfDots = noOfDots % 3 + 1;

            string dots = "";

            for(int i = 0; i < noOfDots; i++)
            {
                dots += ".";
            }

            mainText.text = originalMainText + dots;
        }
    }

    void Update()
    {
        SetSize();
    }

    public void ClosePrompt()
    {
        if(instance == this)
        {
            instance = null;
        }

        StopAllCoroutines();
        Destroy(gameObject);
    }

    void SetSize()
    {
        // Example: a 400x60 text at scale 0.5 gives 200x30, so the panel becomes 300x70.
        var textSize = (promptText.GetComponent<RectTransform>().sizeDelta * promptText.transform.localScale.x);
        GetComponent<RectTransform>().sizeDelta = new Vector2(textSize.x + 100f, textSize.y + 40f);

        promptText.enabled = true;
    }
}
