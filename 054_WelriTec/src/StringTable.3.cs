/*
 * Keeps an indexed list of strings, either loaded from a binary reader by StringTableSerializer
 * with the file header's ExtendedStrings, or started fresh with "Unknown" at index 0. A lookup by
 * an out-of-range index falls back to "Unknown", and GetOrAdd reuses an existing index before it
 * appends.
 */
using System;
using System.IO;
using System.Collections.Specialized;


internal class StringTable
{
    private const string UnknownString = "Unknown";

    private readonly StringCollection strings;

    internal StringTable(DocumentFileReader value1, BinaryReader value2)
    {
        this.strings = new StringCollection();
        StringTableSerializer.Read(value2, value1.Header.ExtendedStrings, this.strings);
    }

    internal StringTable()
    {
        strings = new StringCollection();
        this.strings.Add(UnknownString);
    }


    internal int Write(BinaryWriter value1)
    {
        return StringTableSerializer.Write(value1, this.strings);
    }


    internal string GetString(int value1)
    {
        if (value1 >= 0 && value1 < strings.Count)
        {
            return this.strings[value1];
        }

        return UnknownString;
    }


    /// <summary>
    /// IndexOf matches case-sensitively, so "abc" and "ABC" get separate entries.
    /// </summary>
    internal int GetOrAdd(string value1)
    {
        int _index = this.strings.IndexOf(value1);
        if (_index < 0)
        {
            _index = Add(value1);
        }

        return _index;
    }


    /// <summary>
    /// Appends without checking for duplicates, so the new index is the previous count.
    /// </summary>
    internal int Add(string value1)
    {
        this.strings.Add(value1);
        return this.strings.Count - 1;
    }

}
