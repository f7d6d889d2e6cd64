/*
 * Paints a value axis: its line, an optional second line offset sideways, the tick labels, and the
 * tick marks. PaintNode works out the offset from the title box and grid style, draws the lines
 * and labels, then hands the offset to the unit-step DrawBranch. Each DrawBranch makes one pass at
 * the axis corner and, when the offset is positive, a second pass at the shifted corner.
 * IsWithinSpan is the bounds test that ends every tick walk.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Draws the value axis line and its tick labels.
    /// </summary>
    private static void PaintNode(Canvas canvas, ChartLayout layout)
    {
        ChartView view = layout.Model();
        ViewRenderer gridStyle = view.GetGridStyle();
        PointF[] corners = ChartLabelLayout.GetRotatedCorners(view);
        ChartLabelLayout.GetAnchorPoint(view);

        // The title box's FitToPage flag sets which end the cross distance is measured from: down
        // from LeftMargin, or up from BottomMargin.
        double crossDistance;
        if (view.GetTitleBox().FitToPage())
        {
            crossDistance = view.GetTitleBox().LeftMargin() - view.GetTitleBox().ZoomLevel();
        }
        else
        {
            crossDistance = view.GetTitleBox().ZoomLevel() - view.GetTitleBox().BottomMargin();
        }

        // Scales the cross distance as a fraction of the LeftMargin-to-BottomMargin range onto
        // OffsetY, then truncates. For example, a distance of 25 over a range of 100 with OffsetY
        // 40 gives a shift of 10 pixels.
        int shift = (int)(crossDistance / (view.GetTitleBox().LeftMargin() - view.GetTitleBox().BottomMargin()) * view.GetGridStyle().OffsetY());
        LineStyleRenderer.DrawLineCoords(canvas, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - view.GetGridStyle().Margin(), layout.PrimaryAxis());
        // A second, parallel axis line is drawn only for a positive shift; a zero or negative
        // shift leaves just the first line.
        if (shift > 0)
        {
            LineStyleRenderer.DrawLineCoords(canvas, corners[0].X + shift, corners[0].Y, corners[0].X + shift, corners[0].Y - view.GetGridStyle().Margin(), layout.PrimaryAxis());
        }
        // Only the High scaling moves the labels onto the shifted line. This changes just this
        // local copy of the corners, because DrawBranch fetches its own corners.
        if (layout.Scaling() == Alignment6.High)
        {
            corners[0].X += shift;
        }

        ArrayList labelIndexes = layout.tickValues;
        float labelOffset = layout.Renderer().MeasuredWidth();
        float halfHeight = layout.tickHeight / 2f;
        PatternKind horizontalAlignment = PatternKind.Right;
        // The label box ends labelOffset left of the tick box beside the axis. Right alignment
        // keeps the text flush against that edge.
        float labelX = corners[0].X - layout.tickWidth - labelOffset;
        TextStyle style = layout.Renderer();
        ArrayList categoryLabels = layout.Model().GetDataSeries().FirstGroups();
        int maximum = (int)layout.LeftMargin();
        int minimum = (int)layout.BottomMargin();
        ValueRange unit = layout.PrimaryUnit();
        // The axis is split into one slot per unit from minimum to maximum, inclusive. If
        // GetUnitDifference gives 4 and Margin is 100, there are 5 slots of 20.
        int slotCount = GetUnitDifference(unit, maximum, minimum, layout.Model().IsDirty()) + 1;
        float slotHeight = gridStyle.Margin() / slotCount;

        for (int index = 0; index < labelIndexes.Count; index++)
        {
            // Tick values are parsed back from their string form, so each entry must print as a
            // whole number.
            int value = int.Parse(layout.tickValues[index].ToString());
            int position = GetUnitDifference(unit, value, minimum, layout.Model().IsDirty());
            // Adding half a slot centres the label in its slot. In the 20-pixel example, a value
            // two units above the minimum sits 50 pixels along the axis.
            float distance = (float)(slotHeight * position);
            distance += slotHeight / 2f;

            float labelY;
            // With FitToPage, distance is measured down from the top of the axis; otherwise it is
            // measured up from the base corner.
            if (layout.FitToPage())
            {
                labelY = (float)(corners[0].Y - view.GetGridStyle().Margin() + distance);
            }
            else
            {
                labelY = (float)(corners[0].Y - distance);
            }

            // No labels are drawn when scaling is None. Otherwise only every Copies-th tick value
            // gets a label, so with Copies 2 the indexes 0, 2, 4 are labelled.
            if (layout.Scaling() == Alignment6.None || index % layout.Copies() != 0 || index >= layout.tickValues.Count)
            {
                continue;
            }

            Color color = style.ForeColor();
            string text = FormatAxisLabel(layout, value);
            // The colour is chosen from the caption first. Then, if the style is active and the
            // series is sorted, a category whose converted value equals the tick may replace both
            // the text and the colour.
            color = CellRenderer2.PickColor(value, style.Caption(), color);
            if (style.IsActive() && view.GetDataSeries().isSorted)
            {
                foreach (TreeNode3 node in categoryLabels)
                {
                    // Only the first matching category is used; the break stops the search.
                    if (AxisScaleSolver.ConvertToInt(node.Value, view.IsDirty()) == value)
                    {
                        string name = node.GetName();
                        bool hasValue = node.HasValue();
                        text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, name, hasValue);
                        color = CellRenderer2.PickColor(value, name, color);
                        break;
                    }
                }
            }

            // The box is tickHeight tall and centred on labelY, so the text is vertically centred
            // on the label's position.
            RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, layout.tickWidth, layout.tickHeight);
            DrawAlignedText(canvas, Rectangle.Round(bounds), text, style.GetDepth(), style.TextFont(), color, horizontalAlignment, PatternKind.Middle);
        }

        // The unshifted corner is not passed on; DrawBranch rereads the corners and applies the
        // shift itself.
        DrawBranch(canvas, shift, layout);
    }

    /// <summary>
    /// Draws evenly divided tick marks along the value axis.
    /// </summary>
    private static void DrawBranch(Canvas canvas, ChartLayout layout, int shift, int divisions)
    {
        ChartView view = layout.Model();
        ViewRenderer gridStyle = view.GetGridStyle();
        // Returns early when neither major nor minor tick marks are enabled.
        if (layout.Fill() == PaneKind.None && layout.PrintRange() == PaneKind.None)
        {
            return;
        }
        if (!layout.PrimaryAxis().IsVisible())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout.GetRotatedCorners(view);
        // The first pass draws at the axis corner. If shift is positive, the corner moves by shift
        // and shift is cleared, so the second pass ends after drawing at the offset line.
        while (true)
        {
            bool majorRight = false;
            bool majorLeft = false;
            // Cross puts ticks on both sides of the line, Inside only on the right, Outside only
            // on the left.
            switch (layout.Fill())
            {
                case PaneKind.Cross:
                    majorRight = true;
                    majorLeft = true;
                    break;
                case PaneKind.Inside:
                    majorRight = true;
                    break;
                case PaneKind.Outside:
                    majorLeft = true;
                    break;
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (layout.PrintRange())
            {
                case PaneKind.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;
                case PaneKind.Inside:
                    minorRight = true;
                    break;
                case PaneKind.Outside:
                    minorLeft = true;
                    break;
            }

            PointF start;
            PointF end;
            // With FitToPage the walk runs downward from the top, so step is positive; otherwise
            // it runs upward from the base, so step is negative.
            if (layout.FitToPage())
            {
                start = new PointF(corners[0].X, corners[0].Y - gridStyle.Margin());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - gridStyle.Margin());
            }

            // Major ticks are FirstPageNumber steps apart. Each minor tick sits halfway back
            // toward the previous major tick.
            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;
            while (true)
            {
                if (IsWithinSpan(y, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelPrecision(), y, layout.PrimaryAxis());
                    }
                    if (majorLeft)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), y, x, y, layout.PrimaryAxis());
                    }

                    // With step -10 and FirstPageNumber 2, the major tick at y 180 gets its minor
                    // tick at 190.
                    float middle = y - layout.FirstPageNumber() * step / 2f;
                    if (IsWithinSpan(middle, start.Y, end.Y))
                    {
                        if (minorRight)
                        {
                            LineStyleRenderer.DrawLineCoords(canvas, x, middle, x + layout.LabelPrecision(), middle, layout.PrimaryAxis());
                        }
                        if (minorLeft)
                        {
                            LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), middle, x, middle, layout.PrimaryAxis());
                        }
                    }

                    y += layout.FirstPageNumber() * step;
                    continue;
                }

                // After the last major tick leaves the span, a minor tick can still fall inside,
                // so its midpoint is tried once before leaving.
                float lastMiddle = y - layout.FirstPageNumber() * step / 2f;
                if (IsWithinSpan(lastMiddle, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x, lastMiddle, x + layout.LabelPrecision(), lastMiddle, layout.PrimaryAxis());
                    }
                    if (minorLeft)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), lastMiddle, x, lastMiddle, layout.PrimaryAxis());
                    }
                }
                break;
            }

            // A single offset pass is made after the first, and only for a positive shift.
            if (shift <= 0)
            {
                return;
            }
            corners[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Draws the tick marks of the value axis at its unit steps.
    /// </summary>
    private static void DrawBranch(Canvas canvas, int shift, ChartLayout layout)
    {
        ChartView view = layout.Model();
        ViewRenderer gridStyle = view.GetGridStyle();
        if (layout.Fill() == PaneKind.None && layout.PrintRange() == PaneKind.None)
        {
            return;
        }
        if (!layout.PrimaryAxis().IsVisible())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout.GetRotatedCorners(view);
        while (true)
        {
            bool majorRight = false;
            bool majorLeft = false;
            switch (layout.Fill())
            {
                case PaneKind.Cross:
                    majorRight = true;
                    majorLeft = true;
                    break;
                case PaneKind.Inside:
                    majorRight = true;
                    break;
                case PaneKind.Outside:
                    majorLeft = true;
                    break;
            }

            PointF start;
            PointF end;
            if (layout.FitToPage())
            {
                start = new PointF(corners[0].X, corners[0].Y - gridStyle.Margin());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - gridStyle.Margin());
            }

            ValueRange unit = layout.PrimaryUnit();
            double span;
            // A Time scale with a Connection of 0 counts unit slots inclusively, the same way the
            // labels do. Any other scale uses the plain numeric range.
            if (layout.Connection() == 0 && layout.PrimaryScale() == Orientation2.Time)
            {
                span = GetUnitDifference(unit, (int)layout.LeftMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()) + 1;
            }
            else
            {
                span = layout.LeftMargin() - layout.BottomMargin();
            }

            // One value unit in pixels, signed by the walk direction. Each major step multiplies
            // this by the number of units in one major interval.
            float unitHeight = (float)((end.Y - start.Y) / span);
            float x = start.X;
            float y = start.Y;
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (majorRight)
                {
                    LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelPrecision(), y, layout.PrimaryAxis());
                }
                if (majorLeft)
                {
                    LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), y, x, y, layout.PrimaryAxis());
                }
                // The interval is found by adding the major increment (PaperSize, TopMargin) to
                // the minimum, then measuring the units back to the minimum. It is the same on
                // every iteration, so the spacing is even.
                y += unitHeight * GetUnitDifference(unit, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty());
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (layout.PrintRange())
            {
                case PaneKind.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;
                case PaneKind.Inside:
                    minorRight = true;
                    break;
                case PaneKind.Outside:
                    minorLeft = true;
                    break;
            }

            x = start.X;
            y = start.Y;
            // Minor ticks restart at the axis start, so a minor tick is drawn under the first
            // major tick.
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (minorRight)
                {
                    // Minor ticks take their length from LabelDigits, while major ticks use
                    // LabelPrecision.
                    LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelDigits(), y, layout.PrimaryAxis());
                }
                if (minorLeft)
                {
                    LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelDigits(), y, x, y, layout.PrimaryAxis());
                }
                // The minor interval comes from PaperSource and RightMargin, measured the same way
                // as the major one.
                y += unitHeight * GetUnitDifference(unit, AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty());
            }

            if (shift <= 0)
            {
                return;
            }
            corners[0].X += shift;
            shift = 0;
        }
    }

    /// <summary>
    /// Accepts values between start and end in either order. It also accepts values that round to
    /// the same whole pixel as an endpoint, so a drifted 99.6 still matches an end of 100.
    /// </summary>
    private static bool IsWithinSpan(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
