/*
 * Holds the settings of one chart data label in an AttributeStore and turns them into label text.
 * Each property reads or writes one DmlChartDataLabelAttrs key: the one-argument yzg call returns
 * the stored object, which is then cast, and the two-argument call stores a value. ApplyLabelText
 * is the entry point. It calls BuildLabelText, which reads the Show flags, Index and Separator
 * from the store and pulls series, category, value and bubble-size data for point Index out of the
 * given ChartBounds.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelProperties
{
    readonly AttributeStore attributes;
    /// <summary>
    /// Wraps the passed store in a new AttributeStore, and the Attributes property returns that new
    /// instance rather than vars.
    /// </summary>
    internal DataLabelProperties(AttributeStore vars)
    {
        attributes = new AttributeStore(vars);
    }

    internal Boolean Delete
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.Delete); }
        set { attributes.yzg(DmlChartDataLabelAttrs.Delete, value); }
    }

    internal DataLabelPosition Position
    {
        get { return (DataLabelPosition)attributes.yzg(DmlChartDataLabelAttrs.DLblPos); }
        set { attributes.yzg(DmlChartDataLabelAttrs.DLblPos, value); }
    }

    internal Int32 Index
    {
        get { return (Int32)attributes.yzg(DmlChartDataLabelAttrs.Idx); }
        set { attributes.yzg(DmlChartDataLabelAttrs.Idx, value); }
    }

    internal ChartLayout Layout
    {
        get { return (ChartLayout)attributes.yzg(DmlChartDataLabelAttrs.Layout); }
        set { attributes.yzg(DmlChartDataLabelAttrs.Layout, value); }
    }

    internal NumberFormat2 NumberFormat
    {
        get { return (NumberFormat2)attributes.yzg(DmlChartDataLabelAttrs.NumFmt); }
        set { attributes.yzg(DmlChartDataLabelAttrs.NumFmt, value); }
    }

    internal String Separator
    {
        get { return (String)attributes.yzg(DmlChartDataLabelAttrs.Separator); }
        set { attributes.yzg(DmlChartDataLabelAttrs.Separator, value); }
    }

    internal Boolean ShowBubbleSize
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowBubbleSize); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowBubbleSize, value); }
    }

    internal Boolean ShowCatName
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowCatName); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowCatName, value); }
    }

    internal Boolean ShowLegendKey
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowLegendKey); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowLegendKey, value); }
    }

    internal Boolean ShowPercent
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowPercent); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowPercent, value); }
    }

    internal Boolean ShowSerName
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowSerName); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowSerName, value); }
    }

    internal Boolean ShowVal
    {
        get { return (Boolean)attributes.yzg(DmlChartDataLabelAttrs.ShowVal); }
        set { attributes.yzg(DmlChartDataLabelAttrs.ShowVal, value); }
    }

    /// <summary>
    /// The first read creates an empty ChartGridStyle and stores it, so the getter never returns
    /// null, and reading it changes the store.
    /// </summary>
    internal ChartGridStyle ShapeProperties
    {
        get
        {
            if (attributes.yzg(DmlChartDataLabelAttrs.SpPr) == null)
            {
                attributes.yzg(DmlChartDataLabelAttrs.SpPr, new ChartGridStyle());
            }
            return (ChartGridStyle)attributes.yzg(DmlChartDataLabelAttrs.SpPr);
        }
    }

    internal SeriesTitle Title
    {
        get { return (SeriesTitle)attributes.yzg(DmlChartDataLabelAttrs.Tx); }
        set { attributes.yzg(DmlChartDataLabelAttrs.Tx, value); }
    }

    /// <summary>
    /// Like ShapeProperties, the first read creates and stores a default ChartContext, so callers
    /// always get an object they can change.
    /// </summary>
    internal ChartContext TextProperties
    {
        get
        {
            if (attributes.yzg(DmlChartDataLabelAttrs.TxPr) == null)
            {
                attributes.yzg(DmlChartDataLabelAttrs.TxPr, new ChartContext());
            }
            return (ChartContext)attributes.yzg(DmlChartDataLabelAttrs.TxPr);
        }
    }

    internal AttributeStore Attributes
    {
        get { return attributes; }
    }

    /// <summary>
    /// Returns an empty string when no NumberFormat is set, so callers can test one string instead
    /// of checking for null.
    /// </summary>
    private String FormatCode
    {
        get
        {
            if(NumberFormat==null)
                return "";
            return NumberFormat.yyp();
        }
    }

    /// <summary>
    /// Builds text only when no Title exists, so an explicitly assigned title is kept and later
    /// calls do not overwrite the generated one.
    /// </summary>
    internal void ApplyLabelText(ChartBounds bounds)
    {
        if (Title == null)
        {
            Title = ChartLayoutHelper.CreateFromText(BuildLabelText(bounds));
        }
    }

    /// <summary>
    /// Adds the parts in a fixed order: series name, category, value, bubble size, percent. Each
    /// part is taken for the point at Index. With ShowSerName and ShowVal set and Separator ",", a
    /// name N and a value V give "N, V".
    /// </summary>
    private String BuildLabelText(ChartBounds bounds)
    {
        StringBuilder sb = new StringBuilder();

        if (ShowSerName)
        {
            AppendSeparator(sb);
            sb.Append(bounds.amqd());
        }

        if (ShowCatName)//ShowCatName
        {
            AppendSeparator(sb);
            String value = bounds.ampr().apch(Index).__nd4735e3a265e16eee03f5971();
            sb.Append(value);
        }

        if (ShowVal)
        {
            AppendSeparator(sb);
            String value;
            // When StringHelper.zoy accepts the format code, the numeric value is formatted with
            // it; otherwise the point's stored text is used as it is.
            if (StringHelper.zoy(FormatCode))
            {
                Single yValue = bounds.ampt().apch(Index).__n6b86b273ff34fce19d6b804e();
                value = yValue.ToString(FormatCode);
            }
            else
                value = bounds.ampt().apch(Index).__nd4735e3a265e16eee03f5971();
            sb.Append(value);
        }

        if (ShowBubbleSize)
        {
            AppendSeparator(sb);
            String value = bounds.ampv().apch(Index).__nd4735e3a265e16eee03f5971();
            sb.Append(value);
        }

        if (ShowPercent)//ShowPercent
        {
            AppendSeparator(sb);
            // The percent is this point's value divided by the sum over all ampu() points,
            // formatted with "F". For values 1 and 3 with Index 1, the result is 3/4, shown as
            // 0.75.
            Single total = 0f;
            for (Int32 i = 0; i < bounds.ampu(); i++)
            {
                total += bounds.ampt().apch(i).__n6b86b273ff34fce19d6b804e();
            }
            Single percent = bounds.ampt().apch(Index).__n6b86b273ff34fce19d6b804e() / total;
            sb.AppendFormat("{0:F}", percent);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Adds nothing before the first part, so the text never starts with a separator. Later parts
    /// get the separator followed by one space.
    /// </summary>
    private void AppendSeparator(StringBuilder builder)
    {
        if (builder.Length > 0)
        {
            builder.Append(Separator);
            builder.Append(' ');
        }
    }

}
