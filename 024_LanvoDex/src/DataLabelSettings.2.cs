/*
 * Holds a chart data label's settings in a private AttributeStore, keyed by
 * DmlChartDataLabelAttrs, and exposes them as typed get and set pairs. Reads go through the
 * store's one-argument accessor and writes through its two-argument form. Shape, text and
 * leader-line properties are created on first read. ApplyLabel fills in the label text from a
 * DataPoint2 when none is set. BuildLabelText joins the enabled parts in a fixed order,
 * AppendSeparator inserts separators between them, and FormatValue picks between a formatted
 * number and the point's own text.
 */
using System.Xml.XPath;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class DataLabelSettings
{
    private readonly AttributeStore attributes;
    internal DataLabelSettings(AttributeStore source)
    {
        // Wraps a new AttributeStore built from source rather than keeping source itself as the
        // backing store.
        this.attributes = new AttributeStore(source);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetDelete()
    {
        // This read goes through aayz, while every other getter here reads through aayy.
        return (bool)this.attributes.aayz(DmlChartDataLabelAttrs.Delete);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDelete(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.Delete, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal DataLabelPosition GetPosition()
    {
        return (DataLabelPosition)this.attributes.aayy(DmlChartDataLabelAttrs.DLblPos);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPosition(DataLabelPosition value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.DLblPos, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndex()
    {
        // This index selects the entry that BuildLabelText reads from each of the point's
        // category, value and bubble-size collections.
        return (int)this.attributes.aayy(DmlChartDataLabelAttrs.Idx);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.Idx, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LabelLayout GetLayout()
    {
        return (LabelLayout)this.attributes.aayy(DmlChartDataLabelAttrs.Layout);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayout(LabelLayout value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.Layout, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal AxisTitle GetNumberFormat()
    {
        return (AxisTitle)this.attributes.aayy(DmlChartDataLabelAttrs.NumFmt);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNumberFormat(AxisTitle value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.NumFmt, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string GetSeparator()
    {
        // The separator is placed between label parts and is always followed by ";".
        return (string)this.attributes.aayy(DmlChartDataLabelAttrs.Separator);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSeparator(string value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.Separator, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowBubbleSize()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowBubbleSize);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowBubbleSize(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowBubbleSize, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowCatName()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowCatName);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowCatName(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowCatName, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowLegendKey()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowLegendKey);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowLegendKey(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowLegendKey, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowPercent()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowPercent);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowPercent(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowPercent, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowSeriesName()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowSerName);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowSeriesName(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowSerName, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowValue()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowVal);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowValue(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowVal, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowLeaderLines()
    {
        return (bool)this.attributes.aayy(DmlChartDataLabelAttrs.ShowLeaderLines);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowLeaderLines(bool value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.ShowLeaderLines, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeProperties GetShapeProperties()
    {
        // Created on first read and stored, so callers can edit the returned object in place
        // without a null check.
        if (this.attributes.aayy(DmlChartDataLabelAttrs.SpPr) == null)
        {
            this.attributes.aayy(DmlChartDataLabelAttrs.SpPr, new ShapeProperties());
        }
        return (ShapeProperties)this.attributes.aayy(DmlChartDataLabelAttrs.SpPr);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartLabelProvider GetText()
    {
        return (ChartLabelProvider)this.attributes.aayy(DmlChartDataLabelAttrs.Tx);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetText(ChartLabelProvider value)
    {
        this.attributes.aayy(DmlChartDataLabelAttrs.Tx, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TextProperties GetTextProperties()
    {
        if (this.attributes.aayy(DmlChartDataLabelAttrs.TxPr) == null)
        {
            this.attributes.aayy(DmlChartDataLabelAttrs.TxPr, new TextProperties());
        }
        return (TextProperties)this.attributes.aayy(DmlChartDataLabelAttrs.TxPr);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeProperties LeaderLines()
    {
        // Public, but follows the same create-on-first-read pattern as the shape and text
        // properties.
        if (this.attributes.aayy(DmlChartDataLabelAttrs.LeaderLines) == null)
        {
            this.attributes.aayy(DmlChartDataLabelAttrs.LeaderLines, new ShapeProperties());
        }
        return (ShapeProperties)this.attributes.aayy(DmlChartDataLabelAttrs.LeaderLines);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal AttributeStore Attributes()
    {
        // Returns the live backing store, so writes through it change this object's settings.
        return this.attributes;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private string GetFormatCode()
    {
        // With no number format the code is the empty string, which FormatValue then passes to
        // ajad and abqn.
        if (this.GetNumberFormat() == null)
        {
            return "";
        }
        return this.GetNumberFormat().aayh();
    }

    internal void ApplyLabel(DataPoint2 point)
    {
        // Existing text is kept, so the label is only built once. ajae turns the built string into
        // the ChartLabelProvider stored as text.
        if (this.GetText() == null)
        {
            this.SetText(ChartDrawing.ajae(this.BuildLabelText(point)));
        }
    }
    private string BuildLabelText(DataPoint2 point)
    {
        // Parts are appended in this order: series name, category name, value, bubble size,
        // percent. For example, with series name "S", value 5, separator "," and both flags on,
        // the result is "S,;5".
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        if (this.GetShowSeriesName())
        {
            this.AppendSeparator(stringBuilder);
            stringBuilder.Append(point.aqob());
        }
        if (this.GetShowCatName())
        {
            this.AppendSeparator(stringBuilder);
            // The category text comes from the aqnp collection at this label's index, read through
            // the same text accessor GetLabel uses.
            stringBuilder.Append(point.aqnp().atgi(this.GetIndex()).__nd4735e3a265e16eee03f5971());
        }
        if (this.GetShowValue())
        {
            this.AppendSeparator(stringBuilder);
            // Value and bubble size both come from the entry at this label's index and both pass
            // through FormatValue.
            stringBuilder.Append(this.FormatValue(point.aqnr().atgi(this.GetIndex())));
        }
        if (this.GetShowBubbleSize())
        {
            this.AppendSeparator(stringBuilder);
            stringBuilder.Append(this.FormatValue(point.aqnt().atgi(this.GetIndex())));
        }
        if (this.GetShowPercent())
        {
            this.AppendSeparator(stringBuilder);
            // The fraction is this point's value over the total from aqnr().atgk(). A missing
            // point counts as 0. In float division a zero total gives infinity or NaN rather than
            // an exception.
            float total = point.aqnr().atgk();
            float num = GetValue(point.aqnr().atgi(this.GetIndex())) / total;
            // P0 rounds to a whole percent with the current culture's symbol, so 3 of 12 gives
            // 0.25, shown as 25 percent.
            stringBuilder.AppendFormat("{0:P0}", num);
        }
        return stringBuilder.ToString();
    }
    private string FormatValue(DataPoint point)
    {
        string format = this.GetFormatCode();
        // When percent is shown and ajad accepts the format, the format is dropped, so abqn below
        // judges a null format.
        if (this.GetShowPercent() && ChartDrawing.ajad(format))
        {
            format = null;
        }
        // When abqn accepts the format, the numeric value is formatted with it; otherwise the
        // point's own text is returned. A null point gives 0 or "".
        if (FontNameHelper.abqn(format))
        {
            return GetValue(point).ToString(format);
        }
        return GetLabel(point);
    }
    private static string GetLabel(DataPoint point)
    {
        if (point == null)
        {
            return "";
        }
        return point.__nd4735e3a265e16eee03f5971();
    }
    private static float GetValue(DataPoint point)
    {
        if (point == null)
        {
            return 0f;
        }
        return point.__n6b86b273ff34fce19d6b804e();
    }
    private void AppendSeparator(System.Text.StringBuilder builder)
    {
        // An empty builder takes no separator, so the first part has none. If an earlier enabled
        // part appended an empty string, the next part also gets no separator.
        if (builder.Length == 0)
        {
            return;
        }
        builder.Append(this.GetSeparator());
        builder.Append(";");
    }
}
