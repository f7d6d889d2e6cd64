/*
 * Wraps one chart data label's attribute store and exposes typed getters and setters, each keyed
 * by a DmlChartDataLabelAttrs constant. When the label has no explicit text, it can also build
 * display text from an ActionBuilder's series data. ApplyLabelText calls BuildLabelText, which
 * appends each enabled part in a fixed order: series name, category, value, bubble size, percent.
 * AppendSeparator joins the parts, and FormatValue renders the value and bubble-size parts. Shape,
 * text and leader-line properties are created in the store on first read.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelWrapper
{
    /// <summary>
    /// Backing store for every accessor below. Each value is stored under its attribute key and
    /// cast back to its type on read.
    /// </summary>
    private readonly AttributeStore attributes;

    internal DataLabelWrapper(AttributeStore A_0)
    {
        // The wrapper keeps a new AttributeStore constructed from A_0, not A_0 itself, so
        // Attributes() returns this new store.
        this.attributes = new AttributeStore(A_0);
    }

    internal bool Delete()
    {
        return (bool) this.attributes.aagc(DmlChartDataLabelAttrs.Delete);
    }

    internal void Delete(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.Delete, A_0);
    }

    internal DataLabelPosition Position()
    {
        return (DataLabelPosition) this.attributes.aagb(DmlChartDataLabelAttrs.DLblPos);
    }

    internal void Position(DataLabelPosition A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.DLblPos, A_0);
    }

    internal int Index()
    {
        return (int) this.attributes.aagb(DmlChartDataLabelAttrs.Idx);
    }

    internal void Index(int A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.Idx, A_0);
    }

    internal LayoutInfo Layout()
    {
        return (LayoutInfo) this.attributes.aagb(DmlChartDataLabelAttrs.Layout);
    }

    internal void Layout(LayoutInfo A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.Layout, A_0);
    }

    internal AxisTitle NumberFormat()
    {
        return (AxisTitle) this.attributes.aagb(DmlChartDataLabelAttrs.NumFmt);
    }

    internal void NumberFormat(AxisTitle A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.NumFmt, A_0);
    }

    internal string Separator()
    {
        return (string) this.attributes.aagb(DmlChartDataLabelAttrs.Separator);
    }

    internal void Separator(string A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.Separator, A_0);
    }

    internal bool ShowBubbleSize()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowBubbleSize);
    }

    internal void ShowBubbleSize(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowBubbleSize, A_0);
    }

    internal bool ShowCategoryName()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowCatName);
    }

    internal void ShowCategoryName(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowCatName, A_0);
    }

    internal bool ShowLegendKey()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowLegendKey);
    }

    internal void ShowLegendKey(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowLegendKey, A_0);
    }

    internal bool ShowPercent()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowPercent);
    }

    internal void ShowPercent(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowPercent, A_0);
    }

    internal bool ShowSeriesName()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowSerName);
    }

    internal void ShowSeriesName(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowSerName, A_0);
    }

    internal bool ShowValue()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowVal);
    }

    internal void ShowValue(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowVal, A_0);
    }

    internal bool ShowLeaderLines()
    {
        return (bool) this.attributes.aagb(DmlChartDataLabelAttrs.ShowLeaderLines);
    }

    internal void ShowLeaderLines(bool A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.ShowLeaderLines, A_0);
    }

    internal AxisLine ShapeProperties()
    {
        // Lazily creates the shape properties. The first call stores a new AxisLine, so the caller
        // never gets null, and later calls return that same stored instance, so edits to it
        // persist.
        if (this.attributes.aagb(DmlChartDataLabelAttrs.SpPr) == null)
        {
            this.attributes.aagb(DmlChartDataLabelAttrs.SpPr, new AxisLine());
        }
        return (AxisLine) this.attributes.aagb(DmlChartDataLabelAttrs.SpPr);
    }

    internal ChartContext2 Text()
    {
        return (ChartContext2) this.attributes.aagb(DmlChartDataLabelAttrs.Tx);
    }

    internal void Text(ChartContext2 A_0)
    {
        this.attributes.aagb(DmlChartDataLabelAttrs.Tx, A_0);
    }

    internal MeasureBox TextProperties()
    {
        // The same lazy creation applies to text properties, using a MeasureBox stored under TxPr.
        if (this.attributes.aagb(DmlChartDataLabelAttrs.TxPr) == null)
        {
            this.attributes.aagb(DmlChartDataLabelAttrs.TxPr, new MeasureBox());
        }
        return (MeasureBox) this.attributes.aagb(DmlChartDataLabelAttrs.TxPr);
    }

    public AxisLine LeaderLines()
    {
        // The same lazy creation applies to leader lines, which get their own AxisLine separate
        // from SpPr.
        if (this.attributes.aagb(DmlChartDataLabelAttrs.LeaderLines) == null)
        {
            this.attributes.aagb(DmlChartDataLabelAttrs.LeaderLines, new AxisLine());
        }
        return (AxisLine) this.attributes.aagb(DmlChartDataLabelAttrs.LeaderLines);
    }

    internal AttributeStore Attributes()
    {
        return this.attributes;
    }

    private string NumberFormatCode()
    {
        // Returns an empty string when no number format is set, which avoids calling aafk on null.
        if (this.NumberFormat() == null)
        {
            return "";
        }
        return this.NumberFormat().aafk();
    }

    internal void ApplyLabelText(ActionBuilder A_0)
    {
        // Text is generated only when none exists, so explicitly set text is kept. Repeated calls
        // do not rebuild it.
        if (this.Text() == null)
        {
            this.Text(FormatHelper.BuildFromString(this.BuildLabelText(A_0)));
        }
    }

    private string BuildLabelText(ActionBuilder A_0)
    {
        // Each enabled part looks up its data by this label's Index() in the series collections
        // supplied by A_0.
        StringBuilder builder = new StringBuilder();
        if (this.ShowSeriesName())
        {
            this.AppendSeparator(builder);
            builder.Append(A_0.apvc());
        }
        if (this.ShowCategoryName())
        {
            this.AppendSeparator(builder);
            builder.Append(A_0.apur().asni(this.Index()).__n6b86b273ff34fce19d6b804e());
        }
        if (this.ShowValue())
        {
            this.AppendSeparator(builder);
            builder.Append(this.FormatValue(A_0.aput().asni(this.Index())));
        }
        if (this.ShowBubbleSize())
        {
            this.AppendSeparator(builder);
            builder.Append(this.FormatValue(A_0.apun().asni(this.Index())));
        }
        if (this.ShowPercent())
        {
            this.AppendSeparator(builder);
            // The percent is the point's value divided by the total from asnl. For example, a
            // value of 25 and a total of 200 give 0.125, which is appended as "P0.125". A missing
            // point counts as 0.
            float total = A_0.aput().asnl();
            float percent = GetPointValue(A_0.aput().asni(this.Index())) / total;
            builder.AppendFormat("P{0}", percent);
        }
        return builder.ToString();
    }

    private string FormatValue(DataPoint A_0)
    {
        string format = this.NumberFormatCode();
        // When percentages are also shown, a format that FormatHelper reports as numeric is
        // dropped before the value is rendered.
        if (this.ShowPercent() && FormatHelper.IsNumericString(format))
        {
            format = null;
        }
        // If StringUtil.aaxq accepts the format, the point's float value is rendered with
        // float.ToString(format). Otherwise the point's own text is used.
        if (StringUtil.aaxq(format))
        {
            return GetPointValue(A_0).ToString(format);
        }
        return GetPointText(A_0);
    }

    private static string GetPointText(DataPoint A_0)
    {
        // A null point gives an empty string, so a missing data point leaves that part blank
        // instead of throwing.
        if (A_0 == null)
        {
            return "";
        }
        return A_0.__n6b86b273ff34fce19d6b804e();
    }

    private static float GetPointValue(DataPoint A_0)
    {
        // A null point counts as 0, which keeps both value formatting and the percent numerator
        // defined.
        if (A_0 == null)
        {
            return 0f;
        }
        return A_0.wbs();
    }

    private void AppendSeparator(StringBuilder A_0)
    {
        // No separator goes before the first part. For example, series "S1" followed by value "5"
        // gives "S1", then Separator(), then ", ", then "5". A null Separator() appends nothing,
        // which gives "S1, 5".
        if (A_0.Length == 0)
        {
            return;
        }
        A_0.Append(this.Separator());
        A_0.Append(", ");
    }
}
