// Written from its callers (session 25 WT134, for the layout row of the table width model LayoutCellCollection
// (CellCollection.cs CreateScaledSet/BuildScaledSet), which records in it the one cell it clamped to the space left).
// Declared nowhere; the out renderings name it ColumnSpanInfo (TableLayoutGrid.cs: Code/OffsetY/Ratio/Threshold/Bias/
// HasCode, filled in the same order) and TableLayout (RowLayout.cs: SetCellIndex/SetWidth/SetPreferredWidth/SetMargin/
// Format/SetOverflow).
using System;

/// <summary>
/// The cell of a row that was clamped while the row was scaled to a width: its grid key, the width it was given,
/// its preferred width, its margins and format, and whether a cell was clamped at all.
/// </summary>
internal class CellSet
{
    private ushort? cellIndex;
    private float width;
    private float preferredWidth;
    private float margins;
    private float format;
    private bool scaled;

    /// <summary>The clamped cell's width format (the out rendering fills it from the column's Height).</summary>
    public float Format
    {
        get { return format; }
        set { format = value; }
    }

    public void SetCellIndex(ushort value)
    {
        cellIndex = value;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    public void SetPreferredWidth(float value)
    {
        preferredWidth = value;
    }

    public void SetMargins(float value)
    {
        margins = value;
    }

    /// <summary>Set once a cell was clamped; an unset record holds no cell.</summary>
    public void SetScaled(bool value)
    {
        scaled = value;
    }
}
