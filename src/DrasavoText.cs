/*
 * Keeps a TextMeshPro label in line with the global UI settings. The untranslated source text is
 * kept separately from the displayed text. On enable, on start and on each text-refresh event, the
 * source text is translated when needed, and the UI colour, font style and one of four preset font
 * sizes are applied. Every size-change event applies the preset font size again.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// A text component made to support DRASAVO's UI settings
/// </summary>
public class DrasavoText : TextMeshProUGUI {
    /// <summary>
    /// When true, the displayed text is the localised lookup of the source text rather than the
    /// source text itself.
    /// </summary>
    public bool isTranslated = true;
    public bool ignoreUIColours = false;
    public bool darkText = false;

    //Size: 0 for LargeText, 1 for Content, 2 for SmallText, 3 for FolderText
    public int selectedTextSize = 0;

    private string originalText;

    protected override void Awake() {
        base.Awake();
        // Captures the text set in the editor as the source text, before OnEnable's refresh
        // replaces it with a translation.
        originalText = text;

        // The label never blocks pointer events meant for controls under it.
        raycastTarget = false;
    }

    public string Text {
        //Attach the original text to the set/get methods

        get { return base.text; }
        // The text is stored as the new source and shown as given, untranslated, until the next
        // refresh translates it.
        set {
            SetOriginalText(value);
            base.text = value;
            UIUtilities.RefreshLayout(transform.parent as RectTransform);
        }
    }

    public void SetOriginalText(string text) {
        originalText = text;
    }

    protected override void Start() {
        base.Start();

        //Set color
        if (!ignoreUIColours) {
            color = UISettings.UIDarkColor;
        }

        //Set font style
        fontStyle = darkText ? FontStyles.Italic : (fontStyle == FontStyles.Bold ? FontStyles.Bold : FontStyles.Normal);

        UISettings.OnUISizeChanged += SetTextSize;
        UISettings.OnRefreshText += RefreshText;
        // The argument is ignored: font sizes come from the preset chosen by selectedTextSize, not
        // from the percentage.
        SetTextSize(0);

        //Refresh the text
        RefreshTextWithoutUIRefresh();
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Refreshes on each enable so text changed while disabled, or a language switch, shows up
        // when it reappears.
        RefreshText();
    }

    public void RefreshText() {
        //Set text (and translate if necessary)
        if (isTranslated) {
            // The source text is never overwritten here, so refreshing again after a language
            // change translates the original and not a previous translation.
            base.text = LocalisationManager.Translation(originalText);
        } else {
            base.text = originalText;
        }

        //Set color
        if (!ignoreUIColours) {
            color = UISettings.UIDarkColor;
        }

        //Set font style
        fontStyle = darkText ? FontStyles.Italic : (fontStyle == FontStyles.Bold ? FontStyles.Bold : FontStyles.Normal);

        SetTextSize(0);
        UIUtilities.RefreshLayout(transform.parent as RectTransform);
    }

    /// <summary>
    /// Same steps as RefreshText but without rebuilding the parent layout, for use in Start.
    /// </summary>
    public void RefreshTextWithoutUIRefresh() {
        //Set text (and translate if necessary)
        if (isTranslated) {
            base.text = LocalisationManager.Translation(originalText);
        } else {
            base.text = originalText;
        }

        //Set color
        if (!ignoreUIColours) {
            color = UISettings.UIDarkColor;
        }

        //Set font style
        fontStyle = darkText ? FontStyles.Italic : (fontStyle == FontStyles.Bold ? FontStyles.Bold : FontStyles.Normal);

        SetTextSize(0);
    }

    private void SetTextSize(float percentage) {
        if (selectedTextSize == 3) {
            GetComponent<TextMeshProUGUI>().fontSize = UISettings.textSizeFolder;
            return;
        }

        // 0 maps to large, 1 to medium, and any other value except 3 (which returned above) to
        // small.
        GetComponent<TextMeshProUGUI>().fontSize = (selectedTextSize == 0 ? UISettings.textSizeLarge :
                                                    selectedTextSize == 1 ? UISettings.textSizeMedium :
                                                    UISettings.textSizeSmall);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        UISettings.OnUISizeChanged -= SetTextSize;
        UISettings.OnRefreshText -= RefreshText;
    }
}
