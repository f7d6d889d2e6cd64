/*
 * Gives typed get/set access to a chart data label's attributes, each stored in a
 * DataLabelSettings under a DmlChartDataLabelAttrs key. The accessor builds its own settings
 * object from the one passed in, and GetAttributes hands that object back. Shape properties, text
 * properties and leader lines are created on first read. AppendLabelText builds the label text
 * from a ChartSeries when none is set, combining the shown parts with the separator.
 * ElementVisitor2 is a base class whose visit methods do nothing until a subclass overrides them.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Text;

internal class DataLabelAccessor {
    private readonly DataLabelSettings settings;

    internal DataLabelAccessor(DataLabelSettings A_0) {
        // Later Set calls change this accessor's settings object, not the A_0 argument object.
        settings = new DataLabelSettings(A_0);
    }

    /// <summary>Gets the Dml chart data label delete state.</summary>
    internal bool GetDelete() {
        // Unlike the other getters, this reads through GetOrDefault, so an unset Delete attribute
        // gives the settings' default rather than the plain Get result.
        return (bool)settings.GetOrDefault(DmlChartDataLabelAttrs.Delete);
    }

    internal void SetDelete(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.Delete, A_0);
    }

    /// <summary>Gets the chart's data label position.</summary>
    internal DataLabelPosition GetLabelPosition() {
        return (DataLabelPosition)
               settings.Get(DmlChartDataLabelAttrs.DLblPos);
    }

    internal void SetLabelPosition(DataLabelPosition A_0) {
        settings.Set(DmlChartDataLabelAttrs.DLblPos, A_0);
    }

    /// <summary>Gets the index of the data point the data label is attached to.</summary>
    internal int GetIndex() {
        return (int) settings.Get(DmlChartDataLabelAttrs.Idx);
    }

    internal void SetIndex(int A_0) {
        settings.Set(DmlChartDataLabelAttrs.Idx, A_0);
    }

    /// <summary>Gets the manual layout of the data label.</summary>
    internal ChartFormat GetLayout() {
        return (ChartFormat) settings.Get(DmlChartDataLabelAttrs.Layout);
    }

    internal void SetLayout(ChartFormat A_0) {
        settings.Set(DmlChartDataLabelAttrs.Layout, A_0);
    }

    /// <summary>Gets the number format of the data label.</summary>
    internal PageSettings2 GetNumberFormat() {
        return (PageSettings2) settings.Get(DmlChartDataLabelAttrs.NumFmt);
    }

    internal void SetNumberFormat(PageSettings2 A_0) {
        settings.Set(DmlChartDataLabelAttrs.NumFmt, A_0);
    }

    /// <summary>Gets the separator put between the data labels that are shown.</summary>
    internal string GetSeparator() {
        return (string) settings.Get(DmlChartDataLabelAttrs.Separator);
    }

    internal void SetSeparator(string A_0) {
        settings.Set(DmlChartDataLabelAttrs.Separator, A_0);
    }

    /// <summary>Gets a flag whether the bubble size should be shown.</summary>
    internal bool GetShowBubbleSize() {
        return (bool)settings.Get(DmlChartDataLabelAttrs.ShowBubbleSize);
    }

    internal void SetShowBubbleSize(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowBubbleSize, A_0);
    }

    /// <summary>Gets a flag whether the category name should be shown.</summary>
    internal bool GetShowCategoryName() {
        return (bool)settings.Get(DmlChartDataLabelAttrs.ShowCatName);
    }

    internal void SetShowCategoryName(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowCatName, A_0);
    }

    /// <summary>Gets a flag whether the legend key should be shown.</summary>
    internal bool GetShowLegendKey() {
        return
            (bool)settings.Get(DmlChartDataLabelAttrs.ShowLegendKey);
    }

    internal void SetShowLegendKey(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowLegendKey, A_0);
    }

    /// <summary>Gets a flag whether the percentage should be shown.</summary>
    internal bool GetShowPercent() {
        return
            (bool)settings.Get(DmlChartDataLabelAttrs.ShowPercent);
    }

    internal void SetShowPercent(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowPercent, A_0);
    }

    /// <summary>Gets a flag whether the series name should be shown.</summary>
    internal bool GetShowSeriesName() {
        return (bool)settings.Get(DmlChartDataLabelAttrs.ShowSerName);
    }

    internal void SetShowSeriesName(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowSerName, A_0);
    }

    /// <summary>Gets a flag whether the data value should be shown.</summary>
    internal bool GetShowValue() {
        return (bool)settings.Get(DmlChartDataLabelAttrs.ShowVal);
    }

    internal void SetShowValue(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowVal, A_0);
    }

    /// <summary>Gets a flag whether leader lines should be shown.</summary>
    internal bool GetShowLeaderLines() {
        return
            (bool)settings.Get(DmlChartDataLabelAttrs.ShowLeaderLines);
    }

    internal void SetShowLeaderLines(bool A_0) {
        settings.Set(DmlChartDataLabelAttrs.ShowLeaderLines, A_0);
    }

    /// <summary>Gets the shape properties of the data label.</summary>
    internal LineStyle GetShapeProperties() {
        // A LineStyle is created and stored on first read, so later calls return that same
        // instance and edits made to it stay in the settings.
        if (settings.Get(DmlChartDataLabelAttrs.SpPr) == null) {
            settings.Set(
                DmlChartDataLabelAttrs.SpPr,
                new LineStyle());
        }
        return
            (LineStyle)settings.Get(DmlChartDataLabelAttrs.SpPr);
    }

    internal ChartContext GetText() {
        return (ChartContext) settings.Get(DmlChartDataLabelAttrs.Tx);
    }

    internal void SetText(ChartContext A_0) {
        settings.Set(DmlChartDataLabelAttrs.Tx, A_0);
    }

    /// <summary>Gets the text properties of the data label.</summary>
    internal ChartDataContainer GetTextProperties() {
        // As with shape properties, the container is stored on first read so changes made through
        // the returned object persist.
        if (settings.Get(DmlChartDataLabelAttrs.TxPr) == null) {
            settings.Set(DmlChartDataLabelAttrs.TxPr, new
                ChartDataContainer());
        }
        return
            (ChartDataContainer)settings.Get(DmlChartDataLabelAttrs.TxPr);
    }

    /// <summary>Gets the leader lines of the data label.</summary>
    public LineStyle GetLeaderLines() {
        if (settings.Get(
            DmlChartDataLabelAttrs.LeaderLines) == null) {
            settings.Set(
                DmlChartDataLabelAttrs.LeaderLines,
                new LineStyle());
        }
        return
            (LineStyle)settings.Get(DmlChartDataLabelAttrs.LeaderLines);
    }

    internal DataLabelSettings GetAttributes() {
        // Returns the live settings object, so changes made through it are seen by every getter
        // here.
        return settings;
    }

    private string GetFormatCode() {
        // A missing number format becomes "", which FormatValue passes on to Guard.abpq.
        return GetNumberFormat() == null ? "" : GetNumberFormat().Name;
    }

    internal void AppendLabelText(ChartSeries A_0) {
        // Explicit label text wins: generated text is stored only when none exists, so later calls
        // do not rebuild or overwrite it.
        if (GetText() == null) {
            SetText(NumberFormatter.CreateTextDocument(BuildLabelText(A_0)));
        }
    }

    /// <summary>
    /// Parts are added in a fixed order: series name, category name, value, bubble size, then
    /// percent. For example, with series name and value shown and separator ",", the result is
    /// "Name, 5". The category, value, bubble size and percent parts all read the point at
    /// GetIndex.
    /// </summary>
    private string BuildLabelText(ChartSeries A_0) {
        StringBuilder a = new StringBuilder();
        if (GetShowSeriesName()) {
            AppendSeparator(a);
            a.Append(A_0.aqnl());
        }
        if (GetShowCategoryName()) {
            AppendSeparator(a);
            a.Append(A_0.aqmz().atft(GetIndex()).__nd4735e3a265e16eee03f5971());
        }
        if (GetShowValue()) {
            AppendSeparator(a);
            a.Append(FormatValue(A_0.aqnb().atft(GetIndex())));
        }
        if (GetShowBubbleSize()) {
            AppendSeparator(a);
            a.Append(FormatValue(A_0.aqnd().atft(GetIndex())));
        }
        if (GetShowPercent()) {
            AppendSeparator(a);
            // The percent is the point's value divided by what atfv returns for the same value
            // collection. The "0%" format multiplies by 100 and rounds to a whole number, so 0.256
            // prints as "26%". A missing point counts as 0.
            float b = A_0.aqnb().atfv();
            float c = GetSegmentValue(A_0.aqnb().atft(GetIndex())) / b;
            a.AppendFormat("{0:0%}", c);
        }

        return a.ToString();
    }

    private string FormatValue(AxisSegment A_0) {
        string a = GetFormatCode();
        // A date format is not applied to a value while the percent is also shown, so the value
        // falls back to its plain text.
        if (GetShowPercent() && NumberFormatter.IsDateFormat(a)) {
            a = null;
        }
        // If Guard.abpq accepts the format code, the point's numeric value is formatted with it.
        // Otherwise the point's own text is used.
        if (Guard.abpq(a)) {
            float b = GetSegmentValue(A_0);
            return b.ToString(a);
        }
        return GetSegmentText(A_0);
    }

    private static string GetSegmentText(AxisSegment A_0) {
        // A null segment gives "" or 0 in these helpers, so a missing point adds an empty part
        // instead of throwing.
        return A_0 == null
            ? ""
            : A_0.__nd4735e3a265e16eee03f5971();
    }

    private static float GetSegmentValue(AxisSegment A_0) {
        return A_0 == null
            ? 0
            : A_0.__n6b86b273ff34fce19d6b804e();
    }

    private void AppendSeparator(StringBuilder A_0) {
        // Nothing is added before the first part, so the label never starts with a separator. A
        // separator is always followed by one space, and a null separator leaves only the space.
        if (A_0.Length > 0) {
            A_0.Append(GetSeparator());
            A_0.Append(" ");
        }
    }
}

internal class ElementVisitor2 {
    /// <summary>
    /// Every visit method is empty, so a subclass overrides only the element kinds it handles, and
    /// the rest are no-ops.
    /// </summary>
    public virtual void VisitRunText(RunElement A_0) {
    }

    public virtual void VisitRunWidth(RunElement A_0) {
    }

    public virtual void VisitCellText(CellElement A_0) {
    }

    public virtual void VisitCellWidth(CellElement A_0) {
    }

    public virtual void VisitFrameWidth(FrameElement A_0) {
    }
}
