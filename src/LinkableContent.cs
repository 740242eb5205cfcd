using System;

/// <summary>
/// Base of content that may hold links to other content. This base stores no links.
/// </summary>
[Serializable]
public class LinkableContent
{
    public LinkableContent()
    {
    }

    /// <summary>
    /// Points stored links that lead into MyAssets into the given pack folder; nothing to do here.
    /// </summary>
    public virtual void UpdateRelativeLinkPath(string relativePackPath)
    {
    }
}
