/*
 * Measures how much room an axis needs for its tick labels and writes the results back onto the
 * AxisScale3 it is given. MeasureCellSize first prepares the label values: it can rewrite dates in
 * place and map them through aoxu on a copy. It then works out how many slots share the axis
 * length and runs one of three measuring strategies, chosen by a label-style flag and the label
 * angle. Two of these strategies loop, re-measuring while they change the angle, the cross-size
 * ratio or the stride read from __n535fa30d7e25dd8a49f15367, so the scale and its label style are
 * left in their final state. Text blocks, when present, are stacked onto the result before aowp,
 * aowq and possibly aowt and aowu are set.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// Returns the largest label width and height for the axis, plus any text-block extent. bounds
    /// is the band the labels occupy and vertical picks which of its sides runs along the axis;
    /// plotArea is only read in the 0/±90 branch. Because the scale, its label style and scale.aowv
    /// can be changed by the call, calling it twice on the same scale can start from different
    /// state.
    /// </summary>
    internal static Size MeasureCellSize(Canvas context, AxisScale3 scale, Rectangle bounds, Rectangle plotArea, int categoryCount, bool vertical, DataSeries2 series)
    {
        // Each of these three early exits returns an empty size without touching the scale's
        // stored aow* results.
        if (!scale.__n19581e27de7ced00ff1ce50b())
            return new Size(0, 0);
        if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.None)
            return new Size(0, 0);
        if (GeometryHelper2.acfq(bounds))
            return new Size(0, 0);

        bool autoOrientation = false;
        // In automatic mode, aoxu(false) is called and the stride is reset to 1 before measuring,
        // and slotCount later counts every value instead of using categoryCount.
        if (scale.__n4e07408562bedb8b60ce05c1() == Orientation2.Automatic)
        {
            autoOrientation = true;
            scale.aoxu(false);
            scale.__n4e07408562bedb8b60ce05c1(1);
        }

        // When this format matches, every entry of scale.aowv that converts to a DateTime is
        // replaced in place by its short-date text in the current culture. Entries that are not
        // strings or do not parse throw inside the try and are left unchanged. This rewrite
        // changes scale.aowv itself, not the copy taken below.
        if (scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
            for (int index = 0; index < scale.aowv.Count; index++)
            {
                try
                {
                    string rawValue = (string)scale.aowv[index];
                    DateTime date = Convert.ToDateTime(rawValue);
                    string shortDate = date.ToShortDateString();
                    scale.aowv[index] = shortDate;
                }
                catch
                {
                }
            }
        }

        ArrayList values = (ArrayList)scale.aowv.Clone();
        if (scale.__n3fdba35f04dc8c462986c992())
        {
            for (int index = 0; index < values.Count; index++)
                values[index] = scale.aoxu(Convert.ToDouble(values[index]));
        }

        PageRenderer2 renderer = scale.Renderer();
        bool supported = renderer.IsSupportedKind();
        ArrayList labelItems;
        ArrayList[] textBlocks;
        bool measureWrapped;
        // aoxr() picks which pair of label-item and text-block collections, and which wrapping
        // flag, the renderer's sheets supply. labelItems.Count is read later, so either call must
        // yield a list.
        if (scale.aoxr() != 0)
        {
            labelItems = renderer.Sheets().mzm();
            textBlocks = renderer.Sheets().mzn();
            measureWrapped = renderer.Sheets().mzg;
        }
        else
        {
            labelItems = renderer.Sheets().mzk();
            textBlocks = renderer.Sheets().mzo();
            measureWrapped = renderer.Sheets().mzf;
        }

        bool hasTextBlocks = textBlocks != null && textBlocks.Length > 0;
        // leadingOffset is only used for horizontal axes, where the larger of it and the stride
        // multiplies the per-slot width.
        int leadingOffset = ComputeLeadingOffset(scale);
        LabelStyle style = scale.__ne7f6c011776e8db7cd330b54();
        // resolution divides the value passed to the label style's __n5feceb66ffc86f38d952786c on
        // the first label of the first pass in every branch.
        int resolution = 300;
        // The number format and flag come from the first item of series.aehh(), and are used only
        // where values are scaled by a power of ten before formatting.
        string numberFormat = series.aehh()[0].__n6b51d431df5d7f141cbececc();
        bool numberFlag = series.aehh()[0].__n3fdba35f04dc8c462986c992();
        string itemFormat = "";
        bool itemFlag = false;
        bool useItemFormats = false;

        // For percent kinds the style flag alone enables per-item formats; otherwise they also
        // need at least one label item, or text blocks together with label items. When enabled, a
        // value whose index is past labelItems gets an empty format and a false flag.
        if (series.aeht() == TokenKind5.PercentStacked || series.aeht() == TokenKind5.Percent)
        {
            if (style.__n4e07408562bedb8b60ce05c1())
                useItemFormats = true;
        }
        else
        {
            if (style.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
                useItemFormats = true;
            if (textBlocks != null && textBlocks.Length > 0 && labelItems.Count > 0)
                useItemFormats = true;
        }

        // cellSize is the box a label is measured in: its along-axis side is the slot extent and
        // its cross side is a ratio of the band, both recomputed on each pass.
        SizeF cellSize = new SizeF(0f, 0f);
        // slotCount is the number of divisions the axis length is split into. Example:
        // categoryCount 5 in the last case gives 4 slots; categoryCount 1 gives 0, which is raised
        // to 1 so the divisions below stay finite.
        int slotCount;
        if (autoOrientation)
        {
            slotCount = values.Count;
        }
        else if (scale.__n5feceb66ffc86f38d952786c() || renderer.IsLayoutDirty())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        // step is how much the stride changes per adjustment. It becomes 10 when one slot is under
        // a pixel and 100 when even ten slots are: a width of 50 over 2000 slots is 0.025 per slot
        // and 0.25 per ten, so step is 100, while over 200 slots it is 0.25 per slot and step
        // stays 10.
        int step = 1;
        if (!series.aeig())
        {
            float extentPerSlot = (vertical ? bounds.Height : bounds.Width) / (float)slotCount;
            if (extentPerSlot < 1f)
            {
                step *= 10;
                if (extentPerSlot * 10f < 1f)
                    step *= 10;
            }
        }

        // Every branch fills these four results: the largest label size and the overflow past each
        // end of the axis.
        int width = 0;
        int height = 0;
        int startOverflow = 0;
        int endOverflow = 0;

        // This branch measures every label and repeats the whole pass whenever it changes the
        // angle, the cross ratio or the stride. Text and unwrapped measurements are cached by
        // index on the first pass, so later passes only redo the measurement that depends on
        // cellSize.
        if (style.__n7902699be42c8a8e46fbbb45())
        {
            // widthRatio starts at 0.55 of the cross side of bounds and can only shrink, by 4/5
            // per retry.
            float widthRatio = 0.55f;
            // lastWidth, lastHeight and lastExtent record the result that triggered the previous
            // stride increase, so a pass that measures the same again does not grow the stride a
            // second time.
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool stepFixed = false;
            // sampleSize is a reference text measured once with the label font and compared
            // against cell sizes below.
            Size sampleSize = TextMeasurer2.aedz(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
            int pass = 0;
            float[,] measuredWidths = new float[values.Count, 2];
            Size[] cachedSizes = new Size[values.Count];
            string[] cachedTexts = new string[values.Count];

            while (true)
            {
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;
                float extent = 0f;

                // When series.aeig() is true, each value gets its own slot, widened by the spacing
                // from aedx after it passes through acfn, and the stride pre-checks are skipped.
                if (series.aeig())
                {
                    SizeF spacing = TextMeasurer2.aedx(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                    if (vertical)
                    {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * widthRatio;
                        cellSize.Height += GeometryHelper2.acfn(spacing.Height);
                        extent = cellSize.Height;
                    }
                    else
                    {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * widthRatio;
                        cellSize.Width += GeometryHelper2.acfn(spacing.Width);
                        extent = cellSize.Width;
                    }
                }
                else if (vertical)
                {
                    // Vertical slot height is the per-slot height times the stride, so raising the
                    // stride merges slots into taller cells.
                    cellSize.Height = (float)bounds.Height / (float)slotCount * scale.__n535fa30d7e25dd8a49f15367();
                    cellSize.Width = bounds.Width * widthRatio;
                    // When __nc2356069e9d1e79ca9243781 is true the stride is tuned automatically:
                    // a cell too small for the sample text grows the stride by step and restarts
                    // the pass before any label is measured.
                    if (scale.__nc2356069e9d1e79ca9243781())
                    {
                        int absoluteAngle = Math.Abs(style.__nef2d127de37b942baad06145());
                        if (absoluteAngle == 0)
                        {
                            if (scale.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sampleSize.Height)
                            {
                                SizeF fullSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                                SizeF lineSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                                // threshold reduces to half of fullSize.Height: with 20 and 12,
                                // threshold is 8, margin is 2 and the sum is 10. Only cells below
                                // that height force a larger stride.
                                double threshold = fullSize.Height - lineSize.Height;
                                double margin = (lineSize.Height - threshold) / 2d;
                                threshold += margin;
                                if (cellSize.Height < threshold)
                                {
                                    scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                                    continue;
                                }
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Height < sampleSize.Width && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    extent = cellSize.Height;
                }
                else
                {
                    // Horizontal cells span the larger of the stride and leadingOffset in slots: a
                    // width of 600, 12 slots, stride 2 and leadingOffset 3 gives 50 × 3 = 150.
                    if (leadingOffset <= scale.__n535fa30d7e25dd8a49f15367())
                        cellSize.Width = (float)bounds.Width / (float)slotCount * scale.__n535fa30d7e25dd8a49f15367();
                    else
                        cellSize.Width = (float)bounds.Width / (float)slotCount * leadingOffset;
                    cellSize.Height = bounds.Height * widthRatio;
                    if (scale.__nc2356069e9d1e79ca9243781())
                    {
                        int absoluteAngle = Math.Abs(style.__nef2d127de37b942baad06145());
                        if (absoluteAngle == 0)
                        {
                            if (cellSize.Width < sampleSize.Width)
                            {
                                scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Width < sampleSize.Height)
                        {
                            // At 90 degrees, a cell narrower than the sample height also grows the
                            // stride, and without text blocks 45 is passed to
                            // __n6b86b273ff34fce19d6b804e before the retry.
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            if (!hasTextBlocks)
                                style.__n6b86b273ff34fce19d6b804e(45);
                            continue;
                        }
                    }
                    extent = cellSize.Width;
                }

                // slotSize is only needed for 45-degree labels. The divisions are between ints, so
                // 100 over 3 values gives 33, not 33.3.
                float slotSize = 0f;
                if (style.__nef2d127de37b942baad06145() == 45)
                {
                    if (series.aeig())
                        slotSize = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    else
                        slotSize = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                }

                float maxLineWidth = 0f;
                float maxSingleWidth = 0f;
                for (int index = 0; index < values.Count; index++)
                {
                    // A 45-degree label is measured in a cell that runs from its position to the
                    // far edge of the band. A width of 300, slotSize 100 and position 1 give 300 -
                    // 100 - 50 = 150, and the floor of bounds.Width times widthRatio (165 at 0.55)
                    // then raises it to 165.
                    if (style.__nef2d127de37b942baad06145() == 45)
                    {
                        // Reversed scales count positions from the first value, other scales from
                        // the last.
                        int position = scale.IsReversed() ? index : values.Count - 1 - index;
                        if (vertical)
                        {
                            cellSize.Width = bounds.Width * widthRatio;
                            cellSize.Height = bounds.Height - position * slotSize - slotSize / 2f;
                        }
                        else
                        {
                            cellSize.Width = bounds.Width - position * slotSize - slotSize / 2f;
                            cellSize.Height = bounds.Height * widthRatio;
                        }
                        if (cellSize.Width < bounds.Width * widthRatio)
                            cellSize.Width = bounds.Width * widthRatio;
                        if (cellSize.Height < bounds.Height * widthRatio)
                            cellSize.Height = bounds.Height * widthRatio;
                    }

                    // Only on the first label of the first pass is a value derived from the sample
                    // width, the style's __n4b227777d4dd1fc61c6f884f and resolution passed to the
                    // label style.
                    if (index == 0 && pass <= 0)
                        scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sampleSize.Width * scale.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / resolution);

                    string text;
                    // Text is formatted only on pass 0 and read back from cachedTexts afterwards,
                    // so labels keep the same text while the angle or stride changes.
                    if (pass > 0)
                    {
                        text = cachedTexts[index];
                    }
                    else
                    {
                        if (!useItemFormats)
                        {
                            text = FormatCellValue(scale, values[index]);
                        }
                        else
                        {
                            itemFormat = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                            itemFlag = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                            // Percent series format the value times ten to the power read from the
                            // scale, using the first series item's format rather than the per-item
                            // one.
                            if (series.aeht() == TokenKind5.PercentStacked || series.aeht() == TokenKind5.Percent)
                                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e()), numberFormat, numberFlag);
                            else
                                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), values[index], itemFormat, itemFlag);
                        }
                        cachedTexts[index] = text;
                    }

                    float lineWidth;
                    float singleWidth;
                    if (pass > 0)
                    {
                        lineWidth = measuredWidths[index, 0];
                        singleWidth = measuredWidths[index, 1];
                    }
                    else
                    {
                        // Two widths are kept per label: one from aedy called with the negated
                        // IsSupportedKind result, and one from the plain aedy overload. Their
                        // maxima across all labels drive the wrap and rotation checks after the
                        // loop.
                        lineWidth = TextMeasurer2.aedy(context, text, style.__n19581e27de7ced00ff1ce50b(), !supported);
                        SizeF singleSize = TextMeasurer2.aedy(context, text, style.__n19581e27de7ced00ff1ce50b());
                        singleWidth = singleSize.Width;
                        measuredWidths[index, 0] = lineWidth;
                        measuredWidths[index, 1] = singleWidth;
                    }
                    if (lineWidth > maxLineWidth)
                        maxLineWidth = lineWidth;
                    if (singleWidth > maxSingleWidth)
                        maxSingleWidth = singleWidth;

                    Size textSize;
                    // With wrapping, the size is measured inside cellSize at the current angle on
                    // every pass, since both may have changed; otherwise the unwrapped size from
                    // pass 0 is reused.
                    if (measureWrapped)
                    {
                        textSize = TextMeasurer2.aedy(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
                    }
                    else if (pass > 0)
                    {
                        textSize = cachedSizes[index];
                    }
                    else
                    {
                        textSize = TextMeasurer2.aedz(context, text, style.__n19581e27de7ced00ff1ce50b());
                        cachedSizes[index] = textSize;
                    }

                    // width and height keep the largest label box, while only the first and last
                    // labels decide the half-extent overflow at each end.
                    if (textSize.Width > width)
                        width = textSize.Width;
                    if (textSize.Height > height)
                        height = textSize.Height;
                    if (index == 0)
                        startOverflow = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    if (index == values.Count - 1)
                        endOverflow = vertical ? textSize.Height / 2 : textSize.Width / 2;
                }

                // aowr and aows are overwritten after every pass, so on exit they hold the last
                // pass's maxima, before any text-block extent is added.
                pass++;
                scale.aowr = height;
                scale.aows = width;

                // When wrapped text is wider than a slot, the angle escalates and the pass
                // repeats. Vertical axes go from 0 to 45 once labels exceed 1.5 cell heights, then
                // from 45 to 90 if the rotated box would be wider than the widest measured box. At
                // 45 degrees, a widest single line of 80 and a sample height of 14 give (80 + 14)
                // × 0.707 ≈ 66.
                if (measureWrapped && maxLineWidth > extent)
                {
                    if (vertical)
                    {
                        if (style.__nef2d127de37b942baad06145() == 0 && height > cellSize.Height * 1.5f)
                        {
                            style.__n6b86b273ff34fce19d6b804e(45);
                            continue;
                        }
                        if (style.__nef2d127de37b942baad06145() == 45)
                        {
                            double radians = Math.Abs(style.__nef2d127de37b942baad06145()) / 180d * Math.PI;
                            double rotatedWidth = maxSingleWidth * Math.Cos(radians) + sampleSize.Height * Math.Sin(radians);
                            if (rotatedWidth > width)
                            {
                                style.__n6b86b273ff34fce19d6b804e(90);
                                continue;
                            }
                        }
                    }
                    else if (hasTextBlocks)
                    {
                        // Horizontal axes with text blocks go straight to 90 degrees.
                        if (style.__nef2d127de37b942baad06145() != 90)
                        {
                            style.__n6b86b273ff34fce19d6b804e(90);
                            continue;
                        }
                    }
                    else
                    {
                        // Without text blocks, horizontal labels leave 0 degrees once they wrap
                        // past 1.5 sample heights. A slot no longer than 1.4 sample heights goes
                        // to 90, and a wider one goes to 45, moving later to 90 if still too
                        // narrow. With a sample height of 10, an extent of 14 picks 90 and 20
                        // picks 45.
                        if (style.__nef2d127de37b942baad06145() == 0 && height > sampleSize.Height * 1.5f)
                        {
                            if (extent <= sampleSize.Height * 1.4)
                                style.__n6b86b273ff34fce19d6b804e(90);
                            else
                                style.__n6b86b273ff34fce19d6b804e(45);
                            continue;
                        }
                        if (style.__nef2d127de37b942baad06145() == 45 && extent <= sampleSize.Height * 1.4)
                        {
                            style.__n6b86b273ff34fce19d6b804e(90);
                            continue;
                        }
                    }
                }
                else if (vertical)
                {
                    // If labels fill under half the cell, the cross ratio is shrunk by 4/5 and the
                    // pass repeats. Vertical axes need the ratio above 0.2 and 4/5 of the cell
                    // wider than the widest label, so 0.55 can fall through 0.44, 0.352, 0.2816
                    // and 0.225 to 0.18; horizontal axes stop once the ratio is 0.3 or less, after
                    // 0.2816.
                    if (cellSize.Height / height > 2f && widthRatio > 0.2 && cellSize.Width * 4f / 5f > maxLineWidth)
                    {
                        widthRatio = widthRatio * 4f / 5f;
                        continue;
                    }
                }
                else
                {
                    if (cellSize.Width / width > 2f && widthRatio > 0.3)
                    {
                        widthRatio = widthRatio * 4f / 5f;
                        continue;
                    }
                }

                // Stride tuning runs until stepFixed is set. While labels come within 5 pixels of
                // the cell and the stride is below slotCount, the stride grows by step, unless the
                // sizes and extent equal those recorded at the previous increase.
                if (scale.__nc2356069e9d1e79ca9243781() && !stepFixed)
                {
                    if (vertical)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Height;
                        if (!unchanged && height > cellSize.Height - 5f && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = cellSize.Height;
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Width;
                        if (!unchanged && width > cellSize.Width - 5f && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = cellSize.Width;
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    // Once growth stops, a stride above 1 is lowered by one step, not below 1, and
                    // one more pass is run with stepFixed set so this block is skipped from then
                    // on.
                    if (scale.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() - step);
                        if (scale.__n535fa30d7e25dd8a49f15367() < 1)
                            scale.__n4e07408562bedb8b60ce05c1(1);
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }

            // On a reversed scale the first value sits at the far end, so the two overflows are
            // swapped.
            if (scale.IsReversed())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
        {
            // This branch serves labels at 0 or ±90 degrees when the style flag is off. The cross
            // ratio starts at 0.5, and stride tuning at the end is disabled from the start when
            // the renderer's HeaderAccess flag is false.
            float heightRatio = 0.5f;
            int lastWidth = 0;
            int lastHeight = 0;
            bool stepFixed = false;
            if (!renderer.HeaderAccess().__n4fc82b26aecb47d2868c4efb())
                stepFixed = true;
            Size sampleSize = TextMeasurer2.aedz(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
            int pass = 0;
            // texts caches formatted text by value index; only the indices the stride lands on are
            // filled.
            string[] texts = new string[values.Count];

            while (true)
            {
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;

                if (series.aeig())
                {
                    SizeF spacing = TextMeasurer2.aedx(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                    if (vertical)
                    {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * heightRatio;
                        cellSize.Height += GeometryHelper2.acfn(spacing.Height);
                    }
                    else
                    {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * heightRatio;
                        cellSize.Width += GeometryHelper2.acfn(spacing.Width);
                    }
                }
                else if (vertical)
                {
                    // These are the same stride pre-checks as in the first branch, but at 0
                    // degrees the cell height is compared with the sample height directly.
                    cellSize.Height = (float)bounds.Height / (float)slotCount * scale.__n535fa30d7e25dd8a49f15367();
                    cellSize.Width = bounds.Width * heightRatio;
                    if (scale.__nc2356069e9d1e79ca9243781())
                    {
                        int absoluteAngle = Math.Abs(style.__nef2d127de37b942baad06145());
                        if (absoluteAngle == 0)
                        {
                            if (scale.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sampleSize.Height)
                            {
                                scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Height < sampleSize.Width && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                }
                else
                {
                    if (leadingOffset <= scale.__n535fa30d7e25dd8a49f15367())
                        cellSize.Width = (float)bounds.Width / (float)slotCount * scale.__n535fa30d7e25dd8a49f15367();
                    else
                        cellSize.Width = (float)bounds.Width / (float)slotCount * leadingOffset;

                    // The horizontal cross side comes from plotArea here. When the HeaderAccess
                    // flag is false, a band reaching below the plot area gets zero height;
                    // otherwise the height is capped by the space between the two bottoms.
                    if (renderer.HeaderAccess().__n4fc82b26aecb47d2868c4efb())
                    {
                        cellSize.Height = plotArea.Height * heightRatio;
                    }
                    else if (bounds.Bottom > plotArea.Bottom)
                    {
                        cellSize.Height = 0f;
                    }
                    else
                    {
                        cellSize.Height = plotArea.Height * heightRatio;
                        int available = plotArea.Bottom - bounds.Bottom;
                        // When TopMargin's __nb17ef6d19c7a5b1ee83b907c is positive and its
                        // __nf5ca38f748a1d6eaf726b8a4 is negative, the cap becomes their share of
                        // plotArea.Bottom instead: 30 and -10 give 30 / 40 = 0.75, so a bottom of
                        // 400 allows 300.
                        if (renderer.TopMargin().__nb17ef6d19c7a5b1ee83b907c() > 0d && renderer.TopMargin().__nf5ca38f748a1d6eaf726b8a4() < 0d)
                        {
                            double upper = renderer.TopMargin().__nb17ef6d19c7a5b1ee83b907c();
                            double lower = -renderer.TopMargin().__nf5ca38f748a1d6eaf726b8a4();
                            double share = upper / (upper + lower);
                            available = (int)(plotArea.Bottom * share);
                        }
                        if (cellSize.Height > available)
                            cellSize.Height = available;
                    }

                    if (scale.__nc2356069e9d1e79ca9243781())
                    {
                        int absoluteAngle = Math.Abs(style.__nef2d127de37b942baad06145());
                        if (absoluteAngle == 0)
                        {
                            if (cellSize.Width < sampleSize.Width)
                            {
                                scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Width < sampleSize.Height)
                        {
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                }

                // Only every stride-th value is measured, and endOverflow is set only when the
                // stride lands on the last index. Ten values with stride 3 visit 0, 3, 6 and 9,
                // but stride 4 visits 0, 4 and 8 and leaves endOverflow at 0.
                for (int index = 0; index < values.Count; index += scale.__n535fa30d7e25dd8a49f15367())
                {
                    if (index == 0 && pass <= 0)
                        scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(GeometryHelper2.acfp(sampleSize.Width * scale.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / resolution));

                    string text;
                    if (pass > 0)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (!useItemFormats)
                        {
                            text = FormatCellValue(scale, values[index]);
                        }
                        else
                        {
                            itemFormat = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                            itemFlag = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                            // In this branch the power-of-ten scaling is chosen by series.aeig()
                            // rather than by the percent kinds.
                            if (series.aeig())
                                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e()), numberFormat, numberFlag);
                            else
                                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), values[index], itemFormat, itemFlag);
                        }
                        texts[index] = text;
                    }

                    // Each label is measured both rotated inside cellSize and unrotated.
                    // ComputeSplitLayout combines both with the sample size, plotArea.Height and
                    // the angle into the size that is kept.
                    Size textSize = TextMeasurer2.aedy(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
                    Size plainSize = TextMeasurer2.aedz(context, text, style.__n19581e27de7ced00ff1ce50b());
                    textSize = ComputeSplitLayout(plainSize, textSize, sampleSize, plotArea.Height, style.__nef2d127de37b942baad06145());

                    if (textSize.Width > width)
                        width = textSize.Width;
                    if (textSize.Height > height)
                        height = textSize.Height;
                    if (index == 0)
                        startOverflow = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    if (index == values.Count - 1)
                        endOverflow = vertical ? textSize.Height / 2 : textSize.Width / 2;
                }

                pass++;
                scale.aowr = height;
                scale.aows = width;

                // Shrinking the cross ratio needs it above 0.3 for both directions, so it goes
                // 0.5, 0.4, 0.32 and ends at 0.256.
                if (vertical)
                {
                    if (cellSize.Height / height > 2f && heightRatio > 0.3)
                    {
                        heightRatio = heightRatio * 4f / 5f;
                        continue;
                    }
                }
                else if (cellSize.Width / width > 2f && heightRatio > 0.3)
                {
                    heightRatio = heightRatio * 4f / 5f;
                    continue;
                }

                // Stride tuning works as in the first branch, except the repeat check compares
                // only the label sizes, not the cell extent.
                if (scale.__nc2356069e9d1e79ca9243781() && !stepFixed)
                {
                    if (vertical)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight;
                        if (!unchanged && height > cellSize.Height - 5f && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight;
                        if (!unchanged && width > cellSize.Width - 5f && scale.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    if (scale.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        scale.__n4e07408562bedb8b60ce05c1(scale.__n535fa30d7e25dd8a49f15367() - step);
                        if (scale.__n535fa30d7e25dd8a49f15367() < 1)
                            scale.__n4e07408562bedb8b60ce05c1(1);
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }

            if (scale.IsReversed())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else
        {
            // This branch handles the remaining angles in one pass with no stride tuning. Each
            // label gets a cell reaching from its slot to the band edge, and the overflow at each
            // end is worked out from slot positions instead of half label sizes.
            float ratio = 0.5f;
            float slotSize;
            // slotSize is computed with integer division before it is widened or multiplied: a
            // height of 100 over 3 slots with stride 2 is 33 × 2 = 66.
            if (series.aeig())
            {
                SizeF spacing = TextMeasurer2.aedx(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                if (vertical)
                {
                    slotSize = bounds.Height / values.Count;
                    slotSize += spacing.Height;
                }
                else
                {
                    slotSize = bounds.Width / values.Count;
                    slotSize += spacing.Width;
                }
            }
            else if (vertical)
            {
                slotSize = bounds.Height / slotCount * scale.__n535fa30d7e25dd8a49f15367();
            }
            else
            {
                slotSize = bounds.Width / slotCount * scale.__n535fa30d7e25dd8a49f15367();
            }

            for (int index = 0; index < values.Count; index++)
            {
                int reverseIndex = values.Count - 1 - index;
                bool reversed = scale.IsReversed();
                int rotation = style.__nef2d127de37b942baad06145();
                // Labels leaning one way are placed from the first value and the others from the
                // last, with the choice flipped again on a reversed scale. position then sets the
                // cell length as in the 45-degree case of the first branch.
                int position = reversed == (rotation > 0) ? index : reverseIndex;

                if (vertical)
                {
                    cellSize.Width = bounds.Width * ratio;
                    cellSize.Height = bounds.Height - position * slotSize - slotSize / 2f;
                }
                else
                {
                    cellSize.Width = bounds.Width - position * slotSize - slotSize / 2f;
                    cellSize.Height = bounds.Height * ratio;
                }
                // The cell is never narrower or shorter than bounds times 0.5 on each side.
                if (cellSize.Width < bounds.Width * ratio)
                    cellSize.Width = bounds.Width * ratio;
                if (cellSize.Height < bounds.Height * ratio)
                    cellSize.Height = bounds.Height * ratio;

                if (index == 0)
                {
                    // Here the value passed to the label style is four times the one used by the
                    // first branch.
                    Size sampleSize = TextMeasurer2.aedz(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.__n19581e27de7ced00ff1ce50b());
                    scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sampleSize.Width * scale.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / resolution * 4);
                }

                string text;
                if (!useItemFormats)
                {
                    text = FormatCellValue(scale, values[index]);
                }
                else
                {
                    itemFormat = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                    itemFlag = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                    if (series.aeht() == TokenKind5.PercentStacked || series.aeht() == TokenKind5.Percent)
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e()), numberFormat, numberFlag);
                    else
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), values[index], itemFormat, itemFlag);
                }

                Size textSize = TextMeasurer2.aedy(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
                if (textSize.Width > width)
                    width = textSize.Width;
                if (textSize.Height > height)
                    height = textSize.Height;

                // extent is the running maximum along the axis so far, not this label's own size,
                // so one long label raises the overflow computed for every later one.
                int extent = vertical ? height : width;

                bool towardsStart;
                // The anchor mode and the sign of the angle decide which end a slanted label hangs
                // over. Any other mode skips the overflow step for that label, though its size has
                // already been counted.
                switch (scale.aoxj())
                {
                    case AnchorMode.Low:
                    case AnchorMode.High:
                        towardsStart = style.__nef2d127de37b942baad06145() > 0;
                        break;
                    case AnchorMode.NextToAxis:
                    case AnchorMode.Cross:
                        towardsStart = style.__nef2d127de37b942baad06145() < 0;
                        break;
                    default:
                        continue;
                }

                // offset is the distance from the chosen end to the label's slot centre, and
                // whatever the extent exceeds it by is overflow. With slotSize 40, slot 0 gives
                // offset 20, so an extent of 50 overflows by 30.
                int slot = towardsStart == scale.IsReversed() ? reverseIndex : index;
                float offset = slot * slotSize + slotSize / 2f;
                if (extent > offset)
                {
                    float overflow = extent - offset;
                    // Each end keeps the largest overflow, truncated to int. Because the slot
                    // choice already accounts for reversal, no swap follows this branch.
                    if (towardsStart)
                    {
                        if (overflow > startOverflow)
                            startOverflow = (int)overflow;
                    }
                    else if (overflow > endOverflow)
                    {
                        endOverflow = (int)overflow;
                    }
                }
            }

            scale.aows = width;
            scale.aowr = height;
        }

        // Text blocks apply only when label items are present; they reset the stride to 1. Each
        // block's measured size is added to width for vertical axes or to height for horizontal
        // ones, so the blocks stack outward beside the labels.
        if (textBlocks != null && textBlocks.Length > 0 && labelItems.Count > 0)
        {
            scale.__n4e07408562bedb8b60ce05c1(1);
            int blockAngle = 0;
            if (vertical)
                blockAngle = 90;
            for (int blockIndex = 0; blockIndex < textBlocks.Length; blockIndex++)
            {
                IList block = textBlocks[blockIndex];
                if (vertical)
                {
                    // Each block divides the axis among its own items with integer division and
                    // uses half the cross side; vertical blocks are measured at 90 degrees.
                    cellSize.Height = bounds.Height / block.Count;
                    cellSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    cellSize.Width = bounds.Width / block.Count;
                    cellSize.Height = bounds.Height * 0.5f;
                }
                Size blockSize = MeasureTextBlock(context, block, blockAngle, style, cellSize);
                if (vertical)
                    width += blockSize.Width;
                else
                    height += blockSize.Height;
            }
        }

        // aowp and aowq get the final size including text blocks, unlike aowr and aows, which were
        // set before blocks were added.
        scale.aowp = width;
        scale.aowq = height;
        // When ShouldSkipCell holds, both end margins become half the size along the axis.
        // Otherwise, if IsCellRotated holds, the measured overflows are used, and if neither
        // holds, aowt and aowu keep whatever they held before.
        if (ShouldSkipCell(scale, series))
        {
            if (vertical)
                scale.aowt = height / 2f;
            else
                scale.aowt = width / 2f;
            scale.aowu = scale.aowt;
        }
        else if (IsCellRotated(scale, series))
        {
            scale.aowt = startOverflow;
            scale.aowu = endOverflow;
        }
        // The returned size equals the values just stored in aowp and aowq.
        return new Size(width, height);
    }
}
