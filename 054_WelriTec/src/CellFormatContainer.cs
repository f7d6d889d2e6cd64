using WelriTec.Formatting;

/// <summary>
/// Text run that carries a table cell format.
/// </summary>
internal class CellFormatContainer : FormattedTextRun
{
    private CellFormat cellFormat;

    internal CellFormat CellFormat
    {
        get { return cellFormat; }
        set { cellFormat = value; }
    }
}
