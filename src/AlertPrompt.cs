/*
 * Shows a modal message whose TextMeshPro links react to the mouse. Initialize sets the text and
 * ties the Enter key to ClosePrompt, which runs the optional callback and destroys the prompt.
 * Each frame Update finds the link under the cursor and recolours link vertices through
 * SetLinkToColor. On entering a link, LinkHighlighted wraps its text in square brackets, and
 * LinkUnhighlighted removes them when the cursor leaves. lastHighlightedLink carries the previous
 * frame's link index between these calls, and a left click on a link opens it when its ID begins
 * with "http".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;

public class AlertPrompt : MonoBehaviour, IPointerClickHandler
{
    public DrasavoText promptText;

    /// <summary>
    /// Link index under the cursor on the previous frame, -1 for none; it lets Update tell when the
    /// cursor enters or leaves a link.
    /// </summary>
    int lastHighlightedLink = -1;

    public event VoidEvent OnPromptClosed;

    public void Initialize(string value, System.Action action = null)
    {
        transform.localPosition = Vector2.zero;
        promptText.Text = value;

        InputManager.OnEnter += ClosePrompt;

        if (action != null)
        {
            // Assignment rather than +=, so the action replaces any handlers already attached to
            // the event.
            OnPromptClosed = action.Invoke;
        }
    }

    public void ClosePrompt()
    {
        if (OnPromptClosed != null)
        {
            OnPromptClosed();
        }

        // The callback runs before Destroy, so it still sees the prompt alive; OnDestroy then
        // drops the Enter subscription.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        InputManager.OnEnter -= ClosePrompt;
    }

    void LinkColourSet()
    {        
        for(int linkIndex = 0; linkIndex < promptText.textInfo.linkCount; linkIndex++)
        {            
            SetLinkToColor(linkIndex, UISettings.UILightColor);
        }
    }

    private void Update()
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(promptText, Input.mousePosition, Camera.main);
        if (linkIndex == -1)
        {
            // With no link under the cursor, every link is reset to the light colour each frame,
            // clearing any highlight left on the text.
            LinkColourSet();
        }

        if (linkIndex != -1)
        {
            // Bracketing and the hover sound happen once, on the frame the cursor moves onto a
            // different link; the highlight colour is reapplied every frame.
            if (linkIndex != lastHighlightedLink)
            {
                LinkHighlighted(linkIndex);
            }

            SetLinkToColor(linkIndex, UISettings.UIHighlightColor);

        }
        else
        {

            if (lastHighlightedLink != -1)
            {
                SetLinkToColor(lastHighlightedLink, UISettings.UILightColor);
                if (linkIndex != lastHighlightedLink)  
                {
                    LinkUnhighlighted(lastHighlightedLink);
                }
            }
        }

        lastHighlightedLink = linkIndex;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(promptText, Input.mousePosition, Camera.main);
            if(linkIndex != -1)
            {
                TMP_LinkInfo linkInfo = promptText.textInfo.linkInfo[linkIndex];

                if(linkInfo.GetLinkID().StartsWith("http"))
                {
                    Application.OpenURL(linkInfo.GetLinkID());
                }

                UISoundManager.PlaySound(UISoundManager.SoundType.Click, InputManager.mousePosition.x);

            }
        }
    }

    void LinkHighlighted(int linkIndex)
    {
        TMP_LinkInfo linkInfo = promptText.textInfo.linkInfo[linkIndex];

        string outputText = promptText.Text;
        // The closing bracket goes in first, at the later offset (first character index plus ID
        // length plus text length plus 14), so inserting it does not shift the earlier index used
        // for the opening bracket.
        outputText = outputText.Insert(linkInfo.linkTextfirstCharacterIndex + linkInfo.linkIdLength + linkInfo.linkTextLength + 14, "]");
        outputText = outputText.Insert(linkInfo.linkTextfirstCharacterIndex, "[");

        UISoundManager.PlaySound(UISoundManager.SoundType.Hover, InputManager.mousePosition.x);

        promptText.Text = outputText;
    }

    void LinkUnhighlighted(int linkIndex)
    {
        TMP_LinkInfo linkInfo = promptText.textInfo.linkInfo[linkIndex];

        string outputText = promptText.Text;
        outputText = outputText.Remove(linkInfo.linkTextfirstCharacterIndex + linkInfo.linkIdLength + linkInfo.linkTextLength + 14, 1);
        // The closing bracket is removed first for the same reason; the opening bracket sits one
        // position before the link's first character.
        outputText = outputText.Remove(linkInfo.linkTextfirstCharacterIndex - 1, 1);

        promptText.Text = outputText;
    }

    List<Color32[]> SetLinkToColor(int linkIndex, Color32 color)
    {
        TMP_LinkInfo linkInfo = promptText.textInfo.linkInfo[linkIndex];

        var oldColours = new List<Color32[]>();

        for (int charIndex = 0; charIndex < linkInfo.linkTextLength; charIndex++)
        {
            int characterIndex = linkInfo.linkTextfirstCharacterIndex + charIndex;

            // Get the index of the material / sub text object used by this character.
            var charInfo = promptText.textInfo.characterInfo[characterIndex];
            int meshIndex = charInfo.materialReferenceIndex;
            int vertexIndex = charInfo.vertexIndex;

            // Get the vertex colors of the mesh used by this text element (character or sprite).
            var vertexColors = promptText.textInfo.meshInfo[meshIndex].colors32;
            oldColours.Add(vertexColors);
            // Only change the vertex color if the text element is visible.
            if (charInfo.isVisible)
            {
                // Each visible character is a quad with four vertices starting at vertexIndex; the
                // colours are written into the mesh's own colour array, and UpdateVertexData below
                // applies them.
                vertexColors[vertexIndex + 0] = color;
                vertexColors[vertexIndex + 1] = color;
                vertexColors[vertexIndex + 2] = color;
                vertexColors[vertexIndex + 3] = color;
            }
        }

        // Update Geometry
        promptText.UpdateVertexData(TMP_VertexDataUpdateFlags.All);

        return oldColours;
    }
}
