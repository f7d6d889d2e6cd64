/*
 * Holds a named entry with a name, an id, a kind, an extra integer and an optional range. The
 * range is kept only when the constructor gets hasRange true, and its end is then stored one less
 * than passed, while the RangeStart and RangeEnd setters store values unchanged.
 */
using System;

internal class NamedRangeEntry
{
    #region Fields
    string name;
    Int32 id;
    Int32 kind;
    bool hasRange;
    /// <summary>
    /// -1 marks no range; it stays when hasRange is false, and the range arguments are then
    /// ignored.
    /// </summary>
    Int32 rangeStart =-1;
    Int32 rangeEnd=-1;
    Int32 extraData;
    #endregion

    #region Constructors
    internal NamedRangeEntry(String name, Int32 id, Int32 kind, bool hasRange, Int32 rangeStart, Int32 rangeEnd)
    {
        this.name = name;
        this.id = id;
        this.kind = kind;
        if (hasRange)
        {
            this.hasRange = hasRange;
            this.rangeStart = rangeStart;
            // The stored end is one below the argument: start 10 and end 15 keep 10 and 14.
            this.rangeEnd = rangeEnd - 1;
        }
    }
    #endregion

    #region Methods
    internal String Name
    {
        get { return name; }
        set {name = value;}
    }
    internal Int32 Kind
    {
        get {return kind;}
        set { kind = value;}
    }
    internal Int32 Id
    {
        get { return id; }
        set { id = value; }
    }
    internal bool HasRange
    {
        get {return hasRange;}
    }
    internal Int32 RangeStart
    {
        get {return rangeStart;}
        set {rangeStart = value;}
    }
    internal Int32 RangeEnd
    {
        get {return rangeEnd;}
        set {rangeEnd = value;}
    }
    internal Int32 ExtraData
    {
        get {return extraData;}
        set {extraData = value;}
    }

    /// <summary>
    /// Make a Copy of Current Object
    /// </summary>
    /// <returns></returns>
    internal NamedRangeEntry Clone()
    {
        // All fields are strings or value types, so reassigning a field on the copy leaves the
        // original unchanged.
        NamedRangeEntry copy = (NamedRangeEntry)this.MemberwiseClone();
        return copy;
    }
    #endregion
}
