internal partial class VisitTracker
{
    private int count;
    private bool[] marks;
    /// <summary>
    /// The point count is taken once, so marks keep that length even if the path later gains or
    /// loses points. Every point starts unmarked.
    /// </summary>
    internal VisitTracker(PolylinePath path)
    {
        this.oyz = path;
        this.count = path.GetPointCount();
        this.marks = new bool[this.count];
        for (int i = 0; i < this.count; i++)
        {
            this.marks[i] = false;
        }
    }

    internal PolylinePath Source
    {
        get
        {
            return this.oyz;
        }
    }

    /// <summary>
    /// An index outside 0 to count - 1 throws IndexOutOfRangeException from the array access.
    /// </summary>
    internal bool IsMarked(int index)
    {
        this.CheckIndex(index);
        return this.marks[index];
    }

    internal void Mark(int index)
    {
        this.CheckIndex(index);
        this.marks[index] = true;
    }

    private void CheckIndex(int index)
    {
    }
}
