/*
 * Works out how much room an axis's tick labels need during chart layout and stores the result on
 * the axis. CalculateAutoSize returns early for hidden or empty axes. Otherwise it picks the inner
 * or outer corners of the plot area and splits the axis line into equal category steps. Labels are
 * then measured in one of three ways: an auto-spacing loop, a plain loop for 0 or ±90 degree
 * rotation, or a single pass for other angles. The two loops keep raising the axis interval until
 * labels fit, and may shrink the share of bounds allowed across the axis. Multi-level category
 * rows are added on top, and the totals become the axis label extents and start/end overhangs. The
 * method changes the axis (interval, auto-interval flag, max label sizes) and its text label (auto
 * spacing, indent, scaled width), so later layout sees those changes.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Web;

internal partial struct LabelRenderer2
{
    /// <summary>
    /// Returns the width and height the axis labels occupy, or (0,0) when nothing is drawn. count
    /// is the number of tick positions used when the interval is fixed, and vertical selects
    /// measuring along the vertical direction.
    /// </summary>
    internal static Size CalculateAutoSize(Canvas context, AxisScale2 axis, Rectangle bounds, int count, bool vertical, DataSeries3 series)
    {
        // Key passed to RecordTableEnumerator.GetString to fetch the sample string whose measured
        // size is the reference line height and width below.
        int stringKey = 8;
        // The loops below read a clone of axis.Values, not the live list.
        ArrayList values = (ArrayList)axis.Values.Clone();
        TextLabel label = axis.GetTextLabel();
        // All of these cases return before any axis or label state is modified.
        if (!axis.IsVisible() || axis.GetOrientation() == Orientation.Hidden || values.Count == 0 || ChartRenderHelper.IsRectangleEmpty(bounds))
        {
            return new Size(0, 0);
        }

        ChartData chartData = axis.GetChartData();
        // When the right section crosses at its own maximum and the margin is negative, this axis
        // gets no space. A negative margin also yields (0,0) for any orientation other than
        // Custom.
        AxisScale2 crossAxis = chartData.GetRightSection();
        bool crossesAtMaximum = false;
        if (crossAxis.GetMaximum() == crossAxis.GetCrossesAt())
        {
            crossesAtMaximum = true;
        }
        if (chartData.GetMargin() < 0 && (crossesAtMaximum || axis.GetOrientation() != Orientation.Custom))
        {
            return new Size(0, 0);
        }

        bool useInnerCorners = true;
        PointF[] corners;
        // Placement 0 measures against the inner corners and turns on the category, node and
        // multi-level logic below. Any other placement uses the outer corners and counts one
        // category per value.
        if (axis.GetPlacement() != 0)
        {
            corners = ChartLayout.GetOuterCorners(chartData);
            useInnerCorners = false;
        }
        else
        {
            corners = ChartLayout.GetInnerCorners(chartData);
        }

        bool autoInterval = false;
        // An automatic interval on an inner axis is switched to a fixed interval of 1, so the
        // fitting loops can raise it one step at a time. autoInterval remembers the switch for the
        // category count and node lookup.
        if (useInnerCorners && axis.GetIntervalMode() == Orientation2.Auto)
        {
            autoInterval = true;
            axis.SetIsAutoInterval(false);
            axis.SetInterval(1);
        }

        // The axis line counts as horizontal only when both corner points share the same Y.
        bool isHorizontal = corners[0].Y == corners[1].Y;

        // categoryCount is the number of equal steps the axis length is split into. For an auto
        // date axis with DiffDatesByUnit giving 6, it is 7 with betweenTicks and 6 without. A zero
        // result is raised to 1 in the non-between cases.
        int categoryCount;
        if (useInnerCorners)
        {
            bool betweenTicks = axis.IsBetweenTicks() || chartData.GetIsAutoScale();
            if (autoInterval)
            {
                int minimum = (int)chartData.GetTopSection().GetMinimum();
                int maximum = (int)chartData.GetTopSection().GetMaximum();
                ScaleInfo baseUnit = axis.GetBaseUnit();
                if (betweenTicks)
                {
                    categoryCount = DiffDatesByUnit(baseUnit, minimum, maximum, axis.GetChartData().GetIsLocked()) + 1;
                }
                else
                {
                    categoryCount = DiffDatesByUnit(baseUnit, minimum, maximum, axis.GetChartData().GetIsLocked());
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
            }
            else if (betweenTicks)
            {
                categoryCount = count;
            }
            else
            {
                categoryCount = count - 1;
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }
        else
        {
            categoryCount = values.Count;
        }

        // The step is the distance along each direction per category. With corners 400 apart in X
        // and 8 categories, stepX is 50.
        float stepX = (float)Math.Abs((corners[1].X - corners[0].X) / categoryCount);
        float stepY = (float)Math.Abs((corners[1].Y - corners[0].Y) / categoryCount);
        // A vertical inner axis takes its step from the header height instead of the corner span,
        // and its X step is zeroed.
        if (useInnerCorners && vertical)
        {
            stepX = 0f;
            stepY = (float)(chartData.GetHeader().GetHeight() / categoryCount);
        }

        // The slope of the axis line in whole degrees. A vertical line gets π/2 directly so
        // nothing divides by zero. Otherwise the angle is atan(|dy/dx|), so a level line gives 0.
        double angleRadians;
        if (corners[1].X == corners[0].X)
        {
            angleRadians = 1.5707963267948966;
        }
        else
        {
            angleRadians = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int angle = ChartRenderHelper.RoundToNearestInt(angleRadians * 180d / 3.141592653589793);
        // isFlat holds when the rounded angle is not greater than
        // ChartRenderHelper.HeaderRowHeight.
        bool isFlat = false;
        if (!(angle > ChartRenderHelper.HeaderRowHeight))
        {
            isFlat = true;
        }

        // Auto spacing is switched off, and the indent reset to 0, for sloped axes and for
        // horizontal inner axes. Those then fall through to the rotation-based branches below.
        if (label.GetAutoSpacing() && (!isFlat || (useInnerCorners && isHorizontal)))
        {
            label.SetAutoSpacing(false);
            label.SetIndent(0);
        }

        // fitWidth is a floor on the span of steps given to each label in the non-vertical cases:
        // span = max(fitWidth, interval).
        int fitWidth = GetAutoFitWidth(axis);
        ArrayList leafNodes = chartData.GetPictures().GetLeafNodes();
        ArrayList[] levels = chartData.GetPictures().GetLevels();
        bool hasLevels = chartData.GetPictures().HasLevels;
        bool multiLevel = false;
        // multiLevel marks an inner axis whose picture tree has both levels and leaf nodes. It
        // widens the available width per label and, in the auto-spacing loop, stops measuring
        // after the first label.
        if (useInnerCorners && levels != null && levels.Length > 0 && leafNodes.Count > 0)
        {
            multiLevel = true;
        }

        float fitScale = ChartRenderHelper.ComputeFitScale(chartData, vertical);
        string labelText = "";
        bool visible = false;
        bool useNodes = false;
        // useNodes makes label text come from leaf-node labels through CellTextLayout.FormatValue
        // instead of the plain formatted value. It is only ever set for inner axes.
        if (useInnerCorners)
        {
            if (label.GetIsMultiLevel() && leafNodes.Count > 0)
            {
                useNodes = true;
            }
            if (levels != null && levels.Length > 0 && leafNodes.Count > 0)
            {
                useNodes = true;
            }
        }

        // width and height collect the largest measured label. The leading and trailing overhangs
        // are how far the first and last labels reach past their ends of the axis.
        SizeF available = new SizeF(0f, 0f);
        int width = 0;
        int height = 0;
        int leadingOverhang = 0;
        int trailingOverhang = 0;

        // Auto-spacing branch. autoRatio is the share of bounds allowed across the axis, starting
        // at 0.55.
        if (label.GetAutoSpacing())
        {
            float autoRatio = 0.55f;
            // sampleSize is the reference size of one line in the label font. autoExtent from
            // ComputeExtent is compared with the space available along the axis.
            Size sampleSize = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), label.GetFont());
            float autoExtent = ComputeExtent(context, axis, series);
            // Each pass starts from zeroed totals and repeats until it neither raises the interval
            // nor shrinks autoRatio. With stepY 12 and interval 1, available height is 12. If the
            // sample is 15 tall, the interval becomes 2 and the next pass gets 24.
            while (true)
            {
                width = 0;
                height = 0;
                leadingOverhang = 0;
                trailingOverhang = 0;

                // Along a vertical axis the space is stepY times the interval. Across it the space
                // is the bounds width times the current ratio.
                if (vertical)
                {
                    available.Height = stepY * axis.GetInterval();
                    available.Width = bounds.Width * autoRatio;
                    if (axis.GetIsAutoTickSpacing())
                    {
                        if (Math.Abs(label.GetRotation()) == 0)
                        {
                            if (available.Height < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(label.GetRotation()) == 90)
                        {
                            if (available.Height < autoExtent)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    // A horizontal or flat axis measures along X. A steep one gets half the bounds
                    // width across it and stepY times span along it.
                    int span = fitWidth > axis.GetInterval() ? fitWidth : axis.GetInterval();
                    if (isHorizontal || isFlat)
                    {
                        available.Width = stepX * span;
                        available.Height = bounds.Height * autoRatio;
                    }
                    else
                    {
                        available.Width = bounds.Width * 0.5f;
                        available.Height = stepY * span;
                    }
                    if (axis.GetIsAutoTickSpacing())
                    {
                        if (Math.Abs(label.GetRotation()) == 0)
                        {
                            if (isHorizontal || isFlat)
                            {
                                // Unrotated text wider than the slot: a horizontal inner axis just
                                // widens the interval. Otherwise the indent is set to 90 and the
                                // pass retries, and the interval grows only when the width is
                                // below one line height.
                                if (available.Width < autoExtent)
                                {
                                    if (isHorizontal && useInnerCorners)
                                    {
                                        axis.SetInterval(axis.GetInterval() + 1);
                                        continue;
                                    }
                                    label.SetIndent(90);
                                    if (available.Width < sampleSize.Height)
                                    {
                                        axis.SetInterval(axis.GetInterval() + 1);
                                    }
                                    continue;
                                }
                            }
                            else if (available.Height < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(label.GetRotation()) == 90)
                        {
                            if (available.Width < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                    }
                }

                // Each label is formatted and measured inside the available box, keeping the
                // largest width and height.
                for (int index = 0; index < values.Count; index++)
                {
                    if (index == 0)
                    {
                        // On the first label, the text label's scaled width is set to ceil(sample
                        // width × label width ÷ fitScale).
                        axis.GetTextLabel().SetScaledWidth(ChartRenderHelper.CeilingToInt(sampleSize.Width * axis.GetTextLabel().GetWidth() / fitScale));
                    }

                    string text = FormatCellValue(axis, values[index]);
                    if (useInnerCorners && useNodes)
                    {
                        // In auto-interval mode with levels, values are category numbers. The leaf
                        // node whose index maps through ToCategoryIndex to the value supplies the
                        // label. When no node matches, the plain formatted value is kept.
                        if (autoInterval && hasLevels)
                        {
                            foreach (TreeNode3 node in leafNodes)
                            {
                                if (ListHelper.ToCategoryIndex(node.GetIndex(), chartData.GetIsLocked()) == Convert.ToInt32(values[index]))
                                {
                                    labelText = node.Label;
                                    visible = node.Visible;
                                    text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise leaf nodes pair with values by position. Values past the
                            // end of leafNodes get empty label text and visible false.
                            labelText = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Label : "";
                            visible = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Visible : false;
                            text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                        }
                    }

                    // For an unrotated horizontal multi-level axis, the available width grows by 1
                    // each time this runs, and the growth carries over to later labels.
                    if (multiLevel && label.GetRotation() == 0 && !vertical)
                    {
                        available.Width += 1f;
                    }
                    Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, label.GetRotation(), label.GetFont(), available, Alignment4.Center, Alignment4.Center);
                    if (textSize.Width > width)
                    {
                        width = textSize.Width;
                    }
                    if (textSize.Height > height)
                    {
                        height = textSize.Height;
                    }
                    // Overhang is half of the first or last label along the axis direction. A
                    // label 60 wide gives 30.
                    if (index == 0)
                    {
                        leadingOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    if (index == values.Count - 1)
                    {
                        trailingOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    // Measuring stops after the first label here. The maxima then reflect only
                    // that label, and the trailing overhang stays 0 unless there is one value.
                    if (multiLevel && index == 0 && label.GetRotation() == 0 && !vertical)
                    {
                        break;
                    }
                }

                // The maxima are stored on the axis on every pass, so a repeated pass overwrites
                // them.
                axis.MaxLabelHeight = height;
                axis.MaxLabelWidth = width;
                // If the along-axis space is more than twice the largest label and the ratio is
                // above 0.2, the ratio drops by a fifth and the pass repeats. The vertical case
                // also needs 4/5 of the width to exceed the extent. 0.55 → 0.44 → 0.352 → 0.2816 →
                // 0.22528 → 0.180224, at most five shrinks. Horizontal axes never shrink.
                if (vertical)
                {
                    if (available.Height / height > 2f && autoRatio > 0.2 && available.Width * 4f / 5f > autoExtent)
                    {
                        autoRatio = autoRatio * 4f / 5f;
                        continue;
                    }
                }
                else if (!isHorizontal)
                {
                    if (isFlat)
                    {
                        if (available.Width / width > 2f && autoRatio > 0.2)
                        {
                            autoRatio = autoRatio * 4f / 5f;
                            continue;
                        }
                    }
                    else if (available.Height / height > 2f && autoRatio > 0.2)
                    {
                        autoRatio = autoRatio * 4f / 5f;
                        continue;
                    }
                }

                // On a reversed axis the first value sits at the far end, so the two overhangs
                // trade places.
                if (axis.IsReversed())
                {
                    int swap = leadingOverhang;
                    leadingOverhang = trailingOverhang;
                    trailingOverhang = swap;
                }
                break;
            }
        }
        else if (label.GetRotation() == 0 || Math.Abs(label.GetRotation()) == 90)
        {
            float ratio = 0.55f;
            Size sampleSize = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), label.GetFont());
            float extent = ComputeExtent(context, axis, series);
            while (true)
            {
                width = 0;
                height = 0;
                leadingOverhang = 0;
                trailingOverhang = 0;

                if (vertical)
                {
                    available.Height = stepY * axis.GetInterval();
                    available.Width = bounds.Width * ratio;
                    if (axis.GetIsAutoTickSpacing())
                    {
                        if (Math.Abs(label.GetRotation()) == 0)
                        {
                            if (available.Height < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(label.GetRotation()) == 90)
                        {
                            if (available.Height < extent)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    int span = fitWidth > axis.GetInterval() ? fitWidth : axis.GetInterval();
                    if (isHorizontal || isFlat)
                    {
                        available.Width = stepX * span;
                        available.Height = bounds.Height * ratio;
                    }
                    else
                    {
                        available.Width = bounds.Width * 0.5f;
                        available.Height = stepY * span;
                    }
                    if (axis.GetIsAutoTickSpacing())
                    {
                        if (Math.Abs(label.GetRotation()) == 0)
                        {
                            if (isHorizontal || isFlat)
                            {
                                if (available.Width < extent)
                                {
                                    axis.SetInterval(axis.GetInterval() + 1);
                                    continue;
                                }
                            }
                            else if (available.Height < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(label.GetRotation()) == 90)
                        {
                            if (available.Width < sampleSize.Height)
                            {
                                axis.SetInterval(axis.GetInterval() + 1);
                                continue;
                            }
                        }
                    }
                }

                for (int index = 0; index < values.Count; index++)
                {
                    if (index == 0)
                    {
                        axis.GetTextLabel().SetScaledWidth(ChartRenderHelper.CeilingToInt(sampleSize.Width * axis.GetTextLabel().GetWidth() / fitScale));
                    }

                    string text = FormatCellValue(axis, values[index]);
                    if (useInnerCorners && useNodes)
                    {
                        if (autoInterval && hasLevels)
                        {
                            foreach (TreeNode3 node in leafNodes)
                            {
                                if (ListHelper.ToCategoryIndex(node.GetIndex(), chartData.GetIsLocked()) == Convert.ToInt32(values[index]))
                                {
                                    labelText = node.Label;
                                    visible = node.Visible;
                                    text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            labelText = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Label : "";
                            visible = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Visible : false;
                            text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                        }
                    }

                    if (multiLevel && label.GetRotation() == 0 && !vertical)
                    {
                        available.Width += 1f;
                    }
                    Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, label.GetRotation(), label.GetFont(), available, Alignment4.Center, Alignment4.Center);
                    if (textSize.Width > width)
                    {
                        width = textSize.Width;
                    }
                    if (textSize.Height > height)
                    {
                        height = textSize.Height;
                    }
                    if (index == 0)
                    {
                        leadingOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    if (index == values.Count - 1)
                    {
                        trailingOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                }

                axis.MaxLabelHeight = height;
                axis.MaxLabelWidth = width;
                if (vertical)
                {
                    if (available.Height / height > 2f && ratio > 0.2 && available.Width * 4f / 5f > extent)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }
                else if (!isHorizontal)
                {
                    if (isFlat)
                    {
                        if (available.Width / width > 2f && ratio > 0.2)
                        {
                            ratio = ratio * 4f / 5f;
                            continue;
                        }
                    }
                    else if (available.Height / height > 2f && ratio > 0.2)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }

                if (axis.IsReversed())
                {
                    int swap = leadingOverhang;
                    leadingOverhang = trailingOverhang;
                    trailingOverhang = swap;
                }
                break;
            }
        }
        else
        {
            // Other angles take a single pass with no interval changes. Each label may extend from
            // its slot to the header's end: header size − slot × step − step/2, but never less
            // than half the bounds. With header width 400, step 50 and slot 2, that is 275.
            float ratio = 0.5f;
            float step = vertical ? stepY : stepX;
            int rotation = label.GetRotation();
            for (int index = 0; index < values.Count; index++)
            {
                int reverseIndex = values.Count - 1 - index;
                // The slot counts from the start when reversal matches the rotation sign (reversed
                // with positive rotation, or not reversed with zero or negative rotation).
                // Otherwise it counts from the end.
                int slot = axis.IsReversed() == (rotation > 0) ? index : reverseIndex;
                if (vertical)
                {
                    available.Width = bounds.Width * ratio;
                    available.Height = chartData.GetHeader().GetHeight() - slot * step - step / 2f;
                }
                else
                {
                    available.Width = chartData.GetHeader().GetWidth() - slot * step - step / 2f;
                    available.Height = bounds.Height * ratio;
                }
                if (available.Width < bounds.Width * ratio)
                {
                    available.Width = bounds.Width * ratio;
                }
                if (available.Height < bounds.Height * ratio)
                {
                    available.Height = bounds.Height * ratio;
                }

                if (index == 0)
                {
                    // The scaled width is set once, from the first label's pass, using the same
                    // formula as the loops above.
                    Size sample = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), label.GetFont());
                    axis.GetTextLabel().SetScaledWidth(ChartRenderHelper.CeilingToInt(sample.Width * axis.GetTextLabel().GetWidth() / fitScale));
                }

                string text = FormatCellValue(axis, values[index]);
                if (useInnerCorners && useNodes)
                {
                    if (autoInterval && hasLevels)
                    {
                        foreach (TreeNode3 node in leafNodes)
                        {
                            if (ListHelper.ToCategoryIndex(node.GetIndex(), chartData.GetIsLocked()) == Convert.ToInt32(values[index]))
                            {
                                labelText = node.Label;
                                visible = node.Visible;
                                text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                                break;
                            }
                        }
                    }
                    else
                    {
                        labelText = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Label : "";
                        visible = index < leafNodes.Count ? ((TreeNode3)leafNodes[index]).Visible : false;
                        text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), values[index], labelText, visible);
                    }
                }

                Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, rotation, label.GetFont(), available, Alignment4.Center, Alignment4.Center);
                if (textSize.Width > width)
                {
                    width = textSize.Width;
                }
                if (textSize.Height > height)
                {
                    height = textSize.Height;
                }

                // position is the running maximum extent so far, not this label's own size.
                int position = width;
                if (vertical)
                {
                    position = height;
                }

                bool leading;
                int anchorSlot;
                // Near/Start and Far/End choose which end the overhang counts against and which
                // slot it is measured from. Any other anchor mode skips the overhang for this
                // label and moves to the next.
                switch (axis.GetAnchorMode())
                {
                    case AnchorMode.Near:
                    case AnchorMode.Start:
                        leading = rotation > 0;
                        anchorSlot = axis.IsReversed() == leading ? reverseIndex : index;
                        break;
                    case AnchorMode.Far:
                    case AnchorMode.End:
                        leading = rotation < 0;
                        anchorSlot = axis.IsReversed() == leading ? reverseIndex : index;
                        break;
                    default:
                        continue;
                }

                // The overhang is how far position passes the middle of the anchor slot. With
                // position 120, step 50 and anchorSlot 1, the center is 75 and the overhang is 45.
                // It is truncated to int when it raises the stored value.
                float center = anchorSlot * step + step / 2f;
                if (position > center)
                {
                    float overhang = position - center;
                    if (leading)
                    {
                        if (overhang > leadingOverhang)
                        {
                            leadingOverhang = (int)overhang;
                        }
                    }
                    else if (overhang > trailingOverhang)
                    {
                        trailingOverhang = (int)overhang;
                    }
                }
            }

            // The maxima are stored once after all labels, since this branch has no retry loop.
            axis.MaxLabelWidth = width;
            axis.MaxLabelHeight = height;
        }

        // Multi-level rows reset the interval to 1. Each level is measured in a cell of bounds
        // divided by its node count (integer division: 301 / 4 gives 75). Its size is added to
        // width on a vertical axis, with text at 90 degrees, or to height otherwise.
        if (useInnerCorners && levels != null && levels.Length > 0 && leafNodes.Count > 0)
        {
            axis.SetInterval(1);
            int levelRotation = 0;
            if (vertical)
            {
                levelRotation = 90;
            }
            for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
            {
                IList level = levels[levelIndex];
                if (vertical)
                {
                    available.Height = (float)(bounds.Height / level.Count);
                    available.Width = bounds.Width * 0.5f;
                }
                else
                {
                    available.Width = (float)(bounds.Width / level.Count);
                    available.Height = bounds.Height * 0.5f;
                }
                Size levelSize = MeasureTextBlock(context, level, levelRotation, label, available);
                if (vertical)
                {
                    width += levelSize.Width;
                }
                else
                {
                    height += levelSize.Height;
                }
            }
        }

        // The stored extents include any level rows added above, so they can exceed MaxLabelWidth
        // and MaxLabelHeight.
        axis.LabelExtentWidth = width;
        axis.LabelExtentHeight = height;
        // For a criteria operand both overhangs are half the total extent along the axis. For a
        // numeric operand they are the measured first and last label overhangs. Otherwise the axis
        // overhangs are left as they were.
        if (IsCriteriaOperand(axis, series))
        {
            if (vertical)
            {
                axis.StartOverhang = height / 2f;
            }
            else
            {
                axis.StartOverhang = width / 2f;
            }
            axis.EndOverhang = axis.StartOverhang;
        }
        else if (IsNumericOperand(axis, series))
        {
            axis.StartOverhang = leadingOverhang;
            axis.EndOverhang = trailingOverhang;
        }
        return new Size(width, height);
    }
}
