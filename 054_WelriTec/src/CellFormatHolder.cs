/*
 * Adds one CellFormat reference to FormatBase, read and replaced through a property without
 * checks.
 */
using WelriTec.Formatting;

internal class CellFormatHolder : FormatBase
{
    private CellFormat cellFormat;

    internal CellFormat CellFormat
    {
        get
        {
            return cellFormat;
        }
        set
        {
            cellFormat = value;
        }
    }
}
