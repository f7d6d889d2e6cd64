using Spire.Layouting.Blocks;

/// <summary>
/// Widths and heights are floats while spacing and padding are doubles, so callers must convert
/// types when combining them. CellsWidth and IsDefaultCells are arrays.
/// </summary>
internal interface ITableLayout
{
    // Summary:
    //     Gets or sets the width of the table.
    float Width { get; set; }
    //
    // Summary:
    //     Gets the height of the table.
    float Height { get; }
    //
    // Summary:
    //     get or set CellWidths.
    float[] CellsWidth { get; set; }
    //
    // Summary:
    //     Gets count of header rows.
    int HeadersRowCount { get; }
    //
    // Summary:
    //     Get bool value of isDefaultCells.
    bool[] IsDefaultCells { get; }
    //
    // Summary:
    //     Get double value of CellSpacing.
    double CellSpacings { get; }
    //
    // Summary:
    //     Get double value of CellPadding.
    double CellPaddings { get; }
    //
    // Summary:
    //     Gets or sets a value indicating whether the table has been splitted.
    bool IsSplitted { get; set; }
    //
    // Summary:
    //     Gets  a value indicating whether check the table is a Absolute Position.
    bool UseAbsolutePosition { get; }
}
