/// <summary>
/// Exposes table geometry: overall width and height, per-cell widths and default flags, header row
/// count, spacing, padding, split state and absolute positioning.
/// </summary>
internal interface ITableLayout
{
    float Width { get; set; }

    float Height { get; }

    float[] CellsWidth { get; set; }

    int HeadersRowCount { get; }

    bool[] IsDefaultCells { get; }

    double CellSpacings { get; }

    double CellPaddings { get; }

    bool IsSplitted { get; set; }

    bool UseAbsolutePosition { get; }
}
