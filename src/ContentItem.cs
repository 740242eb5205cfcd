/*
 * Wraps a loaded piece of content with the file path it came from and whether it is official.
 * As<T> casts the content to the type a caller expects. Items are equal by file path, except that
 * two items with no path are equal only when they hold the same content object.
 */
using UnityEngine;
using System;

[Serializable]
public class ContentItem
{
    private string _filePath;
    private object _content;

    private bool _officialFlag;

    public ContentItem(string path, object content, bool official = false)
    {
        _filePath = path;
        _content = content;
        _officialFlag = official;
    }

    public string FilePath
    {
        get
        {
            return _filePath;
        }
        private set
        {
            return;
        }
    }

    public void SetFilePath(string path)
    {
        _filePath = path;
    }

    public object Content
    {
        get
        {
            return _content;
        }
        private set
        {
            return;
        }
    }

    /// <summary>
    /// When the cast fails, logs the actual and expected types and then rethrows.
    /// </summary>
    public T As<T>()
    {
        try
        {
            return (T)_content;
        }
        catch (Exception e)
        {
            Debug.Log("Type error: " + _content.GetType() + " - Expecting: " + typeof(T));
            throw e;
        }
    }

    public bool Official
    {
        get
        {
            return _officialFlag;
        }
        private set
        {
            return;
        }
    }

    public static bool operator ==(ContentItem s1, ContentItem s2)
    {
        if ((object)s1 == null)
        {
            return ((object)s2 == null);
        }

        if ((object)s2 == null)
        {
            return false;
        }
        // == on object operands compares by reference, so two separate objects with the same data
        // are unequal. Example: items ("", a) and ("", a) are equal, while ("", a) and ("x", a)
        // fall through to the path comparison and are not.
        if (s1.FilePath.Length == 0 && s2.FilePath.Length == 0)
        {
            return (s1._content == s2._content);
        }
        return s1._filePath == s2._filePath;
    }

    public static bool operator !=(ContentItem s1, ContentItem s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(System.Object obj)
    {
        if (obj.GetType() != this.GetType())
        {
            return false;
        }
        else
        {
            return this == (ContentItem)obj;
        }
    }

    public override int GetHashCode()
    {
        // Every item without a path hashes from the empty string, so items that are equal by
        // content still share a hash.
        return _filePath.GetHashCode();
    }

    public override string ToString()
    {
        // Null content is shown as NULL in place of its type name.
        return string.Format("{0} - {1} -- {2}", _filePath, _content, _content == null ? "NULL" : _content.GetType().ToString());
    }
}
