/*
 * Draws chart axis labels in two layouts: a horizontal axis with tick labels and a legend, and
 * category labels spaced evenly around a circle for a radial chart. Both methods read the scale,
 * tick values and text style from the ChartLayout. Each label is formatted either with a source
 * number format through CellRenderer2.FormatValue or with FormatAxisLabel. Its colour comes from
 * CellRenderer2.PickColor, and DrawAlignedText draws it centred in a box.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    // Methods
    internal static void LayoutItem(Canvas A_0, ChartLayout A_1, bool A_2, float A_3, Rectangle A_4, ChartSeriesGroup A_5)
    {
        TextFormat legend;
        float labelTop;
        float offset;
        TextStyle style;
        ShapeElement firstItem;
        string numberFormat;
        bool isVisible;
        bool useSourceFormat;
        ArrayList values;
        double maxValue;
        double minValue;
        double step;
        int index;
        double value;
        double labelValue;
        float position;
        string text;
        Color color;
        RectangleF labelBounds;
        // When the plot rectangle is degenerate, nothing is drawn and the legend keeps its old
        // bounds.
        if (!DrawingUtils.IsDegenerate(A_4))
        {
            // The axis line spans the full rectangle width at height A_3 and uses the primary axis
            // style.
            LineStyleRenderer.DrawLineCoords(A_0, A_4.X, A_3, A_4.Right, A_3, A_1.PrimaryAxis());
            legend = A_1.LegendPanel();
            labelTop = 0f;
            offset = A_1.Renderer().MeasuredWidth();
            // selectedIndex places the label row: 1 below the rectangle, 2 above it, 3 beside the
            // axis line with A_2 choosing the side. Any other value leaves labelTop at 0. In each
            // placed case the legend is moved a further tickHeight away, so it sits beyond the
            // label row rather than over it.
            if (A_1.selectedIndex == 1)
            {
                labelTop = A_4.Bottom + offset;
                legend.Metrics().initialBounds.Y = (int)(labelTop + A_1.tickHeight);
            }
            else if (A_1.selectedIndex == 2)
            {
                labelTop = A_4.Y - offset - A_1.tickHeight;
                legend.Metrics().initialBounds.Y = ((int)labelTop) - legend.Metrics().initialBounds.Height;
            }
            else if (A_1.selectedIndex == 3)
            {
                if (A_2)
                {
                    labelTop = A_3 - offset - A_1.tickHeight;
                    legend.Metrics().initialBounds.Y = ((int)labelTop) - legend.Metrics().initialBounds.Height;
                }
                else
                {
                    labelTop = A_3 + offset;
                    legend.Metrics().initialBounds.Y = (int)(labelTop + A_1.tickHeight);
                }
            }
            // The legend's right edge is aligned with the plot rectangle's right edge.
            legend.Metrics().initialBounds.X = A_4.Right - legend.Metrics().initialBounds.Width;
            style = A_1.Renderer();
            firstItem = A_5.GetPoints().ItemAt(0);
            // The first point's title text is used as the number format for every label, and its
            // visibility flag goes to FormatValue unchanged.
            numberFormat = firstItem.GetTitleText();
            isVisible = firstItem.GetIsVisible();
            useSourceFormat = false;
            if (style.IsActive() && firstItem != null)
            {
                useSourceFormat = true;
            }
            values = A_1.tickValues;
            // When IsUpdating is true, the bounds and step are taken as base-10 logarithms, which
            // matches tick values that are exponents; labelValue turns each one back into a real
            // value with PowerOfTen.
            maxValue = A_1.IsUpdating() ? DrawingUtils.Log10Value(A_1.LeftMargin()) : A_1.LeftMargin();
            minValue = A_1.IsUpdating() ? DrawingUtils.Log10Value(A_1.BottomMargin()) : A_1.BottomMargin();
            step = A_1.IsUpdating() ? DrawingUtils.Log10Value(A_1.TopMargin()) : A_1.TopMargin();
            // FitToPage walks the ticks from last to first and maps them right to left. For
            // example, with min 0, max 100, X 10 and width 200, the value 25 lands at 160 here but
            // at 60 in the forward branch.
            if (A_1.FitToPage())
            {
                for (index = values.Count - 1; index >= 0; index--)
                {
                    value = Convert.ToDouble(values[index]);
                    labelValue = A_1.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
                    // Ticks 0 and 1 are checked against the following tick, and later ticks
                    // against the preceding one. A tick whose gap differs from step is skipped, so
                    // only major ticks are drawn. A single tick has no neighbour and is kept.
                    if ((index - 1) <= 0)
                    {
                        if (((index + 1) < values.Count) && (Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) != step))
                        {
                            continue;
                        }
                    }
                    else if (Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) != step)
                    {
                        continue;
                    }
                    // The value's fraction of the range is measured from max, so larger values sit
                    // further left.
                    position = (float)(A_4.X + (((maxValue - value) / (maxValue - minValue)) * A_4.Width));
                    // When selectedIndex is 0, ticks are drawn without labels.
                    if (A_1.selectedIndex != 0)
                    {
                        color = style.ForeColor();
                        if (!A_1.IsUpdating())
                        {
                            // On a linear scale the label value is multiplied by ten to the power
                            // of the legend panel's Status taken as an integer. For example,
                            // Status 3 turns 2.5 into 2500.
                            labelValue = labelValue * Math.Pow(10.0, (int)A_1.LegendPanel().Status());
                        }
                        if (useSourceFormat)
                        {
                            text = CellRenderer2.FormatValue(A_1.Model().RendererHost(), labelValue, numberFormat, isVisible);
                            color = CellRenderer2.PickColor(labelValue, numberFormat, color);
                        }
                        else
                        {
                            text = FormatAxisLabel(A_1, labelValue);
                            color = CellRenderer2.PickColor(labelValue, style.Caption(), color);
                        }
                        // The label box is tickWidth wide, centred on the tick, and its top edge
                        // is at labelTop.
                        labelBounds = new RectangleF((position - (A_1.tickWidth / 2f)), labelTop, A_1.tickWidth, A_1.tickHeight);
                        DrawAlignedText(A_0, Rectangle.Round(labelBounds), text, style.GetDepth(), style.TextFont(), color, PatternKind.Center, PatternKind.Center);
                    }
                    // The tick mark is drawn whether or not a label was drawn for it.
                    DrawMajorTick(A_0, A_1, A_2, position, A_3, A_4);
                }
            }
            else
            {
                // This branch applies the same filter and labelling as above, but maps ticks left
                // to right.
                for (index = 0; index < values.Count; index++)
                {
                    value = Convert.ToDouble(values[index]);
                    labelValue = A_1.IsUpdating() ? DrawingUtils.PowerOfTen(value) : value;
                    if ((index - 1) <= 0)
                    {
                        if (((index + 1) < values.Count) && (Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))) != step))
                        {
                            continue;
                        }
                    }
                    else if (Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))) != step)
                    {
                        continue;
                    }
                    // With min 0, max 100, X 10 and width 200, the value 25 gives 10 + 0.25 * 200
                    // = 60.
                    position = (float)(A_4.X + (((value - minValue) / (maxValue - minValue)) * A_4.Width));
                    if (A_1.selectedIndex != 0)
                    {
                        color = style.ForeColor();
                        if (!A_1.IsUpdating())
                        {
                            labelValue = labelValue * Math.Pow(10.0, (int)A_1.LegendPanel().Status());
                        }
                        if (useSourceFormat)
                        {
                            text = CellRenderer2.FormatValue(A_1.Model().RendererHost(), labelValue, numberFormat, isVisible);
                            color = CellRenderer2.PickColor(labelValue, numberFormat, color);
                        }
                        else
                        {
                            text = FormatAxisLabel(A_1, labelValue);
                            color = CellRenderer2.PickColor(labelValue, style.Caption(), color);
                        }
                        labelBounds = new RectangleF((position - (A_1.tickWidth / 2f)), labelTop, A_1.tickWidth, A_1.tickHeight);
                        DrawAlignedText(A_0, Rectangle.Round(labelBounds), text, style.GetDepth(), style.TextFont(), color, PatternKind.Center, PatternKind.Center);
                    }
                    DrawMajorTick(A_0, A_1, A_2, position, A_3, A_4);
                }
            }
            // After the ticks, DrawColumnRun covers the full axis width, and then the legend is
            // rendered at the position set above.
            DrawColumnRun(A_0, A_1, A_2, A_3, A_4.X, A_4.Right, A_4);
            ElementRenderer.RenderSourceElement(A_1.Model(), legend);
        }
    }

    /// <summary>
    /// Places one label per category on a ring just outside the circle inscribed in A_3 and nudges
    /// each label box away from the centre so it does not overlap the rim.
    /// </summary>
    internal static void LayoutRadial(Canvas A_0, ElementList A_1, ChartLayout A_2, Rectangle A_3)
    {
        bool showLabels;
        ChartView view;
        TextStyle style;
        ArrayList groups;
        float offset;
        int count;
        double stepAngle;
        double centerX;
        double centerY;
        double angle;
        double radius;
        int index;
        string text;
        Color color;
        SizeF cellSize;
        string format;
        bool hasValue;
        Font font;
        int rotation;
        Size size;
        double x;
        double y;
        double degrees;
        Rectangle bounds;
        if (!DrawingUtils.IsDegenerate(A_3))
        {
            // Labels are drawn only when Scaling is something other than None.
            showLabels = A_2.Scaling() != Alignment6.None;
            if (showLabels)
            {
                view = A_2.Model();
                style = A_2.Renderer();
                A_1.ElementAt(0);
                // Connection 0 takes group names from the first series set; any other value takes
                // them from the second.
                if (A_2.Connection() == 0)
                {
                    groups = view.GetDataSeries().FirstGroups();
                    view.GetDataSeries().FirstBuckets();
                }
                else
                {
                    groups = view.GetDataSeries().SecondGroups();
                    view.GetDataSeries().SecondBuckets();
                }
                offset = A_2.Renderer().MeasuredWidth();
                // The label count is the largest count among the inner elements. tickValues and
                // groups share the same index; an index beyond the groups gives an empty format
                // and no value.
                count = AxisScaleSolver.GetLargestCount(A_1.InnerElements());
                // Angles step down from π/2, because the starting value is decremented before
                // first use. With count 4 the labels fall at 90, 0, -90 and -180 degrees, which is
                // top, right, bottom and left on screen once y is flipped.
                stepAngle = 6.2831853071795862 / count;
                centerX = A_3.X + (A_3.Width / 2.0);
                centerY = A_3.Y + (A_3.Height / 2.0);
                angle = 1.5707963267948966 + stepAngle;
                // Width and 2 are both integers, so this division truncates: a width of 201 gives
                // a radius of 100.
                radius = A_3.Width / 2;
                for (index = 0; index < count; index++)
                {
                    angle -= stepAngle;
                    color = style.ForeColor();
                    cellSize = new SizeF(A_2.tickWidth, A_2.tickHeight);
                    // Source formatting applies only while the style is active and there is at
                    // least one group name.
                    if (style.IsActive() && (groups.Count > 0))
                    {
                        format = (index < groups.Count) ? ((TreeNode3)groups[index]).GetName() : "";
                        hasValue = (index < groups.Count) ? ((TreeNode3)groups[index]).HasValue() : false;
                        text = CellRenderer2.FormatValue(A_2.Model().RendererHost(), A_2.tickValues[index], format, hasValue);
                        color = CellRenderer2.PickColor(A_2.tickValues[index], format, color);
                    }
                    else
                    {
                        text = FormatAxisLabel(A_2, A_2.tickValues[index]);
                        color = CellRenderer2.PickColor(A_2.tickValues[index], style.Caption(), color);
                    }
                    font = style.TextFont();
                    rotation = style.GetDepth();
                    size = TextMeasure.MeasureRotatedSize(A_2.Model().GetCanvas(), text, rotation, font, cellSize, PatternKind.Center, PatternKind.Center);
                    // The anchor point lies offset pixels beyond the rim, using maths axes with y
                    // pointing up.
                    x = (radius + offset) * Math.Cos(angle);
                    y = (radius + offset) * Math.Sin(angle);
                    // degrees always lies in the range (-270, 90], so each sector below is written
                    // in that range.
                    degrees = (angle / 3.141592653589793) * 180.0;
                    // The horizontal shift sets where the box sits relative to the anchor. In the
                    // bottom sector it slides from fully left at -135 to starting at the anchor at
                    // -45, and it is centred at -90. On the left side the box lies wholly left of
                    // the anchor. The top sectors centre the box at 90 or -270 and ease it toward
                    // their side. The right side (-45 to 45) needs no shift.
                    if ((degrees >= -135.0) && (degrees <= -45.0))
                    {
                        x = (float)(x + (((degrees + 45.0) * size.Width) / 90.0));
                    }
                    else if ((degrees <= -225.0) && (degrees >= -270.0))
                    {
                        x = (float)(x - (((degrees + 315.0) * size.Width) / 90.0));
                    }
                    else if ((degrees <= 90.0) && (degrees >= 45.0))
                    {
                        x = (float)(x - (((degrees - 45.0) * size.Width) / 90.0));
                    }
                    else if ((degrees <= -135.0) && (degrees >= -225.0))
                    {
                        x -= size.Width;
                    }
                    // Vertical nudges are applied before the flip, so adding size.Height lifts the
                    // box above the anchor. The left and right sides centre the box vertically at
                    // -180 and 0. Top sectors sit wholly above the anchor, and the bottom sector
                    // hangs below it.
                    if ((degrees >= -225.0) && (degrees <= -135.0))
                    {
                        y = (float)(y - (((degrees + 135.0) * size.Height) / 90.0));
                    }
                    else if ((degrees >= -45.0) && (degrees <= 45.0))
                    {
                        y = (float)(y + (((degrees + 45.0) * size.Height) / 90.0));
                    }
                    else if ((degrees <= -225.0) && (degrees >= -270.0))
                    {
                        y += size.Height;
                    }
                    else if ((degrees <= 90.0) && (degrees >= 45.0))
                    {
                        y += size.Height;
                    }
                    // Converts to screen coordinates: y is subtracted from centerY because screen
                    // y grows downward.
                    x = centerX + x;
                    y = centerY - y;
                    bounds = new Rectangle((int)x, (int)y, size.Width, size.Height);
                    DrawAlignedText(A_0, bounds, text, rotation, font, color, PatternKind.Center, PatternKind.Center);
                }
            }
        }
    }
}
