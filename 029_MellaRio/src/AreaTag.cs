// Class held by no folder: an area of operand cells walked by a formula (the row cursor CellRangeCursor,
// the one-column view FixedLineArea), written from the two implementers; it parallels ArrayRange of the
// Expression tree. Sizes: Width() rows, Length() columns, Count() cells; the cursor keeps its current row
// offset (BaseOffset) and column offset (CurrentOffset); MoveBy/ResolveAt give the area of one row / one column.
internal interface AreaTag
{
    int Width();
    int Length();
    int Count();
    bool IsSingle();
    Operand FindItem(int row, int column);
    NodeKind5 Kind();
    void Reset();
    bool MoveTo(int row, int column);
    bool MoveNext();
    Operand Current();
    int BaseOffset();
    int CurrentOffset();
    AreaTag MoveBy(int row);
    AreaTag ResolveAt(int column);
    int LowOrder();
    int HighOrder();
    int LowOffset();
    int HighOffset();
}
