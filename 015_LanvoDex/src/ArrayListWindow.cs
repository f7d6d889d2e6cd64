/*
 * Tracks a contiguous window, given as a start offset and an item count, over a shared ArrayList.
 * Seek moves the start while keeping the end fixed, and SetCount and EndOffset move the end.
 * SetCount clamps every count so the window never runs past the list.
 */
using System;
using System.Collections;
internal class ArrayListWindow {
    #region Constructors (1)
    /// <summary>
    /// The window starts empty, so Seek(0) keeps it empty, and SetCount then widens it to the whole
    /// list.
    /// </summary>
    public ArrayListWindow(ArrayList A_0) {
        if (A_0 == null) {
            throw new ArgumentNullException("list");
        }
        list = A_0;
        Seek(0);
        SetCount(A_0.Count);
    }
    #endregion Constructors
    #region Properties (7)
    public object First
    {
                    get { return ItemAt(0); }
    }
    public bool HasItems
    {
        get { return Count > 0; }
    }
    public object Last
    {
                    get { return ItemAt(Count - 1); }
    }

    public int Offset {
        get { return offset; }
    }
    public int EndOffset {
        get {
            return offset + Count;
        }
        set {
            // A target end before Offset gives an empty window rather than a negative count.
            SetCount((value >= Offset) ? (value - offset) : 0);
        }
    }
    public int Count {
                    get { return count; }
    }
    public ArrayList Source {
                    get { return list; }
                    set { list = value; }
    }
    #endregion Properties
    #region Methods (6)
    // Public Methods (6) 

    public void Seek(int value)
    {
        // With offset 2 and count 5 (end 7), Seek(4) gives offset 4 and count 3. A target past the
        // end is clamped to it, so Seek(9) gives offset 7 and count 0.
        int a = EndOffset;
        offset = (value > EndOffset) ? EndOffset : value;
        SetCount(a - offset);
    }
    public void SetCount(int value)
    {
        // With 10 items and offset 3, SetCount(20) stores 7.
        count = (Offset + value <= Source.Count) ? value : (Source.Count - Offset);
    }
    public object ItemAt(int A_0)
    {
        if (A_0 < 0) throw new ArgumentOutOfRangeException("index");
        if (A_0 >= Count) throw new ArgumentOutOfRangeException("index");
        return list[Offset + A_0];
    }
    public void SeekRelative(int A_0)
    {
        Seek(Offset + A_0);
    }
    public void TrimEnd(int A_0)
    {
        EndOffset = (EndOffset - A_0);
    }
    public ArrayListWindow Clone()
    {
        // The copy gets its own offset and count but refers to the same ArrayList.
        return (ArrayListWindow)MemberwiseClone();
    }
    # endregion Methods

    #region 字段 (3)

    int count = 0;
    int offset = 0;
    ArrayList list;

    #endregion 字段
}
