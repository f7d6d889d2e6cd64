/// <summary>
/// Stores a cell range and its inclusive cell count (columns 2–4 by rows 1–2 gives 6);
/// remainingCells starts equal to that count.
/// </summary>
internal class RectangleArea
{
    internal CellRange5 range;
    internal int remainingCells;
    internal readonly int cellCount;

    internal RectangleArea(CellRange5 rng)
    {
        range = rng;
        cellCount = (rng.lastColumn - rng.firstColumn + 1) * (rng.lastRow - rng.firstRow + 1);
        remainingCells = cellCount;
    }
}
