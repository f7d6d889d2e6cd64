/*
 * Draws the horizontal value axis of a chart and the category labels of a nested vertical axis
 * onto a Canvas, with every size and scale read from a ChartLayout and its ChartView. DrawLabels
 * draws the axis line, places one formatted label per accepted tick value and then calls
 * DrawTickLines for the major and minor tick marks. DrawNestedLabels either hands off to PaintNode
 * for a custom scale or labels evenly spaced rows, then calls DrawBranch and DrawNestedCells for
 * the category levels. All three map axis values to pixels with the same ratio: (value - minimum)
 * / (maximum - minimum) times the grid extent.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    internal static void DrawLabels(Canvas A_0, ChartLayout A_1)
    {
        if (A_1.Model().GetPlotArea().HasValidBounds())
            return;

        ChartView chart = A_1.Model();
        PatternKind2 chartType = chart.GetChartType();
        chart.GetGridStyle();
        // The axis runs from corners[0] to corners[1], and the later label and tick positions are
        // measured along this same span.
        PointF[] corners = ChartLabelLayout.GetRotatedCorners(chart);
        LineStyleRenderer.DrawLineBetween(A_0, corners[0], corners[1], A_1.PrimaryAxis());

        TextStyle labelStyle = A_1.Renderer();
        ChartSeriesGroup seriesGroup = chart.GetDataSeries().ElementAt(0);
        ShapeElement firstSeries = seriesGroup.GetPoints().GetItem(0);
        // The first point's subtitle text becomes the number format and its enabled flag the
        // source-linked flag, but they are used only when the label style is active.
        string numberFormat = firstSeries.GetSubtitleText();
        bool sourceLinked = firstSeries.GetIsEnabled();
        bool useSeriesFormat = false;
        if (labelStyle.IsActive() && firstSeries != null)
            useSeriesFormat = true;

        float labelTop = corners[0].Y + A_1.LabelPrecision();
        ArrayList values = A_1.tickValues;

        double maximum;
        // When IsUpdating is set the axis is logarithmic, so the bounds and major unit are
        // compared in log10 space, which is the space the tick values are stored in.
        if (A_1.IsUpdating())
            maximum = DrawingUtils.Log10Value(A_1.LeftMargin());
        else
            maximum = A_1.LeftMargin();

        double minimum;
        if (A_1.IsUpdating())
            minimum = DrawingUtils.Log10Value(A_1.BottomMargin());
        else
            minimum = A_1.BottomMargin();

        double majorUnit;
        if (A_1.IsUpdating())
            majorUnit = DrawingUtils.Log10Value(A_1.TopMargin());
        else
            majorUnit = A_1.TopMargin();

        for (int index = 0; index < A_1.tickValues.Count; index++)
        {
            double rawValue = (double)A_1.tickValues[index];
            double value;
            // On a logarithmic axis the label shows 10 to the power of the stored tick, while
            // rawValue stays in log space for spacing and positioning.
            if (A_1.IsUpdating())
                value = DrawingUtils.PowerOfTen(rawValue);
            else
                value = rawValue;

            // A tick is skipped when its gap to a neighbour is not exactly one major unit; indexes
            // 0 and 1 are checked against the next tick and later ones against the previous tick.
            // For ticks 0, 10, 20, 25 with majorUnit 10, tick 25 is dropped because its gap is 5.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index + 1]))) != majorUnit)
                    continue;
            }
            else if (Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index - 1]))) != majorUnit)
            {
                continue;
            }

            // With minimum 0, maximum 100, rawValue 25 and an extent of 200, position is 50 pixels
            // from the axis start, or 50 pixels back from corners[1] when FitToPage reverses the
            // axis.
            float position = (float)((rawValue - minimum) / (maximum - minimum) * chart.GetGridStyle().OffsetY());
            if (A_1.FitToPage())
                position = corners[1].X - position;
            else
                position = corners[0].X + position;

            // The check comes after the position is computed, so a None setting hides every label
            // but leaves the tick marks drawn later.
            if (A_1.Scaling() == Alignment6.None)
                continue;

            if (AxisScaleSolver.IsOperatorCode(chartType))
            {
                // For these chart types the value is divided by 100 and the format is replaced;
                // the replacement stays in effect for all later ticks.
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            }

            if (!A_1.IsUpdating())
                value = value * Math.Pow(10d, (int)A_1.LegendPanel().Status());

            string text;
            Color color = labelStyle.ForeColor();
            if (useSeriesFormat)
            {
                text = CellRenderer2.FormatValue(A_1.Model().RendererHost(), value, numberFormat, sourceLinked);
                color = CellRenderer2.PickColor(value, numberFormat, color);
            }
            else
            {
                text = FormatAxisLabel(A_1, value);
                color = CellRenderer2.PickColor(value, labelStyle.Caption(), color);
            }

            // The label box is tickWidth wide, centred on the tick position and placed
            // LabelPrecision below the axis line.
            RectangleF bounds = new RectangleF(position - A_1.tickWidth / 2f, labelTop, A_1.tickWidth, A_1.tickHeight);
            DrawAlignedText(A_0, Rectangle.Round(bounds), text, labelStyle.GetDepth(), labelStyle.TextFont(), color, PatternKind.Center, PatternKind.Near);
        }

        DrawTickLines(A_0, A_1);
    }

    private static void DrawTickLines(Canvas A_0, ChartLayout A_1)
    {
        ChartView chart = A_1.Model();
        chart.GetGridStyle();

        // Fill selects the major tick style and PrintRange the minor one; nothing is drawn when
        // both are None.
        if (A_1.Fill() == PaneKind.None && A_1.PrintRange() == PaneKind.None)
            return;
        if (!A_1.PrimaryAxis().IsVisible())
            return;

        PointF[] corners = ChartLabelLayout.GetRotatedCorners(chart);
        bool inside = false;
        bool outside = false;
        switch (A_1.Fill())
        {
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
        // Swapping the endpoints makes ticks start at corners[1] on a reversed axis; step then
        // becomes negative and still walks towards end.
        if (A_1.FitToPage())
        {
            start = corners[1];
            end = corners[0];
        }
        else
        {
            start = corners[0];
            end = corners[1];
        }

        // step is pixels per axis unit: a 200-pixel span over the range 0 to 100 gives 2, so a
        // major unit of 20 places a tick every 40 pixels, six ticks in all.
        float step = (float)((end.X - start.X) / (A_1.LeftMargin() - A_1.BottomMargin()));
        float x = start.X;
        float y = start.Y;

        // The rounded endpoint tests let a tick that drifts just past an end through float error
        // still be drawn.
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X)
            || Math.Round(x) == Math.Round(end.X))
        {
            // Inside marks extend LabelPrecision above the axis line and outside marks the same
            // length below it; Cross draws both.
            if (inside)
                LineStyleRenderer.DrawLineCoords(A_0, x, y - A_1.LabelPrecision(), x, y, A_1.PrimaryAxis());
            if (outside)
                LineStyleRenderer.DrawLineCoords(A_0, x, y, x, y + A_1.LabelPrecision(), A_1.PrimaryAxis());
            x += step * (float)A_1.TopMargin();
        }

        inside = false;
        outside = false;
        switch (A_1.PrintRange())
        {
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

        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X)
            || Math.Round(x) == Math.Round(end.X))
        {
            // Minor ticks repeat the major pass with LabelDigits as their length and RightMargin
            // as their spacing.
            if (inside)
                LineStyleRenderer.DrawLineCoords(A_0, x, y - A_1.LabelDigits(), x, y, A_1.PrimaryAxis());
            if (outside)
                LineStyleRenderer.DrawLineCoords(A_0, x, y, x, y + A_1.LabelDigits(), A_1.PrimaryAxis());
            x += step * (float)A_1.RightMargin();
        }
    }

    internal static void DrawNestedLabels(Canvas A_0, ChartLayout A_1, int A_2, Rectangle A_3)
    {
        if (A_1.Model().GetPlotArea().HasValidBounds())
            return;

        if (A_1.PrimaryScale() == Orientation2.Custom)
        {
            PaintNode(A_0, A_1);
            return;
        }

        ChartView chart = A_1.Model();
        chart.GetGridStyle();
        PointF[] corners = ChartLabelLayout.GetRotatedCorners(chart);
        ChartLabelLayout.GetAnchorPoint(chart);

        double crossOffset;
        // crossOffset is the distance in axis units from the crossing value to the origin end,
        // measured from the maximum when the title-box axis is reversed.
        if (chart.GetTitleBox().FitToPage())
            crossOffset = chart.GetTitleBox().LeftMargin() - chart.GetTitleBox().ZoomLevel();
        else
            crossOffset = chart.GetTitleBox().ZoomLevel() - chart.GetTitleBox().BottomMargin();

        // offset converts that distance to pixels with the same range-to-extent ratio the labels
        // use, truncated to an int.
        int offset = (int)(crossOffset / (chart.GetTitleBox().LeftMargin() - chart.GetTitleBox().BottomMargin()) * chart.GetGridStyle().OffsetY());
        LineStyleRenderer.DrawLineCoords(A_0, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - chart.GetGridStyle().Margin(), A_1.PrimaryAxis());
        if (offset > 0)
            LineStyleRenderer.DrawLineCoords(A_0, corners[0].X + offset, corners[0].Y, corners[0].X + offset, corners[0].Y - chart.GetGridStyle().Margin(), A_1.PrimaryAxis());

        // With High scaling the labels move to the crossing line instead of staying at the plot
        // edge.
        if (A_1.Scaling() == Alignment6.High)
            corners[0].X += offset;

        float indent = A_1.Renderer().MeasuredWidth();
        PatternKind horizontalAlignment = PatternKind.Far;
        // Labels sit to the left of the axis: a box gapY wide is right-aligned, ending indent
        // pixels before the axis.
        float left = corners[0].X - A_1.gapY - indent;
        // The vertical extent is split into A_2 equal rows; a Margin of 300 with 6 rows gives rows
        // 50 pixels high.
        float rowHeight = chart.GetGridStyle().Margin() / A_2;
        TextStyle labelStyle = A_1.Renderer();
        ArrayList categories = A_1.Model().GetDataSeries().FirstGroups();
        bool useCategoryFormat = false;
        if (labelStyle.IsActive() && categories.Count > 0)
            useCategoryFormat = true;

        for (int index = 0; index < A_2; index++)
        {
            // center is the middle of row index measured from the origin, so row 2 of 50-pixel
            // rows is at 125.
            double center = index * rowHeight;
            center += rowHeight / 2f;

            float top;
            // A reversed axis counts rows down from the top edge instead of up from corners[0].Y;
            // subtracting gapX/2 centres the gapX-high box on the row.
            if (A_1.FitToPage())
                top = (float)(corners[0].Y - chart.GetGridStyle().Margin() + center) - A_1.gapX / 2f;
            else
                top = (float)(corners[0].Y - center) - A_1.gapX / 2f;

            if (A_1.Scaling() == Alignment6.None)
                continue;
            // Only every Copies-th row is labelled, so a value of 3 labels rows 0, 3, 6 and so on.
            if (index % A_1.Copies() != 0)
                continue;
            if (index >= A_1.tickValues.Count)
                continue;

            string text;
            Color color = labelStyle.ForeColor();
            if (useCategoryFormat)
            {
                string format;
                // Rows beyond the category list fall back to an empty format and an unlinked flag.
                if (index < categories.Count)
                    format = ((TreeNode3)categories[index]).GetName();
                else
                    format = "";

                bool linked;
                if (index < categories.Count)
                    linked = ((TreeNode3)categories[index]).HasValue();
                else
                    linked = false;

                text = CellRenderer2.FormatValue(A_1.Model().RendererHost(), A_1.tickValues[index], format, linked);
                color = CellRenderer2.PickColor(A_1.tickValues[index], format, color);
            }
            else
            {
                text = FormatAxisLabel(A_1, A_1.tickValues[index]);
                color = CellRenderer2.PickColor(A_1.tickValues[index], labelStyle.Caption(), color);
            }

            RectangleF bounds = new RectangleF(left, top, A_1.gapY, A_1.gapX);
            DrawAlignedText(A_0, Rectangle.Round(bounds), text, labelStyle.GetDepth(), labelStyle.TextFont(), color, horizontalAlignment, PatternKind.Center);
        }

        DrawBranch(A_0, A_1, offset, A_2);
        chart.GetTitleBox().FitToPage();

        ArrayList[] levels = chart.GetDataSeries().FirstBuckets();
        // Nested category levels are drawn only when bucket levels and categories exist and labels
        // are not hidden.
        if (levels == null || levels.Length <= 0)
            return;
        if (categories.Count <= 0)
            return;
        if (A_1.Scaling() == Alignment6.None)
            return;

        ArrayList firstLevel = levels[0];
        TreeNode3 firstNode = (TreeNode3)firstLevel[0];
        string firstText = CellRenderer2.FormatValue(A_1.Model().RendererHost(), firstNode.Value, firstNode.GetName(), firstNode.HasValue());
        // The first node of the first level is formatted and measured against the A_3 size, but
        // the measured size is not kept.
        TextMeasure.MeasureRotatedSize(A_1.Model().GetCanvas(), firstText, 0, labelStyle.TextFont(), new SizeF(A_3.Width, A_3.Height), PatternKind.Center, PatternKind.Center);

        float levelTop;
        if (A_1.FitToPage())
            levelTop = corners[0].Y - chart.GetGridStyle().Margin();
        else
            levelTop = corners[0].Y;

        // Room is left for one indent per level plus one for the value labels and a tick width; an
        // axis at 300 with indent 40, two levels and tickWidth 10 starts the levels at 170.
        float levelLeft = corners[0].X - indent * (levels.Length + 1) - A_1.tickWidth;
        float axisX = corners[0].X;
        bool firstPass = true;
        DrawNestedCells(A_0, levels, firstPass, A_1, labelStyle, rowHeight, A_3, indent, axisX, levelLeft, levelTop);
    }
}
