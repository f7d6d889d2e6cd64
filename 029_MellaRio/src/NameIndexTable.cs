/*
 * Maps names to consecutive integer indices starting at an offset, and back again. The constructor
 * fills a hashtable, and the two indexers convert in each direction.
 */
using System.Collections;
using System;
using System.Linq;

internal class NameIndexTable
{
    private int offset;
    internal string[] Names;
    private Hashtable indexes;
    public NameIndexTable(params string[] names) : this(0, names)
    {
    }
    public NameIndexTable(int offset, params string[] names)
    {
        this.offset = offset;
        Names = names;
        indexes = new Hashtable(names.Length);
        for (int index = 0; index < names.Length; index++)
        {
            // Adding a duplicate name makes Hashtable.Add throw ArgumentException.
            indexes.Add(names[index], index + offset);
        }
    }
    public int this[string name]
    {
        get
        {
            // An unknown name yields null, so the cast to int throws.
            return (int)indexes[name];
        }
    }
    public string this[int index]
    {
        get
        {
            // Valid indices run from LowerBound to UpperBound; with offset 5 and names "a" and
            // "b", "b" is 6.
            return Names[index - offset];
        }
    }
    public int LowerBound
    {
        get
        {
            return offset;
        }
    }
    public int UpperBound
    {
        get
        {
            return offset + Names.Length - 1;
        }
    }
    public bool Contains(string name)
    {
        return indexes.Contains(name);
    }
}
