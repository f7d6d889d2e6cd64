/// <summary>
/// Records a drawing's anchor and pixel geometry by temporarily switching it to Move mode and then
/// restoring the original mode. Unlike CellLayout, the offsets stay raw, with Height from
/// GetColumnOffset and Width from GetRowOffset.
/// </summary>
internal class SheetMetrics2
{
    internal DrawingObject Source;
    internal double Height;
    internal double Width;
    internal double Top;
    internal double Left;
    internal int FirstRow;
    internal int FirstColumn;

    internal SheetMetrics2(DrawingObject drawing)
    {
        Source = drawing;
        ScaleMode mode = drawing.State();
        drawing.State(ScaleMode.Move);
        FirstRow = drawing.Left();
        FirstColumn = drawing.Top();
        Height = drawing.GetColumnOffset();
        Width = drawing.GetRowOffset();
        Left = drawing.GetWidthPixels();
        Top = drawing.GetHeightPixels();
        drawing.State(mode);
    }
}
