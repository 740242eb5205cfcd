using System;

/// <summary>
/// Header written beside Ambience/<name>.rwfile.
/// </summary>
[Serializable]
public class DrasavoAmbientMeta : DrasavoBaseMeta
{
    public DrasavoAmbientMeta(AmbientEffect ae, string creator) : base(ae.Name, ae.Pack, creator)
    {
    }
}
