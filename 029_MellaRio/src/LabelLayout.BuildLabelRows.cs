/*
 * Computes the column rectangles for one series group of a column-style chart, clips them to the
 * plot area and paints each one, then returns one record per drawn point for DrawRows to turn into
 * labels. BuildLabelRows takes the overlap and gap-width settings from the first group of the same
 * axis kind and derives from them the bar width, the gap and each series' offset inside a category
 * slot. It then maps each category and value to pixels and passes error-bar anchor points to the
 * group's fill series. DrawLabelCell fills and outlines one bar, and DrawAxisFrame does the same
 * for a frame described by a text-box format. Records are five-slot object arrays (color index,
 * point index, rectangle, category axis, flag) that DrawRows unpacks by position.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents the drawing of a piece.
/// </summary>
internal partial struct LabelLayout
{
    /// <summary>
    /// Create the region for drawing.
    /// </summary>
    private static ArrayList BuildLabelRows(Canvas canvas, ChartSeriesGroup group, Rectangle area, float baseline, double maxValue)
    {
        ChartView view = group.lcm();
        _ = view.GetDataSeries().Count;
        ElementList series = view.GetDataSeries();

        AxisKind kind = group.GetLayoutMode();

        // Defaults used when no group of this kind exists: no overlap, and a gap of one and a half
        // bar widths.
        float overlap = 0f;
        float gapWidth = 1.5f;

        ChartSeriesGroup first = view.GetDataSeries().FindFirstOfKind(kind);
        if (first != null)
        {
            // Both settings are stored as percentages, so 50 becomes 0.5 and 150 becomes 1.5.
            overlap = first.Overlap() / 100f;

            gapWidth = first.GapWidth() / 100f;
        }

        ChartLayout axis;
        ChartLayout valueAxis;
        int groupCount;
        ArrayList categories;

        // Non-primary groups take their category axis, value axis, series count and categories
        // from the secondary set, and primary groups take them from the first set.
        if (kind != AxisKind.Primary)
        {
            axis = view.GetYAxis();
            valueAxis = view.GetLegend();
            groupCount = series.CountOfKind(AxisKind.Secondary);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), group.lcm().IsDirty());
        }
        else
        {
            axis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            groupCount = series.CountOfKind(AxisKind.Primary);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), group.lcm().IsDirty());
        }

        // When the value axis is updating, the axis bounds and maxValue all pass through
        // Log10Value, so every height below is measured in that transformed space.
        double max;
        if (valueAxis.IsUpdating())
        {
            max = DrawingUtils.Log10Value(valueAxis.LeftMargin());
        }
        else
        {
            max = valueAxis.LeftMargin();
        }

        double min;
        if (valueAxis.IsUpdating())
        {
            min = DrawingUtils.Log10Value(valueAxis.BottomMargin());
        }
        else
        {
            min = valueAxis.BottomMargin();
        }

        if (valueAxis.IsUpdating())
        {
            maxValue = DrawingUtils.Log10Value(maxValue);
        }

        ArrayList arrayList = new ArrayList();

        int count = categories.Count;

        ValueRange range = axis.PrimaryUnit();
        int start = (int)axis.BottomMargin();
        int end = (int)axis.LeftMargin();

        int slots;

        // Between categories or when printing, both end categories get a slot (+1). Otherwise the
        // raw difference is used and forced to at least 1, so the division below never divides by
        // zero.
        if (axis.IsBetweenCategories() || view.IsPrinting())
        {
            slots = CellRenderer3.GetUnitDifference(range, end, start, group.lcm().IsDirty()) + 1;
        }
        else
        {
            slots = CellRenderer3.GetUnitDifference(range, end, start, group.lcm().IsDirty());
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)area.Width / (double)slots;

        for (int i = 0; i < count; i++)
        {
            ShapeElement shape = group.lcu().ncx(i);
            // The slot holds groupCount bars, minus the shared overlaps, plus one gap. For
            // example, slotWidth 100, 3 series, overlap 0 and gap 1.5 give 100/4.5 = 22.22 and
            // gapSpace 33.33; overlap 0.5 gives 100/3.5 = 28.57.
            float barWidth = (float)(slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // Categories are parsed from their string form, so a non-integer entry throws
            // FormatException.
            int category = int.Parse(categories[i].ToString());
            category = CellRenderer3.TruncateToUnit(range, category, group.lcm().IsDirty());
            int position = CellRenderer3.GetUnitDifference(range, category, start, group.lcm().IsDirty());
            float offset = (float)(slotWidth * position);

            // In this mode each category sits on its tick rather than between ticks, so the slot
            // is moved back by half its width.
            if (!axis.IsBetweenCategories() && !view.IsPrinting())
            {
                offset -= (float)(slotWidth / 2.0);
            }

            float x;
            // With FitToPage set, the x position is mirrored and measured from the right edge of
            // the area.
            if (!axis.FitToPage())
            {
                x = area.X + offset + gapSpace / 2f + 1f;
            }
            else
            {
                x = area.X + area.Width - offset - gapSpace / 2f - barWidth - 1f;
            }

            // The order of this group among same-kind column groups does not depend on i. If the
            // group is not found, the rows gathered so far are returned at once.
            int order = series.IndexOfMatch(group, kind, new PatternKind2[] { PatternKind2.Column });
            if (order == -1)
            {
                return arrayList;
            }

            int colorIndex = group.GetIndex();

            if (!axis.FitToPage())
            {
                // Each later series moves by one bar width less the overlap, so overlap 0.5 makes
                // neighbouring bars share half their width.
                x += order * (barWidth - overlapWidth);
            }
            else
            {
                x -= order * (barWidth - overlapWidth);
            }

            // Null or pinned points produce neither a bar nor a record.
            if (shape == null || shape.GetIsPinned())
            {
                continue;
            }

            double value = shape.GetWidthValue();
            // For example, with the axis at 0..100, maxValue 0, value 40 and area height 200, this
            // gives -80, a negative height that the sign handling below turns into an 80-pixel
            // bar.
            float height = (float)(maxValue - value) / (float)(max - min) * area.Height;
            // Captured before the sign flip. A zero-height point is not drawn but still yields a
            // record.
            bool isEmpty = height == 0f;

            ChartSeries3 errorBars = group.GetFillSeries();
            if (errorBars != null && errorBars.Kind() != ChartKind.None)
            {
                PointF location = new PointF(x + barWidth / 2f, baseline);
                double plus = 0.0;
                double minus = 0.0;

                // Custom reads per-point plus and minus amounts from Items and Values and uses 0
                // past the end of either list. Fixed uses Weight in both directions. Percentage
                // uses Weight percent of |value|, so Weight 10 and value -40 give 4 each way. Any
                // other kind leaves both at 0.
                switch (errorBars.Bounds())
                {
                    case StepKind2.Custom:
                        if (errorBars.Items().Count > i)
                        {
                            plus = errorBars.ToDouble(errorBars.Items()[i]);
                        }
                        else
                        {
                            plus = 0.0;
                        }
                        if (errorBars.Values().Count > i)
                        {
                            minus = errorBars.ToDouble(errorBars.Values()[i]);
                        }
                        else
                        {
                            minus = 0.0;
                        }
                        break;
                    case StepKind2.Fixed:
                        plus = errorBars.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        plus = errorBars.Weight() * Math.Abs(value) / 100.0;
                        minus = plus;
                        break;
                }

                float plusHeight = (float)plus / (float)(max - min) * area.Height;
                float minusHeight = (float)minus / (float)(max - min) * area.Height;

                if (valueAxis.FitToPage())
                {
                    location.Y -= height;
                }
                else
                {
                    location.Y += height;
                }

                errorBars.AddPoint(location, plusHeight, minusHeight);
            }

            // The height is normalized to be non-negative and top is set to the upper edge. Under
            // FitToPage a positive height rises from the baseline; otherwise a negative height
            // does. In the example above, -80 without FitToPage puts top at baseline - 80.
            float top = baseline;
            if (valueAxis.FitToPage())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            // The extra pixel of height is trimmed back if the bar runs past the top of the area
            // or more than one pixel past its bottom.
            RectangleF field = new RectangleF(x, top, barWidth, height + 1f);
            if (field.Y < area.Y)
            {
                field.Height -= area.Y - field.Y;
                field.Y = area.Y;
            }
            if (field.Bottom > area.Bottom + 1)
            {
                field.Height -= field.Bottom - area.Bottom;
            }
            // Bars wholly outside the area horizontally are skipped without a record.
            if (!(field.Right >= area.X) || !(field.Left <= area.Right))
            {
                continue;
            }
            if (field.X < area.X)
            {
                field.Width -= area.X - field.X;
                field.X = area.X;
            }
            else if (field.Right > area.Right)
            {
                field.Width -= field.Right - area.Right;
            }
            // Bars clipped narrower than about a third of the bar width are dropped. With barWidth
            // 22.22 the threshold is 7.07, so the clipped width must reach 6.07.
            if (!(field.Width + 1f >= (barWidth - 1f) / 3f))
            {
                continue;
            }

            if (!isEmpty)
            {
                LabelLayout.DrawLabelCell(canvas, shape, field, view.GetPalette(group.IsSelected()).GetColor(colorIndex), baseline, valueAxis);
            }

            // The flag is true when the bar's top lies above the baseline. For any other bar it is
            // true only for a zero value on a value axis without FitToPage. It is handed on to
            // PositionLabel through the record.
            bool flag;
            if (field.Y < baseline)
            {
                flag = true;
            }
            else if (value != 0.0)
            {
                flag = false;
            }
            else
            {
                flag = !valueAxis.FitToPage();
            }

            // The slot order here must match the casts in DrawRows.
            arrayList.Add(new object[]
            {
                    colorIndex,
                    i,
                    field,
                    axis,
                    flag
            });
        }

        return arrayList;
    }

    private static void DrawLabelCell(Canvas canvas, ShapeElement shape, RectangleF bounds, Color color, float baseline, ChartLayout layout)
    {
        // The shape keeps the drawn rectangle as its bounds whenever it has a fill or an outline
        // mode.
        if (shape.PageSetup().Mode != 0 || shape.CommandQueue().HasMode())
        {
            shape.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        // Bars under 10 pixels wide have X truncated to a whole pixel.
        if (bounds.Width < 10f)
        {
            bounds.X = (int)bounds.X;
        }

        // The owner's error-bar setting applies unless the shape's own PageSetup is non-default,
        // in which case that setting wins.
        bool flag = shape.Owner().ncx().GetErrorBars().IsCustom;
        if (!shape.PageSetup().IsDefault)
        {
            flag = shape.PageSetup().IsCustom;
        }

        // Set when the bar reaches more than 2 pixels past the baseline on the side chosen by the
        // axis's FitToPage, and only if the custom setting is on. The value goes to the brush
        // factory.
        bool flag2 = false;
        if (bounds.Bottom - 2f > baseline && flag && !layout.FitToPage())
        {
            flag2 = true;
        }
        else if (bounds.Y + 2f < baseline && flag && layout.FitToPage())
        {
            flag2 = true;
        }

        if (shape.PageSetup().Mode != 0)
        {
            Brush brush = BrushFactory3.CreateBrush(shape.PageSetup(), bounds, flag2);
            try
            {
                // bounds is a by-value copy, so this half-pixel lift also carries over to the
                // outline drawn below.
                bounds.Y -= 0.5f;
                canvas.FillRectangle(brush, bounds);
            }
            finally
            {
                if (brush != null)
                {
                    ((IDisposable)brush).Dispose();
                }
            }
        }

        // Width and height shrink by half the outline offset when they are larger than it, so an
        // offset of 2 trims 1 pixel from each.
        if (bounds.Width > shape.CommandQueue().GetPageLayout().Offset() / 2.0)
        {
            bounds.Width -= (float)(shape.CommandQueue().GetPageLayout().Offset() / 2.0);
        }

        if (bounds.Height > shape.CommandQueue().GetPageLayout().Offset() / 2.0)
        {
            bounds.Height -= (float)shape.CommandQueue().GetPageLayout().Offset() / 2f;
        }

        LineStyleRenderer.DrawRectangleOutline(canvas, bounds, shape.CommandQueue());

        // Measured after trimming: true when the bar's bottom ends less than 2 pixels below the
        // baseline.
        bool flag3 = bounds.Bottom - 2f < baseline;

        // The black edge is drawn only for highlighted shapes that have a fill or an outline mode.
        if (!shape.GetIsHighlighted())
        {
            return;
        }

        if ((int)shape.PageSetup().Mode == 0 && (int)shape.CommandQueue().GetMode() == 0)
        {
            return;
        }

        Pen pen = new Pen(Color.Black, 2f);
        try
        {
            int num3 = 2;
            int num4 = 1;
            GraphicsPath graphicsPath = new GraphicsPath();
            // The right edge starts 2 pixels below the top and sits 1 pixel outside the bar. The
            // bottom edge is added only when the bar extends past the baseline.
            graphicsPath.AddLine(bounds.Right + num4, bounds.Y + num3, bounds.Right + num4, bounds.Bottom + num4);
            if (!flag3)
            {
                graphicsPath.AddLine(bounds.X + num3, bounds.Bottom + num4, bounds.Right + num4, bounds.Bottom + num4);
            }
            canvas.DrawPath(pen, graphicsPath);
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    private static void DrawAxisFrame(Canvas canvas, TextBoxLayout format, RectangleF bounds)
    {
        // The fill depends on the text-flow mode, while the outline depends on the format
        // settings, so either can be drawn without the other.
        if (format.GetTextFlow().Mode != 0)
        {
            Brush brush = BrushFactory3.CreateBrush(format.GetTextFlow(), bounds);
            try
            {
                canvas.FillRectangle(brush, bounds);
            }
            finally
            {
                if (brush != null)
                {
                    ((IDisposable)brush).Dispose();
                }
            }
        }

        if (!format.GetFormatSettings().HasMode())
        {
            return;
        }

        if (bounds.Width > format.GetFormatSettings().GetPageLayout().Offset() / 2.0)
        {
            bounds.Width -= (float)format.GetFormatSettings().GetPageLayout().Offset() / 2f;
        }

        // Height is raised to at least 1 pixel so a flat frame still gets an outline.
        if (bounds.Height < 1f)
        {
            bounds.Height = 1f;
        }

        LineStyleRenderer.DrawRectangleOutline(canvas, bounds, format.GetFormatSettings());
    }

    /// <summary>
    /// Draw piece.
    /// </summary>
    internal static void DrawRows(Canvas canvas, ChartView view, ArrayList rows)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            // Slots are read back in the order BuildLabelRows wrote them; a different layout
            // throws InvalidCastException.
            object[] array = (object[])rows[i];
            int aSampleWidth = (int)array[0];
            int aSamplePos = (int)array[1];
            RectangleF area = (RectangleF)array[2];
            ChartLayout s = (ChartLayout)array[3];
            bool flag = (bool)array[4];
            // The margin is the zoom factor times BarGapRatio, truncated to an int. It is the same
            // for every row.
            int aSampleMargin = (int)(view.get_ZoomFactor() * DrawingUtils.BarGapRatio);

            LabelLayout.PositionLabel(canvas, s, aSampleWidth, aSamplePos, area, flag, aSampleMargin);
        }
    }
}
