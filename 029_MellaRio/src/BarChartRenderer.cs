/*
 * Lays out and paints the horizontal bars of one series group, then places each bar's data label
 * in a second pass. LayoutAxisRows works out each sample's rectangle in the plot area from the
 * axis range and the overlap and gap settings. It clips the rectangle, paints it through
 * DrawCaption, hands error-bar points to the group's fill series and records one row per bar.
 * RenderRows takes that list and has RenderCell measure, place and paint each label. The rows
 * carry the only bar rectangles, so layout must run before RenderRows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartRenderer
{
    /// <summary>
    /// Returns an ArrayList of object[4] rows, one per painted bar. When the category axis reports
    /// Vertical from PrimaryScale, the result of CollectBarLabels is returned instead and nothing
    /// here is laid out.
    /// </summary>
    internal static ArrayList LayoutAxisRows(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle plotArea, float baseX, double crossValue, int categoryCount)
    {
        // The layout mode chooses the axes: Primary takes its category axis from GetXAxis and
        // value axis from GetTitleBox, anything else uses GetYAxis and GetLegend.
        AxisKind axisKind = group.GetLayoutMode();
        PatternKind2 barTag = PatternKind2.Bar;
        ElementList elements = view.GetDataSeries();
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        int seriesCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            // seriesCount is the number of bar series on the same axis kind, which share each
            // category row.
            seriesCount = elements.CountByKindAndTag(AxisKind.Primary, PatternKind2.Bar);
        }
        else
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
            seriesCount = elements.CountByKindAndTag(AxisKind.Secondary, PatternKind2.Bar);
        }

        if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
        {
            return CollectBarLabels(canvas, view, group, plotArea, baseX, crossValue);
        }

        // When the value axis IsUpdating, both range ends and the cross value go through
        // Log10Value, so bar lengths are measured in that converted space.
        double maxValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        double minValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        if (valueAxis.IsUpdating())
        {
            crossValue = DrawingUtils.Log10Value(crossValue);
        }

        // Settings are percentages turned into fractions, e.g. 50 becomes 0.5.
        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int rowCount;
        // Between categories or when printing there is one row per category. Otherwise bars sit on
        // row boundaries, so there is one row fewer, with a minimum of 1. For example, 5
        // categories on a 200 px plot give 4 rows of 50 px.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            rowCount = categoryCount;
        }
        else
        {
            rowCount = categoryCount - 1;
            if (rowCount == 0)
            {
                rowCount = 1;
            }
        }

        double rowHeight = (double)plotArea.Height / (double)rowCount;
        // Position of this group among bar series of the same axis kind; it shifts the bar down
        // within its row.
        int seriesIndex = elements.IndexOfMatch(group, axisKind, new PatternKind2[] { barTag });
        int groupIndex = group.GetIndex();
        SampleCollection samples = group.lcu();
        for (int i = 0; i < samples.Count; i++)
        {
            ShapeElement shape = samples.ncx(i);
            // The row holds seriesCount bars that overlap by the overlap fraction, plus one gap.
            // With a 60 px row, 2 series, overlap 0 and gap 1.0, that gives 60 / 3 = 20 px bars
            // and a 10 px half gap, so series 1 in row i starts at 60i + 10 + 20.
            float barHeight = (float)rowHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)rowHeight * i + gapHeight / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
            {
                top -= (float)(rowHeight / 2d);
            }
            // With FitToPage rows run down from the plot's top edge; otherwise the position is
            // mirrored from the bottom, and the bar height is subtracted so top stays the upper
            // edge.
            if (categoryAxis.FitToPage())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            // Skipped samples still use up their index i, so later bars keep their rows.
            if (shape == null || shape.GetIsPinned())
            {
                continue;
            }

            double value = shape.GetWidthValue();
            // Signed pixel length from the cross value: cross 0, value 25, range 0..100 and width
            // 400 give -100. A negative length means the value lies above the cross value.
            float length = (float)(crossValue - value) / (float)(maxValue - minValue) * plotArea.Width;
            bool isZero = false;
            // A zero-length bar is not painted but still gets a row so its label is placed.
            if (length == 0f)
            {
                isZero = true;
            }

            ChartSeries3 errorBars = group.GetFillSeries();
            PointF anchor = new PointF(baseX, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null)
            {
                // Custom reads plus from Items and minus from Values by point index, with missing
                // entries giving 0. Fixed uses Weight for both. Percentage takes Weight percent of
                // |value|, e.g. 10 and -40 give 4. Any other kind leaves both at 0.
                switch (errorBars.Bounds())
                {
                    case StepKind2.Custom:
                        if (errorBars.Items().Count > i)
                        {
                            plus = errorBars.ToDouble(errorBars.Items()[i]);
                        }
                        else
                        {
                            plus = 0d;
                        }
                        if (errorBars.Values().Count > i)
                        {
                            minus = errorBars.ToDouble(errorBars.Values()[i]);
                        }
                        else
                        {
                            minus = 0d;
                        }
                        break;
                    case StepKind2.Fixed:
                        plus = errorBars.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        plus = errorBars.Weight() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // Error amounts use the bar's pixel scale, and the anchor moves to the bar's far
                // end at its vertical centre, matching the direction chosen below.
                plusLength = (float)plus / (float)(maxValue - minValue) * plotArea.Width;
                minusLength = (float)minus / (float)(maxValue - minValue) * plotArea.Width;
                if (valueAxis.FitToPage())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }

                errorBars.AddPoint(anchor, plusLength, minusLength);
            }

            // Without FitToPage, values above the cross value grow right from baseX and values
            // below grow left. FitToPage mirrors this, so a length of -100 becomes a bar from
            // baseX-100 to baseX.
            float left = baseX;
            if (valueAxis.FitToPage())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else
            {
                if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    left -= length;
                }
            }

            // One extra pixel of width is added before clipping. The right edge is trimmed to the
            // plot only when it overshoots by more than 1 px.
            RectangleF bar = new RectangleF(left, top, length + 1f, barHeight);
            if (bar.X < plotArea.X)
            {
                bar.Width -= plotArea.X - bar.X;
                bar.X = plotArea.X;
            }
            if (bar.Right > plotArea.Right + 1)
            {
                bar.Width -= bar.Right - plotArea.Right;
            }
            // A bar wholly above or below the plot is dropped; a bar partly outside is trimmed to
            // it.
            if (!(bar.Bottom >= plotArea.Y) || !(bar.Y <= plotArea.Bottom))
            {
                continue;
            }
            if (bar.Y < plotArea.Y)
            {
                bar.Height -= plotArea.Y - bar.Y;
                bar.Y = plotArea.Y;
            }
            else if (bar.Bottom > plotArea.Bottom)
            {
                bar.Height -= bar.Bottom - plotArea.Bottom;
            }
            // Bars trimmed below about a third of their height are dropped: a 31 px bar needs at
            // least 9 px left.
            if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            if (!isZero)
            {
                // The colour comes from the group's palette slot, and the palette depends on
                // whether the group is selected.
                DrawCaption(canvas, shape, bar, view.GetPalette(group.IsSelected()).GetColor(groupIndex), baseX, valueAxis);
            }

            object[] row = new object[4];
            // labelAfter is false for a bar starting left of baseX and true for a nonzero value at
            // or right of it. A zero value falls back to the inverse of FitToPage.
            bool labelAfter;
            if (bar.X < baseX)
            {
                labelAfter = false;
            }
            else if (value != 0d)
            {
                labelAfter = true;
            }
            else
            {
                labelAfter = !valueAxis.FitToPage();
            }

            // RenderRows unpacks these slots in this order and casts them, so order and types must
            // stay matched.
            row[0] = groupIndex;
            row[1] = i;
            row[2] = bar;
            row[3] = labelAfter;
            result.Add(row);
        }

        return result;
    }

    /// <summary>
    /// Paints one bar. It stores the bounds on the shape when it has a fill mode or a line mode,
    /// fills and outlines the rectangle, and for highlighted shapes adds a black 2 px edge along
    /// the bottom and right.
    /// </summary>
    private static void DrawCaption(Canvas canvas, ShapeElement shape, RectangleF bounds, Color color, float baseX, ChartLayout valueAxis)
    {
        if (shape.PageSetup().Mode != 0 || shape.CommandQueue().HasMode())
        {
            shape.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        if (bounds.Height < 10f)
        {
            // Bars under 10 px tall get Y truncated to a whole pixel, e.g. 12.7 becomes 12.
            bounds.Y = (int)bounds.Y;
        }

        // The owner's error-bar IsCustom flag applies unless the shape's own PageSetup is not
        // default, which then decides.
        bool inverted = shape.Owner().ncx().GetErrorBars().IsCustom;
        if (!shape.PageSetup().IsDefault)
        {
            inverted = shape.PageSetup().IsCustom;
        }

        bool flipFill = false;
        // The fill is flipped for bars reaching more than 2 px onto the side of baseX where values
        // below the cross value are drawn, which is left without FitToPage and right with it.
        if (bounds.X + 2f < baseX && inverted && !valueAxis.FitToPage())
        {
            flipFill = true;
        }
        else if (bounds.Right - 2f > baseX && inverted && valueAxis.FitToPage())
        {
            flipFill = true;
        }

        if (shape.PageSetup().Mode != 0)
        {
            using (Brush brush = BrushFactory3.CreateBrush(shape.PageSetup(), bounds, flipFill))
            {
                canvas.FillRectangle(brush, bounds);
            }
        }

        // Each side shrinks by half the line Offset only when larger than that half; an Offset of
        // 4 trims 2 px.
        if (bounds.Width > shape.CommandQueue().GetPageLayout().Offset() / 2d)
        {
            bounds.Width -= (float)shape.CommandQueue().GetPageLayout().Offset() / 2f;
        }
        if (bounds.Height > shape.CommandQueue().GetPageLayout().Offset() / 2d)
        {
            bounds.Height -= (float)shape.CommandQueue().GetPageLayout().Offset() / 2f;
        }

        LineStyleRenderer.DrawRectangleOutline(canvas, bounds, shape.CommandQueue());
        bool endsBeforeBase = false;
        // A bar ending more than 2 px left of the base gets no right-hand highlight line.
        if (bounds.Right - 2f < baseX)
        {
            endsBeforeBase = true;
        }

        if (!shape.GetIsHighlighted())
        {
            return;
        }
        // Highlighting needs a fill mode or a line mode; a shape with neither gets no edge.
        if (shape.PageSetup().Mode == 0 && shape.CommandQueue().GetMode() == 0)
        {
            return;
        }

        using (Pen pen = new Pen(Color.Black, 2f))
        {
            int inset = 2;
            int offset = 1;
            GraphicsPath path = new GraphicsPath();
            // The edge runs 1 px below the bar from X+2 to Right+1, then up the right side to Y+2.
            path.AddLine(bounds.X + inset, bounds.Bottom + offset, bounds.Right + offset, bounds.Bottom + offset);
            if (!endsBeforeBase)
            {
                path.AddLine(bounds.Right + offset, bounds.Bottom + offset, bounds.Right + offset, bounds.Y + inset);
            }
            canvas.DrawPath(pen, path);
        }
    }

    /// <summary>
    /// Places and paints the label of every row from LayoutAxisRows, doing nothing when the plot
    /// area is degenerate. The axis is picked by the group's layout mode, as during layout.
    /// </summary>
    internal static void RenderRows(Canvas canvas, ChartView view, Rectangle plotArea, ArrayList rows)
    {
        if (DrawingUtils.IsDegenerate(plotArea))
        {
            return;
        }

        ElementList elements = view.GetDataSeries();
        for (int i = 0; i < rows.Count; i++)
        {
            object[] row = (object[])rows[i];
            int groupIndex = (int)row[0];
            int pointIndex = (int)row[1];
            RectangleF bounds = (RectangleF)row[2];
            bool labelAfter = (bool)row[3];
            ChartSeriesGroup group = elements.ElementAt(groupIndex);
            AxisKind axisKind = group.GetLayoutMode();
            ChartLayout axis;
            if (axisKind == AxisKind.Primary)
            {
                axis = view.GetXAxis();
            }
            else
            {
                axis = view.GetYAxis();
            }
            RenderCell(canvas, axis, elements, groupIndex, pointIndex, bounds, labelAfter, plotArea.Width);
        }
    }

    /// <summary>
    /// Positions one label. It measures against the plot width, centres the label on the bar
    /// vertically and picks x from the label anchor and labelAfter.
    /// </summary>
    private static void RenderCell(Canvas canvas, ChartLayout axis, ElementList elements, int groupIndex, int pointIndex, RectangleF bounds, bool labelAfter, int width)
    {
        PageOverlay label = elements.ElementAt(groupIndex).lcu().ncx(pointIndex).ChildShapes();
        SizeF size = CellRenderer2.MeasureCell(canvas, axis, elements, groupIndex, pointIndex, width);
        float x = 0f;
        float y = bounds.Y + (bounds.Height - size.Height) / 2f;
        LabelPosition position = label.GetAnchor();
        if (position == LabelPosition.Auto)
        {
            // An Auto anchor is resolved from the group's NextToken.
            position = CellRenderer2.GetValueGroup(elements.ElementAt(groupIndex).NextToken());
        }

        // InsideEnd puts the label 5 px in from the left edge when labelAfter, else flush with the
        // right edge. InsideBase does the reverse. Other anchors place it 5 px right of the bar or
        // ending at its left edge.
        switch (position)
        {
            case LabelPosition.Center:
                x = bounds.X + bounds.Width / 2f - size.Width / 2f;
                break;
            case LabelPosition.InsideEnd:
                if (labelAfter)
                {
                    x = bounds.X + 5;
                }
                else
                {
                    x = bounds.X + bounds.Width - size.Width;
                }
                break;
            case LabelPosition.InsideBase:
                if (labelAfter)
                {
                    x = bounds.X + bounds.Width - size.Width - 1;
                }
                else
                {
                    x = bounds.X + 6;
                }
                break;
            default:
                if (labelAfter)
                {
                    x = bounds.X + bounds.Width + 5;
                }
                else
                {
                    x = bounds.X - size.Width;
                }
                break;
        }

        ChartSeriesGroup group = elements.ElementAt(groupIndex);
        // For bar groups, an after label starts no closer than CellMargin to the bar's left edge.
        // Any other label ends at least CellMargin inside its right edge, and an Auto label on a
        // bar 3 px wide or less starts at its right edge.
        if (group.IsAnyBaseType(new PatternKind2[] { PatternKind2.Bar }))
        {
            if (labelAfter)
            {
                if (x - CellRenderer2.CellMargin < bounds.X)
                {
                    x += bounds.X - (x - CellRenderer2.CellMargin);
                }
            }
            else
            {
                if (x + CellRenderer2.CellMargin + size.Width > bounds.Right)
                {
                    x -= x + CellRenderer2.CellMargin + size.Width - bounds.Right;
                }
                if (label.GetAnchor() == LabelPosition.Auto && bounds.Width <= 3f)
                {
                    x = bounds.Right;
                }
            }
        }

        // Layout turns initialBounds into currentBounds, which PaintCellBounds reads, so the three
        // steps must stay in this order.
        label.GetDocument().initialBounds = new Rectangle(DrawingUtils.RoundHalfUp(x), DrawingUtils.RoundHalfUp(y), DrawingUtils.RoundUp(size.Width), DrawingUtils.RoundUp(size.Height));
        label.GetDocument().Layout();
        CellRenderer2.PaintCellBounds(canvas, axis, elements, groupIndex, pointIndex, label.GetDocument().currentBounds);
    }
}
