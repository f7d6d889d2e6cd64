/*
 * Bases equality and hashing on the string returned by Key(), so any two items with equal keys
 * compare equal.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class KeyedItem {
    [SpecialName]
    public abstract string Key();
    public override bool Equals(object obj)
    {
        KeyedItem item = obj as KeyedItem;
        bool result;
        if (item != null)
        {
            // string.Compare here uses the current culture and is case-sensitive. A non-KeyedItem
            // argument, including null, falls back to the base comparison.
            result = (string.Compare(Key(), item.Key()) == 0);
        }
        else
        {
            result = base.Equals(obj);
        }
        return result;
    }
    public virtual int GetHashCode2()
    {
        return this.Key().GetHashCode();
    }
    /// <summary>
    /// Hashing is routed through the virtual GetHashCode2, so subclasses change it there.
    /// </summary>
    public override int GetHashCode()
    {
        return GetHashCode2();
    }
    protected KeyedItem()
    {
    }
}
