/*
 * Decides whether a numeric cell is a date from its style's number format index, and stores dates
 * as tick counts in the cell's number. GetCellType relies on IsDateFormat. The other overrides
 * convert objects, strings and DateTime values to and from the double returned by GetNumber and
 * written through the double overload.
 */
using System;
using MellaRio.File;

class DateCellRecord : CellValue
{
    #region Constructors

    public DateCellRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex,  data)
    {

    }
    #endregion

    #region Other

    private bool IsDateFormat()
    {
        string format = string.Empty;
        int numFormat = Style();

        // Indexes above the table's upper bound are custom formats. The excess is a 1-based
        // position in Fonts(): with an upper bound of 163, index 165 leaves 2 and reads entry 1.
        if (numFormat > CellColorTable.brl.GetUpperBound(0))
        {
            numFormat -= CellColorTable.brl.GetUpperBound(0);

            if (numFormat <= 0 || numFormat > Fonts().Count())
                return false;

            format = Fonts().cby(numFormat - 1);
            // Any lowercase y, h, d, m or s marks the custom format as date or time. Uppercase
            // letters are not checked.
            return (format.IndexOf('y') > -1) || (format.IndexOf('h') > -1) || (format.IndexOf('d') > -1) || (format.IndexOf('m') > -1)
                                              || (format.IndexOf('s') > -1);
        }
        // Built-in indexes 14 through 22 count as dates, and any other built-in index is numeric.
        return numFormat >= 14 && numFormat <= 22;
    }

    protected override BiffCellType GetCellType()
    {
        if (IsDateFormat())
            return BiffCellType.DateTime;
        else
            return BiffCellType.Numeric;
    }

    protected override object __n5feceb66ffc86f38d952786c()
    {       
        return GetNumber();
    }

    protected override void __n5feceb66ffc86f38d952786c(object value)
    {
        // The object must be a boxed double, otherwise the unboxing cast throws
        // InvalidCastException.
        __n5feceb66ffc86f38d952786c((double)value);
    }

    protected override string GetString2()
    {
        return GetNumber().ToString();
    }

    protected override void __n5feceb66ffc86f38d952786c(string value)
    {
        // Parsing uses the current culture and throws FormatException for non-numeric text.
        double num = double.Parse(value);

        __n5feceb66ffc86f38d952786c(num);
    }

    protected override System.DateTime GetDateTime()
    {
        // The number is read as a tick count, and any fraction is truncated. The setter below
        // writes ticks counted from DateTime.MinValue, which is tick zero, so the two round-trip.
        return new DateTime((long)GetNumber());
    }

    protected override void __n5feceb66ffc86f38d952786c(System.DateTime value)
    {
        TimeSpan span = value - DateTime.MinValue;

        __n5feceb66ffc86f38d952786c((double)span.Ticks);
    }
    #endregion
}
