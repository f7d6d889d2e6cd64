// Written from its callers (the table width model TableLayout2: GetColumnBoundaries, SpanWidth and
// ApplyRow read it, and the layout row LayoutCellCollection (CellCollection.cs GetRoundedWidth) sums it). The value is
// the one SetScale stores: TableLayoutEngine.ComputeCellWidths gives a percentage cell its scale there, TableLayout2.ResolveRows
// the width of the grid columns the cell spans.
using System;

internal partial class LayoutGridCell
{
    /// <summary>The cell's layout width: the value last given to SetScale (its grid span width once the rows are resolved).</summary>
    public float GetLayoutWidth()
    {
        return scale;
    }
}
