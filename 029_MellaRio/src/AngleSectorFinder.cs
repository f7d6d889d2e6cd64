/*
 * Draws pie-family charts and lays out their data labels. DrawChart runs only for the first series
 * of its chart type on an axis, then dispatches by type; treemap and sunburst get the whole group
 * of matching series, and the pie variants get the single series. DrawSeriesSlices makes three
 * passes over the same points, sharing the centre, radius and starting angle. The first pass
 * builds the fill paths, the second builds the border paths, and the third formats the percentages
 * and places each label, with optional leader lines. The static ArcScale sets the radius that
 * leader lines use.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    private static float ArcScale;
    private static float BaseScale;

    internal static void DrawChart(Canvas context, Rectangle bounds, DataSeries2 series)
    {
        PageRenderer2 renderer = series.GetRenderer();
        // The group and the position both come from the same axis and chart-type filter, so
        // position is this series' index within group.
        IList group = renderer.Sheets().GetSeriesOfTypes(series.GetAxis(), new TokenKind5[] { series.ChartType() });
        int position = renderer.Sheets().IndexOfSeries(series, series.GetAxis(), new TokenKind5[] { series.ChartType() });
        // Every series of a type calls in here, but only the one at index 0 draws, so grouped
        // chart types are rendered once rather than once per series.
        if (position != 0)
            return;
        switch (series.ChartType())
        {
            case TokenKind5.Treemap:
                DrawTreemapLevel(context, renderer, bounds, group);
                return;
            case TokenKind5.Sunburst:
                DrawSunburstLevel(context, renderer, bounds, group);
                return;
            // Plain and exploded pies run LayoutRectangle before their slice routine; the other
            // pie variants go straight to their own layout method.
            case TokenKind5.Pie:
                LayoutRectangle(context, renderer, bounds, series);
                DrawSeriesSlices(context, renderer, bounds, series);
                return;
            case TokenKind5.PieOfPie:
                LayOutPieLabels(context, renderer, bounds, series);
                return;
            case TokenKind5.PieExploded:
                LayoutRectangle(context, renderer, bounds, series);
                LayoutPieSlices(context, renderer, bounds, series);
                return;
            case TokenKind5.BarOfPie:
                PlaceLabels(context, renderer, bounds, series);
                return;
        }
    }

    private static void DrawSeriesSlices(Canvas context, PageRenderer2 renderer, Rectangle bounds, DataSeries2 series)
    {
        int stringKey = 12;
        int seriesIndex = series.GetSeriesIndex();
        double total = 0.0;
        PointCollection points = series.GetPoints();
        for (int index = 0; index < points.Count; ++index)
            total += Math.Abs(points[index].Value());
        // Every angle is derived from total, so a series whose values are all zero draws nothing.
        if (total == 0.0)
            return;

        // The fill and border passes use GDI+ angles, measured clockwise from three o'clock, and
        // labelAngle uses the counter-clockwise maths convention for the same direction. For
        // example, FirstSliceAngle 30 gives startAngle -60 and labelAngle 60, which both point at
        // one o'clock.
        double startAngle = series.FirstSliceAngle() - 90f;
        double sweep = 0.0;
        double labelAngle = 90 - series.FirstSliceAngle();
        GraphicsPath outline = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // The radius shrinks so that the most exploded slice still fits. For example, a 200x100
        // bounds with MaxExplosion 25 gives 100 / 2 / 1.25 = 40.
        double radius = Math.Min(bounds.Width, bounds.Height) / 2.0 / (1f + series.MaxExplosion() / 100f);
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        RectangleF pieBounds = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2.0 * radius), (float)(2.0 * radius));
        for (int index = 0; index < points.Count; ++index)
        {
            DataPoint point = points.GetItem(index);
            // A zero sweep is passed as 0.01 degrees so that each point still receives a slice
            // path with some extent.
            sweep = AngleFraction(points[index].Value(), total);
            if (point.Explosion() > 0f)
            {
                RotateAroundCenter(point, pieBounds, startAngle, (float)(sweep == 0.0 ? 0.01 : sweep), labelAngle);
                GraphicsPath slice = new GraphicsPath();
                slice.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)(sweep == 0.0 ? 0.01 : sweep));
                point.GetFillFormat().SetPath(slice);
                outline.AddPath(slice, false);
                slicePaths.Add(slice);
                // The context transform is reset after each exploded slice, so the next slice
                // starts untransformed.
                context.ResetTransform();
            }
            else
            {
                GraphicsPath slice = new GraphicsPath();
                slice.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)(sweep == 0.0 ? 0.01 : sweep));
                point.GetFillFormat().SetPath(slice);
                outline.AddPath(slice, false);
                slicePaths.Add(slice);
            }
            startAngle += sweep;
            labelAngle -= sweep;
        }

        startAngle = series.FirstSliceAngle() - 90f;
        sweep = 0.0;
        PointF arcStart = PointF.Empty;
        PointF arcEnd = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        labelAngle = 90 - series.FirstSliceAngle();
        bool centerDrawn = false;
        for (int index = 0; index < points.Count; ++index)
        {
            DataPoint point = points.GetItem(index);
            sweep = AngleFraction(points[index].Value(), total);
            // Only the first edge point is computed directly; each later slice reuses the previous
            // slice's end point (see the end of the loop), so neighbouring borders share their
            // radial edge.
            if (index == 0)
                arcStart = PointOnCircle(centerX, centerY, labelAngle, radius);
            arcEnd = PointOnCircle(centerX, centerY, labelAngle - sweep, radius);
            if (point.Explosion() > 0f)
                RotateAroundCenter(point, pieBounds, startAngle, (float)(sweep == 0.0 ? 0.01 : sweep), labelAngle);
            if (sweep == 0.0)
                sweep = 0.01f;
            GraphicsPath border = new GraphicsPath();
            // A slice covering the full circle gets only its arc, with no radial lines to the
            // centre.
            if (sweep == 360.0)
            {
                border.AddArc(pieBounds, (float)startAngle, (float)sweep);
            }
            else
            {
                border.AddLine(center, arcStart);
                border.AddArc(pieBounds, (float)startAngle, (float)sweep);
                border.AddLine(arcEnd, center);
            }
            point.GetBorderFormat().SetPath(border);
            // A single 1-pixel black dot is drawn at the centre, for the first non-exploded point
            // whose border is visible.
            if (!centerDrawn && point.GetBorderFormat().IsVisible() && point.Explosion() <= 0f)
            {
                context.FillPie(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                centerDrawn = true;
            }
            if (point.Explosion() > 0f)
                context.ResetTransform();
            startAngle += sweep;
            labelAngle -= sweep;
            arcStart = arcEnd;
        }

        // Label placement works in the maths convention and moves clockwise by subtracting each
        // sweep.
        startAngle = 90f - series.FirstSliceAngle();
        sweep = 0.0;
        float leaderRadius = (float)(radius * ArcScale);
        // pieArea is the bounding box of all slice fills; it is taken before the combined outline
        // is disposed.
        RectangleF pieArea = ImageUtil.GetBounds(outline);
        outline.Dispose();
        // Each row holds three strings for one point: the percent formatted with string.Format,
        // the percent formatted through CellTextRenderer with the print options, and a number
        // derived from the first string. InterpolatePercentTable returns the table, which replaces
        // the local one.
        string[,] labelTexts = new string[points.Count, 3];
        for (int index = 0; index < points.Count; ++index)
        {
            DataPoint point = points.GetItem(index);
            LabelElement label = point.GetDataLabel();
            // percent is the point's share of the absolute total; for example, 25 of a total of
            // 200 gives 0.125.
            double percent = total != 0.0 ? Math.Abs(point.Value()) / total : 0.01;
            if (label.ShowPercentage())
            {
                string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                labelTexts[index, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), (object)percent);
                labelTexts[index, 1] = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), false);
                // The third column subtracts 5 × 10 raised to (text length minus 5) from the 15
                // characters read starting at the fifth character of the first column.
                double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(4, 15)) - 5.0 * Math.Pow(10.0, (double)(labelTexts[index, 0].Length - 5));
                labelTexts[index, 2] = rounded.ToString();
                labelTexts = InterpolatePercentTable(index, labelTexts, suffix.Length - 1);
                continue;
            }

            // An empty label number format falls back to the fixed format string.
            string format = label.NumberFormat() != "" ? label.NumberFormat() : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            if (format.Substring(format.Length - 1, 1) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                // digits is the format with its last character removed. Only lengths 1 and greater
                // than 2 fill the row; any other length leaves the row's entries null.
                string digits = format.Substring(0, format.Length - 1);
                if (digits.Length == 1)
                {
                    labelTexts[index, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), (object)percent);
                    labelTexts[index, 1] = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)percent, format, label.IsSourceLinked());
                    double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(digits.Length + 3, 15)) - 5.0 * Math.Pow(10.0, (double)(labelTexts[index, 0].Length - digits.Length - 4));
                    labelTexts[index, 2] = rounded.ToString();
                    labelTexts = InterpolatePercentTable(index, labelTexts, digits.Length);
                }
                else if (digits.Length > 2)
                {
                    labelTexts[index, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), (object)percent);
                    labelTexts[index, 1] = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)percent, format, label.IsSourceLinked());
                    double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(digits.Length + 2, labelTexts[index, 0].Length - digits.Length - 2)) - 5.0 * Math.Pow(10.0, (double)(labelTexts[index, 0].Length - digits.Length - 3));
                    labelTexts[index, 2] = rounded.ToString();
                    labelTexts = InterpolatePercentTable(index, labelTexts, digits.Length);
                }
            }
            else
            {
                // When the format does not end with the fixed marker, only the raw fraction text
                // is stored.
                labelTexts[index, 0] = percent.ToString();
            }
        }

        for (int index = 0; index < points.Count; ++index)
        {
            DataPoint point = points.GetItem(index);
            LabelElement label = point.GetDataLabel();
            // A skipped label still advances startAngle, so later labels keep their slice angles.
            if (!label.IsDisplayed() && series.LeaderLines() == null)
            {
                startAngle -= AngleFraction(point.Value(), total);
                continue;
            }
            // The percent is read back from column 0, which InterpolatePercentTable may have
            // rewritten.
            double percent = Convert.ToDouble(labelTexts[index, 0]);
            sweep = AngleFraction(point.Value(), total);
            // This is the slice's middle angle in radians. For example, startAngle 90 and sweep 90
            // give 45°, about 0.785.
            double midAngle = (startAngle - sweep / 2.0) * 3.141592653589793 / 180.0 % 6.283185307179586;
            double explosion = point.Explosion() / 100f;
            // The anchor sits on the slice's outer edge, pushed out by the explosion fraction. For
            // example, radius 40 with explosion 50 gives a distance of 40 × 1.5 = 60.
            double offsetX = (1.0 + explosion) * radius * Math.Cos(midAngle);
            double offsetY = (1.0 + explosion) * radius * Math.Sin(midAngle);
            RectangleF labelBounds = label.Bounds;
            // ClampToPage adjusts the local copy of the label bounds, which is the copy that is
            // drawn and passed to the leader-line routine.
            renderer.ClampToPage(ref labelBounds);
            DrawWrappedCellText(context, renderer, seriesIndex, index, percent, labelBounds, 0.0);
            // The y offset is subtracted because screen y grows downward while midAngle is
            // counter-clockwise.
            label.Anchor = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            // Leader lines are drawn only for labels placed with BestFit.
            if (series.ShowLeaderLines() && label.Position() == LabelPosition4.BestFit)
                DrawConnectorOutline(context, pieArea, slicePaths, series.GetLeaderLineFormat(), labelBounds, label.Anchor, leaderRadius);
            startAngle -= sweep;
        }
    }
}
