/*
 * A DrasavoButton whose target graphic is a TextMeshProUGUI label. It stores the untranslated
 * source in originalText and builds the shown string from it, translated through
 * LocalisationManager when isTranslated is set and wrapped in square brackets while highlighted or
 * selected. DoStateTransition sets colour and text per state, and SetTextSize rebuilds the text
 * and picks one of three UISettings font sizes. After text or size changes, TooltipTest adds or
 * removes a TooltipTextObject depending on whether the label is truncated. ExecuteAlways runs
 * these callbacks in edit mode too.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[ExecuteAlways]
public class TextButton : DrasavoButton
{
    /// <summary>
    /// 0 picks UISettings.textSizeLarge, 1 picks textSizeMedium, and any other value picks
    /// textSizeSmall.
    /// </summary>
    public int selectedTextSize = 2;
    public string originalText;
    public TextMeshProUGUI textComponent;
    public bool textUnderlines = true;
    public bool isTranslated = true;
    protected bool overrideDefaultColour = false;
    protected Color defaultColour;
    public float prevUIPercentage;
    /// <summary>
    /// True when a TooltipTextObject was already present at Awake; TooltipTest then never adds or
    /// removes one.
    /// </summary>
    private bool startedWithTooltip;

    protected override void Awake()
    {
        base.Awake();

        // Without a preset originalText, the label's current text becomes the source.
        if (string.IsNullOrEmpty(originalText))
        {
            (targetGraphic as TextMeshProUGUI).tString = null;
            originalText = (targetGraphic as TextMeshProUGUI).text;
        }
        textComponent = targetGraphic as TextMeshProUGUI;
        prevUIPercentage = UISettings.UIPercentage;
        startedWithTooltip = GetComponent<TooltipTextObject>() != null;
    }

    protected override void Start()
    {
        base.Start();
        UISettings.OnUISizeChanged += SetTextSize;
        // SetTextSize ignores its argument and reads UISettings itself, so the 0 passed here has
        // no effect.
        SetTextSize(0);
    }
    
    public void SetTextSizeType(int size)
    {
        selectedTextSize = size;
        SetTextSize(0);
    }

    /// <summary>
    /// When isTranslated is false the label is not touched here; it shows the new text only after
    /// the next SetTextSize or state transition.
    /// </summary>
    public void SetOriginalText(string text)
    {
        originalText = text;
        if (isTranslated)
        {
            (targetGraphic as TextMeshProUGUI).text = LocalisationManager.Translation(originalText);
        }
    }

    /// <summary>
    /// Returns the untranslated source rather than what the label shows, or an empty string when
    /// the target graphic isn't a TextMeshProUGUI.
    /// </summary>
    public string Text {
        get {
            if (targetGraphic && targetGraphic is TextMeshProUGUI)
            {
                return originalText;
            }
            return "";
        }
        set {
            
            // The setter writes the label without brackets, whatever the current state.
            originalText = value;
            if (isTranslated)
            {
                (targetGraphic as TextMeshProUGUI).text = LocalisationManager.Translation(originalText);
            }
            else
            {
                (targetGraphic as TextMeshProUGUI).text = originalText;
            }
            if (prevUIPercentage != UISettings.UIPercentage) prevUIPercentage = UISettings.UIPercentage;
            // Coroutines can only start on an active GameObject, so an inactive button skips the
            // truncation check.
            if (gameObject.activeInHierarchy && gameObject.activeSelf) StartCoroutine(TooltipTest());
        }
    }
    /// <summary>
    /// Rebuilds the label for the stored state, adding brackets only when highlighted or selected
    /// and the label is not empty. It then sets the font size from selectedTextSize, so a value of
    /// 2 gives textSizeSmall.
    /// </summary>
    void SetTextSize(float percentage)
    {
        if (isTranslated)
        {
            if ((myState == SelectionState.Highlighted || myState == SelectionState.Selected) && !string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
            {
                (targetGraphic as TextMeshProUGUI).text = "[" + LocalisationManager.Translation(originalText) + "]";
            }
            else (targetGraphic as TextMeshProUGUI).text = LocalisationManager.Translation(originalText);
        }
        else
        {
            if ((myState == SelectionState.Highlighted || myState == SelectionState.Selected) && !string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
            {
                (targetGraphic as TextMeshProUGUI).text = "[" + originalText + "]";
            }
            else (targetGraphic as TextMeshProUGUI).text = originalText;
        }

        (targetGraphic as TextMeshProUGUI).fontSize = selectedTextSize == 0 ? UISettings.textSizeLarge : selectedTextSize == 1 ? UISettings.textSizeMedium : UISettings.textSizeSmall;
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void SetColourOverride(bool val)
    {
        overrideDefaultColour = val;
    }

    /// <summary>
    /// Setting a colour turns the override on. SetColourOverride(false) returns Normal to
    /// UILightColor while keeping the stored colour.
    /// </summary>
    public void SetDefaultColour(Color c)
    {
        overrideDefaultColour = true;
        defaultColour = c;
    }

    void ColourChanged()
    {
        // Reapplies the stored state instantly, so changed colours show without waiting for a
        // state change.
        DoStateTransition(myState, true);
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        // A new rect size can change whether the label is truncated.
        if (gameObject.activeInHierarchy && gameObject.activeSelf) StartCoroutine(TooltipTest());
    }

    IEnumerator TooltipTest()
    {
        if (startedWithTooltip) yield break;
        // isTextTruncated is read two frames after the change, once layout has had those frames to
        // update.
        yield return null;
        yield return null;

        if ((targetGraphic as TextMeshProUGUI).isTextTruncated)
        {
            if (GetComponent<TooltipTextObject>() == null)
            {
                // The tooltip shows the untranslated Text, and raycastTarget is turned on so the
                // label can receive the hover.
                gameObject.AddComponent<TooltipTextObject>().highlightText = Text;
                targetGraphic.raycastTarget = true;
            }
        }
        else
        {
            if (GetComponent<TooltipTextObject>() != null) Destroy(GetComponent<TooltipTextObject>());
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        MultiMenuHighlight highlight = GetComponent<MultiMenuHighlight>();

        // These overrides run in order, so the last one wins. A selected MultiMenuHighlight or
        // toggledOn forces Selected, and a non-interactable button is Disabled even if it is also
        // selected.
        if (highlight && highlight.Selected) state = SelectionState.Selected;// Selected highlights opt over toggled

        if (toggledOn) state = SelectionState.Selected;

        if (!interactable) state = SelectionState.Disabled;

        switch (state)
        {
            case SelectionState.Normal:

                if (overrideDefaultColour)
                {
                    targetGraphic.color = defaultColour;
                }
                else
                {
                    targetGraphic.color = UISettings.UILightColor;
                }

                if (isTranslated)
                {
                    (targetGraphic as TextMeshProUGUI).text = LocalisationManager.Translation(originalText);
                }
                else
                {
                    (targetGraphic as TextMeshProUGUI).text = originalText;
                }
                

                break;
            case SelectionState.Highlighted:
                targetGraphic.color = UISettings.UIHighlightColor;

                if (textUnderlines)
                {

                    // Brackets are added only to a non-empty label, so an empty label stays empty.
                    if (isTranslated && !string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
                    {
                        (targetGraphic as TextMeshProUGUI).text = "[" + LocalisationManager.Translation(originalText) + "]";
                    }
                    else if (!string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
                    {
                        (targetGraphic as TextMeshProUGUI).text = "[" + originalText + "]";
                    }
                }

                UISoundManager.PlaySound(UISoundManager.SoundType.Hover, transform.position.x);
                break;
            case SelectionState.Selected:
                targetGraphic.color = UISettings.UISelectedColor;

                if (textUnderlines)
                {
                    if (isTranslated && !string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
                    {
                        (targetGraphic as TextMeshProUGUI).text = "[" + LocalisationManager.Translation(originalText) + "]";
                    }
                    else if (!string.IsNullOrEmpty((targetGraphic as TextMeshProUGUI).text))
                    {
                        (targetGraphic as TextMeshProUGUI).text = "[" + originalText + "]";
                    }
                }
                
                break;
            case SelectionState.Disabled:
                targetGraphic.color = UISettings.UIDarkColor;
                if (isTranslated)
                {
                    (targetGraphic as TextMeshProUGUI).text = LocalisationManager.Translation(originalText);
                }
                else
                {
                    (targetGraphic as TextMeshProUGUI).text = originalText;
                }

                break;
        }

        // Storing the overridden state lets SetTextSize and ColourChanged reproduce it later.
        myState = state;

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes from the static size event so it stops calling into this destroyed button.
        UISettings.OnUISizeChanged -= SetTextSize;
    }
}
