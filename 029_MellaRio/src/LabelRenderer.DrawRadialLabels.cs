/*
 * Lays out the value axis of a radial (spider-style) chart inside a rectangle, and measures its
 * labels. DrawRadialLabels draws one spoke per group from the centre, then value labels along the
 * upward spoke, then major and minor tick marks across every spoke. MeasureRadialLabels formats
 * the same axis values, finds the largest label box, and stores that size in the axis's leftMargin
 * and topMargin fields. DrawRadialLabels sorts axis.values in place, so any later call, including
 * a measure pass, sees the list in sorted order.
 */
using System;
using System.Collections;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer {

    /// <summary>
    /// Runs in three stages: spokes, then labels, then ticks. All of them share the centre, radius
    /// and angular step computed below.
    /// </summary>
    internal static void DrawRadialLabels(Canvas canvas, SegmentCollection segments, LogarithmicAxis axis, Rectangle bounds) {
        if (RenderHelpers.HasPositiveSize(bounds)) {
            return;
        }
        if (!axis.ShowGridlines()) {
            return;
        }

        ChartSeries2 series = segments.SegmentAt(0);
        PagePreview preview = axis.Owner2();
        ItemTextFormat textFormat = axis.Painter();
        LayoutNode firstPoint = series.Points().GetSample(0);
        bool useSourceFormat = textFormat.IsAutoText && firstPoint != null;

        // The step angle splits the full circle evenly. For example, 4 spokes give a step of π/2.
        // With zero spokes the step becomes infinity, but no spoke or tick loop body runs.
        int spokeCount = ArrayConstantReader.MaxGroupWidth(segments.Items);
        double step = 2 * Math.PI / spokeCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // The angle starts one step past π/2 because each pass subtracts the step before drawing,
        // so the first spoke points straight up. With 4 spokes the angles are π/2, 0, -π/2 and -π:
        // up, right, down, left. Y is subtracted because screen y grows downward.
        double angle = Math.PI / 2 + step;
        // Integer division, so a width of 201 gives a radius of 100.
        double radius = bounds.Width / 2;

        for (int spoke = 0; spoke < spokeCount; spoke++) {
            angle -= step;
            double spokeX = centerX + radius * Math.Cos(angle);
            double spokeY = centerY - radius * Math.Sin(angle);
            PointF spokeEnd = new PointF((float)spokeX, (float)spokeY);
            axis.MajorAxis().DrawLine(spokeEnd, center);
        }

        // Sorting makes values[index - 1] and values[index + 1] the numeric neighbours used in the
        // label test below.
        axis.values.Sort();
        double rangeEnd = axis.EffectiveOffset();
        double rangeStart = axis.EffectiveThreshold();
        double majorUnit = axis.EffectiveInterval();
        double minorUnit = axis.EffectiveStep();
        ArrayList values = axis.values;

        if (axis.ShowGridlines() && axis.Scaling() != Alignment6.None) {
            for (int index = 0; index < axis.values.Count; index++) {
                double value = Convert.ToDouble(values[index]);
                // Positions use the raw (possibly log) value; the label text and colour use the
                // value converted back by FromLog.
                double labelValue = axis.IsAutoScaled() ? axis.FromLog(value) : value;

                bool draw;
                // A label is drawn only when its gap to a neighbour equals majorUnit exactly. For
                // example, with values 0, 10, 20 and majorUnit 10: index 0 and index 1 compare
                // with the next value, index 2 with the previous one, and all three are drawn.
                if (index - 1 > 0) {
                    draw = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                } else {
                    draw = index + 1 >= values.Count
                        || Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!draw) {
                    continue;
                }

                // The label's distance from the centre is proportional to its place in the range.
                // With rangeStart 0, rangeEnd 100, radius 100 and value 40, the offset is 40.
                // Because cos(π/2) is about 0, the label sits on the upward spoke, 40 pixels above
                // the centre.
                double distance = Math.Abs(value - rangeStart);
                double offset = radius * distance / (rangeEnd - rangeStart);
                double labelX = centerX + offset * Math.Cos(Math.PI / 2);
                double labelY = centerY - offset * Math.Sin(Math.PI / 2);

                string text = FormatAxisValue(axis, labelValue);
                Color color = axis.Painter().ForeColor();
                color = CellTextRenderer.PickHighlightColor(labelValue, axis.Painter().Caption(), color);
                // When the axis text is automatic and the series has a first point, that point's
                // number format and flag replace the axis format, and its format also picks the
                // colour.
                if (useSourceFormat) {
                    text = CellTextRenderer.FormatValue(preview.RendererHost(), labelValue, firstPoint.GetSubtitleText(), firstPoint.GetIsEnabled());
                    color = CellTextRenderer.PickHighlightColor(labelValue, firstPoint.GetSubtitleText(), color);
                }

                Font font = axis.Painter().Font();
                int rotation = axis.Painter().Depth();
                Size textSize = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, text, rotation, font, bounds.Size, PatternKind.Center, PatternKind.Center);
                // Moves the box left of the spoke by its width plus 1.1% of the preview width, and
                // centres it vertically on the tick position.
                labelX = labelX - textSize.Width - axis.Owner2().Width() * 0.011;
                labelY -= textSize.Height / 2;
                Rectangle textBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
                DrawRotatedText(canvas, textBounds, text, rotation, font, color, PatternKind.Center, PatternKind.Center);
            }
        }

        // Picks the tick range. When the preview has a pending layout and this axis is its
        // RulerTopHost, the four values come from the data and view fields, passed through ToLog
        // when auto-scaled. Otherwise the effective values are read again.
        if (axis.Owner2().PendingLayout && object.ReferenceEquals(axis, axis.Owner2().RulerTopHost())) {
            rangeEnd = axis.IsAutoScaled() ? axis.ToLog(axis.dataMinimum) : axis.dataMinimum;
            rangeStart = axis.IsAutoScaled() ? axis.ToLog(axis.dataMaximum) : axis.dataMaximum;
            majorUnit = axis.IsAutoScaled() ? axis.ToLog(axis.viewMinimum) : axis.viewMinimum;
            minorUnit = axis.IsAutoScaled() ? axis.ToLog(axis.viewMaximum) : axis.viewMaximum;
        } else {
            rangeEnd = axis.EffectiveOffset();
            rangeStart = axis.EffectiveThreshold();
            majorUnit = axis.EffectiveInterval();
            minorUnit = axis.EffectiveStep();
        }

        // The majorUnit > 0 check keeps the stepping loop from never ending. Ticks run from one
        // unit past rangeStart up to rangeEnd, one per spoke, with the angle following the same
        // clockwise order as the spokes.
        if (majorUnit > 0d) {
            for (double position = rangeStart + majorUnit; position <= rangeEnd; position = RenderHelpers.AddWithPrecision(position, majorUnit)) {
                double tickRadius = radius * Math.Abs(position - rangeStart) / (rangeEnd - rangeStart);
                double tickAngle = Math.PI / 2;
                for (int spoke = 0; spoke < spokeCount; spoke++) {
                    if (axis.MinorAxis().HasVisibleLine()
                        && axis.TickAlignment() != PaneKind.None
                        && axis.LabelAxis().HasVisibleLine()
                        && axis.ShowGridlines()) {
                        // Major ticks use ColumnCount as their half-length; minor ticks below use
                        // RowCount.
                        AddRadialTick(axis, centerX, centerY, tickRadius, tickAngle, axis.ColumnCount());
                    }
                    tickAngle -= step;
                }
            }
        }

        if (minorUnit > 0d) {
            // Minor ticks repeat the major pattern with minorUnit spacing and a shorter set of
            // visibility conditions.
            for (double position = rangeStart + minorUnit; position <= rangeEnd; position = RenderHelpers.AddWithPrecision(position, minorUnit)) {
                double tickRadius = radius * Math.Abs(position - rangeStart) / (rangeEnd - rangeStart);
                double tickAngle = Math.PI / 2;
                for (int spoke = 0; spoke < spokeCount; spoke++) {
                    if (axis.LabelAxis().HasVisibleLine()
                        && axis.PrintRange() != PaneKind.None
                        && axis.ShowGridlines()) {
                        AddRadialTick(axis, centerX, centerY, tickRadius, tickAngle, axis.RowCount());
                    }
                    tickAngle -= step;
                }
            }
        }
    }

    /// <summary>
    /// Draws a segment that crosses the spoke at right angles, at the given distance from the
    /// centre. Each end lies tickLength off the spoke, so in polar form it sits at radius sqrt(d² +
    /// t²) and angle ±atan(t/d). For example, d = 40 and t = 3 give a radius of about 40.11 and a
    /// half-angle of about 0.075 rad, for a tick 6 long.
    /// </summary>
    private static void AddRadialTick(LogarithmicAxis axis, double centerX, double centerY, double distance, double angle, double tickLength) {
        double halfAngle = Math.Atan(tickLength / distance);
        double length = Math.Sqrt(Math.Pow(distance, 2d) + Math.Pow(tickLength, 2d));
        double startX = centerX + length * Math.Cos(angle + halfAngle);
        double startY = centerY - length * Math.Sin(angle + halfAngle);
        PointF start = new PointF((float)startX, (float)startY);
        double endX = centerX + length * Math.Cos(angle - halfAngle);
        double endY = centerY - length * Math.Sin(angle - halfAngle);
        PointF end = new PointF((float)endX, (float)endY);
        axis.MajorAxis().DrawLine(start, end);
    }

    /// <summary>
    /// Returns (0, 0) without touching the margins when gridlines are off, scaling is None, or the
    /// overlay host bounds are empty. Otherwise it returns the largest label width and height, with
    /// padding added to one of them.
    /// </summary>
    internal static Size MeasureRadialLabels(Canvas canvas, LogarithmicAxis axis, ChartSeries2 series, bool addToHeight) {
        const int formatKey = 17;

        if (!axis.ShowGridlines()) {
            return new Size(0, 0);
        }
        if (axis.Scaling() == Alignment6.None) {
            return new Size(0, 0);
        }
        if (axis.Owner2().OverlayHost().IsBoundsEmpty()) {
            return new Size(0, 0);
        }

        PagePreview preview = axis.Owner2();
        LayoutNode firstPoint = series.Points().GetSample(0);
        PatternKind2 token = series.LastToken();
        ItemTextFormat textFormat = axis.Painter();
        string numberFormat = firstPoint != null ? firstPoint.GetSubtitleText() : null;
        bool linkedFormat = firstPoint != null && firstPoint.GetIsEnabled();
        bool useSourceFormat = textFormat.IsAutoText && firstPoint != null;

        int width = 0;
        int height = 0;
        ArrayList values = axis.values;

        if (axis.IsAutoScaled()) {
            axis.ToLog(axis.LeftMargin());
        } else {
            axis.LeftMargin();
        }
        if (axis.IsAutoScaled()) {
            axis.ToLog(axis.BottomMargin());
        } else {
            axis.BottomMargin();
        }

        // The spacing that labels are compared against comes from TopMargin, converted with ToLog
        // when the axis is auto-scaled.
        double interval = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();
        double tolerance = 1e-10;

        for (int index = 0; index < axis.values.Count; index++) {
            double value = Convert.ToDouble(values[index]);
            double labelValue = axis.IsAutoScaled() ? axis.FromLog(value) : value;

            // Skips a value when the difference between interval and its gap to a neighbour,
            // divided by interval (or by tolerance for the first values), is larger than 1e10.
            if (index - 1 > 0) {
                double gap = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1])));
                if (Math.Abs(RenderHelpers.SubtractWithPrecision(interval, gap)) / interval > 1e+10) {
                    continue;
                }
            } else if (index + 1 < values.Count) {
                double gap = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1])));
                if (Math.Abs(RenderHelpers.SubtractWithPrecision(interval, gap)) / tolerance > 1e+10) {
                    continue;
                }
            }

            // For series whose last token counts as an operator token, values are divided by 100
            // and formatted with a fixed number format.
            if (ArrayConstantReader.IsOperatorToken(token)) {
                labelValue /= 100d;
                numberFormat = RecordTableEnumerator.b("", formatKey);
            }

            // Without auto-scaling, values are scaled by 10 to the power of the cursor's Status.
            // For example, Status 3 turns 2.5 into 2500.
            if (!axis.IsAutoScaled()) {
                labelValue = labelValue * Math.Pow(10d, (int)axis.Cursor().Status);
            }

            string text;
            if (useSourceFormat) {
                text = CellTextRenderer.FormatValue(preview.RendererHost(), labelValue, numberFormat, linkedFormat);
            } else {
                text = FormatAxisValue(axis, labelValue);
            }

            // Measures with the same rotation, font and centring that DrawRotatedText uses in the
            // draw pass, so the reserved space matches the drawn labels.
            Size textSize = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, text, textFormat.Depth(), textFormat.Font(), axis.Owner2().OverlayHost().Bounds.Size, PatternKind.Center, PatternKind.Center);
            if (textSize.Width > width) {
                width = textSize.Width;
            }
            if (textSize.Height > height) {
                height = textSize.Height;
            }
        }

        // Adds 2 × ColumnCount, rounded, to only one dimension. For example, ColumnCount 4.3 gives
        // (int)9.1 = 9.
        if (!addToHeight) {
            width += (int)(2 * axis.ColumnCount() + 0.5);
        } else {
            height += (int)(2 * axis.ColumnCount() + 0.5);
        }

        // Both margins are written on every call that gets this far, whichever dimension received
        // the padding.
        axis.leftMargin = width;
        axis.topMargin = height;
        return new Size(width, height);
    }
}
