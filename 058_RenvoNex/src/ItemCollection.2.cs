/*
 * Keeps DavProperty items in a CollectionBase, with typed wrappers over the inner List and a
 * lookup by PropertyName.
 */
using System;
using System.Collections;

internal class ItemCollection : CollectionBase {
    internal int  Add(DavProperty  value) {
        return List.Add(value);
    }
    /// <summary>
    /// Appends each item of value in order, keeping duplicates, and returns the new total count
    /// rather than an index.
    /// </summary>
    internal int AddRange(ItemCollection value) {
        for(int  i=0;i  <  value.Count;i++ )
            List.Add(value[i]);
        return  List.Count;
    }
    internal bool Contains(DavProperty  value) {
        return  List.Contains(value);
    }
    internal void CopyTo(DavProperty[] array, int index) {
        List.CopyTo(array, index);
    }
    internal int  IndexOf(DavProperty  value) {
        return  List.IndexOf(value);
    }
    internal void Insert(int index, DavProperty  value) {
        List.Insert(index, value);
    }
    internal void Remove(DavProperty  value) {
        List.Remove(value);
    }
    internal DavProperty  Find(PropertyName  type)
    {
        // Returns the first item whose pyy equals the name's vag and whose pyz equals its vai, or
        // null if none match.
        foreach (DavProperty ch in  List)
            if (type.vag().Equals(ch.pyy()) && type.vai().Equals(ch.pyz()))
                return ch;
        return null;
    }
    internal  DavProperty  this[int  index]
    {
        get {
            return (DavProperty)List[index];
        }
        set {
            List[index] = value;
        }
    }
}
