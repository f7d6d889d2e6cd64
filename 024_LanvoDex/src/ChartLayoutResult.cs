/*
 * Builds one legend-style entry: a text label set to the right of a geometry's bounds, with an
 * optional marker, grouped into one LayoutElement2 and stored with its overall size. Create
 * measures the text with LabelLayout2, moves the text group to its offset, adds the marker first
 * and the label second to a new group, and returns both.
 */
using System;
using System.Drawing;

internal class ChartLayoutResult
{
    private readonly System.Drawing.SizeF size;
    private readonly LayoutElement2 group;

    internal ChartLayoutResult(LayoutElement2 layoutGroup, System.Drawing.SizeF layoutSize)
    {
        group = layoutGroup;
        size = layoutSize;
    }

    internal static ChartLayoutResult Create(string text, ChartWorkbook workbook, ChartLines lines, LegendGeometry legend, TreeNode marker, float entryHeight, float maxWidth, ChartContext context)
    {
        ChartDataSource source = ChartFormatHelper.CreateStringCollection(text);
        LabelLayout2 sizeMetricsRecord = LabelLayout2.Create(source, workbook, lines, context.ahlq().owu().ovr(), context.ahlq().owu().ovt(), maxWidth, context, (FillStyle)context.ahlq().oxf(), false);
        float axisMinimum = ChartFormatHelper.ComputeAxisMinimum(workbook, context, false);
        System.Drawing.RectangleF rectangleF1 = legend.Bounds();
        float x = rectangleF1.X;
        rectangleF1 = legend.Bounds();
        float width = rectangleF1.Width;
        // The label starts a quarter of the entry height past the right edge of the bounds; for
        // example X 10, width 20 and entryHeight 8 give 32.
        float labelX = x + width + entryHeight / 4f;
        // Centres the text vertically in the entry: entryHeight 12 and an axis minimum of 8 give
        // 2.
        float labelY = (entryHeight - axisMinimum) / 2f;
        sizeMetricsRecord.Group().Page().alhe(labelX, labelY);
        LayoutElement2 sprite = new LayoutElement2();
        if (marker != null)
            sprite.Add3(marker);
        sprite.Add3(sizeMetricsRecord.Group());
        // The entry is never shorter than entryHeight, even when the text is.
        float height = Math.Max(sizeMetricsRecord.Bounds().Height, entryHeight);
        // The width includes the labelX offset, so it runs from the entry's origin to the end of
        // the text.
        System.Drawing.SizeF resultSize = new System.Drawing.SizeF(sizeMetricsRecord.Bounds().Width + labelX, height);
        return new ChartLayoutResult(sprite, resultSize);
    }

    internal LayoutElement2 Group()
    {
        return group;
    }

    internal System.Drawing.SizeF Size()
    {
        return size;
    }
}
