using System;

/// <summary>
/// Header of a note file. It keeps the note's icon path so a pack import can point it into the pack.
/// </summary>
[Serializable]
public class DrasavoNoteUpgradeMeta : DrasavoBaseMeta
{
    private string _iconPath;

    public DrasavoNoteUpgradeMeta(string name, string pack, string creator, string iconPath) : base(name, pack, creator)
    {
        _iconPath = iconPath;
    }

    /// <summary>
    /// Like DrasavoNoteUpgrade.UpdateRelativePaths: MyAssets becomes Packs/packFolder in the icon path.
    /// </summary>
    public void UpdateRelativePaths(string packFolder)
    {
        if (_iconPath != null)
            _iconPath = _iconPath.Replace("MyAssets", "Packs/" + packFolder);
    }
}
