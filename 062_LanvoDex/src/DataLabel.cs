/// <summary>
/// Keeps a set of chart data label attributes and exposes typed get/set pairs, each of which casts
/// or stores the value under one DmlChartDataLabelAttrs key. The shape and text property getters
/// create and store an empty object on first read, so callers always get an instance they can edit.
/// ApplyDataSource fills in the label text only when no text is present yet. It builds that text
/// from the chart in a fixed order: series label, category text, value, bubble size, then percent.
/// Each part after the first is preceded by the separator and a space.
/// </summary>
internal class DataLabel {
    /// <summary>
    /// Every accessor reads and writes through this object, so it holds the label's whole state.
    /// </summary>
    private readonly DataLabelDefaults attributes;

    internal DataLabel(DataLabelDefaults source) {
        // A new DataLabelDefaults is built from the source and kept, so later setters act on this
        // object and not on the reference that was passed in.
        this.attributes = new DataLabelDefaults(source);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetDelete() {
        // This is an unboxing cast: a stored null or a value that is not a bool makes it throw,
        // and the same holds for the other bool and int getters.
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Delete);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDelete(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Delete, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition GetPosition() {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.DLblPos);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPosition(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.DLblPos, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndex() {
        // The index selects which data point this label describes. BuildText passes it to each
        // series lookup and to the percent calculation.
        return (int)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Idx);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(int value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Idx, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutSettings GetLayout() {
        return (LayoutSettings)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Layout);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayout(LayoutSettings value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Layout, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LabelOptions GetNumberFormat() {
        // This may return null. GetFormatCode checks for that before reading Name.
        return (LabelOptions)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.NumFmt);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNumberFormat(LabelOptions value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.NumFmt, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetSeparator() {
        // A null separator appends nothing in StringBuilder.Append, so the parts would then be
        // joined by the space alone.
        return (string)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Separator);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSeparator(string value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Separator, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowBubbleSize() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowBubbleSize);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowBubbleSize(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowBubbleSize, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowCatName() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowCatName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowCatName(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowCatName, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowLegendKey() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowLegendKey);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowLegendKey(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowLegendKey, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowPercent() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowPercent);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowPercent(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowPercent, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowSerName() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowSerName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowSerName(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowSerName, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShowVal() {
        return (bool)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowVal);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowVal(bool value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowVal, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesStyle GetShapeProperties() {
        // This creates the style on first read and stores it, so later reads return the same
        // instance and edits made to it persist.
        if (this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr) == null) {
            this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr, new SeriesStyle());
        }
        return (SeriesStyle)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SeriesTextSource GetText() {
        // Unlike the shape and text property getters, this one creates nothing. A null result is
        // what ApplyDataSource treats as "no text yet".
        return (SeriesTextSource)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Tx);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetText(SeriesTextSource value) {
        this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Tx, value);
        return;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartDocument2 GetTextProperties() {
        // This creates the text properties lazily, in the same way as GetShapeProperties, so the
        // returned object is the one that is stored.
        if (this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr) == null) {
            this.attributes.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr, new ChartDocument2());
        }
        return (ChartDocument2)this.attributes.GetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal DataLabelDefaults GetAttributes() {
        // The stored object itself is returned, so changes made through it change this label.
        return this.attributes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private string GetFormatCode() {
        // An empty string means "no format code", and BuildText then falls back to the point's
        // Text().
        if (this.GetNumberFormat() == null) {
            return "";
        }
        return this.GetNumberFormat().Name;
    }

    internal void ApplyDataSource(ChartModel chart) {
        // Text set earlier by SetText or by a previous call is kept. Changing the Show flags after
        // the first call therefore does not rebuild the text.
        if (this.GetText() == null) {
            this.SetText(TextLayoutHelper.CreateTextContainer(this.BuildText(chart)));
        }
        return;
    }

    private string BuildText(ChartModel chart) {
        // Each enabled flag adds one part, in this order. For example, with ShowSerName and
        // ShowVal set, separator ",", chart label "Sales" and value text "42", the result is
        // "Sales, 42". With no flags set the result is empty.
        var builder = new System.Text.StringBuilder();
        if (this.GetShowSerName()) {
            this.AppendSeparator(builder);
            builder.Append(chart.Label());
        }
        if (this.GetShowCatName()) {
            this.AppendSeparator(builder);
            // The category text comes from PrimarySeries at this label's index.
            builder.Append(chart.PrimarySeries().ᜀ(this.GetIndex()).Text());
        }
        if (this.GetShowVal()) {
            this.AppendSeparator(builder);
            // When a format code exists, the point's numeric Value() is formatted with it.
            // Otherwise the point's own Text() is used as it stands.
            var value = sprᾘ.IsNotNullOrEmpty(this.GetFormatCode()) ? chart.TertiarySeries().ᜀ(this.GetIndex()).Value().ToString(this.GetFormatCode()) : chart.TertiarySeries().ᜀ(this.GetIndex()).Text();
            builder.Append(value);
        }
        if (this.GetShowBubbleSize()) {
            this.AppendSeparator(builder);
            // The bubble size is taken as text from MainSeries at the same index, with no format
            // code applied.
            var bubbleSize = chart.MainSeries().ᜀ(this.GetIndex()).Text();
            builder.Append(bubbleSize);
        }
        if (this.GetShowPercent()) {
            this.AppendSeparator(builder);
            // This sums Value() over indices 0 to PointCount()-1 of TertiarySeries, the same
            // series the value part reads.
            var index = 0;
            var total = 0f;
            while (index < chart.PointCount()) {
                total += chart.TertiarySeries().ᜀ(index).Value();
                ++index;
            }
            // For example, values 10, 30 and 60 with index 1 give 30 / 100 = 0.3. The "0.0%"
            // format multiplies by 100 and shows one decimal, so the result is "30.0%".
            var percent = chart.TertiarySeries().ᜀ(this.GetIndex()).Value() / total;
            builder.AppendFormat("{0:0.0%}", percent);
        }
        return builder.ToString();
    }

    private void AppendSeparator(System.Text.StringBuilder builder) {
        // The separator goes only between parts, so the first part appended never has a leading
        // separator.
        if (builder.Length > 0) {
            builder.Append(this.GetSeparator());
            builder.Append(" ");
        }
        return;
    }
}
