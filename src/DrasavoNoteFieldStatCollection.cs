/*
 * Keeps an ordered list of stat entries for one stat field, along with a border colour, a heading
 * colour and a zoom level. Entries are added by name and type, removed by position and read in
 * order through AllStats. The copy constructor and the preset method build new entries, while
 * CopyProperties copies only colours and zoom. Deserialization callbacks put default colours and
 * zoom in place before reading and reset a zero zoom afterwards.
 */
using Oxen;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class DrasavoNoteFieldStatCollection : DrasavoNoteField
{
	private float _zoomLevel = 1f;

	private KVPOrderedList<DrasavoNoteFieldStat> _statBlocks;
	private SVector3 _borderColor;
	private SVector3 _headingColor;

	public DrasavoNoteFieldStatCollection(string name) : base(name)
	{
		_statBlocks = new KVPOrderedList<DrasavoNoteFieldStat>();
		_headingColor = SVector3.FromColor(NoteDefaultValues._statBlockFieldDefaultNameColour);
		_borderColor = SVector3.FromColor(NoteDefaultValues._statBlockFieldDefaultFrameColour);
	}

	/// <summary>
	/// Colours are shared by reference with other. This stays harmless because the setters here
	/// replace the SVector3 rather than change it. Zoom is not copied and keeps its initial 1.
	/// </summary>
	public DrasavoNoteFieldStatCollection(DrasavoNoteFieldStatCollection other) : base(other.Name)
	{
		_borderColor = other._borderColor;
		_headingColor = other._headingColor;

		_statBlocks = new KVPOrderedList<DrasavoNoteFieldStat>();
		for(int i=0; i<other._statBlocks.Count; i++)
		{
			_statBlocks.AddEntry(new DrasavoNoteFieldStat(other._statBlocks.GetEntryForValue(i)));
		}
	}

	/// <summary>
	/// Replaces all entries with new ones of the same name and type, each filled through
	/// CreatePresetFromStatField.
	/// </summary>
	public void CreatePresetFromStatCollectionField(DrasavoNoteFieldStatCollection c)
	{
		_statBlocks = new KVPOrderedList<DrasavoNoteFieldStat>();
		foreach(var _stat in c.AllStats)
		{
			var _newStat = new DrasavoNoteFieldStat(_stat.Value.Name, _stat.Value.StatType);
			_newStat.CreatePresetFromStatField(_stat.Value);
			_statBlocks.AddEntry(_newStat);
		}
		_borderColor = c._borderColor;
		_headingColor = c._headingColor;
	}

	public void CopyProperties(DrasavoNoteFieldStatCollection field)
	{
		_borderColor = new SVector3(field._borderColor.ToVector3());
		_headingColor = new SVector3(field._headingColor.ToVector3());
		_zoomLevel = field._zoomLevel;
	}

	public List<KVPOrderedList<DrasavoNoteFieldStat>.KVPEntry<DrasavoNoteFieldStat>> AllStats
	{
		get { return _statBlocks.Ordered; }
	}

	public int OrderForStat(DrasavoNoteFieldStat stat)
	{
		return _statBlocks.GetOrderForEntry(stat);
	}

	public void AddStatBlock(string name, DrasavoNoteFieldStat.StatFieldType statType)
	{
		_statBlocks.AddEntry(new DrasavoNoteFieldStat(name, statType));
	}

	public void RemoveSingleStatBlock(int order)
	{
		_statBlocks.RemoveEntryFromPosition(order);
	}

	public void SetBorderColor(Color c)
	{
		_borderColor = new SVector3(c.r, c.g, c.b);
	}

	public Color BorderColor
	{
		get 
		{
			// A null colour falls back to the shared default instead of throwing.
			if(_borderColor == null)
			{
				return NoteDefaultValues._fieldDefaultColor;
			}
			else
			{
				return _borderColor.ToColor;
			}
		}
		private set {}
	}

	public void SetHeadingColor(Color c)
	{
		_headingColor = new SVector3(c.r, c.g, c.b);
		Debug.Log("Heading colour set: " + c.ToString());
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
				return _headingColor.ToColor;
			}
		}
		private set {}
	}

	public float ZoomLevel
	{
		get { return _zoomLevel; }
	}

	/// <summary>
	/// Keeps zoom within 0.5 to 2 by undoing any step that crosses a limit. For example, from 2.0 a
	/// step up gives 2.1, which is undone.
	/// </summary>
	public void ZoomLevelUp()
	{
		_zoomLevel += 0.1f;
		if(_zoomLevel > 2f)
		{
			_zoomLevel -= 0.1f;
		}
	}

	public void ZoomLevelDown()
	{
		_zoomLevel -= 0.1f;
		if(_zoomLevel < 0.5f)
		{
			_zoomLevel += 0.1f;
		}
	}

	#region SetCorrectDefaults
	/// <summary>
	/// Runs before fields are read, so these values remain only for fields the stream does not
	/// contain.
	/// </summary>
	[OnDeserializing]
	public void SetCorrectDefaults(StreamingContext context)
	{
		_borderColor = SVector3.FromColor(new Color32(90, 90, 90, 255));
		_headingColor = SVector3.FromColor(new Color32(90, 90, 90, 255));
		_zoomLevel = 1f;
	}

	/// <summary>
	/// A stored zoom of 0 is reset to 1, the constructor's value.
	/// </summary>
	[OnDeserialized]
	public void SetCorrectZoom(StreamingContext context)
	{
		if(_zoomLevel == 0)
		{
			_zoomLevel = 1f;
		}
	}
	#endregion
}
