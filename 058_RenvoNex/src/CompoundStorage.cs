/*
 * Holds an in-memory storage tree as a sorted list keyed by name, whose values are MemoryStream
 * entries or nested CompoundStorage children, plus a class Guid defaulting to Guid.Empty. Names
 * sort by length first, then case-insensitively.
 */
using System;
using System.IO;
using System.Collections;
internal class CompoundStorage : SortedList
{
    private Guid classId;
    public CompoundStorage() : this(Guid.Empty)
    {
    }
    public CompoundStorage(Guid id) : base(new NameLengthComparer())
    {
        classId = id;
    }
    public void AddStream(string name, MemoryStream stream)
    {
        // Adding a name that differs from an existing one only in case throws, because the
        // comparer treats the two as equal.
        Add(name, stream);
    }
    public void AddStorage(string name, CompoundStorage storage)
    {
        Add(name, storage);
    }
    public MemoryStream GetStream(string name)
    {
        // Gives null both for a missing name and for a nested storage.
        return this[name] as MemoryStream;
    }
    public MemoryStream RequireStream(string name)
    {
        MemoryStream stream = GetStream(name);
        if (stream == null)
            throw new InvalidOperationException(string.Format("Cannot find stream '{0}' in the storage.", name));
        return stream;
    }
    public CompoundStorage GetStorage(string name)
    {
        // A missing name gives null; a stream stored under the name throws InvalidCastException.
        return (CompoundStorage)this[name];
    }
    public Guid ClassId
    {
        get { return classId; }
        set { classId = value; }
    }
    private class NameLengthComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            string first = x as String;
            string second = y as String;
            // "B" sorts before "AA" because the shorter name comes first.
            int v = first.Length.CompareTo(second.Length);
            if (v == 0)
                return String.CompareOrdinal(first.ToUpper(), second.ToUpper());
            return v;
        }
    }
}
