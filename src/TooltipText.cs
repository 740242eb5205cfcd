/*
 * Sizes a tooltip box and keeps it beside the mouse, mirroring it to the left of the cursor when
 * it would run past the popup canvas's right edge. SetText fills the text and starts a sizing
 * coroutine that waits one frame. Update does nothing until that sizing has finished, then checks
 * the edges and follows the mouse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TooltipText : MonoBehaviour
{
    public TextMeshProUGUI myText;
    private bool flipped = false;
    private bool sizeCalculated = false;
    private Vector2 offset;
    private float canvasWidth;
    public Sprite multiLineSprite;

    public void SetText(string text, Vector2 newOffset)
    {
        offset = newOffset;
        if(text != null)
        {
            // Turns literal backslash-n sequences into real line breaks; a null text keeps
            // whatever text was shown before.
            myText.text = text.Replace("\\n", "\n");
        }

        if(myText.text.IndexOf('\n') > -1)
        {
            GetComponent<Image>().sprite = multiLineSprite;
        }

        Canvas.ForceUpdateCanvases();
        StartCoroutine(SetImageSize());
        transform.position = (Vector2)InputManager.mousePosition + new Vector2(flipped ? -30 - offset.x : 30 + offset.x, offset.y);
        // The coroutine started above yields before doing anything, and Update waits for
        // sizeCalculated, so this width is in place before any edge check uses it.
        canvasWidth = GameObject.FindGameObjectWithTag("PopupCanvas").transform.GetComponent<RectTransform>().sizeDelta.x;
    }

    private void OnDestroy()
    {
    }

    IEnumerator SetImageSize()
    {
        // Waits a frame so the text has been laid out and textBounds reflects the new text.
        yield return null;
        // The box is the text size plus 90 of padding across and 10 down.
        transform.GetComponent<RectTransform>().sizeDelta = (Vector2)myText.textBounds.size + new Vector2(90, 10);
        sizeCalculated = true;
    }

    private void Update()
    {
        if(!sizeCalculated)
        {
            return;
        }

        if(!flipped)
        {
            // Adding half the canvas width treats local x as measured from the canvas centre.
            // Example: a canvas 1920 wide and a box 400 wide at local x 510 give 510 + 400 + 960 +
            // 60 = 1930 > 1920, so the box flips.
            if(transform.localPosition.x + transform.GetComponent<RectTransform>().sizeDelta.x + canvasWidth/2 + 60 > canvasWidth)
            {
                Flip();
            }
        }
        else
        {
            if(transform.position.x - transform.GetComponent<RectTransform>().sizeDelta.x - 60 < 0)
            {
                Flip();
            }
        }

        transform.position = (Vector2)InputManager.mousePosition + new Vector2(flipped ? -20 - offset.x : 20 + offset.x, -20 + offset.y);
    }

    private void Flip()
    {
        flipped = !flipped;
        // The box's negative x scale would also mirror the text, so the text gets its own negative
        // scale to read normally and is shifted by the box width minus 20 to stay inside.
        myText.transform.localScale = new Vector3(flipped ? -1 : 1, 1, 1);
        myText.transform.localPosition = new Vector3(flipped ? transform.GetComponent<RectTransform>().sizeDelta.x - 20 : 0, 0, 0);
        transform.localScale = new Vector3(flipped ? -1 : 1, 1, 1);
    }
}
