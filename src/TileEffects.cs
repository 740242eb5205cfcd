/*
 * Legacy effect classes, each with a fixed lower-case name and two float properties behind the
 * IObjectEffect accessors. The ObjectEffect constructors convert them by reading GetProperty1 and
 * GetProperty2, whose meaning depends on the class: intensity and time for the two float effects,
 * speed and a 0-or-1 pivot flag for rotate, intensity only for shake, and x and y speeds for tile
 * scroll.
 */
using UnityEngine;

[System.Serializable]
public class TileEffectFloat : IObjectEffect
{
    private float intensity = 0.5f;
    private float time = 1f;
    public string GetEffectName() { return "float"; }
    public float GetProperty1() { return intensity; }
    public float GetProperty2() { return time; }
    public void SetProperty1(float val) { intensity = val; }
    public void SetProperty2(float val) { time = val; }
}


[System.Serializable]
public class TileEffectHFloat : IObjectEffect
{
    private float intensity = 0.5f;
    private float time = 1f;
    public string GetEffectName() { return "hfloat"; }
    public float GetProperty1() { return intensity; }
    public float GetProperty2() { return time; }
    public void SetProperty1(float val) { intensity = val; }
    public void SetProperty2(float val) { time = val; }
}


[System.Serializable]
public class TileEffectRotate : IObjectEffect
{
    private float speed = 20f;
    private bool pivot;
    public string GetEffectName() { return "rotate"; }
    public float GetProperty1() { return speed; }
    /// <summary>
    /// The pivot flag is exposed as a float: 1 for true and 0 for false.
    /// </summary>
    public float GetProperty2() { return pivot ? 1 : 0; }
    public void SetProperty1(float val) { speed = val; }
    /// <summary>
    /// Only exactly 1 sets the flag; any other value, such as 0.5 or 2, clears it.
    /// </summary>
    public void SetProperty2(float val) { pivot = (val == 1) ? true : false; }
}


[System.Serializable]
public class TileEffectShake : IObjectEffect
{
    private float intensity = 0.25f;
    public string GetEffectName() { return "shake"; }
    public float GetProperty1() { return intensity; }
    /// <summary>
    /// Shake has a single setting, so the second property always reads 0 and writes to it are
    /// ignored.
    /// </summary>
    public float GetProperty2() { return 0f; }
    public void SetProperty1(float val) { intensity = val; }
    public void SetProperty2(float val) { }
}


[System.Serializable]
public class TileEffectTileScroll : IObjectEffect
{
    private float xSpeed = 1.28f;
    private float ySpeed = 1.28f;
    public string GetEffectName() { return "tilescroll"; }
    public float GetProperty1() { return xSpeed; }
    public float GetProperty2() { return ySpeed; }
    public void SetProperty1(float val) { xSpeed = val; }
    public void SetProperty2(float val) { ySpeed = val; }
}
