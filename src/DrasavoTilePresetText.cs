/*
 * Holds the text settings of a tile preset on top of the base preset: the string, font, outline
 * on/off, colour and width, and bold, italic and underline flags. Each setter stores its value and
 * flags the renderer for an update. The copy constructor and CopyValuesFromOtherPreset both copy
 * every text field from another text preset. Before deserializing, newer fields get defaults so
 * that older saved data lacking them still loads.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class DrasavoTilePresetText : DrasavoTilePresetBase
{
    private string _text = null;
    private string _font = null;
    private bool _outline;
    private SVector3 _outlineColour;
    private bool _bold;
    private bool _italic;
    private bool _underline;

    /// <summary>
    /// This default of 0.05 is repeated in UpdateVariables, so keep the two in step.
    /// </summary>
    private float _outlineWidth = 0.05f;

    public DrasavoTilePresetText(string text) : base(new DrasavoTileUpgrade("TEXT:", "MastersToolkit", "Quavobex", DrasavoTileUpgrade.TileCategory.Text))
    {
        _text = text;
        // The name is the text with a prefix, so "Hello" becomes "TEXT: Hello".
        _name = "TEXT: " + _text;
    }

    /// <summary>
    /// The tile argument is never read, so text and font stay null here.
    /// </summary>
    public DrasavoTilePresetText(DrasavoMapTileBase tile) : base(new DrasavoTileUpgrade("TEXT:", "MastersToolkit", "Quavobex", DrasavoTileUpgrade.TileCategory.Text))
    {
        _category = DrasavoTileUpgrade.TileCategory.Text;
    }

    public DrasavoTilePresetText(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        _category = DrasavoTileUpgrade.TileCategory.Text;

        // If the source is not a text preset, only base fields are copied and the text fields keep
        // their defaults: null text and font, and width 0.05.
        if(tile is DrasavoTilePresetText)
        {
            DrasavoTilePresetText txtTile = tile as DrasavoTilePresetText;
            this._text = txtTile._text;
            this._font = txtTile._font;
            this._outline = txtTile._outline;
            this._outlineColour = txtTile._outlineColour;
            this._outlineWidth = txtTile._outlineWidth;
            this._bold = txtTile._bold;
            this._italic = txtTile._italic;
            this._underline = txtTile._underline;
        }
    }

    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        DrasavoTilePresetText otherTile = other as DrasavoTilePresetText;

        _category = DrasavoTileUpgrade.TileCategory.Text;
        base.CopyValuesFromOtherPreset(other, copyTile);
        this._text = otherTile._text;
        this._font = otherTile._font;
        this._outline = otherTile._outline;
        this._outlineColour = otherTile._outlineColour;
        this._outlineWidth = otherTile._outlineWidth;
        this._bold = otherTile._bold;
        this._italic = otherTile._italic;
        this._underline = otherTile._underline;
    }

    public string Text { get { return _text; } }
    /// <summary>
    /// This is the only setter that also flags the collider; the other setters flag only the
    /// renderer.
    /// </summary>
    public void SetText(string text)
    {
        _text = text;
        RendererUpdateRequired();
        ColliderUpdateRequired();
    }
    public string Font { get { return _font; } }
    public void SetFont(string font)
    {
        _font = font;
        RendererUpdateRequired();
    }
    public bool Outline { get { return _outline; } }
    public void SetOutline(bool outline)
    {
        _outline = outline;
        RendererUpdateRequired();
    }

    public float OutlineWidth { get { return _outlineWidth; } }
    public void SetOutlineWidth(float outlineWidth)
    {
        _outlineWidth = outlineWidth;
        RendererUpdateRequired();
    }
    public Color OutlineColour
    {
        get
        {
            // Data without a stored colour falls back to black (0,0,0), which is also saved into
            // the field.
            if (_outlineColour == null) _outlineColour = new SVector3(0, 0, 0);
            return _outlineColour.ToColor;
        }
    }
    public void SetOutlineColour(Color c)
    {
        _outlineColour = SVector3.FromColor(c);
        RendererUpdateRequired();
    }
    public bool Bold { get { return _bold; } }
    public void SetBold(bool val)
    {
        _bold = val;
        RendererUpdateRequired();
    }
    public bool Italic { get { return _italic; } }
    public void SetItalic(bool val)
    {
        _italic = val;
        RendererUpdateRequired();
    }
    public bool Underline { get { return _underline; } }
    public void SetUnderline(bool val)
    {
        _underline = val;
        RendererUpdateRequired();
    }








    // Sets the other variables to default before loading. IMPORTANT: Make sure to always ADD to this line when adding new variables to the tile, so old data can be auto-upgraded to include the new variables!
    [OnDeserializing()]
    public void UpdateVariables(StreamingContext context)
    {
        // This runs before stored values are read, so fields present in the data overwrite these
        // defaults and absent ones keep them; _text, _font and _outline are not reset here.
        _outlineColour = new SVector3(0, 0, 0);
        _bold = false;
        _italic = false;
        _underline = false;
        _outlineWidth = 0.05f;
    }
}
