/*
 * Immutable triple of an index, a name and a value, set once by the constructor and read through
 * accessor methods, with no null checks on the strings.
 */
using System;

internal class OutlineEntry2
{
    readonly string entryValue;
    readonly int entryIndex;
    readonly string entryName;

    public OutlineEntry2(int index, string name, string value)
    {
        entryIndex = index;
        entryName = name;
        entryValue = value;
    }

    public int Index()
    {
        return entryIndex;
    }

    public string Name()
    {
        return entryName;
    }

    public string Value()
    {
        return entryValue;
    }
}
