/*
 * Holds a note's text field: its formatted string, a background colour with adjustable opacity, a
 * heading colour and a border flag. FieldColor combines the stored RGB with the opacity, while
 * HeadingColor is built without an alpha argument. Link renames go through the string and raise
 * OnUpdateRequired when something changed.
 */
using Oxen;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldText : DrasavoNoteField
{
	private float _bgOpacity = 1f;

	private DrasavoTextString _text;
	private SVector3 _fieldColor;
	private SVector3 _headingColor;
	private bool _showBorder;

	public DrasavoNoteFieldText(string name) : base(name)
	{
		_text = new DrasavoTextString("");
		_fieldColor = SVector3.FromColor(NoteDefaultValues._fieldDefaultColor);
		_headingColor = SVector3.FromColor(NoteDefaultValues._textFieldHeadingDefaultColor);
		_bgOpacity = 1;
	}

	/// <summary>
	/// Copies characters one by one as new DrasavoTextCharacter objects. Colours are shared by
	/// reference, and _showBorder is not copied, so it starts false.
	/// </summary>
	public DrasavoNoteFieldText(DrasavoNoteFieldText other) : base(other.Name)
	{
		_fieldColor = other._fieldColor;
		_headingColor = other._headingColor;
		_bgOpacity = other._bgOpacity;

		_text = new DrasavoTextString("");
		for(int i=0; i<other._text.CharacterCount; i++)
		{
			_text.AddCharacterToPosition(new DrasavoTextCharacter(other._text.GetCharacterForPosition(i)), i);
		}
	}

	/// <summary>
	/// Copies only the look: new SVector3s for both colours plus the opacity. Text and the border
	/// flag are left as they are.
	/// </summary>
	public void CopyProperties(DrasavoNoteFieldText field)
	{
		_fieldColor = new SVector3(field._fieldColor.ToVector3());
		_headingColor = new SVector3(field._headingColor.ToVector3());
		_bgOpacity = field._bgOpacity;
	}

	/// <summary>
	/// Keeps the colours and opacity, and starts the text empty.
	/// </summary>
	public void CreatePresetFromTextField(DrasavoNoteFieldText c)
	{
		_text = new DrasavoTextString("");
		_fieldColor = c._fieldColor;
		_headingColor = c._headingColor;
		_bgOpacity = c._bgOpacity;
	}

	public DrasavoTextString Text
	{
		get { return _text; }
	}

	public void SetTextString(DrasavoTextString text)
	{
		_text.CopyFromTextString(text);
	}

	public void SetFieldColor(Color c)
	{
		_fieldColor = new SVector3(c.r, c.g, c.b);
	}

	public Color FieldColor
	{
		get 
		{
			if(_fieldColor == null)
			{
				return NoteDefaultValues._fieldDefaultColor;
			}
			else
			{
				// Opacity becomes the alpha, so 0.5 gives a half-transparent background.
				return new Color(_fieldColor.x, _fieldColor.y, _fieldColor.z, _bgOpacity);
			}
		}
		private set {}
	}

	public void SetHeadingColor(Color c)
	{
		_headingColor = new SVector3(c.r, c.g, c.b);
	}

	public Color HeadingColor
	{
		get 
		{
			if(_headingColor == null)
			{
				return NoteDefaultValues._textFieldHeadingDefaultColor;
			}
			else
			{
				return new Color(_headingColor.x, _headingColor.y, _headingColor.z);
			}
		}
		private set {}
	}

	public void SetBGOpacity(float val)
	{
		_bgOpacity = val;
	}

	public float BGOpacity
	{
		get { return _bgOpacity; }
	}

	public void SetShowBorder(bool val)
	{
		_showBorder = val;
	}

	public bool ShowBorder
	{
		get { return _showBorder; }
	}

	[field: System.NonSerialized]
	public event VoidEvent OnUpdateRequired;

	public void UpdateRequired()
	{
		if(OnUpdateRequired != null)
		{
			OnUpdateRequired();
		}
	}

	/// <summary>
	/// Raises an update only when the string reports that a link was renamed.
	/// </summary>
	public override void ChangeLink(string oldLink, string newLink)
	{
		if(_text.ChangeLink(oldLink, newLink))
		{
			Debug.Log("Link changed! Updating field");
			UpdateRequired();
		}
	}

	public override List<string> AllLinks()
	{
		return _text.AllLinks();
	}

	/// <summary>
	/// Every linked character gets the default link colour as an RGB hex string, so any alpha in
	/// that colour is dropped.
	/// </summary>
	public void UpdateLinkColours()
	{
		foreach(var ch in _text.Characters)
		{
			if(ch.HasLink)
			{
				ch.SetColor(ColorUtility.ToHtmlStringRGB(NoteDefaultValues._linkDefaultColor));
			}
		}
	}

	/// <summary>
	/// Runs before fields are read, so a stream without an opacity value loads fully opaque instead
	/// of at 0.
	/// </summary>
	[OnDeserializing]
	public void FixValues(System.Runtime.Serialization.StreamingContext s)
	{
		_bgOpacity = 1;
	}
}
