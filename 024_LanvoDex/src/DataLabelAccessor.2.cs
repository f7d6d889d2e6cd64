/*
 * Presents a data label's chart attributes as typed properties and can build the label's text from
 * a series. The constructor builds its own DataLabelAttributes from the source, and every property
 * reads or writes that one object. WriteLabel is the entry point: when no text is stored,
 * BuildLabelText joins the enabled parts using AppendSeparator, formats numbers through
 * FormatValue and FormatCode, and stores the result as Text. The shape, text and leader-line
 * properties create an empty object on first read.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelAccessor
{
    /// <summary>
    /// The single store behind all properties; Attributes hands out this same object, so changes
    /// made through it show in the properties.
    /// </summary>
    private readonly DataLabelAttributes attributes;

    internal DataLabelAccessor(DataLabelAttributes source)
    {
        attributes = new DataLabelAttributes(source);
    }

    internal bool Delete
    {
        // Unlike the other getters, this one goes through GetAttributeOrDefault rather than
        // GetAttribute.
        get { return (bool)attributes.GetAttributeOrDefault(DmlChartDataLabelAttrs.Delete); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.Delete, value); }
    }

    internal DataLabelPosition Position
    {
        get { return (DataLabelPosition)attributes.GetAttribute(DmlChartDataLabelAttrs.DLblPos); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.DLblPos, value); }
    }

    internal int Index
    {
        // Used by BuildLabelText as the position passed to atff on each of the series'
        // collections, so it selects which point the label describes.
        get { return (int)attributes.GetAttribute(DmlChartDataLabelAttrs.Idx); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.Idx, value); }
    }

    internal DataLabelLayout Layout
    {
        get { return (DataLabelLayout)attributes.GetAttribute(DmlChartDataLabelAttrs.Layout); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.Layout, value); }
    }

    internal NumberFormat2 NumberFormat
    {
        get { return (NumberFormat2)attributes.GetAttribute(DmlChartDataLabelAttrs.NumFmt); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.NumFmt, value); }
    }

    internal string Separator
    {
        get { return (string)attributes.GetAttribute(DmlChartDataLabelAttrs.Separator); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.Separator, value); }
    }

    internal bool ShowBubbleSize
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, value); }
    }

    internal bool ShowCatName
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowCatName); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, value); }
    }

    internal bool ShowLegendKey
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowLegendKey); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, value); }
    }

    internal bool ShowPercent
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowPercent); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, value); }
    }

    internal bool ShowSerName
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowSerName); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, value); }
    }

    internal bool ShowVal
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowVal); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowVal, value); }
    }

    internal bool ShowLeaderLines
    {
        get { return (bool)attributes.GetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines, value); }
    }

    internal ChartLines SpPr
    {
        get
        {
            // On first read an empty ChartLines is stored and then returned, so callers can edit
            // the returned object in place. TxPr and LeaderLines follow the same pattern.
            if (attributes.GetAttribute(DmlChartDataLabelAttrs.SpPr) == null)
            {
                attributes.SetAttribute(DmlChartDataLabelAttrs.SpPr, new ChartLines());
            }

            return (ChartLines)attributes.GetAttribute(DmlChartDataLabelAttrs.SpPr);
        }
    }

    internal ChartDataSource Text
    {
        get { return (ChartDataSource)attributes.GetAttribute(DmlChartDataLabelAttrs.Tx); }
        set { attributes.SetAttribute(DmlChartDataLabelAttrs.Tx, value); }
    }

    internal ChartWorkbook TxPr
    {
        get
        {
            if (attributes.GetAttribute(DmlChartDataLabelAttrs.TxPr) == null)
            {
                attributes.SetAttribute(DmlChartDataLabelAttrs.TxPr, new ChartWorkbook());
            }

            return (ChartWorkbook)attributes.GetAttribute(DmlChartDataLabelAttrs.TxPr);
        }
    }

    public ChartLines LeaderLines
    {
        get
        {
            if (attributes.GetAttribute(DmlChartDataLabelAttrs.LeaderLines) == null)
            {
                attributes.SetAttribute(DmlChartDataLabelAttrs.LeaderLines, new ChartLines());
            }

            return (ChartLines)attributes.GetAttribute(DmlChartDataLabelAttrs.LeaderLines);
        }
    }

    internal DataLabelAttributes Attributes
    {
        get { return attributes; }
    }

    private string FormatCode
    {
        // Yields an empty string when no number format is set; otherwise it yields the result of
        // NumberFormat.aaxe().
        get
        {
            if (NumberFormat == null)
            {
                return "";
            }

            return NumberFormat.aaxe();
        }
    }

    internal void WriteLabel(ChartSeries series)
    {
        // Text that is already set is kept, so only the first call with no stored text builds it
        // from the flags.
        if (Text == null)
        {
            Text = ChartFormatHelper.CreateStringCollection(BuildLabelText(series));
        }
    }

    private string BuildLabelText(ChartSeries series)
    {
        // Parts are added in a fixed order: the result of series.aqmx(), the category, the value,
        // the bubble size, then the percent. With only ShowSerName and ShowVal on, the result is
        // that first part, then the separator text, then the value.
        StringBuilder stringBuilder = new StringBuilder();

        if (ShowSerName)
        {
            AppendSeparator(stringBuilder);
            stringBuilder.Append(series.aqmx());
        }

        if (ShowCatName)
        {
            AppendSeparator(stringBuilder);
            stringBuilder.Append(series.aqml().atff(Index).__nd4735e3a265e16eee03f5971());
        }

        if (ShowVal)
        {
            AppendSeparator(stringBuilder);
            stringBuilder.Append(FormatValue(series.aqmn().atff(Index)));
        }

        if (ShowBubbleSize)
        {
            AppendSeparator(stringBuilder);
            stringBuilder.Append(FormatValue(series.aqmp().atff(Index)));
        }

        if (ShowPercent)
        {
            AppendSeparator(stringBuilder);
            // The point's value is divided by the result of atfh(). A missing point counts as 0.
            // If that result is 0, float division gives Infinity, or NaN when the value is also 0,
            // and that result is then formatted.
            float total = series.aqmn().atfh();
            float percent = GetPointValue(series.aqmn().atff(Index)) / total;
            stringBuilder.AppendFormat(PdfNamedAction.b("", 18), percent);
        }

        return stringBuilder.ToString();
    }

    private string FormatValue(DataPoint point)
    {
        string text = FormatCode;

        // When ShowPercent is on and the code is a date format, the code is dropped, so the value
        // falls back to the point's own text.
        if (ShowPercent && ChartFormatHelper.IsDateFormatCode(text))
        {
            text = null;
        }

        // A non-empty code goes to float.ToString as a .NET numeric format; for example, the code
        // "0.00" with the value 3.14159 gives "3.14".
        if (GeneralUtils.HasText(text))
        {
            float value = GetPointValue(point);
            return value.ToString(text);
        }

        return GetPointText(point);
    }

    private static string GetPointText(DataPoint point)
    {
        // A null point gives an empty string here and 0 in GetPointValue, so the label still
        // builds.
        if (point == null)
        {
            return "";
        }

        return point.__nd4735e3a265e16eee03f5971();
    }

    private static float GetPointValue(DataPoint point)
    {
        if (point == null)
        {
            return 0f;
        }

        return point.__n6b86b273ff34fce19d6b804e();
    }

    private void AppendSeparator(StringBuilder builder)
    {
        // Skipping the separator while the builder is empty keeps the label from starting with
        // one. Each later part gets Separator followed by a fixed extra string. A null Separator
        // adds nothing, because StringBuilder.Append ignores a null string.
        if (builder.Length == 0)
        {
            return;
        }

        builder.Append(Separator);
        builder.Append(PdfNamedAction.b("", 17));
    }
}
