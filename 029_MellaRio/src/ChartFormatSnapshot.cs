/*
 * Holds a border, interior, fill, shadow and 3-D format given once at construction, and returns
 * each one unchanged through IChartFormat2 without creating or changing anything.
 */
using MellaRio.Core.Spreadsheet.Charts;

internal class ChartFormatSnapshot : IChartFormat2
{
    private XlsChartBorder lineProperties;
    private XlsChartInterior interior;
    private FillFormat4 fill;
    private MellaRio.ChartShadow shadow;
    private MellaRio.Format3D format3d;

    /// <summary>
    /// Each argument is stored as passed, and null is accepted for every one.
    /// </summary>
    public ChartFormatSnapshot(XlsChartBorder lineProps,XlsChartInterior interior,FillFormat4 fill,MellaRio.ChartShadow shadow,MellaRio.Format3D format)
    {
        lineProperties = lineProps;
        this.interior = interior;
        this.fill = fill;
        this.shadow = shadow;
        format3d = format;
    }

    #region IChartFormat2 Members

    /// <summary>
    /// Derived from whether a border object was supplied, so a null lineProps gives false here and
    /// null from Border.
    /// </summary>
    public bool HasBorder
    {
        get { return lineProperties!=null; }
    }

    public XlsChartBorder Border
    {
        get
        {
            return this.lineProperties;
        }
    }

    public XlsChartInterior Interior
    {
        get
        {
            return this.interior;
        }
    }

    public FillFormat4 Fill
    {
        get
        {
            return this.fill;
        }
    }

    public MellaRio.ChartShadow Shadow
    {
        get
        {
            return this.shadow;
        }
    }

    public MellaRio.Format3D Format3D
    {
        get
        {
            return this.format3d;
        }
    }
    #endregion
}
