using UnityEngine;

/// <summary>
/// This class holds the fog of war option types for a map
/// </summary>
public class FogOfWarOptions : MonoBehaviour
{
    public enum FogType
	{
        None,
        Brush,
        Erase
	}

    public enum FogMode
	{
        Brush,
        BrushVision,
        Vision,
        BrushExplore
	}
}
