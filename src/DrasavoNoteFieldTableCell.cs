/*
 * Holds one table cell as a text string and a background colour, with copy, preset and link-rename
 * support.
 */
using Oxen;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldTableCell : DrasavoNoteField
{
	private DrasavoTextString _text;
	private SVector3 _fieldColor;

	public DrasavoNoteFieldTableCell() : base("")
	{
		_text = new DrasavoTextString("");
		_fieldColor = SVector3.FromColor(NoteDefaultValues._fieldDefaultColor);
	}

	/// <summary>
	/// Rebuilds the text character by character from new DrasavoTextCharacter objects, while the
	/// colour SVector3 is shared with other.
	/// </summary>
	public DrasavoNoteFieldTableCell(DrasavoNoteFieldTableCell other) : base(other.Name)
	{
		_fieldColor = other._fieldColor;

		_text = new DrasavoTextString("");
		for(int i=0; i<other._text.CharacterCount; i++)
		{
			_text.AddCharacterToPosition(new DrasavoTextCharacter(other._text.GetCharacterForPosition(i)), i);
		}
	}

	/// <summary>
	/// Keeps only the colour, and the text starts empty.
	/// </summary>
	public void CreatePresetFromTextField(DrasavoNoteFieldTableCell c)
	{
		_text = new DrasavoTextString("");
		_fieldColor = c._fieldColor;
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
				// The colour is built without an alpha argument, unlike the text field's colour.
				return new Color(_fieldColor.x, _fieldColor.y, _fieldColor.z);
			}
		}
		private set {}
	}

	/// <summary>
	/// Logs every linked character and sets newLink on each one whose link equals oldLink. Unlike
	/// the text field, this raises no update event.
	/// </summary>
	public override void ChangeLink(string oldLink, string newLink)
	{
		foreach(var character in _text.Characters)
		{
			if(character.HasLink)
			{
				Debug.Log("My link: " + character.Link);
			}
			if(character.Link == oldLink)
			{
				character.SetLink(newLink);
			}
		}
	}
}
