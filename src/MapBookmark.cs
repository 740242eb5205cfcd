/*
 * Records a named map position and level. Equality and hashing both use only the name, so two
 * bookmarks with the same name count as one even at different spots.
 */
using UnityEngine;

[System.Serializable]
public class MapBookmark
{
    string _name;
    SVector2 _position;
    int _level;

    public MapBookmark(string name, Vector2 position, int level)
    {
        _name = name;
        _position = new SVector2(position);
        _level = level;
    }

    #region Getters
    public string Name
    {
        get => _name;
        // The empty private setters discard any value, so position and level change only through
        // the Update methods.
        private set { }
    }

    public Vector2 Position
    {
        get => _position.ToVector2();
        private set { }
    }

    public void UpdatePosition(Vector2 pos)
    {
        _position = new SVector2(pos);
    }

    public int Level
    {
        get => _level;
        private set { }
    }

    public void UpdateLevel(int level)
    {
        _level = level;
    }
    #endregion

    public static bool operator ==(MapBookmark b1, MapBookmark b2)
    {
        if ((object)b1 == null)
        {
            return (object)b2 == null;
        }
        else if ((object)b2 == null)
        {
            return false;
        }

        // For example, bookmarks with the same name at (0,0) level 1 and at (5,5) level 2 compare
        // equal.
        return (b1._name == b2._name);
    }

    public static bool operator !=(MapBookmark b1, MapBookmark b2)
    {
        return !(b1 == b2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null || obj.GetType() != this.GetType())
            return false;

        return (this == (MapBookmark)obj);
    }

    public override int GetHashCode()
    {
        return _name.GetHashCode();
    }
}
