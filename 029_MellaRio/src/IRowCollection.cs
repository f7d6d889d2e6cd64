// Interface held by no folder: a cursor over the cells of a range or array that formulas evaluate, written from the
// members all its implementers (RangeCursor, BoundCursor, EmptyCursor, StoreSlice, ...) declare and its callers use.
internal interface IRowCollection
{
    int Rank();

    bool IsComplete();

    SlotKind Kind();

    IRangeFormatter Locate(int row, int column);

    void Reset();

    bool MoveTo(int row, int column);

    IRangeFormatter Current();

    int Start();

    int End();

    IRowCollection Slice(int row);

    IRowCollection Trim(int column);

    int FirstIndex();

    int PreviousIndex();

    int LastIndex();

    int NextIndex();
}
