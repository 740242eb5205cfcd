using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SpecialFunctions;
using UnityEngine;
using UnityEngine.Serialization;


/// <summary>
/// This is the data structure for roll-able table rows
/// This is the 1-5 OR 1-2 2d5 Encounter
/// This is: DrasavoNoteFieldRollableTableRow
/// </summary>
[Serializable]
public class DrasavoNoteFieldRollableTableRow
{
    [SerializeField] private int _from;
    public int From => _from;
    
    public void SetFrom(string from)
    {
        if (!int.TryParse(from, out int val)) return;
        SetFrom(val, false, false);
    }

    public void SetFrom(int val, bool ignoreMinMaxRule, bool external)
    {
        if (val <= 0) return;
        if (val > _to && !ignoreMinMaxRule) val = _to;
        _from = val;
        if (external)
        {
            OnFromToValuesChangedExternally?.Invoke();
        }
    }
    
    [SerializeField] private int _to;
    public int To => _to;
    
    public void SetTo(string to)
    {
        if (!int.TryParse(to, out int val)) return;
        SetTo(val, false, false);
    }

    public void SetTo(int val, bool ignoreMinMaxRule, bool external)
    {
        if (val <= 0) return;
        if (val < _from && !ignoreMinMaxRule) val = _from;
        _to = val;
        if (external)
        {
            OnFromToValuesChangedExternally?.Invoke();
        }
    }
    
    [field: NonSerialized] public event VoidEvent OnFromToValuesChangedExternally;
    
    [SerializeField] private DrasavoTextString _data;

    public DrasavoNoteFieldRollableTableRow() : base()
    {
        _from = 1;
        _to = 1;
        _data = new DrasavoTextString("Enter outcome here");
    }

    public DrasavoNoteFieldRollableTableRow(int prevValue) : base()
    { 
        //*** This is the constructor that makes a Table Row with a valid From value, if it's already updated the valuse to be valid for it's index
        _from = prevValue + 1;
        _to = _from;
        _data = new DrasavoTextString("Enter outcome here");
    }

    //*** This is a copy constructor
    public DrasavoNoteFieldRollableTableRow(DrasavoNoteFieldRollableTableRow other) : base()
    {
        _from = other._from;
        _to = other._to;
        _data = new DrasavoTextString(); 
        _data.CopyFromTextString(other._data);
    }
    
    public List<string> AllLinks() => _data.AllLinks();
    public DrasavoTextString Data => _data;
}


/// <summary>
/// This is the Size Field in Square
/// This is the 1□ field in template notes
/// This is: DrasavoNoteFieldSize
/// </summary>
[Serializable]
public class DrasavoNoteFieldSize : DrasavoNoteField
{
    public float SquareSize => _squareSizeNew;
    //*** Up here is the Size Field, because it's a weird edge case for this.
    [FormerlySerializedAs("_squareSize")]
    [Tooltip("This is discarded when it's saved again. It's only here for backwards compatibility.")]
    [SerializeField] private int _squareSize;

    [SerializeField] private float _squareSizeNew;  
    
    public void SetSquareSize(float size)
    {
        _squareSizeNew = size;
        OnSizeChanged?.Invoke();
    }
    [SerializeField] private SVector3 _headingColour;

    public Color HeadingColor
    {
        get
        {
            if (_headingColour == null) return NoteDefaultValues._sizeFieldHeadingDefaultColor;
            return _headingColour.ToColor;
        }
    }
    public void SetHeadingColor(Color c) => _headingColour = SVector3.FromColor(c);
    [field: NonSerialized] public event VoidEvent OnSizeChanged;

    public DrasavoNoteFieldSize() : base("")
    {
        _squareSizeNew = 1f;
        _squareSize = -1;
        _headingColour = SVector3.FromColor(NoteDefaultValues._sizeFieldHeadingDefaultColor);
    }

    public DrasavoNoteFieldSize(DrasavoNoteFieldSize other) : base(other.Name)
    {
        _squareSize = other._squareSize;
        _squareSizeNew = other._squareSizeNew;
        _squareSize = other._squareSize;
        _headingColour = other._headingColour;
        
    }

    //*** This fixes problems with the old system where we used an int
    [OnDeserialized]
    public void FixSquareSize(System.Runtime.Serialization.StreamingContext c)
    {
        if (_squareSize >= 0)
        {
            _squareSizeNew = _squareSize;
            _squareSize = -1;
        }
    }
}

/// <summary>
/// This is the Stat field Data
/// This is: DrasavoNoteFieldStat
/// </summary>
[Serializable]
public class DrasavoNoteFieldStat : DrasavoNoteField
{
    //*** These are the definitions for the Stat Types
    public enum StatFieldType
    {
        Single,
        Split,
        MinMax
    }
    
    //*** This is the actual data, the color thing is to support the in-field color changes. I added this all up front.
    [SerializeField] private float _currentValue;
    [SerializeField] private float _minValue;
    [SerializeField] private float _maxValue;
    
    [SerializeField] private string _currentValueStr;
    [SerializeField] private string _minValueStr;
    [SerializeField] private string _maxValueStr;
    
    
    [SerializeField] private StatFieldType _statType;
    
    public StatFieldType StatType => _statType;
    
    //*** These are the all-new custom colours. :D
    [SerializeField] private SVector3 _fieldColor;
    
    [SerializeField] private SVector3 _currentValueColour;
    [SerializeField] private SVector3 _maxValueColour;

    [SerializeField] private SVector3 _nameColour;

