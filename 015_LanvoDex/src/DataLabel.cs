/*
 * Holds the formatting settings of one chart data label in an attribute set and can build the
 * label's display text from a data set. Each property reads or writes one keyed entry of that set,
 * casting to its own type. ApplyTo fills Text only when none is set. It does this through
 * ResolveText, which joins the enabled parts in a fixed order (series name, category, value,
 * bubble size, percent), all taken from the data point at Index and joined by Separator.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents formatting settings of data labels
/// </summary>
internal class DataLabel
{
    #region Fields

    /// <summary>
    /// This is the only backing store. Every property reads and writes it by key, and Attributes
    /// returns it, so changes made through either path are seen by both.
    /// </summary>
    private readonly AttributeSet _attrs;

    #endregion

    #region Constructors

    internal DataLabel(AttributeSet attrs)
    {
        // Wraps a new AttributeSet built from the one passed in, rather than keeping the caller's
        // instance.
        _attrs = new AttributeSet(attrs);
    }

    #endregion

    #region Properties

    internal bool Delete
    {
        // The cast unboxes the stored value, so the entry must hold a bool; a null entry throws
        // instead of reading as false.
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.Delete); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.Delete, value); }
    }

    internal DataLabelPosition Position
    {
        get { return (DataLabelPosition)_attrs.GetProperty(DmlChartDataLabelAttrs.DLblPos); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.DLblPos, value); }
    }

    internal int Index
    {
        get { return (int)_attrs.GetProperty(DmlChartDataLabelAttrs.Idx); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.Idx, value); }
    }

    internal ChartAreaSpec Layout
    {
        get { return (ChartAreaSpec)_attrs.GetProperty(DmlChartDataLabelAttrs.Layout); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.Layout, value); }
    }

    internal NumberFormatInfo2 NumberFormat
    {
        get { return (NumberFormatInfo2)_attrs.GetProperty(DmlChartDataLabelAttrs.NumFmt); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.NumFmt, value); }
    }

    internal string Separator
    {
        get { return (string)_attrs.GetProperty(DmlChartDataLabelAttrs.Separator); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.Separator, value); }
    }

    internal bool ShowBubbleSize
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowBubbleSize); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowBubbleSize, value); }
    }

    internal bool ShowCategoryName
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowCatName); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowCatName, value); }
    }

    internal bool ShowLegendKey
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowLegendKey); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowLegendKey, value); }
    }

    internal bool ShowPercent
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowPercent); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowPercent, value); }
    }

    internal bool ShowSeriesName
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowSerName); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowSerName, value); }
    }

    internal bool ShowValue
    {
        get { return (bool)_attrs.GetProperty(DmlChartDataLabelAttrs.ShowVal); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.ShowVal, value); }
    }

    internal ChartLines ShapeProperties
    {
        get {
        // Creates an empty ChartLines on first read and stores it, so this getter never returns
        // null and later reads return the same object for callers to modify.
        if (_attrs.GetProperty(DmlChartDataLabelAttrs.SpPr) == null)
            _attrs.SetProperty(DmlChartDataLabelAttrs.SpPr, new ChartLines());
        return (ChartLines)_attrs.GetProperty(DmlChartDataLabelAttrs.SpPr); }
    }

    internal ElementStyle2 Text
    {
        get { return (ElementStyle2)_attrs.GetProperty(DmlChartDataLabelAttrs.Tx); }
        set { _attrs.SetProperty(DmlChartDataLabelAttrs.Tx, value); }
    }

    internal SeriesContainer TextProperties
    {
        get
        {
            // Same lazy creation as ShapeProperties, so the text properties object always exists
            // after the first read.
            if (_attrs.GetProperty(DmlChartDataLabelAttrs.TxPr) == null)
                _attrs.SetProperty(DmlChartDataLabelAttrs.TxPr, new SeriesContainer());
            return (SeriesContainer)_attrs.GetProperty(DmlChartDataLabelAttrs.TxPr);
        }
    }

    internal AttributeSet Attributes
    {
        get { return _attrs; }
    }

    private string FormatCode
    {
        // Yields an empty string when no number format is set, and that empty code is what
        // ResolveText then passes to IsNumberFormat.
        get { return NumberFormat == null ? "" : NumberFormat.FormatCode; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Text that is already set is kept; only a missing text is generated from the data set.
    /// </summary>
    internal void ApplyTo(DmlChartDataSet dataSet)
    {
        if (Text == null)
            Text = ShapeStyler.CreateText(ResolveText(dataSet));
    }

    /// <summary>
    /// Appends each enabled part in this fixed order. For example, series "Sales", category "Q1"
    /// and value "4" with separator ", " give "Sales, Q1, 4".
    /// </summary>
    private string ResolveText(DmlChartDataSet dataSet)
    {
        StringBuilder resolveText = new StringBuilder();

        if (this.ShowSeriesName)
        {
            AppendSeparator(resolveText);
            resolveText.Append(dataSet.SeriesName);
        }

        if (this.ShowCategoryName)
        {
            AppendSeparator(resolveText);
            resolveText.Append(dataSet.Categories.Get(this.Index).Text);
        }

        if (this.ShowValue)
        {
            AppendSeparator(resolveText);

            string formattedNumber;
            // When the code counts as a number format, the point's Rank is formatted with it as a
            // .NET custom format string; otherwise the point's own Text is used unchanged.
            if (NameComparer.IsNumberFormat(FormatCode))
            {
                float value = dataSet.Values.Get(this.Index).Rank;
                formattedNumber = value.ToString(FormatCode);
            }
            else
                formattedNumber = dataSet.Values.Get(this.Index).Text;

            resolveText.Append(formattedNumber);
        }

        if (this.ShowBubbleSize)
        {
            AppendSeparator(resolveText);

            string bubbleSize = dataSet.BubbleSizes.Get(this.Index).Text;

            resolveText.Append(bubbleSize);
        }

        if (this.ShowPercent)
        {
            AppendSeparator(resolveText);

            // The percent is the point's Rank divided by the sum of Rank over all RowCount rows of
            // the data set.
            float total = 0;
            int index = 0;

            while (index < dataSet.RowCount())
            {
                total += dataSet.Values.Get(index).Rank;
                index++;
            }

            float app = dataSet.Values.Get(this.Index).Rank / total;

            // For example, values 2, 3 and 5 with Index 1 give 3 / 10 = 0.3, which "###.0%"
            // renders as "30.0%".
            resolveText.AppendFormat("{0:###.0%}", app);
        }

        return resolveText.ToString();
    }

    private void AppendSeparator(StringBuilder resolveText)
    {
        // The separator goes only between parts, never before the first, and a null Separator
        // appends nothing.
        if (resolveText.Length > 0)
        {
            resolveText.Append(this.Separator);
            resolveText.Append("");
        }
    }
    #endregion
}
