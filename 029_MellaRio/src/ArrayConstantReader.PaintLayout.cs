/*
 * Paints one chart page in a fixed order: layout arrangement when clipping is off,
 * SeriesRenderer.DrawChartSeries, grid lines, series fills and borders, point labels, the
 * collected bar, line, cell and border layouts, axis and ruler labels, legends, printed category
 * labels and the grid table. Series are split into a primary and a secondary group by their
 * Visibility axis. The last token kind of each group's first series picks the grid, label and
 * position routines for that side. Offsets, scales and bar positions per side are computed once
 * from the rulers, bars and plot area, then reused by each later stage.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Reads all state from preview and draws onto preview.Canvas. The order of stages matters
    /// because later drawing covers earlier drawing, ending with the canvas border.
    /// </summary>
    internal static void PaintLayout(PagePreview preview)
    {
        // Arrangement only runs when clipping is off; with clipping on, the page keeps whatever
        // layout it already has.
        if (!preview.ClipEnabled)
        {
            ArrangeLayout(preview);
        }

        // Saved before any switch to AntiAlias, so each text stage below can restore the caller's
        // hint instead of leaving anti-aliasing on.
        TextRenderingHint savedHint = preview.Canvas.TextRenderingHint();
        // This call runs before the empty check below, so it still happens on a page with no
        // series or a zero group width.
        SeriesRenderer.DrawChartSeries(preview);
        Canvas canvas = preview.Canvas;
        SegmentCollection allSeries = preview.PageListHost();
        // Nothing further is drawn when there are no series or MaxGroupWidth of the items is 0.
        // Every later width and offset depends on that width, and the canvas border at the end is
        // skipped too.
        if (preview.PageListHost().Count == 0 || MaxGroupWidth(preview.PageListHost().Items) == 0)
        {
            return;
        }

        // Both groups keep the series in PageListHost order, so SegmentAt(0) below is the first
        // series of that axis as listed.
        SegmentCollection primary = new SegmentCollection(preview);
        SegmentCollection secondary = new SegmentCollection(preview);
        foreach (ChartSeries2 series in allSeries)
        {
            if (series.Visibility() == AxisKind.Primary)
            {
                primary.Attach(series);
            }
            else
            {
                secondary.Attach(series);
            }
        }

        // primaryFirst and secondaryFirst stand for their whole side: their last token chooses the
        // grid, label and position routines for that side.
        ChartSeries2 primaryFirst = primary.SegmentAt(0);
        // Placeholder used when no series is on the secondary axis, so the secondary-side checks
        // still have a series with a Kind14 token. The secondary legends further down also test
        // secondary.Count, so the placeholder does not make them draw.
        ChartSeries2 secondaryFirst = new ChartSeries2(preview, null, PatternKind2.Kind14);
        if (secondary.Count > 0)
        {
            secondaryFirst = secondary.SegmentAt(0);
        }

        // Each framed flag is fed to every interpolation and label call on its side.
        bool primaryFramed = IsFrameKind(primaryFirst.LastToken());
        bool secondaryFramed = IsFrameKind(secondaryFirst.LastToken());
        int primaryWidth = MaxGroupWidth(primary.Items);
        int secondaryWidth = MaxGroupWidth(secondary.Items);
        // Read before UpdateBounds recomputes the bounds, so it reflects the overlay's state on
        // entry. When it is empty, the layout-building loop is skipped, but fills, point labels
        // and axes are still drawn.
        bool collapsed = preview.OverlayHost().IsBoundsEmpty();
        preview.OverlayHost().UpdateBounds();
        Rectangle plotArea = preview.OverlayHost().Bounds;
        // Each side gets its X offset from its own ruler (top for primary, left for secondary)
        // over the plot width. Its scale is that ruler's Minimum. The Y offsets below reuse the
        // same rulers over the plot height.
        float primaryOffsetX = InterpolateOffset(preview.RulerTopHost(), plotArea.X, plotArea.Width, primaryFramed);
        double primaryScale = preview.RulerTopHost().Minimum();
        float secondaryOffsetX = InterpolateOffset(preview.RulerLeftHost(), plotArea.X, plotArea.Width, secondaryFramed);
        double secondaryScale = preview.RulerLeftHost().Minimum();
        float primaryOffsetY = InterpolateOffset(preview.RulerTopHost(), plotArea.Y, plotArea.Height, primaryFramed);
        float secondaryOffsetY = InterpolateOffset(preview.RulerLeftHost(), plotArea.Y, plotArea.Height, secondaryFramed);
        // Bar Y positions come from the horizontal bar for primary and the vertical bar for
        // secondary, interpolated against each group's own series.
        float primaryBarY = InterpolatePosition(preview.HorizontalBar(), plotArea.Y, plotArea.Height, primaryFramed, primary);
        float secondaryBarY = InterpolatePosition(preview.VerticalBar(), plotArea.Y, plotArea.Height, secondaryFramed, secondary);
        float primaryBarX;
        float secondaryBarX;

        // For Kind12 and Kind60 the X position is an offset with the framed flag inverted, rather
        // than a position computed from the series.
        if (primaryFirst.LastToken() == PatternKind2.Kind12 || primaryFirst.LastToken() == PatternKind2.Kind60)
        {
            primaryBarX = InterpolateOffset(preview.HorizontalBar(), plotArea.X, plotArea.Width, !primaryFramed);
        }
        else
        {
            primaryBarX = InterpolatePosition(preview.HorizontalBar(), plotArea.X, plotArea.Width, primaryFramed, primary);
        }

        if (secondaryFirst.LastToken() == PatternKind2.Kind12 || secondaryFirst.LastToken() == PatternKind2.Kind60)
        {
            secondaryBarX = InterpolateOffset(preview.VerticalBar(), plotArea.X, plotArea.Width, !secondaryFramed);
        }
        else
        {
            secondaryBarX = InterpolatePosition(preview.VerticalBar(), plotArea.X, plotArea.Width, secondaryFramed, secondary);
            // When the left ruler is not Hidden and scales the same way as the top ruler, the
            // secondary bar X is moved left by the width measured for the top ruler's labels. For
            // example, a label width of 30 turns an X of 400 into 370.
            if (preview.RulerLeftHost().Scaling() != Alignment6.Hidden && preview.RulerLeftHost().Scaling() == preview.RulerTopHost().Scaling())
            {
                Size labelSize = LabelRenderer.MeasureRadialLabels(canvas, preview.RulerTopHost(), primaryFirst, primaryFramed);
                secondaryBarX -= labelSize.Width;
            }
        }

        // Kind57 and Kind59 sides get radial points placed instead of grid lines. The axis-label
        // stage below skips the bar labels for these kinds and uses DrawRadialLabels for the
        // ruler.
        if (primaryFirst.LastToken() == PatternKind2.Kind57 || primaryFirst.LastToken() == PatternKind2.Kind59)
        {
            LabelRenderer.PlaceRadialPoints(canvas, preview.RulerTopHost(), plotArea, primaryWidth);
        }
        else
        {
            LabelRenderer.DrawGridLines(canvas, preview.HorizontalBar(), plotArea, primaryFramed, primaryFirst);
            LabelRenderer.DrawGridLines(canvas, preview.RulerTopHost(), plotArea, primaryFramed, primaryFirst);
        }

        if (secondaryFirst.LastToken() == PatternKind2.Kind57 || secondaryFirst.LastToken() == PatternKind2.Kind59)
        {
            LabelRenderer.PlaceRadialPoints(canvas, preview.RulerLeftHost(), plotArea, secondaryWidth);
        }
        else
        {
            LabelRenderer.DrawGridLines(canvas, preview.VerticalBar(), plotArea, secondaryFramed, secondaryFirst);
            LabelRenderer.DrawGridLines(canvas, preview.RulerLeftHost(), plotArea, secondaryFramed, secondaryFirst);
        }

        // These locals are overwritten for each series before use. The zero values only survive
        // when ordered is empty.
        int groupWidth = 0;
        float offsetX = 0f;
        float offsetY = 0f;
        double scale = 0d;
        // The sorted copy sets the order for building, fills, point labels and legends. allSeries
        // itself is not reordered.
        IList ordered = allSeries.GetSortedCopy();
        ArrayList barItems = new ArrayList();
        ArrayList lineItems = new ArrayList();
        ArrayList cellItems = new ArrayList();
        ArrayList borderItems = new ArrayList();
        // Makes sure only the first series carrying Kind44 or Kind35 is drawn by PieChartRenderer.
        // Later such series fall through the remaining branches.
        bool pieDrawn = false;

        // Fills the four item lists that are drawn together after the point labels. A collapsed
        // overlay leaves all four lists empty.
        if (!collapsed)
        {
            for (int index = 0; index < ordered.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)ordered[index];
                if (series.Visibility() == AxisKind.Primary)
                {
                    groupWidth = primaryWidth;
                    offsetX = primaryOffsetX;
                    scale = primaryScale;
                    offsetY = primaryOffsetY;
                }
                else
                {
                    groupWidth = secondaryWidth;
                    offsetX = secondaryOffsetX;
                    scale = secondaryScale;
                    offsetY = secondaryOffsetY;
                }

                // While a layout is pending, offsets and scale follow ActiveBar instead of the
                // series' axis. The top ruler selects the primary values and anything else selects
                // the secondary ones. groupWidth still follows the series' axis.
                if (preview.PendingLayout)
                {
                    if (!object.ReferenceEquals(preview.RulerTopHost(), preview.ActiveBar))
                    {
                        offsetX = secondaryOffsetX;
                        scale = secondaryScale;
                        offsetY = secondaryOffsetY;
                    }
                    else
                    {
                        offsetX = primaryOffsetX;
                        scale = primaryScale;
                        offsetY = primaryOffsetY;
                    }
                }

                // Only the first matching branch runs, so a series carrying tokens from several
                // branches is built by the earliest one. Bar kinds collect into barItems,
                // line-like kinds into lineItems, Kind6 to Kind8 into cellItems, and Kind57/Kind59
                // into borderItems. A series matching no branch adds nothing.
                if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind14 }))
                {
                    barItems.AddRange(BarChartLayout.BuildRows(canvas, series, plotArea, offsetY, scale, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind15 }))
                {
                    barItems.AddRange(BarChartLayout.BuildSeriesLayout(canvas, series, plotArea, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind16 }))
                {
                    barItems.AddRange(BarChartLayout.BuildColumns(canvas, series, plotArea, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind37, PatternKind2.Kind40 }))
                {
                    lineItems.AddRange(BarChartLayout.BuildLabelRows(canvas, series, plotArea, offsetY, scale, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind38, PatternKind2.Kind41 }))
                {
                    lineItems.AddRange(BarChartLayout.BuildSeriesLayout(canvas, series, plotArea, offsetY, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind39, PatternKind2.Kind42 }))
                {
                    lineItems.AddRange(BarChartLayout.LayoutSeries(canvas, series, plotArea, offsetY, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind6 }))
                {
                    // Cell layouts take the X offset while line and bar layouts take the Y offset,
                    // matching the DrawSeriesPoints and DrawPointLabels split further down.
                    cellItems.AddRange(ChartLayoutHelper.CollectCellLayouts(canvas, preview, series, plotArea, offsetX, scale, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind7 }))
                {
                    cellItems.AddRange(ChartLayoutHelper.LayoutBars(canvas, preview, series, plotArea, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind8 }))
                {
                    cellItems.AddRange(ChartLayoutHelper.LayoutSeries(canvas, preview, series, plotArea, groupWidth));
                }
                else if (series.ContainsAnyToken(new PatternKind2[] { PatternKind2.Kind60 }))
                {
                    lineItems.AddRange(PolylineBuilder.BuildPolylines(canvas, series, plotArea, offsetY, scale, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind0 }))
                {
                    lineItems.AddRange(ChartPointBuilder.BuildLinePoints(canvas, preview, series, plotArea, offsetY, scale, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind1 }))
                {
                    lineItems.AddRange(ChartPointBuilder.BuildSeriesPoints(canvas, preview, series, plotArea, offsetY, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind2 }))
                {
                    lineItems.AddRange(ChartPointBuilder.BuildPointList(canvas, preview, series, plotArea, offsetY, groupWidth));
                }
                else if (series.ContainsAnyToken(new PatternKind2[] { PatternKind2.Kind44, PatternKind2.Kind35 }) && !pieDrawn)
                {
                    PieChartRenderer.DrawSeries(canvas, plotArea, series);
                    pieDrawn = true;
                }
                else if (series.ContainsAnyToken(new PatternKind2[] { PatternKind2.Kind57, PatternKind2.Kind59 }))
                {
                    borderItems.AddRange(BorderRenderer.ComputePoints(canvas, series, plotArea, groupWidth));
                }
                else if (series.ContainsToken(new PatternKind2[] { PatternKind2.Kind12, PatternKind2.Kind13 }))
                {
                    lineItems.AddRange(ChartPainter.BuildSeriesPoints(canvas, series, plotArea, offsetY, scale, groupWidth));
                }
            }
        }

        // Fills and borders are drawn for each series even when the overlay was collapsed, before
        // any point labels.
        for (int index = 0; index < ordered.Count; index++)
        {
            ChartSeries2 series = (ChartSeries2)ordered[index];
            RenderHelpers.DrawVisibleItems(canvas, series.FillFormat(), series.LastToken(), plotArea);
            RenderHelpers.DrawVisibleItems(canvas, series.BorderFormat(), series.LastToken(), plotArea);
        }

        // Offsets are chosen by axis alone here, so the PendingLayout override from the building
        // loop does not apply to point labels.
        for (int index = 0; index < ordered.Count; index++)
        {
            ChartSeries2 series = (ChartSeries2)ordered[index];
            if (series.Visibility() == AxisKind.Primary)
            {
                offsetX = primaryOffsetX;
                scale = primaryScale;
                offsetY = primaryOffsetY;
            }
            else
            {
                offsetX = secondaryOffsetX;
                scale = secondaryScale;
                offsetY = secondaryOffsetY;
            }

            // Series with no value items get no point labels but still get their legend later.
            if (series.ValueItems().Count <= 0)
            {
                continue;
            }

            PatternKind2 kind = series.LastToken();
            // Kind6, Kind7 and Kind8 are drawn with the X offset, and every other kind with the Y
            // offset.
            if (kind == PatternKind2.Kind6 || kind == PatternKind2.Kind7 || kind == PatternKind2.Kind8)
            {
                SeriesRenderer.DrawSeriesPoints(canvas, series, plotArea, offsetX, scale);
            }
            else
            {
                SeriesRenderer.DrawPointLabels(canvas, series, plotArea, offsetY, scale);
            }
        }

        // Collected layouts are drawn in the order bar, line, cell, border, so each later group
        // paints over the earlier ones.
        BarChartLayout.DrawAllLabels(canvas, preview, barItems);
        BarChartLayout.DrawLabelRows(canvas, preview, lineItems);
        ChartLayoutHelper.RenderCells(canvas, preview, plotArea, cellItems);
        BorderRenderer.DrawSegments(canvas, preview, borderItems);
        if (preview.ZoomControlHost().HasText())
        {
            preview.ZoomControlHost().Draw();
        }

        // The restore at the end of the axis stage checks the same fill, so the hint set here
        // stays on only for the axis and ruler labels.
        if (preview.CanvasHost().Fill().IsTransparent)
        {
            canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // If the first primary series is an error literal, DrawRadialLabels2 runs even when the
        // horizontal bar is disabled. Otherwise the bar must be enabled and the kind must not be
        // Kind57/Kind59. Framed sides position by X offset, Kind60/Kind12 and the rest by Y
        // offset.
        PatternKind2 primaryKind = primaryFirst.LastToken();
        if (primaryFirst.IsErrorLiteral())
        {
            LabelRenderer.DrawRadialLabels2(canvas, primary, preview.HorizontalBar(), plotArea);
        }
        else if (preview.HorizontalBar().IsEnabled() && primaryKind != PatternKind2.Kind57 && primaryKind != PatternKind2.Kind59)
        {
            if (primaryFramed)
            {
                LabelRenderer.DrawNodes(canvas, preview.HorizontalBar(), preview.RulerTopHost().FitToPage(), primaryOffsetX, plotArea, primaryWidth);
            }
            else if (primaryKind == PatternKind2.Kind60 || primaryKind == PatternKind2.Kind12)
            {
                LabelRenderer.DrawHorizontalAxisLabels(canvas, preview.HorizontalBar(), preview.RulerTopHost().FitToPage(), primaryOffsetY, plotArea, primaryFirst);
            }
            else
            {
                LabelRenderer.DrawItems(canvas, preview.HorizontalBar(), preview.RulerTopHost().FitToPage(), primaryOffsetY, plotArea, primaryWidth, primaryFramed);
            }
        }

        PatternKind2 secondaryKind = secondaryFirst.LastToken();
        if (secondaryFirst.IsErrorLiteral())
        {
            LabelRenderer.DrawRadialLabels2(canvas, secondary, preview.VerticalBar(), plotArea);
        }
        else if (preview.VerticalBar().IsEnabled() && secondaryKind != PatternKind2.Kind57 && secondaryKind != PatternKind2.Kind59)
        {
            if (secondaryFramed)
            {
                LabelRenderer.DrawNodes(canvas, preview.VerticalBar(), preview.RulerLeftHost().FitToPage(), secondaryOffsetX, plotArea, secondaryWidth);
            }
            else if (secondaryKind == PatternKind2.Kind60 || secondaryKind == PatternKind2.Kind12)
            {
                LabelRenderer.DrawHorizontalAxisLabels(canvas, preview.VerticalBar(), preview.RulerLeftHost().FitToPage(), secondaryOffsetY, plotArea, secondaryFirst);
            }
            else
            {
                LabelRenderer.DrawItems(canvas, preview.VerticalBar(), preview.RulerLeftHost().FitToPage(), secondaryOffsetY, plotArea, secondaryWidth, secondaryFramed);
            }
        }

        // Ruler labels take the opposite bar's FitToPage value. Framed sides place them at the bar
        // Y and other non-radial sides at the bar X, which includes any label-width shift from
        // earlier.
        if (preview.RulerTopHost().IsEnabled())
        {
            if (primaryFramed)
            {
                LabelRenderer.DrawAxisLabels(canvas, preview.RulerTopHost(), preview.HorizontalBar().FitToPage(), primaryBarY, plotArea, primaryFirst);
            }
            else if (primaryKind == PatternKind2.Kind57 || primaryKind == PatternKind2.Kind59)
            {
                LabelRenderer.DrawRadialLabels(canvas, primary, preview.RulerTopHost(), plotArea);
            }
            else
            {
                LabelRenderer.DrawSeriesLabels(canvas, preview.RulerTopHost(), preview.HorizontalBar().FitToPage(), primaryBarX, plotArea, primaryFirst);
            }
        }

        if (preview.RulerLeftHost().IsEnabled())
        {
            if (secondaryFramed)
            {
                LabelRenderer.DrawAxisLabels(canvas, preview.RulerLeftHost(), preview.VerticalBar().FitToPage(), secondaryBarY, plotArea, secondaryFirst);
            }
            else if (secondaryKind == PatternKind2.Kind57 || secondaryKind == PatternKind2.Kind59)
            {
                LabelRenderer.DrawRadialLabels(canvas, secondary, preview.RulerLeftHost(), plotArea);
            }
            else
            {
                LabelRenderer.DrawSeriesLabels(canvas, preview.RulerLeftHost(), preview.VerticalBar().FitToPage(), secondaryBarX, plotArea, secondaryFirst);
            }
        }

        if (preview.CanvasHost().Fill().IsTransparent)
        {
            canvas.SetTextRenderingHint(savedHint);
        }

        // The hint is switched around each legend separately, and only when both the canvas and
        // overlay fills are transparent. The same test is repeated after drawing so the restore
        // pairs with the switch.
        for (int index = 0; index < ordered.Count; index++)
        {
            bool smooth = preview.CanvasHost().Fill().IsTransparent && preview.OverlayHost().Fill().IsTransparent;
            if (smooth)
            {
                canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            ChartSeries2 series = (ChartSeries2)ordered[index];
            SeriesRenderer.DrawSeriesLegend(canvas, series);
            if (preview.CanvasHost().Fill().IsTransparent && preview.OverlayHost().Fill().IsTransparent)
            {
                canvas.SetTextRenderingHint(savedHint);
            }
        }

        // Primary-side legends depend only on their own text. The secondary-side ones also need at
        // least one series on the secondary axis.
        if (preview.HorizontalBar().Legend().HasText())
        {
            preview.HorizontalBar().Legend().Draw();
        }

        if (preview.RulerTopHost().Legend().HasText())
        {
            preview.RulerTopHost().Legend().Draw();
        }

        if (preview.VerticalBar().Legend().HasText() && secondary.Count > 0)
        {
            preview.VerticalBar().Legend().Draw();
        }

        if (preview.RulerLeftHost().Legend().HasText() && secondary.Count > 0)
        {
            preview.RulerLeftHost().Legend().Draw();
        }

        // Before printed category labels are drawn, RendererStyle's X and width are aligned to the
        // overlay. In the second case Y is also moved to the overlay's bottom edge; in the first
        // it keeps its current value.
        if (preview.IsPrinting())
        {
            bool alignToOverlay = CanReadAsArray(preview.HorizontalBar()) || IsErrorKind(preview.ViewModeValue());
            if (alignToOverlay)
            {
                preview.RendererStyle.Bounds.X = preview.OverlayHost().Bounds.X;
                preview.RendererStyle.Bounds.Width = preview.OverlayHost().Bounds.Width;
            }
            else
            {
                preview.RendererStyle.Bounds.X = preview.OverlayHost().Bounds.X;
                preview.RendererStyle.Bounds.Y = preview.OverlayHost().Bounds.Bottom;
                preview.RendererStyle.Bounds.Width = preview.OverlayHost().Bounds.Width;
            }

            CategoryLabelPainter.Draw(canvas, preview.RendererStyle, preview.RendererStyle.Bounds.X, preview.RendererStyle.Bounds.Y, preview.RendererStyle.Bounds.Width, primaryFramed);
        }

        // With UseItemRendering set, the item rendering below is used even for kinds other than
        // Kind44 and Kind35, as long as there is no secondary series.
        bool showAll = preview.ToolbarHost().UseItemRendering;
        if (preview.IsGridVisible())
        {
            if (preview.CanvasHost().Fill().IsTransparent && preview.ToolbarHost().Metrics().Fill().IsTransparent)
            {
                canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            if (secondary.Count == 0 && (primaryKind == PatternKind2.Kind44 || primaryKind == PatternKind2.Kind35 || showAll))
            {
                ChartSeries2 source = primaryFirst;
                // For these next-token kinds, the source becomes the later series with the most
                // points. Only a strictly larger count replaces it, so ties keep the earlier one.
                // For example, counts 5, 8, 8, 12 move the source to the second series, keep it at
                // the third, then move it to the fourth.
                if (primaryFirst.NextToken() == PatternKind2.Kind35 || primaryFirst.NextToken() == PatternKind2.Kind36)
                {
                    // The scan starts at position 1 and reads PageListHost directly, not the
                    // sorted copy. A series with null points, or a source with null points, never
                    // changes the choice.
                    for (int position = 1; position < preview.PageListHost().Count; position++)
                    {
                        if (preview.PageListHost().SegmentAt(position).PointsRef() != null
                            && source.Points() != null
                            && preview.PageListHost().SegmentAt(position).PointsRef().Count > source.Points().Count)
                        {
                            source = preview.PageListHost().SegmentAt(position);
                        }
                    }
                }

                SheetLayout.RenderItems(canvas, preview.ToolbarHost(), source);
            }
            else
            {
                // Every other case, including any page with secondary series, draws group labels
                // from the first primary series.
                SheetLayout.DrawGroupLabels(canvas, preview.ToolbarHost(), primaryFramed, primaryFirst);
            }

            // The restore uses the same pair of fill tests as the switch above, so the hint goes
            // back to the saved value after the grid.
            if (preview.CanvasHost().Fill().IsTransparent && preview.ToolbarHost().Metrics().Fill().IsTransparent)
            {
                canvas.SetTextRenderingHint(savedHint);
            }
        }

        // The canvas border is drawn once all drawing is done, so it lies over the parts (the out
        // twin LayoutSolver.2 Render ends the same way, with its text area's line drawing its bounds).
        preview.CanvasHost().Line.DrawRectangle(preview.CanvasHost().Bounds);
    }
}
