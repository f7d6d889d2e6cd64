/*
 * Holds one column's name, width in inches, hidden flag and cell format. It can be built from a
 * track and a width, from a writer and a column index, or empty. Matches compares it against a
 * track and width.
 */
using System;

internal class ColumnDescriptor
{

    private string name;

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }


    private double widthInches;

    internal double WidthInches
    {
        get
        {
            return widthInches;
        }
        set
        {
            widthInches = value;
        }
    }


    private bool isHidden;

    internal bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }


    private CellFormat9 format;

    internal CellFormat9 Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }


    internal ColumnDescriptor(Track track, double width)
    {
        widthInches = width;
        isHidden = track.IsEnabled();
    }

    internal ColumnDescriptor(SheetDataWriter writer, int columnIndex)
    {
        name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + FormulaReferenceHelper.IntToString(columnIndex);
        // Dividing by 72 converts points to inches, so 144 points gives 2.0.
        widthInches = writer.GetHeightInPoints() / 72d;
        isHidden = writer.IsVisible;
    }

    internal ColumnDescriptor()
    {

    }

    internal bool Matches(Track track, double width)
    {
        // Only the IsEnabled flag and the width are compared; name and format are ignored.
        if (track.IsEnabled() != isHidden)
            return false;
        // Double.Equals has no tolerance, so 1.5 against 1.5000001 fails, while NaN against NaN
        // passes.
        if (!width.Equals(widthInches))
            return false;
        return true;
    }
}
