/// <summary>
/// An ArrayList of table cells that also carries a row format, which the constructor creates, a row
/// span that starts at 1, and an optional label.
/// </summary>
internal class TableRow2 : System.Collections.ArrayList
{
    private WelriTec.Formatting.RowFormat rowFormat;

    private int rowSpan;

    private string? label;

    internal TableRow2()
    {
        rowFormat = new WelriTec.Formatting.RowFormat();
        rowSpan = 1;
    }

    /// <summary>
    /// The getter casts to CellInfo and throws InvalidCastException for any item of another type
    /// added through the base class's object-typed methods.
    /// </summary>
    public new CellInfo this[int index]
    {
        get
        {
            return (CellInfo)base[index];
        }
        set
        {
            base[index] = value;
        }
    }

    internal WelriTec.Formatting.RowFormat RowFormat
    {
        get
        {
            return rowFormat;
        }
        set
        {
            rowFormat = value;
        }
    }

    internal int RowSpan
    {
        get
        {
            return rowSpan;
        }
        set
        {
            rowSpan = value;
        }
    }

    internal string? Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
}