    //*** This bool is for saying if an indicator is on / off. 
    [SerializeField] private bool _indicated;


    public bool StatCanBePercentage
    {
        get
        {
            //*** Is _currentValueStr NotEmpty && IsValidNumber()
            if (!float.TryParse(_currentValueStr, out _)) return false;
            //*** Is _maxValueStr NotEmpty && IsValidNumber()
            if (!float.TryParse(_maxValueStr, out _)) return false;
   
            return true;
        }
    }

    //*** Getter / Setter for Current Value
    public string CurrentValue => _currentValueStr;

    public void SetCurrentValue(string val)
    {
        _currentValueStr = val; 
        OnStatValueChanged?.Invoke(); 
    } 
    
    //*** Getter / Setter for Min Value 
    public string MinValue => _minValueStr;
    
    public void SetMinValue(string val)
    {
        _minValueStr = val;
        OnStatValueChanged?.Invoke(); 
    } 
    
    //*** Getter / Setter for Max Value
    public string MaxValue => _maxValueStr;

    public void SetMaxValue(string val)
    {
        _maxValueStr = val;
        OnStatValueChanged?.Invoke(); 
    } 
    
    //Called when an indicator is turned on for this stat field
    public void IndicatorStateChanged(bool val)
    {
        _indicated = val;
        OnStatIndicatorStateChanged?.Invoke(val); 
    }

    [field: NonSerialized] public event VoidEvent OnStatValueChanged;
    [field: NonSerialized] public event BoolEvent OnStatIndicatorStateChanged;

    //*** This is the constructor that sets up a new not
    public DrasavoNoteFieldStat(string name, StatFieldType stat) : base(name)
    {
        _currentValueStr = "0";
        _minValueStr = "0";
        _maxValueStr = "0";
        _indicated = false; 
        _statType = stat;
        _fieldColor = SVector3.FromColor(NoteDefaultValues._statFieldDefaultFrameColor); 
        _nameColour = SVector3.FromColor(NoteDefaultValues._statFieldDefaultNameColor); 
        _currentValueColour = SVector3.FromColor(NoteDefaultValues._statFieldCurrentValueDefaultColor); 
        _maxValueColour = SVector3.FromColor(NoteDefaultValues._statFieldMaxValueValueDefaultColor); 
    }
    
    //*** This is the constructor that makes a copy of a stat field
    public DrasavoNoteFieldStat(DrasavoNoteFieldStat other) : base(other.Name)
    {
        _currentValue = other._currentValue;
        _minValue = other._minValue;
        _maxValue = other._maxValue;
        _currentValueStr = other._currentValueStr;
        _minValueStr = other._minValueStr;
        _maxValueStr = other._maxValueStr;
        _statType = other._statType;
        _fieldColor = other._fieldColor; 
        _nameColour = other._nameColour; 
        _currentValueColour = other._currentValueColour; 
        _maxValueColour = other._maxValueColour;
        _indicated = other._indicated;
        if (_indicated) IndicatorStateChanged(_indicated);
    }

    [OnDeserialized]
    private void SetStatsCorrectly(System.Runtime.Serialization.StreamingContext context)
    {
        if (_currentValueStr == null)
        {
            _currentValueStr = _currentValue.ToString();   
        }
        
        if (_minValueStr == null)
        {
            _minValueStr = _minValue.ToString();   
        }

        if (_maxValueStr == null)
        {
            _maxValueStr = _maxValue.ToString();   
        }

        if (_nameColour == null) _nameColour = SVector3.FromColor(NoteDefaultValues._statFieldDefaultNameColor);

        if (_fieldColor == null) _fieldColor = SVector3.FromColor(NoteDefaultValues._statFieldDefaultFrameColor);

        if (_currentValueColour == null) _currentValueColour = SVector3.FromColor(NoteDefaultValues._statFieldCurrentValueDefaultColor);

        if (_maxValueColour == null) _maxValueColour = SVector3.FromColor(NoteDefaultValues._statFieldMaxValueValueDefaultColor);
    }

    //*** This is added for custom objects, e.g. Custom Colors.
    public void CreatePresetFromStatField(DrasavoNoteFieldStat s)
    {
        _fieldColor = s._fieldColor;
        _currentValueColour = s._currentValueColour;
        _maxValueColour = s._maxValueColour;
        _nameColour = s._nameColour;
    }

    public void CopyProperties(DrasavoNoteFieldStat field)
    {
        _fieldColor = new SVector3(field._fieldColor.ToVector3());
        _currentValueColour = new SVector3(field._currentValueColour.ToVector3());
        _maxValueColour = new SVector3(field._maxValueColour.ToVector3());
        _nameColour = new SVector3(field._nameColour.ToVector3()); 
    }
    
    //*** Here we just have a bunch of simple getters and setters for those.
    public void SetNameTextColour(Color c) => _nameColour = SVector3.FromColor(c);
    public Color NameTextColour => _nameColour.ToColor;
    
    public void SetFieldColour(Color c) => _fieldColor = SVector3.FromColor(c);
    public Color FieldColour => _fieldColor.ToColor;
    
    public void SetCurrentValueTextColour(Color c) => _currentValueColour = SVector3.FromColor(c);
    public Color CurrentValueTextColour => _currentValueColour.ToColor;
    
    public void SetMaxValueColour(Color c) => _maxValueColour = SVector3.FromColor(c);
    public Color MaxValueColour => _maxValueColour.ToColor;
    
}
