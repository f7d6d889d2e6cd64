using System;

/// <summary>
/// Base class holding a rectangular range and its cell counts.
/// </summary>
internal class CellRegion
{
    /// <summary>
    /// The range covered. 
    /// </summary>
    internal RangeBounds Range;
    /// <summary>
    /// The number of cells remaining.
    /// </summary>
    internal int RemainingCount;
    /// <summary>
    /// The number of cells total.
    /// </summary>
    internal readonly int CellCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="CellRegion"/> class.
    /// </summary>
    /// <param name="ps">The range.</param>
    internal CellRegion(RangeBounds ps)
    {
        Range = ps;
        CellCount = (ps.LastX - ps.FirstX + 1) * (ps.LastY - ps.FirstY + 1);
        RemainingCount = CellCount;
    }
}
