/*
 * Holds the serialized data of a drawn brush stroke: line width, a soft-brush flag and the
 * stroke's points, all read-only through this class. GetPoints returns the points in a new list,
 * so changing that list does not change the stored array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoMapBrush : DrasavoMapTileBase
{
    private float _lineWidth;
    private SVector2[] _linePoints;
    private bool _softBrush;

    public DrasavoMapBrush(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapBrush(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    #region HELPER FUNCTIONS
	/// <summary>
	/// Sets all the variables of the brush when saved by a map
	/// </summary>
	public override void SetAllVariables()
	{

	}
	#endregion

    /// <summary>
    /// Always returns null.
    /// </summary>
    public DrasavoTileUpgrade GetTile()
    {
        return null;
    }

    public float LineWidth
    {
        get
        {
            return _lineWidth;
        }
    }

    public bool SoftBrush
    {
        get
        {
            return _softBrush;
        }
    }

    public List<SVector2> GetPoints()
    {
        List<SVector2> points = new List<SVector2>();
        // _linePoints must be set before this is called, because its Length is read with no null
        // check.
        for (int i = 0; i < _linePoints.Length; i++)
        {
            points.Add(_linePoints[i]);
        }

        return points;
    }
}
