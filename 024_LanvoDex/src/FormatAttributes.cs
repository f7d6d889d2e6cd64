/*
 * Keeps format attributes in a Hashtable keyed by FormatAttributeEnum, holding at most one value
 * per key. Adding a key twice throws, and so does removing an absent key.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FormatAttributes
{
    private readonly Hashtable values = new Hashtable();

    internal void SetAttribute(FormatAttributeEnum key, object value)
    {
        // Add throws ArgumentException on an existing key, unlike an indexer assignment.
        values.Add((object)key, value);
    }

    internal bool HasAttribute(FormatAttributeEnum key)
    {
        return values.ContainsKey((object)key);
    }

    internal object this[FormatAttributeEnum key]
    {
        get
        {
            // An absent key yields null, not an exception.
            return values[(object)key];
        }
    }

    internal int Count
    {
        get
        {
            return values.Count;
        }
    }

    internal void RemoveAttribute(FormatAttributeEnum key)
    {
        // Hashtable.Remove silently ignores missing keys, so this check makes removal strict.
        if (!HasAttribute(key))
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
        values.Remove((object)key);
    }
}
