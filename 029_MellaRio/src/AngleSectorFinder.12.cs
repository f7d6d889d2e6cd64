/*
 * Computes the size a chart data label will take up before it is drawn. It resolves the series and
 * the point, falling back to the series default point when the point is null. It then picks the
 * primary or secondary category axis and item list, and formats category, value and percentage
 * strings through CellTextRenderer.FormatValue. Unless custom text is set, it joins the enabled
 * parts with the label separator, measures the text, and adds padding and legend key space.
 */
using System.Collections;
using System.Drawing;

internal partial struct AngleSectorFinder
{
    internal static SizeF MeasureFormattedText(Canvas context, SegmentCollection segments, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double value)
    {
        DataSeries2 series = segments.GetSeries(seriesIndex);
        PageRenderer2 owner = series.GetOwner();
        DataPoint point = series.GetPoints().GetPoint(pointIndex);
        if (point == null)
            point = series.GetDefaultPoint();

        AxisScale3 axis;
        ArrayList items;
        // The series axis kind picks both the category axis and the matching item list, so
        // category values and their number formats come from the same side.
        if (series.GetAxisKind() == AxisKind.Primary)
        {
            axis = owner.LeftMargin();
            items = owner.Sheets().GetPrimaryItems();
        }
        else
        {
            axis = owner.RightMargin();
            items = owner.Sheets().GetSecondaryItems();
        }

        LabelElement label = point.GetDataLabel();
        string seriesName = series.GetName();
        bool showPercentage = label.ShowPercentage();

        string categoryFormat = "";
        bool categoryLinked = false;
        // An index outside the item list leaves an empty format and an unlinked flag, so the
        // category value is formatted without a category-specific format.
        if (pointIndex >= 0 && pointIndex < items.Count)
        {
            LabelItem item = (LabelItem)items[pointIndex];
            categoryFormat = item.GetNumberFormat();
            categoryLinked = item.UsesSourceFormat();
        }

        string categoryText;
        // An index outside the axis values gives a fixed fallback string from
        // RecordTableEnumerator.b instead of a formatted category.
        if (pointIndex >= 0 && pointIndex < axis.Values.Count)
            categoryText = CellTextRenderer.FormatValue(owner.PrintOptions(), axis.Values[pointIndex], categoryFormat, categoryLinked);
        else
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);

        // Showing a percentage makes the value use the point's own format and source link, and it
        // also clears the label's value format.
        bool useSourceFormat = label.IsSourceLinked() || showPercentage;
        string valueFormat = showPercentage ? "" : label.GetNumberFormat();
        string valueText;
        // An index of -1 means no single point, so the value passed in by the caller is formatted
        // instead of the point's value.
        if (pointIndex == -1)
            valueText = CellTextRenderer.FormatValue(owner.PrintOptions(), value, valueFormat, label.ShowLegendKey());
        else if (useSourceFormat)
            valueText = CellTextRenderer.FormatValue(owner.PrintOptions(), point.GetValue(), point.GetNumberFormat(), point.IsSourceLinked());
        else
            valueText = CellTextRenderer.FormatValue(owner.PrintOptions(), point.GetValue(), valueFormat, label.ShowLegendKey());

        string percentageText;
        if (label.IsSourceLinked())
        {
            percentageText = CellTextRenderer.FormatValue(owner.PrintOptions(), percentage, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), false);
        }
        else
        {
            // An empty label format falls back to the same format string that the source-linked
            // branch uses.
            string percentageFormat = label.GetNumberFormat() == ""
                ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)
                : label.GetNumberFormat();
            percentageText = CellTextRenderer.FormatValue(owner.PrintOptions(), percentage, percentageFormat, label.ShowLegendKey());
        }

        string separator = CellTextRenderer.GetCellText(label);
        Font font = label.GetTextFormat().GetFont();
        int rotation = label.GetRotation();
        Alignment4 horizontalAlignment = label.GetHorizontalAlignment();
        Alignment4 verticalAlignment = label.GetVerticalAlignment();
        SizeF keySize = new SizeF((float)label.GetKeyWidth(), (float)label.GetKeyHeight());

        // Custom text replaces all generated parts. Otherwise parts are added in the order series
        // name, category, value, percentage, with a separator only when earlier text is non-empty.
        string text = "";
        if (label.GetCustomText() != null)
        {
            text = label.GetCustomText();
        }
        else
        {
            if (label.ShowSeriesName())
                text += seriesName;
            if (label.ShowCategoryName())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (label.ShowValue())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (showPercentage)
            {
                if (text != "")
                    text += separator;
                text += percentageText;
            }
        }

        Size textSize = TextMeasurer2.MeasureText(context, text, rotation, font, new SizeF(maxWidth, maxHeight), horizontalAlignment, verticalAlignment);
        // Empty text gives a zero size, so no padding or key space is reserved.
        if (text == "")
            return new SizeF(0f, 0f);

        SizeF result;
        // With a legend key, the width is the text plus the key plus padding on both sides. For
        // example, text 40 wide with a key 8 wide gives 48 + 2 * Padding. The key height is not
        // added.
        if (label.ShowLegendKey())
        {
            result = new SizeF(textSize.Width + keySize.Width, textSize.Height);
            result.Width += 2 * CellTextRenderer.Padding;
        }
        else
        {
            result = new SizeF(textSize.Width, textSize.Height);
        }
        // Height is padded on both sides for any non-empty text, while width is padded only when a
        // key is shown.
        result.Height += 2 * CellTextRenderer.Padding;
        return result;
    }
}
