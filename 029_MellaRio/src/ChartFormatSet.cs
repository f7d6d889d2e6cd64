/*
 * Holds five chart formatting parts handed in at construction and returns them unchanged. Border
 * support depends only on whether a non-null border was supplied.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;

internal class ChartFormatSet : ChartPropertyBase
{
    private XlsChartBorder border;
    private XlsChartInterior interior;
    private ChartFill fill;
    private ChartShadow shadow;
    private Format3D format3D;
    public ChartFormatSet(XlsChartBorder border, XlsChartInterior interior, ChartFill fill, ChartShadow shadow, Format3D format3D)
    {
        this.border = border;
        this.interior = interior;
        this.fill = fill;
        this.shadow = shadow;
        this.format3D = format3D;
    }
    /// <summary>
    /// This is true only when the constructor received a border. The interior, fill, shadow and 3-D
    /// parts may still be null and are returned as given.
    /// </summary>
    public bool IsBorderSupported()
    {
        return this.border != null;
    }
    public XlsChartBorder Border()
    {
        return this.border;
    }
    public XlsChartInterior Interior()
    {
        return this.interior;
    }
    public ChartFill Fill()
    {
        return this.fill;
    }
    public ChartShadow Shadow()
    {
        return this.shadow;
    }
    public Format3D Format3D()
    {
        return this.format3D;
    }
}
