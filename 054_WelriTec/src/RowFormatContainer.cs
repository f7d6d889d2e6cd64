using WelriTec.Formatting;

/// <summary>
/// Content element that carries a table row format.
/// </summary>
internal class RowFormatContainer : ContentElement
{
    private RowFormat rowFormat;

    internal RowFormat RowFormat
    {
        get { return rowFormat; }
        set { rowFormat = value; }
    }
}
