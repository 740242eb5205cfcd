using System;
using System.Collections.Generic;

/// <summary>
/// An ordered collection of values keyed by their position (0 first). Backed by a List, so it is
/// complete when [OnDeserialized] code of its owner walks it.
/// </summary>
[Serializable]
public class KVPOrderedList<T>
{
    [Serializable]
    public class KVPEntry<U>
    {
        private int _order;
        private U _value;

        public KVPEntry(int order, U value)
        {
            _order = order;
            _value = value;
        }

        public U Value { get { return _value; } }

        public void SetOrder(int order)
        {
            _order = order;
        }
    }

    private List<KVPEntry<T>> _entries;

    public KVPOrderedList()
    {
        _entries = new List<KVPEntry<T>>();
    }

    /// <summary>
    /// The entries in order, as a new list.
    /// </summary>
    public List<KVPEntry<T>> Ordered
    {
        get { return new List<KVPEntry<T>>(_entries); }
    }

    public IEnumerable<T> AllValues
    {
        get
        {
            List<T> values = new List<T>();
            foreach (KVPEntry<T> entry in _entries)
                values.Add(entry.Value);
            return values;
        }
    }

    public int Count
    {
        get { return _entries.Count; }
    }

    public void AddEntry(T value)
    {
        _entries.Add(new KVPEntry<T>(_entries.Count, value));
    }

    /// <summary>
    /// Inserts at the position (clamped to the list) and shifts the later entries down one.
    /// </summary>
    public void AddEntryAtPosition(T value, int position)
    {
        position = Math.Max(0, Math.Min(position, _entries.Count));
        _entries.Insert(position, new KVPEntry<T>(position, value));
        Renumber();
    }

    public void RemoveEntry(T value)
    {
        int order = GetOrderForEntry(value);
        if (order >= 0)
            RemoveEntryFromPosition(order);
    }

    public void RemoveEntryFromPosition(int position)
    {
        if (position < 0 || position >= _entries.Count)
            return;
        _entries.RemoveAt(position);
        Renumber();
    }

    public bool Contains(T value)
    {
        return GetOrderForEntry(value) >= 0;
    }

    /// <summary>
    /// The value at the position, or the default value when there is none.
    /// </summary>
    public T GetEntryForValue(int order)
    {
        if (order < 0 || order >= _entries.Count)
            return default(T);
        return _entries[order].Value;
    }

    /// <summary>
    /// The position of the value, or -1 when it is not in the list.
    /// </summary>
    public int GetOrderForEntry(T value)
    {
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < _entries.Count; i++)
        {
            if (comparer.Equals(_entries[i].Value, value))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Moves the value to the new position (clamped to the list); the entries between shift by one.
    /// </summary>
    public void SetNewOrder(T value, int newPosition)
    {
        int order = GetOrderForEntry(value);
        if (order < 0)
            return;
        KVPEntry<T> entry = _entries[order];
        _entries.RemoveAt(order);
        newPosition = Math.Max(0, Math.Min(newPosition, _entries.Count));
        _entries.Insert(newPosition, entry);
        Renumber();
    }

    private void Renumber()
    {
        for (int i = 0; i < _entries.Count; i++)
            _entries[i].SetOrder(i);
    }
}
