/*
 * Holds the descriptive data for one content pack: name, creator, identifier, store address,
 * image, a custom flag, a creation date and a file path. The constructor fills the first five
 * values. The path and date are written afterwards through SetPath and SetDate, and the store
 * address only through its public field. The properties give read-only access to these values, and
 * ToString joins name, creator and identifier.
 */
using UnityEngine;
using System.IO;
using Random = System.Random;

[System.Serializable]
public class PackInfo
{
	public string _name;
	public string _creator;
	public string _identifierName;
	
	public string _storeURL;

	/// <summary>
	/// Not set by the constructor, so Path returns null until SetPath is called.
	/// </summary>
	string _path;

	public Texture2D _packImage;

	public bool _custom;

	public string _creationDate;
	
	public PackInfo(string name, string creator, string identifier, bool custom = false, Texture2D art = null)
	{
		_name = name;
		_creator = creator;
		_identifierName = identifier;
		_custom = custom;
		_packImage = art;
	}
	
	 public string Name
	{
		get { return _name; }
		// The private setters are empty, so assigning through these properties inside the class
		// stores nothing; write the backing field instead.
		private set{ }
	}
	
	public string Creator
	{
		get { return _creator; }
		private set{ }
	}

	public string Identifier
	{
		get { return _identifierName; }
		private set{ }
	}
		
	public string Path
	{
		get { return _path; }
		private set{ }
	}
		
    public string StoreURL
	{
		get { return _storeURL; }
		private set{ }
	}

	public bool Custom
	{
		get { return _custom; }
		private set{ }
	}

	public string CreationDate
    {
        get { return _creationDate; }
        private set{ }
    }
        
	public void SetPath(string path)
	{
		_path = path;		
	}

	public void SetDate (string date)
    {
        _creationDate = date;
    }
    
	public override string ToString ()
    {
        // For example, name "Ruins", creator "Studio" and identifier "ruins01" give "Ruins -
        // Studio: ruins01".
        return string.Format ("{0} - {1}: {2}", _name, _creator, _identifierName);
    }
}
