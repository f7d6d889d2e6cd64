/*
 * Draws pie and doughnut chart series onto a Canvas by sending each chart type to its own drawing
 * routine. DrawSeries finds the group of series that share this series' visibility kind and chart
 * type, and only the first series in that group draws. DrawPieSlices, the single-series pie path,
 * makes several passes over the same points in a fixed order. It fills the slices, then draws
 * their outlines, then builds the percentage label text, and last places the labels and callouts.
 * Slice angles come from each point's absolute value divided by the sum of all of them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 图表绘制饼图类
/// </summary>
internal partial struct PieChartRenderer
{
    /// <summary>
    /// Multiplied by the pie radius to get the text height handed to callout drawing. For example,
    /// a radius of 40 and a scale of 0.1 give a height of 4.
    /// </summary>
    private static float LabelScale;
    private static float DefaultGap;

    /// <summary>
    /// 绘制基础方法
    /// </summary>
    /// <param name="canvas">绘图图面</param>
    /// <param name="rect">图表绘制区</param>
    /// <param name="series">要绘制的系列</param>
    internal static void DrawSeries(Canvas canvas, Rectangle rect, ChartSeries2 series)
    {
        PagePreview preview = series.Workbook();
        SegmentCollection segments = preview.PageListHost();
        AxisKind kind = series.Visibility();
        // The filter uses both the visibility kind and the series' chart type. Only series of the
        // same type are gathered into the list that the doughnut routines draw.
        IList list = segments.FilterByKeyAndMarkers(kind, new PatternKind2[] { series.NextToken() });
        // Only the series at position 0 of the filtered group goes on, so a group of matching
        // series is drawn once rather than once per series.
        int index = preview.PageListHost().IndexOfFiltered(series, series.Visibility(), new PatternKind2[] { series.NextToken() });
        if (index != 0)
            return;

        switch (series.NextToken())        // 不同的图表类型要作不同的绘制
        {
            case PatternKind2.Doughnut:
                DrawRingSegments(canvas, preview, rect, list);
                return;
            case PatternKind2.DoughnutExploded:
                LayoutRingLevel(canvas, preview, rect, list);
                return;
            case PatternKind2.Pie:
                FitBounds(canvas, preview, ref rect, series);
                DrawPieSlices(canvas, preview, rect, series);
                return;
            case PatternKind2.PieOfPie:
                Render(canvas, preview, rect, series);
                return;
            case PatternKind2.PieExploded:
                FitBounds(canvas, preview, ref rect, series);
                DrawPieSlices2(canvas, preview, rect, series);
                return;
            case PatternKind2.BarOfPie:
                DrawLabeledPie(canvas, preview, rect, series);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// 绘制单系列饼图
    /// </summary>
    /// <param name="canvas">绘图图面</param>
    /// <param name="preview">页面预览</param>
    /// <param name="rect">图表绘制区</param>
    /// <param name="series">要绘制的系列</param>
    private static void DrawPieSlices(Canvas canvas, PagePreview preview, Rectangle rect, ChartSeries2 series)
    {
        // Sums absolute values, so negative points take up the same arc as positive ones of the
        // same size. If every value is zero, nothing is drawn.
        int seriesIndex = series.SeriesIndex();
        double sum = 0d;
        SampleCollection2 points = series.Points();
        for (int i = 0; i < points.Count; i++)
        {
            sum += Math.Abs(points.GetSample(i).GetWidthValue());
        }
        if (sum == 0d)
            return;

        // Two angle systems run side by side. `start` is the GDI+ angle, clockwise from the
        // positive x-axis, so rotation 0 gives -90 and the first slice begins at the top. `cstart`
        // is the same position measured counterclockwise for PointOnCircle, so it goes down by
        // exactly as much as `start` goes up.
        double start = series.Rotation() - 90f;
        double csweep = 0d;
        double cstart = 90 - series.Rotation();
        GraphicsPath wholeCirclePath = new GraphicsPath();
        ArrayList pathList = new ArrayList();
        // The radius leaves room for the gap width as a percentage. A 200x100 area with gap 25
        // gives r = 50 / 1.25 = 40, centred in the area.
        double r = Math.Min(rect.Width, rect.Height) / 2d / (1f + series.GetGapWidth() / 100f);
        double centerX = rect.X + rect.Width / 2d, centerY = rect.Y + rect.Height / 2d;
        RectangleF rectf = new RectangleF((float)(centerX - r), (float)(centerY - r), (float)(2d * r), (float)(2d * r));

        for (int i = 0; i < points.Count; i++)           // 绘制各扇区
        {
            LayoutNode point = points.GetSample(i);
            csweep = ComputeArcAngle(points.GetSample(i).GetWidthValue(), sum);
            if (point.GetCachedHeight() > 0f)
            {
                // Slices with a positive cached height go through DrawRotatedBand before they are
                // filled. The canvas transform is then reset so it does not carry over to the next
                // slice.
                DrawRotatedBand(point, rectf, start, (double)(float)(csweep == 0d ? 0.01 : csweep), cstart);
                GraphicsPath p = new GraphicsPath();
                // A zero sweep is replaced by 0.01 degrees so that AddPie always gets a non-zero
                // angle.
                p.AddPie(rectf.X, rectf.Y, rectf.Width, rectf.Height, (float)start, (float)(csweep == 0d ? 0.01 : csweep));
                point.GetChildLayoutField().FillArea(p);
                // Each slice path is added to wholeCirclePath, whose bounds give the callout area.
                // It is also kept in pathList for callout drawing and disposed at the very end.
                wholeCirclePath.AddPath(p, false);
                pathList.Add(p);
                canvas.ResetTransform();
            }
            else
            {
                GraphicsPath p = new GraphicsPath();
                p.AddPie(rectf.X, rectf.Y, rectf.Width, rectf.Height, (float)start, (float)(csweep == 0d ? 0.01 : csweep));
                point.GetChildLayoutField().FillArea(p);
                wholeCirclePath.AddPath(p, false);
                pathList.Add(p);
            }
            start += csweep;
            cstart -= csweep;
        }

        start = series.Rotation() - 90f;
        csweep = 0d;
        PointF previous = PointF.Empty;
        PointF current = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        cstart = 90 - series.Rotation();
        bool centerDrawn = false;
        for (int i = 0; i < points.Count; i++)           // 绘制各扇区的轮廓
        {
            LayoutNode point = points.GetSample(i);
            csweep = ComputeArcAngle(points.GetSample(i).GetWidthValue(), sum);
            if (i == 0)
                previous = PointOnCircle(centerX, centerY, cstart, r);
            current = PointOnCircle(centerX, centerY, cstart - csweep, r);
            if (point.GetCachedHeight() > 0f)
                DrawRotatedBand(point, rectf, start, (double)(float)(csweep == 0d ? 0.01 : csweep), cstart);
            // The 0.01 substitute also moves `start` and `cstart` forward in this pass, which
            // differs slightly from the fill pass's accumulation.
            if (csweep == 0d)
                csweep = 0.01f;
            GraphicsPath outline = new GraphicsPath();
            // A full 360-degree slice is outlined as a bare arc. Drawing radii to the centre would
            // put a spurious line across the circle.
            if (csweep == 360d)
            {
                outline.AddArc(rectf, (float)start, (float)csweep);
            }
            else
            {
                outline.AddLine(center, previous);
                outline.AddArc(rectf, (float)start, (float)csweep);
                outline.AddLine(current, center);
            }
            point.GetMainController().DrawPath(outline);
            outline.Dispose();
            // A 1-pixel black dot is drawn at the centre once, for the first non-exploded point
            // whose line is visible.
            if (!centerDrawn && point.GetMainController().HasVisibleLine() && point.GetCachedHeight() <= 0f)
            {
                using (SolidBrush dotBrush = new SolidBrush(Color.Black))
                {
                    canvas.FillPie(dotBrush, center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                }
                centerDrawn = true;
            }
            if (point.GetCachedHeight() > 0f)
                canvas.ResetTransform();
            start += csweep;
            cstart -= csweep;
            previous = current;
        }

        // The label pass switches `start` to the counterclockwise convention and takes the middle
        // of each slice by subtracting half its sweep.
        start = 90f - series.Rotation();
        csweep = 0d;
        float textHeight = (float)(r * LabelScale);
        RectangleF area = GraphicsUtilities.GetPathBounds(wholeCirclePath);
        wholeCirclePath.Dispose();
        // Holds one row of label strings per point. Column 0 is later parsed as the number passed
        // to DrawCellText.
        string[,] strs = new string[points.Count, 3];
        for (int stri = 0; stri < points.Count; stri++)      // 计算各扇区的百分比文本
        {
            LayoutNode point = points.GetSample(stri);
            DataLabelRenderer label = point.GetFooterElement();
            // percent is a fraction, not a percentage: a value of 30 out of a sum of 120 gives
            // 0.25.
            double percent = sum != 0d ? Math.Abs(point.GetWidthValue()) / sum : 0.01;
            if (label.GetIsActive())
            {
                string prefix = RecordTableEnumerator.b("", 15);
                strs[stri, 0] = string.Format(RecordTableEnumerator.b("", 15), percent);
                strs[stri, 1] = CellTextRenderer.FormatValue(preview.RendererHost(), percent, RecordTableEnumerator.b("", 15), false);
                double value = Convert.ToDouble(strs[stri, 0].Substring(4, 15)) - 5d * Math.Pow(10d, strs[stri, 0].Length - 5);
                strs[stri, 2] = value.ToString();
                // AdjustTableValues receives the whole table and the row index, and its result
                // replaces the table.
                strs = AdjustTableValues(stri, strs, prefix.Length - 1);
            }
            else
            {
                // An empty label text falls back to a built-in format string.
                string format = label.GetText() == "" ? RecordTableEnumerator.b("", 15) : label.GetText();
                if (format.Substring(format.Length - 1, 1) == RecordTableEnumerator.b("", 15))
                {
                    string prefix = format.Substring(0, format.Length - 1);
                    if (prefix.Length == 1)
                    {
                        strs[stri, 0] = string.Format(RecordTableEnumerator.b("", 15), percent);
                        strs[stri, 1] = CellTextRenderer.FormatValue(preview.RendererHost(), percent, format, label.GetIsExpanded());
                        double value = Convert.ToDouble(strs[stri, 0].Substring(prefix.Length + 3, 15)) - 5d * Math.Pow(10d, strs[stri, 0].Length - prefix.Length - 4);
                        strs[stri, 2] = value.ToString();
                        strs = AdjustTableValues(stri, strs, prefix.Length);
                    }
                    else if (prefix.Length > 2)
                    {
                        strs[stri, 0] = string.Format(RecordTableEnumerator.b("", 15), percent);
                        strs[stri, 1] = CellTextRenderer.FormatValue(preview.RendererHost(), percent, format, label.GetIsExpanded());
                        double value = Convert.ToDouble(strs[stri, 0].Substring(prefix.Length + 2, strs[stri, 0].Length - prefix.Length - 2)) - 5d * Math.Pow(10d, strs[stri, 0].Length - prefix.Length - 3);
                        strs[stri, 2] = value.ToString();
                        strs = AdjustTableValues(stri, strs, prefix.Length);
                    }
                }
                else
                {
                    // When the format does not end with the checked suffix, column 0 holds the raw
                    // fraction.
                    strs[stri, 0] = percent.ToString();
                }
            }
        }

        for (int i = 0; i < points.Count; i++)           // 绘制各数据标签
        {
            LayoutNode point = points.GetSample(i);
            DataLabelRenderer label = point.GetFooterElement();
            // A point is skipped only when its label has no pending work and the series has no
            // categories.
            if (!label.HasPendingWork() && series.Categories() == null)
                continue;
            double value = Convert.ToDouble(strs[i, 0]);
            csweep = ComputeArcAngle(point.GetWidthValue(), sum);
            // The angle is the slice midpoint in radians. With rotation 0 and a first slice of 90
            // degrees, it is 90 - 45 = 45 degrees, which puts the anchor upper right.
            double angle = (start - csweep / 2d) * Math.PI / 180d % (2 * Math.PI);
            // A cached height of 20 moves the anchor out to 1.2 times the radius, matching an
            // exploded slice.
            double explosion = point.GetCachedHeight() / 100f;
            double x = (1d + explosion) * r * Math.Cos(angle);
            double y = (1d + explosion) * r * Math.Sin(angle);
            RectangleF labelRect = label.LabelBounds;
            // The stored label bounds are clamped to the border limit before the text is drawn.
            preview.AdjustRectBorderLimit(ref labelRect);
            DrawCellText(canvas, preview, seriesIndex, i, value, labelRect, 0d);
            // y is subtracted because screen coordinates grow downward while the angle is measured
            // counterclockwise.
            label.LabelAnchorPoint = new PointF((float)(centerX + x), (float)(centerY - y));
            // Callout outlines are drawn only for enabled series with callout-positioned labels.
            // They use the overall pie bounds, every slice path and the scaled text height.
            if (series.IsEnabled() && label.GetAnchor() == LabelPosition.Callout)
                DrawCalloutOutline(canvas, area, pathList, series.AreaFormat(), labelRect, label.LabelAnchorPoint, textHeight);
            start -= csweep;
        }
        foreach (GraphicsPath path in pathList)
        {
            path.Dispose();
        }
    }
}
