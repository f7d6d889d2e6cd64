// Written from its twin AxisGridPainter.12 MeasureCellSize (the same measure over AxisScale3/PageRenderer2,
// out of the build; LabelRenderer2.12 CalculateAutoSize is its 3-D rendering): the auto-fit size of an axis's tick labels, as
// the chart layouts (ArrayConstantReader.ArrangeLayout, LayoutPlanner, ChartPainter) call it before they place the plot area. It widens the
// label interval (Copies) and turns automatic labels to 45 or 90 degrees until the labels fit their slots, stores the largest
// label (rightMargin/bottomMargin), the whole extent (leftMargin/topMargin) and the overhang past the axis ends (labelSpacing/
// tickLength). Names are mapped as the built siblings map them (LabelRenderer.DrawRadialLabels/.ArrangeSizes/.GetLabelInterval, LabelRenderer.ColumnLayout MeasureCellSize against
// AxisGridPainter.10/.11/.13): Painter() the label style, Copies() the label interval, CenterHorizontally() its auto flag,
// Scaling() the tick-label position, FitToPage() reversed, IsAutoScaled()/FromLog the log scale, OverlayHost().IsEnabled() the
// automatic plot-area layout, RulerTopHost() the value axis, CanRenderPage() the renderer kind test, IsPrinting() the
// between-categories override, IsLogicalOperator() the scatter-series test, IsOperatorToken the percent-stacked test.
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    internal static Size MeasureAutoFit(Canvas canvas, LogarithmicAxis axis, Rectangle bounds, Rectangle plotArea, int categoryCount, bool vertical, ChartSeries2 series)
    {
        if (!axis.ShowGridlines())
            return new Size(0, 0);
        if (axis.Scaling() == Alignment6.None)
            return new Size(0, 0);
        if (RenderHelpers.HasPositiveSize(bounds))
            return new Size(0, 0);

        bool autoOrientation = false;
        if (axis.Orientation() == Orientation2.Automatic)
        {
            autoOrientation = true;
            axis.IsIntervalAuto(false);
            axis.Copies(1);
        }

        if (axis.Painter().Caption() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
            for (int index = 0; index < axis.values.Count; index++)
            {
                try
                {
                    string rawValue = (string)axis.values[index];
                    DateTime date = Convert.ToDateTime(rawValue);
                    string shortDate = date.ToShortDateString();
                    axis.values[index] = shortDate;
                }
                catch
                {
                }
            }
        }

        ArrayList values = (ArrayList)axis.values.Clone();
        if (axis.IsAutoScaled())
        {
            for (int index = 0; index < values.Count; index++)
                values[index] = axis.FromLog(Convert.ToDouble(values[index]));
        }

        PagePreview preview = axis.Owner2();
        bool supported = preview.CanRenderPage();
        ArrayList labelItems;
        ArrayList[] textBlocks;
        bool measureWrapped;
        if (axis.Mode2() != 0)
        {
            labelItems = preview.PageListHost().SecondaryList;
            textBlocks = preview.PageListHost().SecondaryBuckets;
            measureWrapped = preview.PageListHost().IsFrozen;
        }
        else
        {
            labelItems = preview.PageListHost().PrimaryList;
            textBlocks = preview.PageListHost().PrimaryBuckets;
            measureWrapped = preview.PageListHost().IsReversed;
        }

        bool hasTextBlocks = textBlocks != null && textBlocks.Length > 0;
        int leadingOffset = GetLabelInterval(axis);
        ItemTextFormat style = axis.Painter();
        int resolution = 300;
        string numberFormat = series.Points().GetSample(0).GetSubtitleText();
        bool numberFlag = series.Points().GetSample(0).GetIsEnabled();
        string itemFormat = "";
        bool itemFlag = false;
        bool useItemFormats = false;

        if (ArrayConstantReader.IsOperatorToken(series.LastToken()))
        {
            if (style.IsAutoText)
                useItemFormats = true;
        }
        else
        {
            if (style.IsAutoText && labelItems.Count > 0)
                useItemFormats = true;
            if (textBlocks != null && textBlocks.Length > 0 && labelItems.Count > 0)
                useItemFormats = true;
        }

        SizeF cellSize = new SizeF(0f, 0f);
        int slotCount;
        if (autoOrientation)
        {
            slotCount = values.Count;
        }
        else if (axis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        int step = 1;
        if (!series.IsLogicalOperator())
        {
            float extentPerSlot = (vertical ? bounds.Height : bounds.Width) / (float)slotCount;
            if (extentPerSlot < 1f)
            {
                step *= 10;
                if (extentPerSlot * 10f < 1f)
                    step *= 10;
            }
        }

        int width = 0;
        int height = 0;
        int startOverflow = 0;
        int endOverflow = 0;

        if (style.IsFocused())
        {
            float widthRatio = 0.55f;
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool stepFixed = false;
            Size sampleSize = RotatedTextHelper.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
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

                if (series.IsLogicalOperator())
                {
                    SizeF spacing = RotatedTextHelper.MeasureTextSlack(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
                    if (vertical)
                    {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * widthRatio;
                        cellSize.Height += RenderHelpers.CeilingToInt(spacing.Height);
                        extent = cellSize.Height;
                    }
                    else
                    {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * widthRatio;
                        cellSize.Width += RenderHelpers.CeilingToInt(spacing.Width);
                        extent = cellSize.Width;
                    }
                }
                else if (vertical)
                {
                    cellSize.Height = (float)bounds.Height / (float)slotCount * axis.Copies();
                    cellSize.Width = bounds.Width * widthRatio;
                    if (axis.CenterHorizontally())
                    {
                        int absoluteAngle = Math.Abs(style.Depth());
                        if (absoluteAngle == 0)
                        {
                            if (axis.Copies() < slotCount && cellSize.Height < sampleSize.Height)
                            {
                                SizeF fullSize = canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
                                SizeF lineSize = canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
                                double threshold = fullSize.Height - lineSize.Height;
                                double margin = (lineSize.Height - threshold) / 2d;
                                threshold += margin;
                                if (cellSize.Height < threshold)
                                {
                                    axis.Copies(axis.Copies() + step);
                                    continue;
                                }
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Height < sampleSize.Width && axis.Copies() < slotCount)
                        {
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                    extent = cellSize.Height;
                }
                else
                {
                    if (leadingOffset <= axis.Copies())
                        cellSize.Width = (float)bounds.Width / (float)slotCount * axis.Copies();
                    else
                        cellSize.Width = (float)bounds.Width / (float)slotCount * leadingOffset;
                    cellSize.Height = bounds.Height * widthRatio;
                    if (axis.CenterHorizontally())
                    {
                        int absoluteAngle = Math.Abs(style.Depth());
                        if (absoluteAngle == 0)
                        {
                            if (cellSize.Width < sampleSize.Width)
                            {
                                axis.Copies(axis.Copies() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Width < sampleSize.Height)
                        {
                            axis.Copies(axis.Copies() + step);
                            if (!hasTextBlocks)
                                style.Depth(45);
                            continue;
                        }
                    }
                    extent = cellSize.Width;
                }

                float slotSize = 0f;
                if (style.Depth() == 45)
                {
                    if (series.IsLogicalOperator())
                        slotSize = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    else
                        slotSize = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                }

                float maxLineWidth = 0f;
                float maxSingleWidth = 0f;
                for (int index = 0; index < values.Count; index++)
                {
                    if (style.Depth() == 45)
                    {
                        int position = axis.FitToPage() ? index : values.Count - 1 - index;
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

                    if (index == 0 && pass <= 0)
                        axis.Painter().Index = sampleSize.Width * axis.Painter().Width() / resolution;

                    string text;
                    if (pass > 0)
                    {
                        text = cachedTexts[index];
                    }
                    else
                    {
                        if (!useItemFormats)
                        {
                            text = FormatAxisValue(axis, values[index]);
                        }
                        else
                        {
                            itemFormat = index < labelItems.Count ? ((ModelNode)labelItems[index]).GetName() : "";
                            itemFlag = index < labelItems.Count && ((ModelNode)labelItems[index]).HasValue();
                            if (ArrayConstantReader.IsOperatorToken(series.LastToken()))
                                text = CellTextRenderer.FormatValue(preview.RendererHost(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.Cursor().Status), numberFormat, numberFlag);
                            else
                                text = CellTextRenderer.FormatValue(preview.RendererHost(), values[index], itemFormat, itemFlag);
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
                        lineWidth = RotatedTextHelper.MeasureMaxLineWidth(canvas, text, style.Font(), !supported);
                        SizeF singleSize = RotatedTextHelper.MeasureUnwrappedText(canvas, text, style.Font());
                        singleWidth = singleSize.Width;
                        measuredWidths[index, 0] = lineWidth;
                        measuredWidths[index, 1] = singleWidth;
                    }
                    if (lineWidth > maxLineWidth)
                        maxLineWidth = lineWidth;
                    if (singleWidth > maxSingleWidth)
                        maxSingleWidth = singleWidth;

                    Size textSize;
                    if (measureWrapped)
                    {
                        textSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, style.Depth(), style.Font(), cellSize, PatternKind.Center, PatternKind.Center);
                    }
                    else if (pass > 0)
                    {
                        textSize = cachedSizes[index];
                    }
                    else
                    {
                        textSize = RotatedTextHelper.MeasureTextSize(canvas, text, style.Font());
                        cachedSizes[index] = textSize;
                    }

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
                axis.rightMargin = height;
                axis.bottomMargin = width;

                if (measureWrapped && maxLineWidth > extent)
                {
                    if (vertical)
                    {
                        if (style.Depth() == 0 && height > cellSize.Height * 1.5f)
                        {
                            style.Depth(45);
                            continue;
                        }
                        if (style.Depth() == 45)
                        {
                            double radians = Math.Abs(style.Depth()) / 180d * Math.PI;
                            double rotatedWidth = maxSingleWidth * Math.Cos(radians) + sampleSize.Height * Math.Sin(radians);
                            if (rotatedWidth > width)
                            {
                                style.Depth(90);
                                continue;
                            }
                        }
                    }
                    else if (hasTextBlocks)
                    {
                        if (style.Depth() != 90)
                        {
                            style.Depth(90);
                            continue;
                        }
                    }
                    else
                    {
                        if (style.Depth() == 0 && height > sampleSize.Height * 1.5f)
                        {
                            if (extent <= sampleSize.Height * 1.4)
                                style.Depth(90);
                            else
                                style.Depth(45);
                            continue;
                        }
                        if (style.Depth() == 45 && extent <= sampleSize.Height * 1.4)
                        {
                            style.Depth(90);
                            continue;
                        }
                    }
                }
                else if (vertical)
                {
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

                if (axis.CenterHorizontally() && !stepFixed)
                {
                    if (vertical)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Height;
                        if (!unchanged && height > cellSize.Height - 5f && axis.Copies() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = cellSize.Height;
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Width;
                        if (!unchanged && width > cellSize.Width - 5f && axis.Copies() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = cellSize.Width;
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                    if (axis.Copies() > 1)
                    {
                        axis.Copies(axis.Copies() - step);
                        if (axis.Copies() < 1)
                            axis.Copies(1);
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }

            if (axis.FitToPage())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else if (style.Depth() == 0 || style.Depth() == 90 || style.Depth() == -90)
        {
            float heightRatio = 0.5f;
            int lastWidth = 0;
            int lastHeight = 0;
            bool stepFixed = false;
            if (!preview.OverlayHost().IsEnabled())
                stepFixed = true;
            Size sampleSize = RotatedTextHelper.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
            int pass = 0;
            string[] texts = new string[values.Count];

            while (true)
            {
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;

                if (series.IsLogicalOperator())
                {
                    SizeF spacing = RotatedTextHelper.MeasureTextSlack(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
                    if (vertical)
                    {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * heightRatio;
                        cellSize.Height += RenderHelpers.CeilingToInt(spacing.Height);
                    }
                    else
                    {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * heightRatio;
                        cellSize.Width += RenderHelpers.CeilingToInt(spacing.Width);
                    }
                }
                else if (vertical)
                {
                    cellSize.Height = (float)bounds.Height / (float)slotCount * axis.Copies();
                    cellSize.Width = bounds.Width * heightRatio;
                    if (axis.CenterHorizontally())
                    {
                        int absoluteAngle = Math.Abs(style.Depth());
                        if (absoluteAngle == 0)
                        {
                            if (axis.Copies() < slotCount && cellSize.Height < sampleSize.Height)
                            {
                                axis.Copies(axis.Copies() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Height < sampleSize.Width && axis.Copies() < slotCount)
                        {
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                }
                else
                {
                    if (leadingOffset <= axis.Copies())
                        cellSize.Width = (float)bounds.Width / (float)slotCount * axis.Copies();
                    else
                        cellSize.Width = (float)bounds.Width / (float)slotCount * leadingOffset;

                    if (preview.OverlayHost().IsEnabled())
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
                        if (preview.RulerTopHost().EffectiveOffset() > 0d && preview.RulerTopHost().EffectiveThreshold() < 0d)
                        {
                            double upper = preview.RulerTopHost().EffectiveOffset();
                            double lower = -preview.RulerTopHost().EffectiveThreshold();
                            double share = upper / (upper + lower);
                            available = (int)(plotArea.Bottom * share);
                        }
                        if (cellSize.Height > available)
                            cellSize.Height = available;
                    }

                    if (axis.CenterHorizontally())
                    {
                        int absoluteAngle = Math.Abs(style.Depth());
                        if (absoluteAngle == 0)
                        {
                            if (cellSize.Width < sampleSize.Width)
                            {
                                axis.Copies(axis.Copies() + step);
                                continue;
                            }
                        }
                        else if (absoluteAngle == 90 && cellSize.Width < sampleSize.Height)
                        {
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                }

                for (int index = 0; index < values.Count; index += axis.Copies())
                {
                    if (index == 0 && pass <= 0)
                        axis.Painter().Index = RenderHelpers.RoundToInt(sampleSize.Width * axis.Painter().Width() / resolution);

                    string text;
                    if (pass > 0)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (!useItemFormats)
                        {
                            text = FormatAxisValue(axis, values[index]);
                        }
                        else
                        {
                            itemFormat = index < labelItems.Count ? ((ModelNode)labelItems[index]).GetName() : "";
                            itemFlag = index < labelItems.Count && ((ModelNode)labelItems[index]).HasValue();
                            if (series.IsLogicalOperator())
                                text = CellTextRenderer.FormatValue(preview.RendererHost(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.Cursor().Status), numberFormat, numberFlag);
                            else
                                text = CellTextRenderer.FormatValue(preview.RendererHost(), values[index], itemFormat, itemFlag);
                        }
                        texts[index] = text;
                    }

                    Size textSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, style.Depth(), style.Font(), cellSize, PatternKind.Center, PatternKind.Center);
                    Size plainSize = RotatedTextHelper.MeasureTextSize(canvas, text, style.Font());
                    textSize = ArrangeSizes(plainSize, textSize, sampleSize, plotArea.Height, style.Depth());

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
                axis.rightMargin = height;
                axis.bottomMargin = width;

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

                if (axis.CenterHorizontally() && !stepFixed)
                {
                    if (vertical)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight;
                        if (!unchanged && height > cellSize.Height - 5f && axis.Copies() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight;
                        if (!unchanged && width > cellSize.Width - 5f && axis.Copies() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            axis.Copies(axis.Copies() + step);
                            continue;
                        }
                    }
                    if (axis.Copies() > 1)
                    {
                        axis.Copies(axis.Copies() - step);
                        if (axis.Copies() < 1)
                            axis.Copies(1);
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }

            if (axis.FitToPage())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else
        {
            float ratio = 0.5f;
            float slotSize;
            if (series.IsLogicalOperator())
            {
                SizeF spacing = RotatedTextHelper.MeasureTextSlack(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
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
                slotSize = bounds.Height / slotCount * axis.Copies();
            }
            else
            {
                slotSize = bounds.Width / slotCount * axis.Copies();
            }

            for (int index = 0; index < values.Count; index++)
            {
                int reverseIndex = values.Count - 1 - index;
                bool reversed = axis.FitToPage();
                int rotation = style.Depth();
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
                if (cellSize.Width < bounds.Width * ratio)
                    cellSize.Width = bounds.Width * ratio;
                if (cellSize.Height < bounds.Height * ratio)
                    cellSize.Height = bounds.Height * ratio;

                if (index == 0)
                {
                    Size sampleSize = RotatedTextHelper.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), style.Font());
                    axis.Painter().Index = sampleSize.Width * axis.Painter().Width() / resolution * 4;
                }

                string text;
                if (!useItemFormats)
                {
                    text = FormatAxisValue(axis, values[index]);
                }
                else
                {
                    itemFormat = index < labelItems.Count ? ((ModelNode)labelItems[index]).GetName() : "";
                    itemFlag = index < labelItems.Count && ((ModelNode)labelItems[index]).HasValue();
                    if (ArrayConstantReader.IsOperatorToken(series.LastToken()))
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.Cursor().Status), numberFormat, numberFlag);
                    else
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), values[index], itemFormat, itemFlag);
                }

                Size textSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, style.Depth(), style.Font(), cellSize, PatternKind.Center, PatternKind.Center);
                if (textSize.Width > width)
                    width = textSize.Width;
                if (textSize.Height > height)
                    height = textSize.Height;

                int extent = vertical ? height : width;

                // Labels at the high or low position lean towards the start when turned upwards, labels next to the
                // axis when turned downwards; hidden labels have no overhang.
                bool towardsStart;
                switch (axis.Scaling())
                {
                    case Alignment6.Low:
                    case Alignment6.High:
                        towardsStart = style.Depth() > 0;
                        break;
                    case Alignment6.NextToAxis:
                        towardsStart = style.Depth() < 0;
                        break;
                    default:
                        continue;
                }

                int slot = towardsStart == axis.FitToPage() ? reverseIndex : index;
                float offset = slot * slotSize + slotSize / 2f;
                if (extent > offset)
                {
                    float overflow = extent - offset;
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

            axis.bottomMargin = width;
            axis.rightMargin = height;
        }

        if (textBlocks != null && textBlocks.Length > 0 && labelItems.Count > 0)
        {
            axis.Copies(1);
            int blockAngle = 0;
            if (vertical)
                blockAngle = 90;
            for (int blockIndex = 0; blockIndex < textBlocks.Length; blockIndex++)
            {
                IList block = textBlocks[blockIndex];
                if (vertical)
                {
                    cellSize.Height = bounds.Height / block.Count;
                    cellSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    cellSize.Width = bounds.Width / block.Count;
                    cellSize.Height = bounds.Height * 0.5f;
                }
                Size blockSize = MeasureMaxLabelSize(canvas, block, blockAngle, style, cellSize);
                if (vertical)
                    width += blockSize.Width;
                else
                    height += blockSize.Height;
            }
        }

        axis.leftMargin = width;
        axis.topMargin = height;
        if (KeepsLabelsUnrotated(axis, series))
        {
            if (vertical)
                axis.labelSpacing = height / 2f;
            else
                axis.labelSpacing = width / 2f;
            axis.tickLength = axis.labelSpacing;
        }
        else if (UsesAngledLabels(axis, series))
        {
            axis.labelSpacing = startOverflow;
            axis.tickLength = endOverflow;
        }
        return new Size(width, height);
    }
}
