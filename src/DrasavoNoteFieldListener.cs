/*
 * A field with no data beyond its name, which starts empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DrasavoNoteFieldListener : DrasavoNoteField
{
    public DrasavoNoteFieldListener() : base("")
    {
        
    }

    public DrasavoNoteFieldListener(DrasavoNoteFieldListener other) : base(other.Name)
    {

    }

}
