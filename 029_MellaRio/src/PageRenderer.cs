/*
 * Copies the results of a layout pass back onto the formatting objects held by a SheetContext:
 * element bounds, text positions, per-series and per-point geometry, and fill and outline colours.
 * RenderPage chooses a chart path or a page-preview path, and RenderDocument chooses a table path
 * or an empty one. Each path creates an EntryIndexer, builds a layout model from the context, and
 * writes the model's bounds into the context. In a finally block it then calls a cleanup method on
 * a member of the model and disposes the indexer. Most coordinates are rescaled by multiplying by
 * 4000 and dividing by a value read from the model, with one divisor for X and width and another
 * for Y and height. Records are paired with layout series or groups by index through FindSeries
 * and FindGroup.
 */
using System;
using System.Drawing;

internal partial class PageRenderer
{
    /// <summary>
    /// Entry point for the page path: ApplyPreviewLayouts runs when the three-call chain on the
    /// context returns true, otherwise ApplyChartLayouts runs; flag is passed through unchanged.
    /// </summary>
    internal void RenderPage(SheetContext context, bool flag)
    {
        if (context.pua().rgl().adca())
        {
            ApplyPreviewLayouts(context, flag);
        }
        else
        {
            ApplyChartLayouts(context, flag);
        }
    }

