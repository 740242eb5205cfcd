using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The pack header at the top of each pack folder: name, creator, official flag and image.
/// </summary>
[Serializable]
public class DrasavoPackMeta
{
    private string _name;
    private string _creator;
    private bool _official;
    private DrasavoImage _image;
    private string _officialHash;

    public DrasavoPackMeta(DrasavoPack p)
    {
        _name = p.Name;
        _creator = p.User;
        _official = p.Official;
        _image = p.Image;
        _officialHash = "";
    }

    public string Name { get { return _name; } }
    public string Creator { get { return _creator; } }
    public bool Official { get { return _official; } }
    public DrasavoImage Image { get { return _image; } }

    public void SetName(string name)
    {
        _name = name;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void SetOfficial(bool official)
    {
        _official = official;
    }

    /// <summary>
    /// Stamps the pack for a user (a SHA-256 of the user and the pack name), or clears the stamp for "".
    /// </summary>
    public void SetOfficialHash(string user)
    {
        if (string.IsNullOrEmpty(user))
        {
            _officialHash = "";
            return;
        }
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(user + "|" + _name));
            _officialHash = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }
    }

    public override string ToString()
    {
        return _name + " - " + _creator + (_official ? " (official)" : "");
    }
}
