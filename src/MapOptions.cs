/*
 * Groups the editor's option enums inside a MonoBehaviour, so other code refers to them as
 * MapOptions.PlacementType and so on. The class itself holds no state.
 */
using UnityEngine;

public class MapOptions : MonoBehaviour
{
    public enum PlacementType
    {
        None,
        Tile,
        Brush,
        Single,
        Line,
        Polygon,
        Circle
    }

    public enum ObjectPlacementType
    {
        None,
        Tile,
        Object,
        Line,
        Other,
        FoW,
        Barrier,
        Eraser,
        Export,
        Bookmark,
        Video,
        Animated,
        MultiLevel,
        Group,
        ContentLink,
        Replace,
        Ping,
        GridScale,
        Token,
        WEBM,
        Light,
        Eyedropper,
        UNDEFINED = None,
        Undefined = None
    }

    public enum MapModule
    {
        Encounter,
        Region,
        World
    }

    public enum GridType
    {
        Square,
        Hex,
        Iso
    }

    public enum GridDisplay
    {
        Full,
        Half,
        Dot,
        None
    }

    /// <summary>
    /// Each option has its own bit, so choices combine: Tiles | Barriers is 1 + 8 = 9, and None (0)
    /// selects nothing.
    /// </summary>
    [System.FlagsAttribute]
    public enum EraserOptions
    {
        None = 0,
        Tiles = 1 << 0,
        Objects = 1 << 1,
        Repeatables = 1 << 2,
        Barriers = 1 << 3
    }
}
