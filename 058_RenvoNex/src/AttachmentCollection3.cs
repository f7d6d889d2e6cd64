/*
 * A list of NamedValue items with typed indexing and linear lookups. FindById and FindByName
 * return the first match. HasInline and InlineCount scan the whole list and test each item with
 * IsValidName().
 */
using System;
using System.Collections;

internal class AttachmentCollection3 : ArrayList
{
    public AttachmentCollection3()
    { }

    public new NamedValue this[int index]
    {
        get
        {
            // The `as` cast gives null for any element that is not a NamedValue, since
            // ArrayList.Add accepts any object.
            return base[index] as NamedValue;
        }
        set
        {
            base[index] = value;
        }
    }
    public NamedValue FindById(int id)
    {
        for (int i = 0; i < Count; ++i)
        {
            // The scan runs from index 0, so with duplicate ids the lowest-indexed item wins. If
            // nothing matches, the result is null.
            if (this[i].Id == id)
            {
                return this[i];
            }
        }
        return null;
    }
    public NamedValue FindByName(string name)
    {
        for (int i = 0; i < Count; ++i)
        {
            // String == compares ordinally and case-sensitively, so "A" does not match "a".
            if (this[i].Name == name)
            {
                return this[i];
            }
        }
        return null;
    }        
    public bool HasInline
    {
        get
        {
            for (int i = 0; i < Count; ++i)
            {
                // Stops at the first item that passes, unlike InlineCount, which always scans
                // every item.
                if (this[i].IsValidName())
                    return true;
            }
            return false;
        }
    }
    public int InlineCount
    {
        get
        {
            int nDomain = 0;
            for (int i = 0; i < Count; ++i)
            {
                if (this[i].IsValidName())
                {
                    ++nDomain;
                }
            }
            return nDomain;
        }
    }
}
