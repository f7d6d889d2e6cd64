/*
 * Draws the labels and tick marks of a logarithmic axis onto a canvas. Print places one text label
 * per axis value along a horizontal axis line, then calls DrawBorders to draw two sets of tick
 * marks at fixed data steps. DrawHeaderLevel draws the axis across the header band instead. It
 * hands vertical axes to DrawLabels2. Otherwise it stacks the labels in equal slots, calls
 * DrawTicks, and then passes the bucketed category levels to DrawNodes. Every method first maps
 * data values to pixels, using the axis range and the width of the header band.
 */
using System;
using System.Collections;
using System.Drawing;


internal partial struct LabelRenderer {
    /// <summary>
    /// Labels are drawn only for values whose distance to a neighbouring value equals the major
    /// step, so they keep an even spacing. Values from before a log conversion stay in the log
    /// domain for positioning and are converted back only for their text.
    /// </summary>
    static internal void Print(Canvas chart, LogarithmicAxis axis) {
        int formatKey = 16;
        // An empty overlay area leaves nothing to draw, so neither the axis line nor the ticks are
        // drawn.
        if (axis.Owner2().OverlayHost().IsBoundsEmpty()) {
            return;
        }
        PagePreview preview = axis.Owner2();
        PatternKind2 viewMode = preview.ViewModeValue();
        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        axis.MajorAxis().DrawLine(corners[0], corners[1]);
        ItemTextFormat format = axis.Painter();
        ChartSeries2 series = preview.PageListHost().GetSeries(0);
        LayoutNode firstPoint = series.Points().GetSample(0);
        string numberFormat = firstPoint.GetSubtitleText();
        bool sourceLinked = firstPoint.GetIsEnabled();
        bool useSourceFormat = false;
        // When the painter's text is automatic, labels take their format and linkage from the
        // first data point of series 0 instead of the axis caption.
        if (format.IsAutoText && firstPoint != null) {
            useSourceFormat = true;
        }
        // The labels start below the axis line, offset by the tick length returned by ColumnCount.
        float top = corners[0].Y + axis.ColumnCount();
        ArrayList values = axis.values;
        // On an auto-scaled axis the range ends and the step are moved into log space, matching
        // the values in the list, so that the position and step comparisons below use one scale.
        double maximum = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
        double step = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();
        for (int index = 0; index < axis.values.Count; index++) {
            double raw = (double)axis.values[index];
            double value = axis.IsAutoScaled() ? axis.FromLog(raw) : raw;
            bool draw;
            // Indices 0 and 1 are checked against the next value, and later indices against the
            // previous one. For example, with values 0, 1, 2, 4 and step 1, indices 0, 1 and 2 are
            // drawn and index 3 is skipped, since 4 − 2 ≠ 1. A single value is always drawn.
            if (index - 1 <= 0) {
                draw = index + 1 >= values.Count
                    || Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index + 1]))) == step;
            } else {
                draw = Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index - 1]))) == step;
            }
            if (!draw) {
                continue;
            }
            // The value's share of the range is scaled to the band width. For example, raw 1 in
            // the range 0..4 with width 200 gives 50 px.
            float position = (float)((raw - minimum) / (maximum - minimum) * preview.HeaderBandHost().Width());
            // FitToPage mirrors the axis, so positions are measured leftward from the right
            // corner.
            if (axis.FitToPage()) {
                position = corners[1].X - position;
            } else {
                position = corners[0].X + position;
            }
            if (axis.Scaling() == Alignment6.None) {
                continue;
            }
            // In this view mode the value is divided by 100 and the number format is replaced by a
            // decoded string. The replaced format then stays for every later label.
            if (ArrayConstantReader.IsOperatorToken(viewMode)) {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", formatKey);
            }
            string text = "";
            // On axes without auto-scaling, the value is raised by the power of ten held in the
            // cursor status before it is formatted.
            if (!axis.IsAutoScaled()) {
                value = value * Math.Pow(10d, (int)axis.Cursor().Status);
            }
            Color color = format.ForeColor();
            if (!useSourceFormat) {
                text = FormatAxisValue(axis, value);
                color = CellTextRenderer.PickHighlightColor(value, format.Caption(), color);
            } else {
                text = CellTextRenderer.FormatValue(preview.RendererHost(), value, numberFormat, sourceLinked);
                color = CellTextRenderer.PickHighlightColor(value, numberFormat, color);
            }
            // The label box is centred on the computed x, with width leftMargin and height
            // topMargin.
            RectangleF bounds = new RectangleF(position - axis.leftMargin / 2f, top, axis.leftMargin, axis.topMargin);
            DrawRotatedText(chart, Rectangle.Round(bounds), text, format.Depth(), format.Font(), color, PatternKind.Center, PatternKind.Top);
        }
        DrawBorders(chart, axis);
    }

    /// <summary>
    /// Draws two tick sets along the axis line: the first is set by TickAlignment with length
    /// ColumnCount and step RightMargin, the second by PrintRange with length RowCount and step
    /// TopMargin.
    /// </summary>
    static private void DrawBorders(Canvas chart, LogarithmicAxis axis) {
        PagePreview preview = axis.Owner2();
        if (axis.TickAlignment() == PaneKind.None && axis.PrintRange() == PaneKind.None) {
            return;
        }
        if (!axis.MajorAxis().HasVisibleLine()) {
            return;
        }
        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        bool inside = false;
        bool outside = false;
        // Cross draws on both sides of the line, Inside draws above it (smaller y) and Outside
        // below it. Any other value draws nothing, but the loop still walks the axis.
        switch (axis.TickAlignment()) {
        case PaneKind.Cross:
            inside = true;
            outside = true;
            break;
        case PaneKind.Inside:
            inside = true;
            break;
        case PaneKind.Outside:
            outside = true;
            break;
        }
        PointF start;
        PointF end;
        // The walk always goes from start toward end, so a mirrored axis starts at its right
        // corner and unit becomes negative.
        if (axis.FitToPage()) {
            start = corners[1];
            end = corners[0];
        } else {
            start = corners[0];
            end = corners[1];
        }
        // Pixels per data unit. For example, 200 px over the range 0..4 gives 50, so a step of 1
        // places ticks every 50 px.
        float unit = (float)((end.X - start.X) / (axis.LeftMargin() - axis.BottomMargin()));
        float x = start.X;
        float y = start.Y;
        // The bounds test works in either direction. The rounded comparisons also accept a tick
        // that float error pushed just past an end.
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                || Math.Round((double)x) == Math.Round((double)start.X)
                || Math.Round((double)x) == Math.Round((double)end.X)) {
            if (inside) {
                axis.MajorAxis().DrawLine(x, y - axis.ColumnCount(), x, y);
            }
            if (outside) {
                axis.MajorAxis().DrawLine(x, y, x, y + axis.ColumnCount());
            }
            x += unit * (float)axis.RightMargin();
        }
        inside = false;
        outside = false;
        switch (axis.PrintRange()) {
        case PaneKind.Cross:
            inside = true;
            outside = true;
            break;
        case PaneKind.Inside:
            inside = true;
            break;
        case PaneKind.Outside:
            outside = true;
            break;
        }
        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                || Math.Round((double)x) == Math.Round((double)start.X)
                || Math.Round((double)x) == Math.Round((double)end.X)) {
            if (inside) {
                axis.MajorAxis().DrawLine(x, y - axis.RowCount(), x, y);
            }
            if (outside) {
                axis.MajorAxis().DrawLine(x, y, x, y + axis.RowCount());
            }
            x += unit * (float)axis.TopMargin();
        }
    }

    /// <summary>
    /// Lays out the labels along the header band, each in an equal slot of height Inset /
    /// levelCount.
    /// </summary>
    static internal void DrawHeaderLevel(
            Canvas chart, LogarithmicAxis axis, int levelCount, System.Drawing.Rectangle rectangle) {
        if (axis.Owner2().OverlayHost().IsBoundsEmpty()) {
            return;
        }
        if (axis.Orientation() == Orientation2.Vertical) {
            DrawLabels2(chart, axis);
            return;
        }
        PagePreview preview = axis.Owner2();
        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        LayoutPlanner.ComputeAnchorPoint(preview);
        double crossing;
        // The crossing is the distance of the ruler's minimum from the low end of its range, or
        // from the high end when the ruler is mirrored.
        if (!preview.RulerTopHost().FitToPage()) {
            crossing = preview.RulerTopHost().Minimum() - preview.RulerTopHost().BottomMargin();
        } else {
            crossing = preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().Minimum();
        }
        // This is turned into a whole-pixel offset. For example, the range 0..10 with minimum 2
        // and width 300 gives 60. A zero offset draws no crossing line.
        int offset = (int)(crossing / (preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().BottomMargin()) * preview.HeaderBandHost().Width());
        if (offset != 0) {
            axis.MajorAxis().DrawLine(corners[0].X + offset, corners[0].Y, corners[0].X + offset, corners[0].Y - preview.HeaderBandHost().Inset());
        }
        if (preview.BorderSize() >= 0) {
            axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - preview.HeaderBandHost().Inset());
        }
        // With High scaling the anchor moves to the crossing, which shifts the label column and
        // the node layout below.
        if (axis.Scaling() == Alignment6.High) {
            corners[0].X += offset;
        }
        float gap = axis.Painter().GetPointSize();
        // The gap between the labels and the axis includes both tick lengths unless labels are
        // hidden.
        if (axis.Scaling() != Alignment6.None) {
            gap += axis.ColumnCount() + axis.RowCount();
        }
        PatternKind horizontal = PatternKind.Right;
        float left = corners[0].X - axis.bottomMargin - gap;
        float slot = preview.HeaderBandHost().Inset() / levelCount;
        ItemTextFormat format = axis.Painter();
        ArrayList categories = axis.Owner2().PageListHost().PrimaryList;
        bool useSourceFormat = false;
        if (format.IsAutoText && categories.Count > 0) {
            useSourceFormat = true;
        }
        for (int index = 0; index < levelCount; index++) {
            // The slot centre is counted from the anchor. For example, an inset of 100 with 4
            // levels gives centres at 12.5, 37.5, 62.5 and 87.5. The label is then raised by half
            // its height.
            double center = index * slot;
            center += slot / 2f;
            float top;
            if (!axis.FitToPage()) {
                top = (float)(corners[0].Y - center) - axis.rightMargin / 2f;
            } else {
                top = (float)(corners[0].Y - preview.HeaderBandHost().Inset() + center) - axis.rightMargin / 2f;
            }
            if (axis.Scaling() == Alignment6.None) {
                continue;
            }
            // Only every Copies-th index gets a label, and only while a matching axis value
            // exists.
            if (index % axis.Copies() != 0) {
                continue;
            }
            if (index >= axis.values.Count) {
                continue;
            }
            string text = "";
            Color color = format.ForeColor();
            if (useSourceFormat) {
                // The category's name serves as the number format. Indices past the category list
                // format with an empty format and no value.
                string name = index < categories.Count ? ((ModelNode)categories[index]).GetName() : "";
                bool hasValue = index < categories.Count ? ((ModelNode)categories[index]).HasValue() : false;
                text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[index], name, hasValue);
                color = CellTextRenderer.PickHighlightColor(axis.values[index], name, color);
            } else {
                text = FormatAxisValue(axis, axis.values[index]);
                color = CellTextRenderer.PickHighlightColor(axis.values[index], format.Caption(), color);
            }
            RectangleF bounds = new RectangleF(left, top, axis.bottomMargin, axis.rightMargin);
            DrawRotatedText(chart, Rectangle.Round(bounds), text, format.Depth(), format.Font(), color, horizontal, PatternKind.Center);
        }
        DrawTicks(chart, axis, offset, levelCount);
        ArrayList[] levels = preview.PageListHost().PrimaryBuckets;
        // Nodes are drawn only when bucketed levels and categories exist and labels are shown.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || axis.Scaling() == Alignment6.None) {
            return;
        }
        IList firstLevel = levels[0];
        ModelNode firstNode = (ModelNode)firstLevel[0];
        string firstText = CellTextRenderer.FormatValue(preview.RendererHost(), firstNode.GetValue(), firstNode.GetName(), firstNode.HasValue());
        RotatedTextHelper.MeasureRotatedTextArea(axis.Owner2().Canvas, firstText, 0, format.Font(), new SizeF((float)rectangle.Width, (float)rectangle.Height), PatternKind.Center, PatternKind.Center);
        float nodeTop;
        if (axis.FitToPage()) {
            nodeTop = corners[0].Y - preview.HeaderBandHost().Inset();
        } else {
            nodeTop = corners[0].Y;
        }
        // The node column lies to the left of the labels, one gap for each level plus one more,
        // less leftMargin.
        float nodeLeft = corners[0].X - gap * (levels.Length + 1) - axis.leftMargin;
        DrawNodes(chart, levels, true, axis, format, (double)slot, rectangle, gap, corners[0].X, nodeLeft, nodeTop);
    }
}