    /// <summary>
    /// Builds a chart layout and writes its plot area, chart border, axis and title/legend formats,
    /// the series-factory text block and the series groups into the context, in that order.
    /// </summary>
    private void ApplyChartLayouts(SheetContext context, bool flag)
    {
        // The indexer is disposed by the outer finally and the chart's cleanup runs in the inner
        // finally, so both happen even if BuildPage or a later step throws, and the chart is
        // cleaned up before its indexer is disposed.
        EntryIndexer indexer = new EntryIndexer(null);
        try
        {
            ChartView chart = null;
            try
            {
                // BuildPage may return null, in which case nothing is written and only the
                // disposal runs.
                chart = indexer.BuildPage(context);
                if (chart != null)
                {
                    Rectangle selection = chart.GetSelectionBounds();
                    Rectangle plotArea = chart.GetPlotArea().ComputeDisplayBounds();
                    // Multi-series charts take the plot area as the outer bounds and other charts
                    // take the selection bounds, but the yte call below always receives the plot
                    // area.
                    if (chart.IsMultiSeriesType())
                    {
                        context.pul().SetBounds(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
                    }
                    else
                    {
                        context.pul().SetBounds(selection.X, selection.Y, selection.Width, selection.Height);
                    }
                    context.pul().yte(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
                    Rectangle border = chart.GetChartBorder().ashw().ComputeDisplayBounds();
                    BinaryPart part = context.put();
                    part.SetBounds(border.X, border.Y, border.Width, border.Height);
                    // ApplyChartAxes applies the four element formats through the overloads picked
                    // by the getters' return types; the title and legend are then applied again
                    // below through the CellWriter2 overload, so both sets of settings reach them.
                    ApplyChartAxes(context, chart);
                    ApplyFormat(context.puo(), (CellWriter2)chart.GetTitleBox());
                    ApplyBarFormat(context.pun(), chart.HorizontalBarView(), chart.IsDirty());
                    ApplyFormat(context.pup(), (CellWriter2)chart.GetLegend());
                    ApplyBarFormat(context.puq(), chart.__nef2d127de37b942baad06145(), chart.IsDirty());
                    // The text block is optional; when the context has none, the series-factory
                    // text and bounds are skipped.
                    TextBlock2 text = context.puj();
                    if (text != null)
                    {
                        // An auto-sized block takes the source text only when that text is
                        // non-empty, so an empty source never clears existing text.
                        if (text.GetAutoSized() && chart.GetSeriesFactoryView().__nd4735e3a265e16eee03f5971() != "")
                        {
                            text.SetText(chart.GetSeriesFactoryView().__nd4735e3a265e16eee03f5971());
                        }
                        // Bounds are written only when the block ends up with non-empty text,
                        // whether it already had that text or just received it; the source
                        // rectangle goes through the __n4e07408562bedb8b60ce05c1 setter and the
                        // display rectangle through SetBounds.
                        if (text.GetText() != null && text.GetText() != "")
                        {
                            Rectangle source = chart.GetSeriesFactory().irx().__nef2d127de37b942baad06145();
                            text.__n4e07408562bedb8b60ce05c1(source.X, source.Y, source.Width, source.Height);
                            Rectangle display = chart.GetSeriesFactory().irx().ComputeDisplayBounds();
                            text.SetBounds(display.X, display.Y, display.Width, display.Height);
                            ((ViewNode)text).__n4e07408562bedb8b60ce05c1(display.X);
                            text.SetTop(display.Y);
                        }
                    }
                    ApplySeriesGroups(context.puh(), chart.GetDataSeries());
                }
            }
            finally
            {
                // Guarded cleanup: runs only when a chart was built and its
                // __nd59eced1ded07f84c145592f member is non-null.
                if (chart != null)
                {
                    if (chart.__nd59eced1ded07f84c145592f() != null)
                    {
                        chart.__nd59eced1ded07f84c145592f().__n3d914f9348c9cc0ff8a79716();
                    }
                }
            }
        }
        finally
        {
            if (indexer != null)
            {
                ((IDisposable)indexer).Dispose();
            }
        }
    }

    /// <summary>
    /// Routes the X axis, Y axis, title and legend to the four element formats held by the context
    /// (pun, puq, puo, pup).
    /// </summary>
    private void ApplyChartAxes(SheetContext context, ChartView chart)
    {
        ApplyFormat(context.pun(), chart.GetXAxis());
        ApplyFormat(context.puq(), chart.GetYAxis());
        ApplyFormat(context.puo(), chart.GetTitleBox());
        ApplyFormat(context.pup(), chart.GetLegend());
    }

    /// <summary>
    /// Sets the element's display mode from the layout and, if the format has a text block, copies
    /// auto-sized text and rescales the scroller's stored rectangle into that block.
    /// </summary>
    private void ApplyFormat(ChartElementFormat format, ChartLayout layout)
    {
        format.Mode(Formatter.ToModeKind(layout.Display()));
        TextBlock2 text = format.TextFormatOrNull();
        if (text != null)
        {
            if (text.GetAutoSized() && layout.ScrollerSource().__nd4735e3a265e16eee03f5971() != "")
            {
                text.SetText(layout.ScrollerSource().__nd4735e3a265e16eee03f5971());
            }
            if (text.GetText() != null && text.GetText() != "")
            {
                // Integer arithmetic: each product is truncated by the division, so an X of 100
                // with a divisor of 600 gives 100*4000/600 = 666, not 667.
                Rectangle bounds = layout.Scroller().irx().aema;
                bounds.X = bounds.X * 4000 / layout.Model().__n5feceb66ffc86f38d952786c();
                bounds.Y = bounds.Y * 4000 / layout.Model().__n031b4af5197ec30a926f48cf();
                bounds.Width = bounds.Width * 4000 / layout.Model().__n5feceb66ffc86f38d952786c();
                bounds.Height = bounds.Height * 4000 / layout.Model().__n031b4af5197ec30a926f48cf();
                text.__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // After the rescaled rectangle is stored, the display bounds are set, and then X
                // and top are set again from the same display rectangle.
                Rectangle display = layout.Scroller().irx().ComputeDisplayBounds();
                text.SetBounds(display.X, display.Y, display.Width, display.Height);
                ((ViewNode)text).__n4e07408562bedb8b60ce05c1(display.X);
                text.SetTop(display.Y);
            }
        }
    }

    /// <summary>
    /// Preview counterpart of ApplyChartLayouts. It builds a PagePreview and writes overlay and
    /// toolbar bounds, ruler and bar formats, header margins, zoom-control text, axis titles and
    /// finally all preview formats.
    /// </summary>
    private void ApplyPreviewLayouts(SheetContext context, bool flag)
    {
        EntryIndexer indexer = new EntryIndexer(null);
        try
        {
            PagePreview preview = null;
            try
            {
                // BuildTable may return null; every write below is skipped and only cleanup and
                // disposal run.
                preview = indexer.BuildTable(context);
                if (preview != null)
                {
                    Rectangle page = preview.PageBounds();
                    Rectangle overlay = preview.OverlayHost().gbb();
                    // When the preview can render a page, the overlay rectangle is used for the
                    // outer bounds; otherwise the page rectangle is. yte always gets the overlay.
                    if (preview.CanRenderPage())
                    {
                        context.pul().SetBounds(overlay.X, overlay.Y, overlay.Width, overlay.Height);
                    }
                    else
                    {
                        context.pul().SetBounds(page.X, page.Y, page.Width, page.Height);
                    }
                    context.pul().yte(overlay.X, overlay.Y, overlay.Width, overlay.Height);
                    Rectangle toolbar = preview.ToolbarHost().qco().gbb();
                    BinaryPart part = context.put();
                    part.SetBounds(toolbar.X, toolbar.Y, toolbar.Width, toolbar.Height);
                    ApplyFormat(context.puo(), (CellWriter2)preview.RulerTopHost());
                    ApplyBarFormat(context.pun(), preview.HorizontalBarView(), preview.IsDirty());
                    ApplyFormat(context.pup(), (CellWriter2)preview.RulerLeftHost());
                    ApplyBarFormat(context.puq(), preview.__nef2d127de37b942baad06145(), preview.IsDirty());
                    // Header margins are written only when CanRenderPage is true; see
                    // ApplyHeaderMargins.
                    ApplyHeaderMargins(context, preview);
                    TextBlock2 text = context.puj();
                    if (text != null)
                    {
                        if (text.GetAutoSized() && preview.ZoomControlView().__nd4735e3a265e16eee03f5971() != "")
                        {
                            text.SetText(preview.ZoomControlView().__nd4735e3a265e16eee03f5971());
                        }
                        if (text.GetText() != null && text.GetText() != "")
                        {
                            // Unlike the chart path, the zoom text block gets only its stored and
                            // display rectangles, with no separate X or top call.
                            Rectangle source = preview.ZoomControlHost().aile().gbc();
                            text.__n4e07408562bedb8b60ce05c1(source.X, source.Y, source.Width, source.Height);
                            Rectangle display = preview.ZoomControlHost().aile().gbb();
                            text.SetBounds(display.X, display.Y, display.Width, display.Height);
                        }
                    }
                    // Axis titles are applied to the same four element formats that received the
                    // ruler and bar formats above, so the order decides which values end up on
                    // each format.
                    ApplyAxisTitle(context.pun(), preview.HorizontalBar());
                    ApplyAxisTitle(context.puq(), preview.VerticalBar());
                    ApplyAxisTitle(context.puo(), preview.RulerTopHost());
                    ApplyAxisTitle(context.pup(), preview.RulerLeftHost());
                    // ApplyPreviewFormats is last and also handles series layouts and form-only
                    // colours.
                    ApplyPreviewFormats(context, preview);
                }
            }
            finally
            {
                if (preview != null)
                {
                    if (preview.__nd59eced1ded07f84c145592f() != null)
                    {
                        preview.__nd59eced1ded07f84c145592f().__n3d914f9348c9cc0ff8a79716();
                    }
                }
            }
        }
        finally
        {
            if (indexer != null)
            {
                ((IDisposable)indexer).Dispose();
            }
        }
    }

    /// <summary>
    /// Copies auto-sized legend text into the element's text block and, when the block has text,
    /// rescales the legend's OriginalBounds into it and sets display bounds from gbb().
    /// </summary>
    private void ApplyAxisTitle(ChartElementFormat format, LogarithmicAxis axis)
    {
        TextBlock2 text = format.TextFormatOrNull();
        if (text != null)
        {
            if (text.GetAutoSized() && axis.LegendInterface().__nd4735e3a265e16eee03f5971() != "")
            {
                text.SetText(axis.LegendInterface().__nd4735e3a265e16eee03f5971());
            }
            if (text.GetText() != null && text.GetText() != "")
            {
                // Integer scaling with truncation, as in the ChartLayout overload, but Y and
                // height use __n02d20bbd7e394ad5999a4ceb of Owner2 as their divisor.
                Rectangle bounds = axis.Legend().aile().OriginalBounds;
                bounds.X = bounds.X * 4000 / axis.Owner2().__n5feceb66ffc86f38d952786c();
                bounds.Y = bounds.Y * 4000 / axis.Owner2().__n02d20bbd7e394ad5999a4ceb();
                bounds.Width = bounds.Width * 4000 / axis.Owner2().__n5feceb66ffc86f38d952786c();
                bounds.Height = bounds.Height * 4000 / axis.Owner2().__n02d20bbd7e394ad5999a4ceb();
                text.__n4e07408562bedb8b60ce05c1(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                Rectangle display = axis.Legend().aile().gbb();
                text.SetBounds(display.X, display.Y, display.Width, display.Height);
            }
        }
    }

    /// <summary>
    /// Copies bar settings from a CellWriter2 into an element format. Margins go across on every
    /// call, while the column count and the alignment frames are conditional.
    /// </summary>
    private void ApplyBarFormat(ChartElementFormat format, CellWriter2 writer, bool dirty)
    {
        // The column count is copied only when the format has a header and either its marker is
        // the default value or the writer's orientation is Vertical; a horizontal writer with a
        // non-default marker keeps its existing count.
        if ((format.Marker() == default(spr6070) || writer.__n4e07408562bedb8b60ce05c1() == Orientation2.Vertical)
            && format.HasHeader())
        {
            format.ColumnCountRaw(writer.Copies());
        }
        format.WidthRaw(writer.TopMargin());
        format.AlternateValueRaw((object)writer.LeftMargin());
        // Alignment frames are set only for non-horizontal writers. Each ValueRange is mapped
        // through ToAlignmentMode, so anything other than Center or Far becomes Near.
        if (writer.__n4e07408562bedb8b60ce05c1() != Orientation2.Horizontal)
        {
            format.SecondFrameRaw(ToAlignmentMode(writer.PaperSize()));
            format.FrameRaw(ToAlignmentMode(writer.__nd4735e3a265e16eee03f5971()));
        }
        format.MinimumSizeRaw(writer.RightMargin());
        format.NumericValueRaw((object)writer.BottomMargin());
        if (writer.__n4e07408562bedb8b60ce05c1() != Orientation2.Horizontal)
        {
            format.ThirdFrameRaw(ToAlignmentMode(writer.PaperSource()));
        }
    }

    /// <summary>
    /// Always sets IsFilled from ShowGridlines, then copies each margin only when the matching flag
    /// on the format is set, so a format without those flags keeps its current width, alternate
    /// value, minimum size and numeric value.
    /// </summary>
    private void ApplyFormat(ChartElementFormat format, CellWriter2 writer)
    {
        format.IsFilled(writer.ShowGridlines());
        if (format.IsDefaultInternal())
        {
            format.WidthRaw(writer.TopMargin());
        }
        if (format.HasAlternate2())
        {
            format.AlternateValueRaw((object)writer.LeftMargin());
        }
        if (format.IsAutoSizeInternal())
        {
            format.MinimumSizeRaw(writer.RightMargin());
        }
        if (format.IsAutomaticInternal())
        {
            format.NumericValueRaw((object)writer.BottomMargin());
        }
    }

    /// <summary>
    /// Pairs each record with a layout series by the record's row index, then writes series-level
    /// formats, per-point geometry and formats, padded footer bounds, and per-style outlines.
    /// </summary>
    private void ApplySeriesLayouts(RecordList5 records, SegmentCollection segments, PagePreview preview)
    {
        for (int recordIndex = 0; recordIndex < records.Count; recordIndex++)
        {
            CellEntry entry = records.aicp(recordIndex);
            // Records with no matching series are skipped entirely; their name and formats are
            // left untouched.
            ChartSeries2 series = FindSeries(segments, entry.RowIndex());
            if (series == null)
            {
                continue;
            }
            entry.CellName(series.Name());
            // Series-level data, outline and shape formats are applied only for records whose
            // value kind is not text-based.
            if (!ShapeCollection2.IsTextBased(entry.ValueKind()))
            {
                ApplyFormat(entry.FormatData(), series.ErrorBars());
                ApplyOutline(entry.MaxBound(), series.MarkerFormat(), records.Host());
                ApplyFormat(entry.FormatProperties(), series.ShapeProperties());
            }
            // Points and text-run entries are paired by position. A null on either side skips that
            // position without stopping the loop.
            for (int pointIndex = 0; pointIndex < series.PointsRef().get_Count(); pointIndex++)
            {
                LayoutNode node = series.Points().fzp(pointIndex);
                TabState tab = entry.TextRun().ion(pointIndex);
                if (tab == null || node == null)
                {
                    continue;
                }
                tab.UserData(node.GetCachedValue());
                tab.Tag(node.GetTagObject());
                RectangleF bounds = node.GetBounds();
                // Float scaling cast with (int), which truncates toward zero instead of rounding:
                // 100*4000/600 = 666.67 becomes 666.
                float x = bounds.X * 4000f / series.Workbook().__n5feceb66ffc86f38d952786c();
                float y = bounds.Y * 4000f / series.Workbook().__n02d20bbd7e394ad5999a4ceb();
                float width = bounds.Width * 4000f / series.Workbook().__n5feceb66ffc86f38d952786c();
                float height = bounds.Height * 4000f / series.Workbook().__n02d20bbd7e394ad5999a4ceb();
                tab.SetOrigin((int)x, (int)y);
                tab.SetExtent((int)width, (int)height);
                // Point-level formats are applied when any of anchor, bounds or appearance already
                // resolves, or when the record is text-based, so text-based records always get
                // them.
                if (tab.ResolveAnchor() != null || tab.ResolveBounds() != null || tab.FindAppearance() != null
                    || ShapeCollection2.IsTextBased(entry.ValueKind()))
                {
                    ApplyFormat(tab.Anchor(), node.GetChildLayoutField());
                    ApplyOutline(tab.Bounds(), node.GetMainController(), records.Host());
                    ApplyFormat(tab.Appearance(), node.GetSecondaryHandler());
                }
                // When the footer element reports asex(), its original bounds are grown by
                // CellTextRenderer.Padding on every side that applies before scaling.
                if (node.GetFooterElement().asex())
                {
                    Rectangle original = node.GetFooterElement().asew().OriginalBounds;
                    // Horizontal padding is added only when the footer's flag is set, while
                    // vertical padding is always added. With padding 2, a rectangle (10,20,30,40)
                    // becomes (8,18,34,44) with the flag and (10,18,30,44) without it.
                    if (node.GetFooterElement().__n8527a891e224136950ff32ca())
                    {
                        original.X -= CellTextRenderer.Padding;
                        original.Width += 2 * CellTextRenderer.Padding;
                    }
                    original.Y -= CellTextRenderer.Padding;
                    original.Height += 2 * CellTextRenderer.Padding;
                    // ToRecordUnits rounds to nearest, unlike the truncating point scaling above;
                    // the preview supplies the divisors through IRecordReader.
                    Rectangle scaledOriginal = ToRecordUnits(original, (IRecordReader)preview);
                    tab.Adapter().__n4e07408562bedb8b60ce05c1(scaledOriginal.X, scaledOriginal.Y, scaledOriginal.Width, scaledOriginal.Height);
                    Rectangle current = node.GetFooterElement().asew().Bounds;
                    Rectangle scaledCurrent = ToRecordUnits(current, (IRecordReader)preview);
                    tab.Adapter().SetBounds(scaledCurrent.X, scaledCurrent.Y, scaledCurrent.Width, scaledCurrent.Height);
                }
            }
            // Styles are paired by position with the series' value items; a null item leaves that
            // shape's outline unchanged.
            for (int styleIndex = 0; styleIndex < entry.StyleList().Count; styleIndex++)
            {
                SpreadsheetShape shape = entry.StyleList().fst(styleIndex);
                DrawingItem item = series.ValueItems().__n6b86b273ff34fce19d6b804e(styleIndex);
                if (item != null)
                {
                    ApplyOutline((ElementRecord)shape, item.Style, records.Host());
                }
            }
        }
    }

    /// <summary>
    /// Finds the series for an index by first checking the element at that position. If its
    /// __n5feceb66ffc86f38d952786c value does not match, it falls back to a recursive search over
    /// the whole collection.
    /// </summary>
    private ChartSeries2 FindSeries(SegmentCollection segments, int index)
    {
        // An index at or past Count returns null without searching.
        if (index >= segments.Count)
        {
            return null;
        }
        ChartSeries2 series = segments.SegmentAt(index);
        if (series.__n5feceb66ffc86f38d952786c() != index)
        {
            return FindSeries(segments, index, 0, segments.Count - 1);
        }
        return series;
    }

    /// <summary>
    /// Recursive search over positions first..last that compares the index with SeriesIndex(); it
    /// relies on SeriesIndex values ascending with position.
    /// </summary>
    private ChartSeries2 FindSeries(SegmentCollection segments, int index, int first, int last)
    {
        int span = last - first;
        // A one-element range matches or fails directly.
        if (span == 0)
        {
            ChartSeries2 only = segments.SegmentAt(first);
            if (index == only.SeriesIndex())
            {
                return only;
            }
            return null;
        }
        // A two-element range checks both ends, since there is no interior to split.
        if (span == 1)
        {
            ChartSeries2 lower = segments.SegmentAt(first);
            ChartSeries2 upper = segments.SegmentAt(last);
            if (index == lower.SeriesIndex())
            {
                return lower;
            }
            if (index == upper.SeriesIndex())
            {
                return upper;
            }
            return null;
        }
        ChartSeries2 firstSeries = segments.SegmentAt(first);
        ChartSeries2 lastSeries = segments.SegmentAt(last);
        // Anything above the last element's index cannot be in the range.
        if (index > lastSeries.SeriesIndex())
        {
            return null;
        }
        if (index == lastSeries.SeriesIndex())
        {
            return lastSeries;
        }
        // Since the index is already below the last element's index here, this branch is taken
        // only when index <= the first element's index, and the only possible match is the first
        // element.
        if (index <= firstSeries.SeriesIndex() || index >= lastSeries.SeriesIndex())
        {
            if (index == firstSeries.SeriesIndex())
            {
                return firstSeries;
            }
            return null;
        }
        // Both ends are known not to match at this point, so the recursion drops them and searches
        // middle+1..last-1 or first+1..middle-1. Example with indices [0,2,5,7,9] and index 8:
        // middle 2 holds 5, so the search recurses on 3..3, finds 7 and returns null.
        int middle = (last + first) / 2;
        ChartSeries2 middleSeries = segments.SegmentAt(middle);
        if (index > middleSeries.SeriesIndex())
        {
            // When the middle sits next to last, no untested positions remain above it, so null is
            // returned.
            if (last - middle != 1)
            {
                return FindSeries(segments, index, middle + 1, last - 1);
            }
            return null;
        }
        if (index == middleSeries.SeriesIndex())
        {
            return middleSeries;
        }
        if (middle - first != 1)
        {
            return FindSeries(segments, index, first + 1, middle - 1);
        }
        return null;
    }

    /// <summary>
    /// Rescales a rectangle by 4000 over the reader's divisors and rounds to nearest by adding 0.5
    /// before the cast. X=100 with a divisor of 600 gives 666.67+0.5 = 667.17, stored as 667.
    /// </summary>
    private Rectangle ToRecordUnits(Rectangle bounds, IRecordReader reader)
    {
        Rectangle result = Rectangle.Empty;
        result.X = (int)(bounds.X * 4000.0F / reader.__n5feceb66ffc86f38d952786c() + 0.5);
        result.Y = (int)(bounds.Y * 4000.0F / reader.__n6b86b273ff34fce19d6b804e() + 0.5);
        result.Width = (int)(bounds.Width * 4000.0F / reader.__n5feceb66ffc86f38d952786c() + 0.5);
        result.Height = (int)(bounds.Height * 4000.0F / reader.__n6b86b273ff34fce19d6b804e() + 0.5);
        return result;
    }

    /// <summary>
    /// Writes the header band's geometry into the context's pvk panel, rescaled and rounded; it
    /// does nothing when the preview cannot render a page.
    /// </summary>
    private void ApplyHeaderMargins(SheetContext context, PagePreview preview)
    {
        if (preview.CanRenderPage())
        {
            ThemedPanel panel = context.pvk();
            ShapeStyle header = preview.HeaderBandHost();
            panel.SetLeft((int)(header.CenterX() * 4000.0F / preview.__n5feceb66ffc86f38d952786c() + 0.5));
            // Top is taken from the band's top minus half its inset. Top 100, inset 20 and Height
            // 800 give (100-10)*4000/800 = 450, plus 0.5, truncated to 450.
            panel.SetTop((int)((header.Top() - header.Inset() / 2.0F) * 4000.0F / preview.Height() + 0.5));
            // Left, right and bottom use the __n5feceb66ffc86f38d952786c divisor, while top and
            // padding use Height().
            panel.SetRight((int)(header.Width() * 4000.0F / preview.__n5feceb66ffc86f38d952786c() + 0.5));
            panel.SetPadding((int)(header.Inset() * 4000.0F / preview.Height() + 0.5));
            panel.SetBottom((int)(header.Height() * 4000.0F / preview.__n5feceb66ffc86f38d952786c() + 0.5));
        }
    }

    /// <summary>
    /// Maps Center and Far directly; every other ValueRange, including any value added later, falls
    /// back to Near.
    /// </summary>
    private AlignmentMode3 ToAlignmentMode(ValueRange range)
    {
        switch (range)
        {
            case ValueRange.Center:
                return AlignmentMode3.Center;
            case ValueRange.Far:
                return AlignmentMode3.Far;
            default:
                return AlignmentMode3.Near;
        }
    }

    /// <summary>
    /// Entry point for the document path: only ContentMode.Table does any work, since RenderOther
    /// is empty.
    /// </summary>
    internal void RenderDocument(SheetContext context)
    {
        if (context.pwj() == ContentMode.Table)
        {
            ApplyTableLayouts(context);
        }
        else
        {
            RenderOther(context);
        }
    }

    /// <summary>
    /// Builds a table preview with the indexer enabled, applies all preview formats, and for a
    /// read-only preview with a disabled overlay clears the pui text block and resets the outer
    /// bounds.
    /// </summary>
    private void ApplyTableLayouts(SheetContext context)
    {
        EntryIndexer indexer = new EntryIndexer(null);
        try
        {
            // IsEnabled is set before BuildTable so the build sees it.
            indexer.IsEnabled = true;
            PagePreview preview = null;
            try
            {
                preview = indexer.BuildTable(context);
                // Called even when preview is null; ApplyPreviewFormats returns at once in that
                // case.
                ApplyPreviewFormats(context, preview);
                if (preview != null && !preview.OverlayHost().IsEnabled() && preview.IsReadOnly())
                {
                    // Empty text and zero bounds on pui leave the outer bounds to the page
                    // rectangle, while yte still receives the overlay rectangle.
                    context.pui().SetText("");
                    context.pui().SetBounds(0, 0, 0, 0);
                    Rectangle bounds = preview.PageBounds();
                    context.pul().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    bounds = preview.OverlayHost().gbb();
                    context.pul().yte(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
            finally
            {
                if (preview != null)
                {
                    if (preview.__nd59eced1ded07f84c145592f() != null)
                    {
                        preview.__nd59eced1ded07f84c145592f().__n3d914f9348c9cc0ff8a79716();
                    }
                }
            }
        }
        finally
        {
            if (indexer != null)
            {
                ((IDisposable)indexer).Dispose();
            }
        }
    }

    /// <summary>
    /// Applies fill and outline colours for canvas, overlay, toolbar and zoom control, the four
    /// element formats, and the series layouts. Form-type contexts also get footer-band and aioo
    /// colours.
    /// </summary>
    private void ApplyPreviewFormats(SheetContext context, PagePreview preview)
    {
        if (preview == null)
        {
            return;
        }
        bool isForm = ShapeCollection2.IsFormType(context.puf());
        ApplyOutline((ViewNode)context.pum(), preview.CanvasHost(), context);
        ApplyOutline((ViewNode)context.pul(), preview.OverlayHost(), context);
        ApplyOutline((ViewNode)context.put(), preview.ToolbarHost().qco(), context);
        // The zoom control's colours are applied only when the context has the puj text block,
        // matching the text handling in ApplyPreviewLayouts.
        if (context.puj() != null)
        {
            ApplyOutline((ViewNode)context.pui(), preview.ZoomControlHost().aile(), context);
        }
        ApplyFormat(context.pun(), preview.HorizontalBar());
        ApplyFormat(context.puq(), preview.VerticalBar());
        ApplyFormat(context.puo(), preview.RulerTopHost());
        ApplyFormat(context.pup(), preview.RulerLeftHost());
        ApplySeriesLayouts(context.puh(), preview.PageListHost(), preview);
        if (isForm)
        {
            // Form contexts force a None colour type on the overlay layer to Automatic. This
            // happens after the overlay's fill was applied above, so it covers only layers the
            // fill left unset.
            if (context.pul().GetLayer().ColorType() == ColorKind.None)
            {
                context.pul().GetLayer().ColorType(ColorKind.Automatic);
            }
            ApplyFormat((ShapeColorFormat)context.pvk(), preview.FooterBandHost().Stroke());
            ApplyOutline(context.pvk().GetSurface(), preview.FooterBandHost().Fill(), context);
            ApplyFormat((ShapeColorFormat)context.pvi(), preview.aioo().ayks());
            ApplyOutline(context.pvi().GetSurface(), preview.aioo().aykr(), context);
        }
    }

    /// <summary>
    /// Applies the viewport's gas() to the node's layer and its gat() to the node's surface through
    /// the overloads chosen by their types.
    /// </summary>
    private void ApplyOutline(ViewNode node, CellViewport viewport, SheetContext context)
    {
        ApplyFormat(node.GetLayer(), viewport.gas());
        ApplyOutline(node.GetSurface(), viewport.gat(), context);
    }

    /// <summary>
    /// Fills only layers whose colour type is still None, so an explicitly set colour is never
    /// overwritten.
    /// </summary>
    private void ApplyFormat(ShapeColorFormat format, BrushFactory brush)
    {
        if (format.ColorType() != ColorKind.None)
        {
            return;
        }
        // Gradient, texture, picture, pattern and background areas have no single colour; the
        // brush's mode is set to TextAlign.None and the layer is left unchanged.
        switch (brush.aimb())
        {
            case AreaKind.Gradient:
            case AreaKind.Texture:
            case AreaKind.Picture:
            case AreaKind.Pattern:
            case AreaKind.Background:
                brush.__n5feceb66ffc86f38d952786c(TextAlign.None);
                return;
        }
        Color color = brush.__n4e07408562bedb8b60ce05c1();
        // An empty colour is treated the same way as a non-solid area.
        if (color.IsEmpty)
        {
            brush.__n5feceb66ffc86f38d952786c(TextAlign.None);
            return;
        }
        format.DisplayColor(brush.__n4e07408562bedb8b60ce05c1());
    }

    /// <summary>
    /// Copies a line's colour, and possibly its width, onto a record only while the record's fill
    /// pattern mode is Automatic.
    /// </summary>
    private void ApplyOutline(ElementRecord record, LineFormat line, SheetContext context)
    {
        if (record.aoll() != FillPatternMode.Automatic)
        {
            return;
        }
        Color color = line.__n5feceb66ffc86f38d952786c();
        // An empty line colour turns the mode to None, so later calls return early at the
        // Automatic check.
        if (color.IsEmpty)
        {
            record.aoko(FillPatternMode.None);
            return;
        }
        record.aoko(line.__n5feceb66ffc86f38d952786c());
        // When aoln() is true, only the colour is copied and the width step is skipped.
        if (record.aoln())
        {
            return;
        }
        // A zero value leaves the width untouched; otherwise it is scaled by 72 over the context's
        // rii(). A value of 2 with rii() of 96 stores 1.5.
        if (line.LineEndsView().__n5feceb66ffc86f38d952786c() != 0d)
        {
            record.aole(line.LineEndsView().__n5feceb66ffc86f38d952786c() * 72D / context.pua().rii());
        }
    }

    /// <summary>
    /// Sets the pattern kind only when it still holds the default value, then applies the line and
    /// fill from the painter's canvas and stroke.
    /// </summary>
    private void ApplyFormat(ShapeStyle7 style, SymbolPainter painter)
    {
        if (style.Kind == default(spr3660))
        {
            style.AssignKind(Formatter.ToPatternCode(painter.__n4e07408562bedb8b60ce05c1()));
        }
        ApplyFormat(style.Line, painter.GetCanvas());
        ApplyOutline(style.Fill, painter.GetStroke(), style.GetShapeHost());
    }

    /// <summary>
    /// Applies colours for an axis's text, data labels, border and lines, and does nothing when the
    /// axis reports ShowGridlines false.
    /// </summary>
    private void ApplyFormat(ChartElementFormat format, LogarithmicAxis axis)
    {
        if (!axis.ShowGridlines())
        {
            return;
        }
        if (format.TextFormatOrNull() != null)
        {
            ApplyOutline((ViewNode)format.TextFormat(), axis.Legend().aile(), format.Workbook());
            // If the fill step above left the text layer at None (empty colour or non-solid area),
            // it is forced to Automatic.
            if (format.TextFormat().GetLayer().ColorType() == ColorKind.None)
            {
                format.TextFormat().GetLayer().ColorType(ColorKind.Automatic);
            }
        }
        // Data labels are handled only when the raw value exists; the non-raw accessor is used
        // only inside this check.
        if (format.DataLabelsRaw() != null)
        {
            ApplyOutline((ViewNode)format.DataLabels(), axis.Cursor().aovv(), format.Workbook());
            if (format.DataLabels().GetLayer().ColorType() == ColorKind.None)
            {
                format.DataLabels().GetLayer().ColorType(ColorKind.Automatic);
            }
        }
        // The border takes the major-axis line, while both the created line and the second line
        // take the same minor-axis line.
        ApplyOutline(format.Border(), axis.MajorAxis(), format.Workbook());
        ApplyOutline(format.LineOrCreate(), axis.MinorAxis(), format.Workbook());
        ApplyOutline(format.SecondLine(), axis.MinorAxis(), format.Workbook());
    }

    private void RenderOther(SheetContext context)
    {
    }

    /// <summary>
    /// Same split as the CellViewport overload: the text flow feeds the layer and the format
    /// settings feed the surface.
    /// </summary>
    private void ApplyOutline(ViewNode node, TextBoxLayout layout, SheetContext context)
    {
        ApplyFormat(node.GetLayer(), layout.GetTextFlow());
        ApplyOutline(node.GetSurface(), layout.GetFormatSettings(), context);
    }

    /// <summary>
    /// Same rule as the BrushFactory overload, without the area-kind check: only None layers are
    /// filled, and an empty colour sets the tile's mode to TextAlign.None instead.
    /// </summary>
    private void ApplyFormat(ShapeColorFormat format, TileStyle tile)
    {
        if (format.ColorType() != ColorKind.None)
        {
            return;
        }
        Color color = tile.__n4e07408562bedb8b60ce05c1();
        if (color.IsEmpty)
        {
            tile.SetMode(TextAlign.None);
            return;
        }
        format.DisplayColor(tile.__n4e07408562bedb8b60ce05c1());
    }

    /// <summary>
    /// ElementStyle variant of the LineFormat outline, with the same Automatic check, empty-colour
    /// reset, aoln() stop and 72-over-rii() width scaling; here the width is read from a value
    /// nested in the style's colour member.
    /// </summary>
    private void ApplyOutline(ElementRecord record, ElementStyle style, SheetContext context)
    {
        if (record.aoll() != FillPatternMode.Automatic)
        {
            return;
        }
        Color color = style.__n5feceb66ffc86f38d952786c();
        if (color.IsEmpty)
        {
            record.aoko(FillPatternMode.None);
            return;
        }
        record.aoko(style.__n5feceb66ffc86f38d952786c());
        if (record.aoln())
        {
            return;
        }
        if (style.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() != 0d)
        {
            record.aole(style.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() * 72D / context.pua().rii());
        }
    }

    /// <summary>
    /// RenderContext variant of the SymbolPainter overload: the kind is set only if default, then
    /// the renderer feeds the line and the layout feeds the fill.
    /// </summary>
    private void ApplyFormat(ShapeStyle7 style, RenderContext renderContext)
    {
        if (style.Kind == default(spr3660))
        {
            style.AssignKind(Formatter.ToPatternCode(renderContext.__n4e07408562bedb8b60ce05c1()));
        }
        ApplyFormat(style.Line, renderContext.GetRendererInternal());
        ApplyOutline(style.Fill, renderContext.GetLayoutInternal(), style.GetShapeHost());
    }

    /// <summary>
    /// Chart counterpart of ApplySeriesLayouts. Groups are matched by row index, and group-level
    /// formats are always applied, with no text-based check, footer padding or style pass.
    /// </summary>
    private void ApplySeriesGroups(RecordList5 records, ElementList elements)
    {
        for (int recordIndex = 0; recordIndex < records.Count; recordIndex++)
        {
            CellEntry entry = records.aicp(recordIndex);
            ChartSeriesGroup group = FindGroup(elements, entry.RowIndex());
            if (group == null)
            {
                continue;
            }
            entry.CellName(group.Name());
            ApplyFormat(entry.FormatData(), group.lcr());
            ApplyOutline(entry.MaxBound(), group.lcq(), records.Host());
            ApplyFormat(entry.FormatProperties(), group.lcs());
            for (int shapeIndex = 0; shapeIndex < group.lcu().Count; shapeIndex++)
            {
                ShapeElement shape = group.lcu().ncx(shapeIndex);
                TabState tab = entry.TextRun().ion(shapeIndex);
                // Shapes and text-run entries are paired by position, and null on either side
                // skips that position.
                if (tab == null || shape == null)
                {
                    continue;
                }
                tab.UserData(shape.GetCachedValue());
                tab.Tag(shape.GetTagObject());
                RectangleF bounds = shape.Bounds();
                // Truncating float scaling, as in ApplySeriesLayouts, using the divisors of lcm().
                float x = bounds.X * 4000f / group.lcm().__n5feceb66ffc86f38d952786c();
                float y = bounds.Y * 4000f / group.lcm().__n031b4af5197ec30a926f48cf();
                float width = bounds.Width * 4000f / group.lcm().__n5feceb66ffc86f38d952786c();
                float height = bounds.Height * 4000f / group.lcm().__n031b4af5197ec30a926f48cf();
                tab.SetOrigin((int)x, (int)y);
                tab.SetExtent((int)width, (int)height);
                // Shape-level formats are applied only when the tab already resolves an anchor,
                // bounds or appearance.
                if (tab.ResolveAnchor() != null || tab.ResolveBounds() != null || tab.FindAppearance() != null)
                {
                    ApplyFormat(tab.Anchor(), shape.PageSetup());
                    ApplyOutline(tab.Bounds(), shape.CommandQueue(), records.Host());
                    ApplyFormat(tab.Appearance(), shape.FormatCache());
                }
            }
        }
    }

    /// <summary>
    /// Direct-position lookup on __n71ee45a3c0db9a9865f7313d, falling back to a recursive search on
    /// GetIndex(); an index at or past Count returns null.
    /// </summary>
    private ChartSeriesGroup FindGroup(ElementList elements, int index)
    {
        if (index >= elements.Count)
        {
            return null;
        }
        ChartSeriesGroup group = elements.ElementAt(index);
        if (group.__n71ee45a3c0db9a9865f7313d() != index)
        {
            return FindGroup(elements, index, 0, elements.Count - 1);
        }
        return group;
    }

    /// <summary>
    /// Same recursive narrowing as the FindSeries overload, over GetIndex() values that must ascend
    /// with position: ends are tested first, and the recursion excludes both ends. Indices
    /// [0,2,5,7,9] with index 5 return the middle element at position 2.
    /// </summary>
    private ChartSeriesGroup FindGroup(ElementList elements, int index, int first, int last)
    {
        int span = last - first;
        if (span == 0)
        {
            ChartSeriesGroup only = elements.ElementAt(first);
            if (index == only.GetIndex())
            {
                return only;
            }
            return null;
        }
        if (span == 1)
        {
            ChartSeriesGroup lower = elements.ElementAt(first);
            ChartSeriesGroup upper = elements.ElementAt(last);
            if (index == lower.GetIndex())
            {
                return lower;
            }
            if (index == upper.GetIndex())
            {
                return upper;
            }
            return null;
        }
        ChartSeriesGroup firstGroup = elements.ElementAt(first);
        ChartSeriesGroup lastGroup = elements.ElementAt(last);
        if (index > lastGroup.GetIndex())
        {
            return null;
        }
        if (index == lastGroup.GetIndex())
        {
            return lastGroup;
        }
        if (index <= firstGroup.GetIndex() || index >= lastGroup.GetIndex())
        {
            if (index == firstGroup.GetIndex())
            {
                return firstGroup;
            }
            return null;
        }
        int middle = (last + first) / 2;
        ChartSeriesGroup middleGroup = elements.ElementAt(middle);
        if (index > middleGroup.GetIndex())
        {
            if (last - middle != 1)
            {
                return FindGroup(elements, index, middle + 1, last - 1);
            }
            return null;
        }
        if (index == middleGroup.GetIndex())
        {
            return middleGroup;
        }
        if (middle - first != 1)
        {
            return FindGroup(elements, index, first + 1, middle - 1);
        }
        return null;
    }
}
