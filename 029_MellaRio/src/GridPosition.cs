/*
 * Holds a row and column pair that CopyFrom overwrites in one step.
 */
using System;

internal class GridPosition
{
    internal Int32 Row;
    internal Int32 Column;

    internal void CopyFrom(GridPosition value)
    {
        Row = value.Row;
        Column = value.Column;
    }
}
