// Written from its caller: whether setting a cell's style also sets each changed border edge on the
// facing edge of the neighbouring cell (Cell.Seek, Cell.Seek.cs; the second rendering Cell3.5/Cell3.6, out, asks the same
// workbook option before its PushEdge calls). Nothing built turns it on, so a style is registered for its own cell only.
internal partial class WorkbookOptions2
{
    private bool syncNeighbourBorders;

    internal bool SyncNeighbourBorders()
    {
        return syncNeighbourBorders;
    }
}
