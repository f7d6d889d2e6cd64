/*
 * Presents a series data format as IChartFormat2 by reading from the wrapped object on every
 * access instead of keeping copies. Reading Border, Interior or Fill first sets the matching Has
 * flag on the wrapped format, so just reading one of them marks that part as present. Interior and
 * Fill both set HasInterior. Shadow and Format3D are read without changing any flag.
 */
using System;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartSerieFormatAdapter : IChartFormat2
{
    private XlsChartSerieDataFormat _wrapped;

    #region Constructors

    /// <summary>
    /// A null argument throws here, so _wrapped is non-null in every member below.
    /// </summary>
    public ChartSerieFormatAdapter(XlsChartSerieDataFormat wrapped)
    {
        if (wrapped == null)
        {
            throw new ArgumentNullException("wrapped");
        }
#pragma warning disable 612,618
        {
            _wrapped = wrapped;
        }
#pragma warning restore 612,618

    }
    #endregion

    #region IChartFormat2 Members

    public bool HasBorder
    {
        // Reports whether borders are supported, not whether one has been set, and it does not
        // depend on HasLineProperties.
        get { return this._wrapped.IsBorderSupported; }
    }

    public XlsChartBorder Border
    {
        get
        {
#pragma warning disable 612,618
            {
                // The flag is set on every read, even if the caller only inspects the border.
                _wrapped.HasLineProperties = true;
                return _wrapped.LineProperties;
            }
#pragma warning restore 612,618
        }
    }

    public XlsChartInterior Interior
    {
        get
        {
#pragma warning disable 612,618
            {
                _wrapped.HasInterior = true;
                // The as cast gives null when the wrapped interior is not an XlsChartInterior, and
                // HasInterior stays set in that case.
                return _wrapped.Interior as XlsChartInterior;
            }
#pragma warning restore 612,618
        }
    }

    public FillFormat4 Fill
    {
        get
        {
#pragma warning disable 612,618
            {
                _wrapped.HasInterior = true;
                // Sets the same HasInterior flag as Interior, and like it returns null if the fill
                // is not a FillFormat4.
                return _wrapped.Fill as FillFormat4;
            }
#pragma warning restore 612,618
        }
    }

    public MellaRio.ChartShadow Shadow
    {
        get { return _wrapped.Shadow; }
    }

    public MellaRio.Format3D Format3D
    {
        get
        {
#pragma warning disable 612,618
            {
                return _wrapped.Format3D;
            }
#pragma warning restore 612,618
        }
    }

    #endregion
}
