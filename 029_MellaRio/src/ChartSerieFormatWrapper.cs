/*
 * Offers the same formatting accessors as the fixed set, but reads them from a series data format
 * instead. Border, Interior and Fill switch on HasLineProperties or HasInterior before they
 * return, so just asking for them turns those parts on in the series format. Shadow and Format3D
 * are returned without changing any flag.
 */
using System;

using MellaRio.Core.Spreadsheet.Charts;

internal class ChartSerieFormatWrapper : ChartPropertyBase
{
    private XlsChartSerieDataFormat serieFormat;
    public ChartSerieFormatWrapper(XlsChartSerieDataFormat serieFormat)
    {
        int num = 11;
        if (serieFormat == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
        }
        this.serieFormat = serieFormat;
    }
    public bool IsBorderSupported()
    {
        return this.serieFormat.IsBorderSupported;
    }
    public XlsChartBorder Border()
    {
        this.serieFormat.HasLineProperties = true;
        return this.serieFormat.LineProperties;
    }
    public XlsChartInterior Interior()
    {
        this.serieFormat.HasInterior = true;
        // The as cast gives null rather than throwing when the interior is some other type. Fill
        // below behaves the same way.
        return (this.serieFormat.Interior as XlsChartInterior);
    }
    public ChartFill Fill()
    {
        this.serieFormat.HasInterior = true;
        return (this.serieFormat.Fill as ChartFill);
    }
    public MellaRio.ChartShadow Shadow()
    {
        return this.serieFormat.Shadow;
    }
    public MellaRio.Format3D Format3D()
    {
        return this.serieFormat.Format3D;
    }
}
