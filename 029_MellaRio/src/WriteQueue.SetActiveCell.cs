// Rest of WriteQueue (src/WriteQueue.cs): the names the cell and evaluator code (through Workbook2.adab) gives its members.
internal partial class WriteQueue
{
    // A cell to recalculate (Cell.DetachFromSheet: the cell and its dependants).
    internal void yqd(Cell cell)
    {
        Enqueue(cell);
    }

    // A volatile cell (the INFO evaluation), recalculated every time.
    internal void yqe(Cell cell)
    {
        MarkSeen(cell);
    }

    internal void SetActiveCell(Cell cell)
    {
        MarkSeen(cell);
    }
}
