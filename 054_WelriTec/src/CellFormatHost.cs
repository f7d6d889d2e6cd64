/// <summary>
/// Holds a CellFormat on a BoundsBase node through a plain get/set property.
/// </summary>
internal class CellFormatHost : BoundsBase
{
    private WelriTec.Formatting.CellFormat cellFormat;
    internal WelriTec.Formatting.CellFormat CellFormat
    {
        get { return this.cellFormat; }
        set { this.cellFormat = value; }
    }
}
