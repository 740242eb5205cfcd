/*
 * Holds an invisible barrier as 2D points and rebuilds it in the scene. SetAllVariables copies the
 * LineRenderer's current positions into the saved array. CreateMapTile instantiates the barrier
 * prefab and pushes the stored points into both its LineRenderer and its EdgeCollider2D. The
 * GameObject reference is not saved, so after a load SetAllVariables has nothing to read until
 * CreateMapTile or the constructor supplies an object.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoMapInvisibleWall : DrasavoMapTileBase
{
    private SVector2[] _brushPoints;

    public DrasavoMapInvisibleWall()
    {
    }

    public DrasavoMapInvisibleWall(GameObject g, PresetTile tile = null)
    {
        myObject = g;
        _tile = tile;
    }

    public SVector2[] Points
    {
        get {return _brushPoints;}
        set {_brushPoints = value;}
    }

    public override void SetAllVariables()
    {
        // Without a scene object the stored points are left unchanged.
        if(myObject == null){return;}

        LineRenderer lr = myObject.GetComponent<LineRenderer>();
        SVector2[] newPoints = new SVector2[lr.positionCount];
        for(int i = 0; i < lr.positionCount; i++)
        {
            // The cast drops z, so a position of (3, 2, -1) is stored as (3, 2).
            newPoints[i] = new SVector2((Vector2)lr.GetPosition(i));
        }
        _brushPoints = newPoints;
    }

    public override bool CreateMapTile(bool embedded = false)
    {
        myObject = Object.Instantiate(Resources.Load("Prefabs/Map/MapInvisibleWall"), GameObject.FindGameObjectWithTag("MapTileHolder").transform) as GameObject;

        if (_brushPoints == null)
        {
            _brushPoints = new SVector2[0];
        }

        // A barrier with no points is destroyed at once, but the call still reports success.
        if (_brushPoints.Length == 0)
        {            
            Object.Destroy(myObject);
            return true;
        }

        List<Vector2> points = new List<Vector2>();
        List<Vector3> points3 = new List<Vector3>();
        for (int i = 0; i < _brushPoints.Length; i++)
        {
            Vector2 point = _brushPoints[i].ToVector2();

            points.Add(point);

            points3.Add(point);
        }
        myObject.GetComponent<LineRenderer>().SetPositions(points3.ToArray());


        LineRenderer lr = myObject.GetComponent<LineRenderer>();

        lr.positionCount = points3.Count;

        for(int i = 0; i < lr.positionCount; i++)
        {
            lr.SetPosition(i, points3[i]);
        }

        myObject.GetComponent<EdgeCollider2D>().points = points.ToArray();

        return true;
    }
}
