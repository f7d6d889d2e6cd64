/*
 * Draws two kinds of chart axis decoration from the scale settings held in a ChartLayout.
 * DrawRadialLabels traces concentric closed polygons around the centre of a rectangle, one per
 * step between the scale limits: major rings use the secondary axis style and minor rings the
 * tertiary one. DrawSeriesLabels draws a vertical axis line, then a label and tick segment for
 * each evenly spaced tick value, then positions and renders the layout's legend panel beside the
 * plot area. Both methods return without drawing when their rectangle is degenerate, and both
 * treat scale values as base-10 logarithms while the layout reports IsUpdating.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    internal static void DrawRadialLabels(Canvas canvas, ChartLayout layout, Rectangle bounds, int segmentCount)
    {
        if (DrawingUtils.IsDegenerate(bounds))
        {
            return;
        }
        // One full turn split into equal sectors, so segmentCount 6 gives 60 degrees per vertex;
        // with segmentCount 0 the inner loops run no times and nothing is drawn.
        double angleStep = 6.283185307179586 / segmentCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Integer division happens before widening, so a width of 101 gives radius 50 while
        // centerX uses 50.5.
        double radius = bounds.Width / 2;

        double maximum;
        double minimum;
        double majorStep;
        double minorStep;
        // When this layout is the model's title box, the four limits come from its margin fields,
        // converted with Log10Value while the layout is updating; otherwise the layout's effective
        // limits are used.
        if (layout.Model().IsInitialized && layout == layout.Model().GetTitleBox())
        {
            maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.leftMargin) : layout.leftMargin;
            minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.topMargin) : layout.topMargin;
            majorStep = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.rightMargin) : layout.rightMargin;
            minorStep = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.bottomMargin) : layout.bottomMargin;
        }
        else
        {
            maximum = layout.EffectiveLowerLimit();
            minimum = layout.EffectiveUpperLimit();
            majorStep = layout.EffectiveLowerBoundValue();
            minorStep = layout.EffectiveUpperBoundValue();
        }

        // A step of zero or less would never advance value to maximum, so such steps skip the
        // rings entirely.
        if (majorStep > 0d)
        {
            // Starting one step above minimum skips the zero-radius ring at the centre; if maximum
            // equals minimum the condition fails at once, so the division below never sees a zero
            // range.
            for (double value = minimum + majorStep; value <= maximum; value = DrawingUtils.AddWithPrecision(value, majorStep))
            {
                // Radius grows linearly with the value: minimum 0, maximum 100 and step 25 give
                // rings at a quarter, half, three quarters and the full radius.
                double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // The first vertex sits straight up from the centre; angle then decreases, so
                // vertices run clockwise on screen because y is subtracted below.
                double angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < segmentCount; index++)
                {
                    // The style is checked per vertex; when it has no mode the ring gets no lines,
                    // but angle still advances.
                    if (layout.SecondaryAxis().HasMode())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (index == 0)
                        {
                            // Seeding previous with the vertex one step the other way, which is
                            // the ring's last vertex, makes the first drawn edge close the
                            // polygon.
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        // Edges shorter than one pixel on both axes are skipped and previous is
                        // kept, so the next edge drawn starts from the last point actually
                        // reached.
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineStyleRenderer.DrawLineBetween(canvas, current, previous, layout.SecondaryAxis());
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }

        // Minor rings follow the same steps as the major rings, using minorStep and the tertiary
        // axis style.
        if (minorStep > 0d)
        {
            for (double value = minimum + minorStep; value <= maximum; value = DrawingUtils.AddWithPrecision(value, minorStep))
            {
                double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                double angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < segmentCount; index++)
                {
                    if (layout.TertiaryAxis().HasMode())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (index == 0)
                        {
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            LineStyleRenderer.DrawLineBetween(canvas, current, previous, layout.TertiaryAxis());
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }
    }

    internal static void DrawSeriesLabels(Canvas canvas, ChartLayout layout, bool isOpposite, float axisX, Rectangle plotArea, ChartSeriesGroup seriesGroup)
    {
        if (DrawingUtils.IsDegenerate(plotArea))
        {
            return;
        }
        PatternKind2 valueKind = seriesGroup.GetBaseType();
        TextStyle style = layout.Renderer();
        ShapeElement firstShape = seriesGroup.lcu().ncx(0);
        string format = firstShape.GetSubtitleText();
        bool linked = firstShape.GetIsEnabled();
        bool useFormat = false;
        // Formatted labels from the first shape are used only when the label style is active.
        if (style.IsActive() && firstShape != null)
        {
            useFormat = true;
        }

        // The axis line spans the whole plot height at axisX, in the primary axis style.
        LineStyleRenderer.DrawLineCoords(canvas, axisX, plotArea.Y, axisX, plotArea.Bottom, layout.PrimaryAxis());
        TextFormat legend = layout.LegendPanel();
        PatternKind alignment = PatternKind.Right;
        float labelX = 0f;
        float padding = 2 * layout.LabelPrecision();
        float halfHeight = layout.tickHeight / 2f;
        // selectedIndex chooses the label column: 1 puts right-aligned labels left of the plot
        // area, 2 puts left-aligned labels right of it, 3 puts them beside axisX on the side
        // chosen by isOpposite; in each case the legend is placed just outside the labels.
        if (layout.selectedIndex == 1)
        {
            labelX = plotArea.X - layout.tickWidth;
            legend.Metrics().initialBounds.X = (int)labelX - legend.Metrics().initialBounds.Width;
        }
        else if (layout.selectedIndex == 2)
        {
            alignment = PatternKind.Left;
            labelX = plotArea.Right;
            labelX += padding;
            legend.Metrics().initialBounds.X = (int)(labelX + layout.tickWidth);
        }
        else if (layout.selectedIndex == 3)
        {
            if (isOpposite)
            {
                alignment = PatternKind.Left;
                labelX = axisX;
                labelX += padding;
                legend.Metrics().initialBounds.X = (int)(labelX + layout.tickWidth);
            }
            else
            {
                labelX = axisX - layout.tickWidth;
                legend.Metrics().initialBounds.X = (int)labelX - legend.Metrics().initialBounds.Width;
            }
        }

        legend.Metrics().initialBounds.Y = plotArea.Y;
        ArrayList values = layout.tickValues;
        double scaleMax = layout.EffectiveLowerLimit();
        double scaleMin = layout.EffectiveUpperLimit();
        double unit = layout.EffectiveLowerBoundValue();
        layout.EffectiveUpperBoundValue();
        double tolerance = 1e-10;

        // The two branches differ in tick order and in how y is computed; both filter ticks and
        // draw labels the same way.
        if (layout.FitToPage())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double rawValue = Convert.ToDouble(values[index]);
                // While updating, ticks are stored as exponents, so a raw value of 2 is labelled
                // 100 but positioned by the raw 2.
                double value = layout.IsUpdating() ? DrawingUtils.PowerOfTen(rawValue) : rawValue;
                // Ticks from index 2 on are compared with the previous tick, and ticks 0 and 1
                // with the next; a tick is kept only if that gap equals unit within a relative
                // 1e-10. With unit 10, values 0, 10, 20, 25 drop 25, since the gap of 5 differs by
                // half a unit.
                if (index - 1 > 0)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(unit, Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index - 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(DrawingUtils.SubtractWithPrecision(unit, Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index + 1]))))) / unit > tolerance)
                {
                    continue;
                }

                float y = (float)(plotArea.Y + (rawValue - layout.BottomMargin()) / (layout.LeftMargin() - layout.BottomMargin()) * plotArea.Height);
                // selectedIndex 0 suppresses the text, but tick segments are still drawn below.
                if (layout.selectedIndex != 0)
                {
                    // For base types that IsOperatorCode accepts, the value is divided by 100 and
                    // the format is replaced before formatting.
                    if (AxisScaleSolver.IsOperatorCode(valueKind))
                    {
                        value /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                    }
                    // Outside updating, the value is scaled by a power of ten taken from the
                    // legend panel status, so a status of 3 multiplies it by 1000.
                    if (!layout.IsUpdating())
                    {
                        value *= Math.Pow(10d, (int)layout.LegendPanel().Status());
                    }
                    string text;
                    Color color = style.ForeColor();
                    // With useFormat, text and colour both come from the first shape's subtitle
                    // format; otherwise the axis formatter and the style caption decide.
                    if (useFormat)
                    {
                        text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, format, linked);
                        color = CellRenderer2.PickColor(value, format, color);
                    }
                    else
                    {
                        text = FormatAxisLabel(layout, value);
                        color = CellRenderer2.PickColor(value, style.Caption(), color);
                    }
                    // The label box is tickHeight tall and centred vertically on the tick; its
                    // width leaves room for the padding.
                    RectangleF labelRect = new RectangleF(labelX, y - halfHeight, layout.tickWidth - padding, layout.tickHeight);
                    DrawAlignedText(canvas, Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, alignment, PatternKind.Middle);
                }
                DrawSegment(canvas, layout, isOpposite, axisX, y);
            }
        }
        else
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double rawValue = Convert.ToDouble(values[index]);
                double value = layout.IsUpdating() ? DrawingUtils.PowerOfTen(rawValue) : rawValue;
                if (index - 1 > 0)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(unit, Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index - 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(DrawingUtils.SubtractWithPrecision(unit, Math.Abs(DrawingUtils.SubtractWithPrecision(rawValue, Convert.ToDouble(values[index + 1]))))) / unit > tolerance)
                {
                    continue;
                }

                // The value scaleMax maps to the plot top and scaleMin to the bottom: scaleMax
                // 100, scaleMin 0, height 200 and raw value 25 give plotArea.Y plus 150.
                float y = (float)(plotArea.Y + (scaleMax - rawValue) / (scaleMax - scaleMin) * plotArea.Height);
                if (layout.selectedIndex != 0)
                {
                    if (AxisScaleSolver.IsOperatorCode(valueKind))
                    {
                        value /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                    }
                    if (!layout.IsUpdating())
                    {
                        value *= Math.Pow(10d, (int)layout.LegendPanel().Status());
                    }
                    string text;
                    Color color = style.ForeColor();
                    if (useFormat)
                    {
                        text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, format, linked);
                        color = CellRenderer2.PickColor(value, format, color);
                    }
                    else
                    {
                        text = FormatAxisLabel(layout, value);
                        color = CellRenderer2.PickColor(value, style.Caption(), color);
                    }
                    RectangleF labelRect = new RectangleF(labelX, y - halfHeight, layout.tickWidth - padding, layout.tickHeight);
                    DrawAlignedText(canvas, Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, alignment, PatternKind.Middle);
                }
                DrawSegment(canvas, layout, isOpposite, axisX, y);
            }
        }

        // After the per-tick segments, one more call covers the full plot height from top to
        // bottom.
        DrawSegment(canvas, layout, isOpposite, axisX, (float)plotArea.Y, (float)plotArea.Bottom);
        // The fallback size must be set from the plot area before RenderSourceElement draws the
        // legend at the X and Y placed above.
        legend.Metrics().SetFallbackWidth(plotArea.Width);
        legend.Metrics().SetFallbackHeight(plotArea.Height);
        ElementRenderer.RenderSourceElement(layout.Model(), legend);
    }
}
