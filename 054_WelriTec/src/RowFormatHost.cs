/// <summary>
/// Holds a RowFormat on a TextBase node through a plain get/set property.
/// </summary>
internal class RowFormatHost : TextBase
{
    private WelriTec.Formatting.RowFormat rowFormat;
    internal WelriTec.Formatting.RowFormat RowFormat
    {
        get { return this.rowFormat; }
        set { this.rowFormat = value; }
    }
}
