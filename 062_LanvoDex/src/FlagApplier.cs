/// <summary>
/// Marks every figure it is given as closed and ignores the shape argument.
/// </summary>
internal class FlagApplier : ITableWriter
{
    public void WriteTable(IShapeNode shape, PathFigure2 figure)
    {
        figure.IsClosed = true;
    }
}
