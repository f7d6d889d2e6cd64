/*
 * Wraps a chart data label's attribute set with typed getters and setters and, when the label has
 * no explicit text, builds that text from one point of a series. Each accessor reads or writes one
 * DmlChartDataLabelAttrs key on the stored DataLabelAttributes and casts the result to its type.
 * WriteLabel calls BuildLabelText. That method reads the show flags, the index and the number
 * format, fetches the matching items from the series, and joins them in a fixed order through
 * AppendSeparator before the result is stored as the label's text source.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabel
{
    /// <summary>
    /// Backing store for every label property; GetAttributes returns this instance, not the object
    /// passed to the constructor.
    /// </summary>
    private readonly DataLabelAttributes _attributes;

    internal DataLabel(DataLabelAttributes attributes) {
        _attributes = new DataLabelAttributes(attributes);
    }

    /// <summary>
    /// If the store holds null for a key, the unboxing casts to bool or int in these getters throw
    /// rather than yield false or 0.
    /// </summary>
    internal bool GetDelete()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.Delete);
    }

    internal void SetDelete(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.Delete, value);
    }

    internal DataLabelPosition GetPosition()
    {
        return (DataLabelPosition)_attributes.GetAttribute(DmlChartDataLabelAttrs.DLblPos);
    }

    internal void SetPosition(DataLabelPosition value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.DLblPos, value);
    }

    internal int GetIndex()
    {
        // The index picks the point within the series, and BuildLabelText uses it for the
        // category, value and bubble-size items alike.
        return (int)_attributes.GetAttribute(DmlChartDataLabelAttrs.Idx);
    }

    internal void SetIndex(int value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.Idx, value);
    }

    internal ChartLayout GetLayout()
    {
        return (ChartLayout)_attributes.GetAttribute(DmlChartDataLabelAttrs.Layout);
    }

    internal void SetLayout(ChartLayout value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.Layout, value);
    }

    internal NumberFormat GetNumberFormat()
    {
        return (NumberFormat)_attributes.GetAttribute(DmlChartDataLabelAttrs.NumFmt);
    }

    internal void SetNumberFormat(NumberFormat value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.NumFmt, value);
    }

    internal string GetSeparator()
    {
        return (string)_attributes.GetAttribute(DmlChartDataLabelAttrs.Separator);
    }

    internal void SetSeparator(string value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.Separator, value);
    }

    internal bool GetShowBubbleSize()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize);
    }

    internal void SetShowBubbleSize(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, value);
    }

    internal bool GetShowCategoryName()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowCatName);
    }

    internal void SetShowCategoryName(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, value);
    }

    internal bool GetShowLegendKey()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowLegendKey);
    }

    internal void SetShowLegendKey(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, value);
    }

    internal bool GetShowPercent()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowPercent);
    }

    internal void SetShowPercent(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, value);
    }

    internal bool GetShowSeriesName()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowSerName);
    }

    internal void SetShowSeriesName(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, value);
    }

    internal bool GetShowValue()
    {
        return (bool)_attributes.GetAttribute(DmlChartDataLabelAttrs.ShowVal);
    }

    internal void SetShowValue(bool value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.ShowVal, value);
    }

    internal GdiObjectPair GetShapeProperties()
    {
        // A default object is created and stored on first access, then read back from the store,
        // so callers always get a non-null object and later calls read the same entry.
        if (_attributes.GetAttribute(DmlChartDataLabelAttrs.SpPr) == null)
        {
            _attributes.SetAttribute(DmlChartDataLabelAttrs.SpPr, new GdiObjectPair());
        }
        return (GdiObjectPair)_attributes.GetAttribute(DmlChartDataLabelAttrs.SpPr);
    }

    internal SeriesNameSource GetText()
    {
        return (SeriesNameSource)_attributes.GetAttribute(DmlChartDataLabelAttrs.Tx);
    }

    internal void SetText(SeriesNameSource value)
    {
        _attributes.SetAttribute(DmlChartDataLabelAttrs.Tx, value);
    }

    internal TextProperties GetTextProperties()
    {
        // Same lazy default as GetShapeProperties, here with a new TextProperties.
        if (_attributes.GetAttribute(DmlChartDataLabelAttrs.TxPr) == null)
        {
            _attributes.SetAttribute(DmlChartDataLabelAttrs.TxPr, new TextProperties());
        }
        return (TextProperties)_attributes.GetAttribute(DmlChartDataLabelAttrs.TxPr);
    }

    internal DataLabelAttributes GetAttributes()
    {
        return _attributes;
    }

    private string GetNumberFormatCode()
    {
        // With no number format this returns an empty string, which makes BuildLabelText fall back
        // to the value's own text.
        if (GetNumberFormat() == null)
        {
            return "";
        }
        return GetNumberFormat().GetFormatCode();
    }

    internal void WriteLabel(ChartSeries series)
    {
        // A stored text source takes precedence, and text is built only when none is set; once
        // built, later calls leave it in place even if the show flags change.
        if (GetText() == null)
        {
            SetText(AxisMath.CreateTextSource(BuildLabelText(series)));
        }
    }

    private string BuildLabelText(ChartSeries series)
    {
        // Parts are added in the order series name, category, value, bubble size, percent, each
        // gated by its flag; with ShowSerName and ShowVal, separator ", ", name "Sales" and value
        // text "12", the result is "Sales, 12".
        StringBuilder builder = new StringBuilder();

        if (GetShowSeriesName())
        {
            AppendSeparator(builder);
            builder.Append(series.GetName());
        }

        if (GetShowCategoryName())
        {
            AppendSeparator(builder);
            builder.Append(series.GetCategories().GetItem(GetIndex()).GetText());
        }

        if (GetShowValue())
        {
            AppendSeparator(builder);
            string valueText;
            // A non-empty format code is applied to the numeric value through float.ToString, so
            // code "0.00" turns 12.5 into "12.50" under a period-decimal culture; without a code
            // the point's stored text is used unchanged.
            if (CommonHelpers.IsNotEmpty(GetNumberFormatCode()))
            {
                float value = series.GetValues().GetItem(GetIndex()).GetValueInternal();
                valueText = value.ToString(GetNumberFormatCode());
            }
            else
            {
                valueText = series.GetValues().GetItem(GetIndex()).GetText();
            }
            builder.Append(valueText);
        }

        if (GetShowBubbleSize())
        {
            AppendSeparator(builder);
            string bubbleSize = series.GetBubbleSizes().GetItem(GetIndex()).GetText();
            builder.Append(bubbleSize);
        }

        if (GetShowPercent())
        {
            AppendSeparator(builder);
            // The share is taken over items 0 to GetValueCount()-1, so values 1, 3 and 4 at index
            // 1 give 3/8 = 0.375, and a zero total yields a non-finite float rather than an
            // exception.
            float total = 0f;
            for (int i = 0; i < series.GetValueCount(); i++)
            {
                total += series.GetValues().GetItem(i).GetValueInternal();
            }
            float percent = series.GetValues().GetItem(GetIndex()).GetValueInternal() / total;
            builder.AppendFormat("", percent);
        }

        return builder.ToString();
    }

    private void AppendSeparator(StringBuilder builder)
    {
        // The first part gets no separator before it, so a one-part label has none; a null
        // separator appends nothing and the parts run together.
        if (builder.Length == 0)
        {
            return;
        }
        builder.Append(GetSeparator());
        builder.Append("");
    }
}
