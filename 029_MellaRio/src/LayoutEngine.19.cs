/*
 * Computes the full layout of a chart preview in one pass and leaves the results on the preview
 * and on its header bars, scrolls and overlay view. It checks the rows and splits the data points
 * into primary and secondary groups, then links and styles the header bars. It reserves space for
 * the title, labels, axis titles and legend, computes value ranges and ticks, and shrinks the plot
 * rectangle for tick labels and their overhang. Last, it sets each axis-like object's start and
 * end points. A single `bounds` rectangle is passed by ref through the helpers and shrinks step by
 * step. Some steps grow the preview's outer bounds fields (`boundsLeft`, `boundsTop`,
 * `boundsWidth`, `boundsHeight`) instead. The order matters: ranges are configured before labels
 * are measured, and the overlay view is updated before `InnerBounds` is read.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Lays out the preview in place and then sets `isRendering`. It returns early without changing
    /// anything when there are no rows or the largest group is empty. It throws `ArgumentException`
    /// when `ExportStyles` reports an error. Axis ranges may be configured more than once, because
    /// label measurements can show that the ticks do not fit the room left after shrinking.
    /// </summary>
    internal static void ArrangeItems(SheetPreview preview)
    {
        // One render context is shared by every measuring and arranging call below, so all text
        // sizes come from the same drawing surface.
        Canvas context = preview.GetRenderContext();
        RowCollection rows = preview.GetRowCollection();
        // With no rows there is nothing to place. The method returns before any state is touched,
        // so `isRendering` keeps its previous value.
        if (preview.GetRowCollection().Count == 0)
        {
            return;
        }
        // A second early exit: rows exist, but the largest group has zero items, so no axis can
        // get a category count.
        if (LargestGroupSize(preview.GetRowCollection().GetItems()) == 0)
        {
            return;
        }
        // `ExportStyles` signals success with an empty string. Any other text becomes the message
        // of the exception, which is thrown before any of the layout steps below run.
        string error = ExportStyles(preview);
        if (error != "")
        {
            throw new ArgumentException(error);
        }
        // Each data point goes to exactly one group. Only points whose axis group is `Primary` go
        // to `primary`; every other value goes to `secondary`.
        RowCollection primary = new RowCollection(preview);
        RowCollection secondary = new RowCollection(preview);
        foreach (DataPoint point in rows)
        {
            if (point.AxisGroup() == AxisKind.Primary)
            {
                primary.Add(point);
            }
            else
            {
                secondary.Add(point);
            }
        }
        // With the column header bar hidden and numeric cells present, both header bars are marked
        // linked. Later the row header bar's range is then built from all rows, and the column bar
        // copies the row bar's ticks instead of computing its own.
        if (!preview.ColumnHeaderBar().IsVisible() && HasNumericCells(preview))
        {
            preview.GetColumnHeaderBar().IsLinked = true;
            preview.GetRowHeaderBar().IsLinked = true;
        }
        // Styles are applied and items fitted after the split, because both helpers receive or
        // depend on the two groups that now exist.
        ApplyStyles(preview, primary, secondary);
        FitAllItems(preview);
        // These flags are only ever set to true here. An empty group leaves the flag at whatever
        // value it already had.
        if (preview.RowCollection().PrimaryItems().Count > 0)
        {
            preview.GetRowCollection().HasPrimaryItems = true;
        }
        if (preview.RowCollection().SecondaryItems().Count > 0)
        {
            preview.GetRowCollection().HasSecondaryItems = true;
        }
        // The grouping setters are called twice per axis. The AllItemsValid results of the next
        // two lines are written last, so they override the GroupByPredicate values, and each axis
        // is set from its own items.
        preview.GetRowCollection().SetPrimaryGrouping(GroupByPredicate(preview.GetRowCollection().PrimaryItems()));
        preview.GetRowCollection().SetSecondaryGrouping(GroupByPredicate(preview.GetRowCollection().SecondaryItems()));
        preview.GetRowCollection().SetSecondaryGrouping(AllItemsValid(preview.GetRowCollection().SecondaryItems()));
        preview.GetRowCollection().SetPrimaryGrouping(AllItemsValid(preview.GetRowCollection().PrimaryItems()));
        // The same hidden-column, numeric-cells test is run again after styling and grouping. When
        // it holds, settings move from the column header bar to the row header bar, and the
        // children are synchronised.
        if (!preview.ColumnHeaderBar().IsVisible() && HasNumericCells(preview))
        {
            Transfer(preview.ColumnHeaderBar(), preview.RowHeaderBar());
            SyncChildren(preview);
        }
        // Formats are bound first, per group, before the scroll bindings below that also need the
        // first series of each group.
        MathHelper.Bind(preview.GetRowHeaderBar(), preview.GetRowCollection().GetPrimaryFormats(), primary);
        MathHelper.Bind(preview.GetColumnHeaderBar(), preview.GetRowCollection().GetSecondaryFormats(), secondary);
        // `first` is the first primary item. `second` defaults to a fresh `Column` data point with
        // no source, so later `second.Kind()` and `second.IsPlotted()` calls always have an
        // object, even when there is no secondary series.
        DataPoint first = primary.ItemAt(0);
        DataPoint second = new DataPoint(preview, null, TokenKind.Column);
        if (secondary.Count > 0)
        {
            second = (DataPoint)secondary.GetSeries(0);
        }
        MathHelper.Bind(preview.GetRowHeaderBar(), preview.GetHorizontalScroll(), primary, first);
        MathHelper.Bind(preview.GetColumnHeaderBar(), preview.GetVerticalScroll(), secondary, second);
        // These two flags decide orientation for the rest of the method. A rotated group places
        // its horizontal scroll across the width and its header bar along the height, and the
        // reverse when it is not rotated.
        bool primaryRotated = IsSpecialKind(first.Kind());
        bool secondaryRotated = IsSpecialKind(second.Kind());
        WalkTree(preview, primaryRotated, secondaryRotated);
        // The result is stored on the frozen panes and reused below to choose between placing a
        // label in the rectangle and building pages.
        bool supported = ChartLayout.ContainsSupportedFormat(preview);
        preview.GetFrozenPanes().HasSupportedFormat = supported;
        ApplyColorScheme(preview);
        // The working rectangle is the content rectangle inset by `OuterMargin` on every side. For
        // example, content (0, 0, 400, 300) with a margin of 10 gives (10, 10, 380, 280).
        Rectangle bounds = new Rectangle(OuterMargin + preview.ContentRectangle().X, OuterMargin + preview.ContentRectangle().Y, preview.ContentRectangle().Width - OuterMargin * 2, preview.ContentRectangle().Height - OuterMargin * 2);

        // The title may use at most 80% of the working width and 50% of its height. It is centred
        // over the whole preview width, not over `bounds`, and pinned just below the top margin.
        if (preview.GetCellFormats().IsVisible())
        {
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size titleSize = preview.GetCellFormats().Measure(available);
            preview.GetCellFormats().GetLayout().Bounds.X = (preview.Width() - titleSize.Width) / 2;
            preview.GetCellFormats().GetLayout().Bounds.Y = preview.ContentRectangle().Y + OuterMargin;
            preview.GetCellFormats().GetLayout().Bounds.Size = titleSize;
            // The working rectangle loses the title height plus `TitleGap` from its top. For
            // example, a title 30 high with a gap of 6 moves `bounds.Y` down by 36 and cuts its
            // height by 36.
            bounds.Y += titleSize.Height + TitleGap;
            bounds.Height -= titleSize.Height + TitleGap;
        }

        if (preview.AllowEdit())
        {
            // With a single axis group and a radar or line first series, or a supported format,
            // one label is placed inside the rectangle for the widest series. Any other
            // combination builds pages and places the title through the frozen panes instead.
            if (secondary.Count == 0 && (first.Kind() == TokenKind.Radar || first.Kind() == TokenKind.Line || supported))
            {
                DataPoint widest = first;
                // Only line sub-kinds search for the series with the most values. Other kinds keep
                // `first`. The search starts at index 1, skips series whose value list is null and
                // uses a strict greater-than, so on a tie the earlier series is kept.
                if (first.SubKind() == TokenKind.Line || first.SubKind() == TokenKind.LineMarkers)
                {
                    for (int index = 1; index < preview.GetRowCollection().Count; index++)
                    {
                        if (preview.GetRowCollection().GetSeries(index).GetValues() != null && widest.Values() != null && preview.GetRowCollection().GetSeries(index).GetValues().Count > widest.Values().Count)
                        {
                            widest = preview.GetRowCollection().ItemAt(index);
                        }
                    }
                }
                ChartLayout.PlaceLabelInRect(context, preview.GetFrozenPanes(), widest, ref bounds);
            }
            else
            {
                BuildPages(preview);
                ChartLayout.PlaceTitle(context, preview.GetFrozenPanes(), ref bounds);
            }
        }

        // Axis titles are reserved in a fixed order: row header bar, horizontal scroll, column
        // header bar, vertical scroll. Each `PlaceAlongEdge` call trims `bounds`, so a title
        // placed later gets what the earlier ones left. Each title may measure up to 90% of the
        // preview size.
        if (preview.GetRowHeaderBar().Title().IsVisible())
        {
            RotateItem(preview.GetRowHeaderBar(), primaryRotated);
            SizeF available = new SizeF(preview.Width() * 0.9f, preview.Height() * 0.9f);
            Size titleSize = preview.GetRowHeaderBar().Title().Measure(available);
            // The two sides of this comparison act as an exclusive-or. For example, a reversed
            // cross direction combined with a normal order is a mismatch, and the reversed flag is
            // cleared before the title is placed.
            if ((preview.GetHorizontalScroll().CrossDirection() == Direction.Reverse) != preview.GetHorizontalScroll().IsReverseOrder())
            {
                preview.GetRowHeaderBar().IsReversed = false;
            }
            PlaceAlongEdge(preview.GetRowHeaderBar(), ref bounds, primaryRotated, titleSize);
        }
        // Same steps as for the row header bar title, but the mismatch test reads the row header
        // bar's cross direction and order.
        if (preview.GetHorizontalScroll().Title().IsVisible())
        {
            RotateItem(preview.GetHorizontalScroll(), primaryRotated);
            SizeF available = new SizeF(preview.Width() * 0.9f, preview.Height() * 0.9f);
            Size titleSize = preview.GetHorizontalScroll().Title().Measure(available);
            if ((preview.GetRowHeaderBar().CrossDirection() == Direction.Reverse) != preview.GetRowHeaderBar().IsReverseOrder())
            {
                preview.GetHorizontalScroll().IsReversed = false;
            }
            PlaceAlongEdge(preview.GetHorizontalScroll(), ref bounds, primaryRotated, titleSize);
        }
        // Secondary titles are placed only when secondary series exist. The reversed flag is set
        // to the opposite of a primary object, so the secondary title goes to the other side.
        // Which primary object is mirrored depends on whether both groups share the same rotation.
        if (preview.GetColumnHeaderBar().Title().IsVisible() && secondary.Count > 0)
        {
            RotateItem(preview.GetColumnHeaderBar(), secondaryRotated);
            SizeF available = new SizeF(preview.Width() * 0.9f, preview.Height() * 0.9f);
            Size titleSize = preview.GetColumnHeaderBar().Title().Measure(available);
            if (primaryRotated != secondaryRotated)
            {
                preview.GetColumnHeaderBar().IsReversed = !preview.GetHorizontalScroll().IsReversed;
            }
            else
            {
                preview.GetColumnHeaderBar().IsReversed = !preview.GetRowHeaderBar().IsReversed;
            }
            PlaceAlongEdge(preview.GetColumnHeaderBar(), ref bounds, secondaryRotated, titleSize);
        }
        // Mirrors the column bar case with the roles swapped. With equal rotations it mirrors the
        // horizontal scroll; with different rotations it mirrors the row header bar.
        if (preview.GetVerticalScroll().Title().IsVisible() && secondary.Count > 0)
        {
            RotateItem(preview.GetVerticalScroll(), secondaryRotated);
            SizeF available = new SizeF(preview.Width() * 0.9f, preview.Height() * 0.9f);
            Size titleSize = preview.GetVerticalScroll().Title().Measure(available);
            if (primaryRotated != secondaryRotated)
            {
                preview.GetVerticalScroll().IsReversed = !preview.GetRowHeaderBar().IsReversed;
            }
            else
            {
                preview.GetVerticalScroll().IsReversed = !preview.GetHorizontalScroll().IsReversed;
            }
            PlaceAlongEdge(preview.GetVerticalScroll(), ref bounds, secondaryRotated, titleSize);
        }

        // Content tied to the frozen panes is aligned inside whatever space the titles and labels
        // left.
        ChartLayout.AlignContentInRect(preview.GetFrozenPanes(), bounds);
        // The whole preview surface, passed later to axis measuring as the outer limit for label
        // sizes.
        Rectangle fullArea = new Rectangle(0, 0, preview.Width(), preview.Height());
        // In automatic overlay mode, negative offsets are folded into the top and left, then the
        // offset is reset, so only the stored position carries the shift. For example, top 20 with
        // offset Y −8 becomes top 12 with offset 0.
        if (!preview.GetOverlayView().IsManual())
        {
            if (preview.GetOverlayView().GetOffset().Y < 0)
            {
                LayoutState state = preview.GetOverlayView();
                int stateTop = state.GetTop();
                state.SetTop(stateTop + preview.GetOverlayView().GetOffset().Y);
                preview.GetOverlayView().ResetOffset(0);
            }
            if (preview.GetOverlayView().GetOffset().X < 0)
            {
                LayoutState state = preview.GetOverlayView();
                int stateLeft = state.GetLeft();
                state.SetLeft(stateLeft + preview.GetOverlayView().GetOffset().X);
                preview.GetOverlayView().ResetOffset(0);
            }
            // The right and bottom edges are held to at most 4000. For example, left 3900 with
            // width 300 would end at 4200, so left becomes 3700.
            if (preview.GetOverlayView().GetLeft() + preview.GetOverlayView().GetWidth() > 4000)
            {
                preview.GetOverlayView().SetLeft(4000 - preview.GetOverlayView().GetWidth());
            }
            if (preview.GetOverlayView().GetTop() + preview.GetOverlayView().GetHeight() > 4000)
            {
                preview.GetOverlayView().SetTop(4000 - preview.GetOverlayView().GetHeight());
            }
            // In automatic mode the working rectangle is taken from the overlay view and then
            // clipped to the preview. For example, X 50 with width 600 in a preview 500 wide is
            // cut to width 450.
            bounds.X = preview.GetOverlayView().GetX();
            bounds.Y = preview.GetOverlayView().GetY();
            bounds.Width = preview.GetOverlayView().GetBoundsWidth();
            bounds.Height = preview.GetOverlayView().GetBoundsHeight();
            if (bounds.Right > preview.Width())
            {
                bounds.Width = preview.Width() - bounds.X;
            }
            if (bounds.Bottom > preview.Height())
            {
                bounds.Height = preview.Height() - bounds.Y;
            }
        }

        // The preview and the overlay view now share one rectangle. `plotArea` keeps this state as
        // the reference for measuring label areas and for the overhang checks further down, while
        // `bounds` keeps shrinking.
        preview.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        preview.GetOverlayView().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool axesHidden = false;
        // `wideLayout` changes two things below: the legend is placed under the plot instead of
        // only beside it, and header bar labels are not hidden.
        bool wideLayout = HasTextData(preview.GetRowHeaderBar()) || IsSpecialStyle(preview.ViewMode());
        int legendHeight = 0;
        // Legend measurement, and hiding both header bars, happen only for a non-degenerate
        // rectangle on a ready preview. Otherwise `legendHeight` stays 0.
        if (!DrawingUtils.IsDegenerate(bounds) && preview.IsReady())
        {
            BuildRows(preview);
            // With neither group rotated and no wide layout, both header bars get cross mode 0 and
            // centred anchors. `axesHidden` then skips the space reserved for their labels later.
            if (!primaryRotated && !secondaryRotated && !wideLayout)
            {
                preview.GetRowHeaderBar().CrossMode = 0;
                preview.RowHeaderBar().SetHorizontalAnchor(Anchor3.Middle);
                preview.RowHeaderBar().SetVerticalAnchor(Anchor3.Middle);
                preview.GetColumnHeaderBar().CrossMode = 0;
                preview.ColumnHeaderBar().SetHorizontalAnchor(Anchor3.Middle);
                preview.ColumnHeaderBar().SetVerticalAnchor(Anchor3.Middle);
                axesHidden = true;
            }
            // The legend rows are measured in the width left after the legend itself. The total
            // legend height adds both. For example, a legend 20 high with rows 35 high gives 55.
            Size legendSize = LabelPainter.MeasureLegend(context, preview.GetSelection());
            preview.GetSelection().SetMeasuredSize(legendSize);
            int rowsHeight = LabelPainter.MeasureLegendRows(context, preview.GetSelection(), new Rectangle(bounds.X, bounds.Y, bounds.Width - legendSize.Width, bounds.Height));
            preview.GetSelection().SetMeasuredHeight(rowsHeight);
            legendHeight = legendSize.Height + rowsHeight;
            // In manual mode the plot moves right by the legend width and loses the legend height
            // at the bottom. In a wide layout the selection area sits directly under the trimmed
            // plot, and `LegendGap` is removed as well.
            if (preview.GetOverlayView().IsManual())
            {
                bounds.X += legendSize.Width;
                bounds.Width -= legendSize.Width;
                bounds.Height -= legendHeight;
                if (wideLayout)
                {
                    preview.GetSelection().Area.X = bounds.X;
                    preview.GetSelection().Area.Y = bounds.Bottom;
                    preview.GetSelection().Area.Width = bounds.Width;
                    bounds.Height -= LegendGap;
                }
            }
            else if (preview.ReadOnly())
            {
                preview.boundsLeft -= legendSize.Width;
                preview.boundsWidth += legendSize.Width;
                preview.boundsHeight += legendHeight;
                if (wideLayout)
                {
                    preview.GetSelection().Area.Y = bounds.Bottom + LegendGap;
                }
            }
            else
            {
                bounds.X += legendSize.Width;
                bounds.Width -= legendSize.Width;
                bounds.Height -= legendHeight;
                if (wideLayout)
                {
                    preview.GetSelection().Area.X = bounds.X;
                    preview.GetSelection().Area.Y = bounds.Bottom;
                    preview.GetSelection().Area.Width = bounds.Width;
                    bounds.Height -= LegendGap;
                }
            }
        }

        // The largest group size per axis is used later as the category count when the header bars
        // are measured.
        int primaryCount = LargestGroupSize(primary.GetItems());
        int secondaryCount = LargestGroupSize(secondary.GetItems());
        bool hasRange = false;
        double minimum;
        double maximum;
        // When the series kinds call for a combined range, both groups share one minimum and
        // maximum, measured against the chosen lower-bound axis. The result is stored on the
        // preview, `isDirty` is set, and that axis becomes `activeScroll`. Otherwise only the
        // primary items are measured against the horizontal scroll.
        if (CompareSeriesKinds(preview, primary.GetItems(), secondary.GetItems()))
        {
            AxisRange lowerBound = SelectLowerBound(preview);
            hasRange = TryComputeRange(primary.GetItems(), secondary.GetItems(), out minimum, out maximum, lowerBound);
            preview.scaleX = minimum;
            preview.scaleY = maximum;
            preview.isDirty = true;
            preview.activeScroll = lowerBound;
        }
        else
        {
            hasRange = ComputeBounds2(primary.GetItems(), out minimum, out maximum, preview.GetHorizontalScroll());
        }
        // The original range is kept for `BuildTickValues` near the end, which runs after the
        // label-fitting retries have reconfigured the axes.
        double savedMaximum = maximum;
        double savedMinimum = minimum;
        // The auto flags are captured before any axis is configured. Each retry below restores
        // these values after clearing the ticks, so a retry starts from the same settings as the
        // first pass.
        bool autoMinimum = preview.GetHorizontalScroll().IsAutoMinimum();
        bool autoMaximum = preview.GetHorizontalScroll().IsAutoMaximum();
        bool autoMajor = preview.GetHorizontalScroll().IsAutoMajor();
        bool autoMinor = preview.GetHorizontalScroll().IsAutoMinor();
        // In the combined-range case, the combined minimum and maximum go to whichever object is
        // `activeScroll`: the vertical scroll if it is not the horizontal one. Without a combined
        // range, only the horizontal scroll is configured here.
        if (preview.isDirty)
        {
            if (!ReferenceEquals(preview.activeScroll, preview.GetHorizontalScroll()))
            {
                ConfigureAxisCore(context, preview.GetVerticalScroll(), maximum, minimum, hasRange, preview.GetVerticalScroll().TickValues, second.Kind(), bounds, secondaryRotated, secondary.ItemAt(0));
            }
            else
            {
                ConfigureAxisCore(context, preview.GetHorizontalScroll(), maximum, minimum, hasRange, preview.GetHorizontalScroll().TickValues, first.Kind(), bounds, primaryRotated, primary.ItemAt(0));
            }
            // When both first series are plotted, each axis gets its own range. The secondary call
            // passes its own computed flag.
            if (first.IsPlotted() && second.IsPlotted())
            {
                double lower;
                double upper;
                bool primaryRange = ComputeBounds2(primary.GetItems(), out lower, out upper, preview.GetHorizontalScroll());
                ConfigureAxisCore(context, preview.GetHorizontalScroll(), upper, lower, primaryRange, preview.GetHorizontalScroll().TickValues, first.Kind(), bounds, primaryRotated, primary.ItemAt(0));
                bool secondaryRange = ComputeBounds2(secondary.GetItems(), out lower, out upper, preview.GetVerticalScroll());
                ConfigureAxisCore(context, preview.GetVerticalScroll(), upper, lower, secondaryRange, preview.GetVerticalScroll().TickValues, second.Kind(), bounds, secondaryRotated, secondary.ItemAt(0));
                SnapshotValues(preview.GetHorizontalScroll());
                SnapshotValues(preview.GetVerticalScroll());
            }
            // After ranging, formatting is copied from the upper-bound object to the active one,
            // so both ends of a shared range display alike.
            AxisRange upperBound = SelectUpperBound(preview);
            CopyFormatting(upperBound, preview.activeScroll);
        }
        else
        {
            ConfigureAxisCore(context, preview.GetHorizontalScroll(), maximum, minimum, hasRange, preview.GetHorizontalScroll().TickValues, first.Kind(), bounds, primaryRotated, primary.ItemAt(0));
        }

        // The row header bar's auto flags are captured too, for the stacked-bar retry near the
        // end.
        bool rowAutoMinimum = preview.GetRowHeaderBar().IsAutoMinimum();
        bool rowAutoMaximum = preview.GetRowHeaderBar().IsAutoMaximum();
        bool rowAutoMajor = preview.GetRowHeaderBar().IsAutoMajor();
        bool rowAutoMinor = preview.GetRowHeaderBar().IsAutoMinor();
        new RowCollection(preview);
        // A linked row header bar takes its range from every row, including secondary points. An
        // unlinked one uses only the primary group.
        if (preview.GetRowHeaderBar().IsLinked)
        {
            WriteRange(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().TickValues, bounds, first.Kind(), rows, primaryRotated);
        }
        else
        {
            WriteRange(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().TickValues, bounds, first.Kind(), primary, primaryRotated);
        }

        // Room for the horizontal scroll's labels is reserved unless the first series is a pie or
        // doughnut. The label area is measured against `plotArea`, not the already shrunk
        // `bounds`.
        if (!DrawingUtils.IsDegenerate(bounds) && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut)
        {
            ApplyLayoutState(preview.GetHorizontalScroll(), preview.GetRowHeaderBar(), primary, preview);
            Size labelSize = NumberFormatter5.MeasureAxisLabels(context, preview.GetHorizontalScroll(), first, primaryRotated);
            RotateTextItem(preview.GetHorizontalScroll(), primaryRotated);
            SizeF available = new SizeF(plotArea.Width, plotArea.Height);
            Size titleBox = preview.GetHorizontalScroll().LabelArea().MeasureSize(available);
            AdjustBoundsForPadding(preview, context, preview.GetHorizontalScroll(), labelSize, titleBox, ref bounds, primaryRotated);
        }

        // The row header bar is skipped when `axesHidden` is set. Its label space is given as a
        // size plus an offset.
        if (!DrawingUtils.IsDegenerate(bounds) && !axesHidden && preview.GetRowHeaderBar().IsVisible() && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut)
        {
            ApplyLayoutState(preview.GetRowHeaderBar(), preview.GetHorizontalScroll(), primary, preview);
            Size labelSize = NumberFormatter5.MeasureAxis(context, preview.GetRowHeaderBar(), bounds, fullArea, primaryCount, primaryRotated, first);
            // The offset is font size plus label offset plus tick length, rounded by adding 0.5
            // and truncating. For example, 9 + 4 + 5.6 = 18.6 gives 19.
            int offset = (int)(preview.GetRowHeaderBar().LabelFont().GetSize() + preview.GetRowHeaderBar().LabelOffset() + preview.GetRowHeaderBar().TickLength() + 0.5);
            // Each weight adds one more copy of the base offset. For example, a base of 18 with
            // two weights gives 18 + 36 = 54.
            if (preview.GetRowCollection().GetWeights() != null)
            {
                offset += offset * preview.GetRowCollection().GetWeights().Length;
            }
            // Bar kinds also reserve the height of the row bar's rotated label area on top of the
            // offset.
            if (first.Kind() == TokenKind.BarStacked || first.Kind() == TokenKind.BarClustered)
            {
                RotateTextItem(preview.GetRowHeaderBar(), primaryRotated);
                SizeF available = new SizeF(plotArea.Width, plotArea.Height);
                Size titleBox = preview.GetRowHeaderBar().LabelArea().MeasureSize(available);
                offset += titleBox.Height;
            }
            ArrangeRectangle(preview, context, preview.GetRowHeaderBar(), labelSize, offset, ref bounds, primaryRotated, wideLayout);
            // After the header bar has shrunk `bounds`, the horizontal scroll labels are checked
            // against the remaining room. If they no longer fit, the axis is re-ranged with the
            // smaller rectangle so it can choose fewer ticks.
            if (preview.GetOverlayView().IsManual() && preview.GetHorizontalScroll().IsVisible() && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut)
            {
                int textWidth = MeasureTextWidth(context, preview.GetHorizontalScroll(), primaryRotated, first, bounds);
                int room = primaryRotated ? bounds.Width : bounds.Height;
                // A retry needs auto minimum, more than three ticks, non-zero room, and label text
                // longer than the room. For example, 6 ticks with text 420 wide against 300 of
                // room trigger it. The labels are measured again only if the new span is larger.
                if (autoMinimum && preview.GetHorizontalScroll().TickValues.Count > 3 && textWidth > room && room != 0)
                {
                    double previousSpan = preview.GetHorizontalScroll().GetSpan();
                    preview.GetHorizontalScroll().TickValues.Clear();
                    preview.GetHorizontalScroll().SetAutoMinimum(autoMinimum);
                    preview.GetHorizontalScroll().SetAutoMaximum(autoMaximum);
                    preview.GetHorizontalScroll().SetAutoMajor(autoMajor);
                    preview.GetHorizontalScroll().SetAutoMinor(autoMinor);
                    ConfigureAxisCore(context, preview.GetHorizontalScroll(), maximum, minimum, hasRange, preview.GetHorizontalScroll().TickValues, first.Kind(), bounds, primaryRotated, primary.ItemAt(0));
                    if (preview.GetHorizontalScroll().GetSpan() > previousSpan)
                    {
                        NumberFormatter5.MeasureAxisLabels(context, preview.GetHorizontalScroll(), first, primaryRotated);
                    }
                }
            }
        }

        // Only the secondary group remains. If the combined-range path did not run, the vertical
        // scroll is ranged from the secondary items alone; otherwise it was already configured
        // above.
        if (secondary.Count > 0)
        {
            if (!preview.isDirty)
            {
                double lower;
                double upper;
                bool secondaryRange = ComputeBounds2(secondary.GetItems(), out lower, out upper, preview.GetVerticalScroll());
                ConfigureAxisCore(context, preview.GetVerticalScroll(), upper, lower, secondaryRange, preview.GetVerticalScroll().TickValues, second.Kind(), bounds, secondaryRotated, secondary.ItemAt(0));
            }
            ComputeAllocations(preview.GetVerticalScroll(), secondary);
            // A linked column bar takes its ticks, span, crossing, label interval and number
            // format from the row header bar instead of computing its own range.
            if (preview.GetRowHeaderBar().IsLinked)
            {
                preview.GetColumnHeaderBar().TickValues = preview.GetRowHeaderBar().TickValues;
                preview.GetColumnHeaderBar().SetSpan(preview.GetRowHeaderBar().GetSpan());
                preview.GetColumnHeaderBar().SetCrossing(preview.GetRowHeaderBar().GetCrossing());
                preview.GetColumnHeaderBar().SetLabelInterval(preview.GetRowHeaderBar().GetLabelInterval());
                preview.GetColumnHeaderBar().SetNumberFormat(preview.GetRowHeaderBar().GetNumberFormat());
            }
            else
            {
                WriteRange(context, preview.GetColumnHeaderBar(), preview.GetColumnHeaderBar().TickValues, bounds, second.Kind(), secondary, secondaryRotated);
            }
            ComputeAllocations(preview.GetColumnHeaderBar(), secondary);

            // The vertical scroll reserves label space the same way as the horizontal one, but for
            // the secondary group and only when the scroll is visible.
            if (!DrawingUtils.IsDegenerate(bounds) && preview.GetVerticalScroll().IsVisible() && second.Kind() != TokenKind.Pie && second.Kind() != TokenKind.Doughnut)
            {
                ApplyLayoutState(preview.GetVerticalScroll(), preview.GetColumnHeaderBar(), secondary, preview);
                Size labelSize = NumberFormatter5.MeasureAxisLabels(context, preview.GetVerticalScroll(), second, secondaryRotated);
                RotateTextItem(preview.GetVerticalScroll(), secondaryRotated);
                SizeF available = new SizeF(plotArea.Width, plotArea.Height);
                Size titleBox = preview.GetVerticalScroll().LabelArea().MeasureSize(available);
                // If the vertical scroll's cross mode equals that of the matching primary object,
                // and is not 3, it is reset to 0. With different rotations the row header bar is
                // compared; with equal rotations the horizontal scroll is.
                if (primaryRotated != secondaryRotated)
                {
                    if (preview.GetVerticalScroll().CrossMode != 3 && preview.GetVerticalScroll().CrossMode == preview.GetRowHeaderBar().CrossMode)
                    {
                        preview.GetVerticalScroll().CrossMode = 0;
                    }
                }
                else if (preview.GetVerticalScroll().CrossMode != 3 && preview.GetVerticalScroll().CrossMode == preview.GetHorizontalScroll().CrossMode)
                {
                    preview.GetVerticalScroll().CrossMode = 0;
                }
                AdjustBoundsForPadding(preview, context, preview.GetVerticalScroll(), labelSize, titleBox, ref bounds, secondaryRotated);
            }

            // The column header bar follows the row header bar steps for the secondary group, but
            // its offset does not grow with weights.
            if (!DrawingUtils.IsDegenerate(bounds) && !axesHidden && preview.GetColumnHeaderBar().IsVisible() && second.Kind() != TokenKind.Pie && second.Kind() != TokenKind.Doughnut)
            {
                ApplyLayoutState(preview.GetColumnHeaderBar(), preview.GetVerticalScroll(), secondary, preview);
                Size labelSize = NumberFormatter5.MeasureAxis(context, preview.GetColumnHeaderBar(), bounds, fullArea, secondaryCount, secondaryRotated, second);
                int offset = (int)(preview.GetColumnHeaderBar().LabelFont().GetSize() + preview.GetColumnHeaderBar().LabelOffset() + preview.GetColumnHeaderBar().TickLength() + 0.5);
                if (second.Kind() == TokenKind.BarStacked || second.Kind() == TokenKind.BarClustered)
                {
                    // For bar kinds this measures the column header bar's label area and adds its
                    // height to the offset.
                    RotateTextItem(preview.GetColumnHeaderBar(), secondaryRotated);
                    SizeF available = new SizeF(plotArea.Width, plotArea.Height);
                    Size titleBox = preview.GetColumnHeaderBar().LabelArea().MeasureSize(available);
                    offset += titleBox.Height;
                }
                // The cross-mode reset mirrors the vertical scroll's, with the matching partners
                // swapped: the horizontal scroll when rotations differ, the row header bar when
                // they agree.
                if (primaryRotated != secondaryRotated)
                {
                    if (preview.GetColumnHeaderBar().CrossMode != 3 && preview.GetColumnHeaderBar().CrossMode == preview.GetHorizontalScroll().CrossMode)
                    {
                        preview.GetColumnHeaderBar().CrossMode = 0;
                    }
                }
                else if (preview.GetColumnHeaderBar().CrossMode != 3 && preview.GetColumnHeaderBar().CrossMode == preview.GetRowHeaderBar().CrossMode)
                {
                    preview.GetColumnHeaderBar().CrossMode = 0;
                }
                ArrangeRectangle(preview, context, preview.GetColumnHeaderBar(), labelSize, offset, ref bounds, secondaryRotated, wideLayout);
            }
        }

        // Tick labels at the ends of the horizontal scroll can stick out past the plot. This makes
        // sure each end keeps a margin at least as large as the measured overhang.
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetHorizontalScroll().IsVisible() && preview.GetHorizontalScroll().TickLabelPosition() != Alignment.None && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut)
        {
            NumberFormatter5.MeasureAxis(context, preview.GetHorizontalScroll(), first, primaryRotated);
            float overhangStart = preview.GetHorizontalScroll().OverhangStart;
            float overhangEnd = preview.GetHorizontalScroll().OverhangEnd;
            // In a rotated layout the overhang runs along X. Manual mode trims `bounds` inside
            // `plotArea`. Otherwise the preview's outer bounds grow, and `bounds` stays as it is.
            // For example, a gap of 3 against an overhang of 10 shifts by 7.
            if (primaryRotated)
            {
                if (preview.GetOverlayView().IsManual())
                {
                    if (bounds.X - plotArea.X < overhangStart)
                    {
                        int shift = (int)(overhangStart - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    if (bounds.X - preview.boundsLeft < overhangStart)
                    {
                        int shift = (int)(overhangStart - (bounds.X - preview.boundsLeft));
                        preview.boundsLeft -= shift;
                        preview.boundsWidth += shift;
                    }
                    if (preview.boundsLeft + preview.boundsWidth - bounds.Right < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (preview.boundsLeft + preview.boundsWidth - bounds.Right));
                        preview.boundsWidth += shift;
                    }
                }
            }
            else
            {
                if (preview.GetOverlayView().IsManual())
                {
                    if (bounds.Y - plotArea.Y < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < overhangStart)
                    {
                        int shift = (int)(overhangStart - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - preview.boundsTop < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (bounds.Y - preview.boundsTop));
                        preview.boundsTop -= shift;
                        preview.boundsHeight += shift;
                    }
                    if (preview.boundsTop + preview.boundsHeight - bounds.Bottom < overhangStart)
                    {
                        int shift = (int)(overhangStart - (preview.boundsTop + preview.boundsHeight - bounds.Bottom));
                        preview.boundsHeight += shift;
                    }
                }
            }
        }

        // The row header bar gets the same overhang handling with the directions swapped relative
        // to the horizontal scroll. It runs only when at least one overhang is positive.
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetRowHeaderBar().IsVisible() && preview.GetRowHeaderBar().TickLabelPosition() != Alignment.None && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut && (preview.GetRowHeaderBar().OverhangStart > 0f || preview.GetRowHeaderBar().OverhangEnd > 0f))
        {
            float overhangStart = preview.GetRowHeaderBar().OverhangStart;
            float overhangEnd = preview.GetRowHeaderBar().OverhangEnd;
            if (primaryRotated)
            {
                if (preview.GetOverlayView().IsManual())
                {
                    if (bounds.Y - plotArea.Y < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < overhangStart)
                    {
                        int shift = (int)(overhangStart - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - preview.boundsTop < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (bounds.Y - preview.boundsTop));
                        preview.boundsTop -= shift;
                        preview.boundsHeight += shift;
                    }
                    if (preview.boundsTop + preview.boundsHeight - bounds.Bottom < overhangStart)
                    {
                        int shift = (int)(overhangStart - (preview.boundsTop + preview.boundsHeight - bounds.Bottom));
                        preview.boundsHeight += shift;
                    }
                }
            }
            else
            {
                if (preview.GetOverlayView().IsManual())
                {
                    if (bounds.X - plotArea.X < overhangStart)
                    {
                        int shift = (int)(overhangStart - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    if (bounds.X - preview.boundsLeft < overhangStart)
                    {
                        int shift = (int)(overhangStart - (bounds.X - preview.boundsLeft));
                        preview.boundsLeft -= shift;
                        preview.boundsWidth += shift;
                    }
                    if (preview.boundsLeft + preview.boundsWidth - bounds.Right < overhangEnd)
                    {
                        int shift = (int)(overhangEnd - (preview.boundsLeft + preview.boundsWidth - bounds.Right));
                        preview.boundsWidth += shift;
                    }
                }
            }
        }

        // The secondary objects get overhang room only in manual mode. Half the largest label size
        // is used as the margin instead of the overhang values. For example, a label 40 wide needs
        // 20 at each end.
        if (secondary.Count > 0)
        {
            if (!DrawingUtils.IsDegenerate(bounds) && preview.GetOverlayView().IsManual() && preview.GetVerticalScroll().IsVisible() && preview.GetVerticalScroll().TickLabelPosition() != Alignment.None && second.Kind() != TokenKind.Pie && second.Kind() != TokenKind.Doughnut)
            {
                if (secondaryRotated)
                {
                    float halfWidth = preview.GetVerticalScroll().MaxLabelWidth / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = preview.GetVerticalScroll().MaxLabelHeight / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
            // The condition requires a positive overhang, but the margin itself is half the column
            // bar's largest label width or height. Width is used when not rotated, height when
            // rotated.
            if (!DrawingUtils.IsDegenerate(bounds) && preview.GetOverlayView().IsManual() && preview.GetColumnHeaderBar().IsVisible() && preview.GetColumnHeaderBar().TickLabelPosition() != Alignment.None && second.Kind() != TokenKind.Pie && second.Kind() != TokenKind.Doughnut && (preview.GetColumnHeaderBar().OverhangStart > 0f || preview.GetColumnHeaderBar().OverhangEnd > 0f))
            {
                if (!secondaryRotated)
                {
                    float halfWidth = preview.GetColumnHeaderBar().MaxLabelWidth / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = preview.GetColumnHeaderBar().MaxLabelHeight / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // A degenerate rectangle is published as it is. Otherwise it is clamped first, then the
        // label pair for the first and second series may adjust it further by ref.
        if (DrawingUtils.IsDegenerate(bounds))
        {
            preview.VisibleBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
        else
        {
            ClampToBounds(preview, ref bounds);
            preview.VisibleBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            ArrangeLabelPair(context, preview, first, second, ref bounds);
        }

        preview.GetOverlayView().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // `outerBounds` reads the preview's outer fields, including any growth from the read-only
        // legend and the overhang steps. For a read-only wide layout with a legend, the height
        // shrinks by `legendHeight − TitleGap`. For example, 40 and 6 remove 34.
        Rectangle outerBounds = new Rectangle(preview.boundsLeft, preview.boundsTop, preview.boundsWidth, preview.boundsHeight);
        if (preview.ReadOnly() && preview.IsReady() && wideLayout && legendHeight != 0)
        {
            outerBounds.Height -= legendHeight - TitleGap;
        }
        // In automatic mode the four axis titles are kept inside the outer bounds. Secondary
        // titles are included only when secondary series exist.
        if (!DrawingUtils.IsDegenerate(bounds) && !preview.GetOverlayView().IsManual())
        {
            if (preview.GetRowHeaderBar().Title().IsVisible())
            {
                ClampToBounds(preview.GetRowHeaderBar(), outerBounds, primaryRotated);
            }
            if (preview.GetColumnHeaderBar().Title().IsVisible() && secondary.Count > 0)
            {
                ClampToBounds(preview.GetColumnHeaderBar(), outerBounds, secondaryRotated);
            }
            if (preview.GetHorizontalScroll().Title().IsVisible())
            {
                ClampToBounds(preview.GetHorizontalScroll(), outerBounds, primaryRotated);
            }
            if (preview.GetVerticalScroll().Title().IsVisible() && secondary.Count > 0)
            {
                ClampToBounds(preview.GetVerticalScroll(), outerBounds, secondaryRotated);
            }
        }

        // `Update` has to run before `InnerBounds` is read, so the titles are centred against the
        // overlay's freshly computed inner rectangle.
        preview.GetOverlayView().Update();
        Rectangle innerBounds = preview.GetOverlayView().InnerBounds;
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetRowHeaderBar().Title().IsVisible())
        {
            CenterWithin(preview.GetRowHeaderBar(), primaryRotated, innerBounds);
        }
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetHorizontalScroll().Title().IsVisible())
        {
            CenterWithin(preview.GetHorizontalScroll(), primaryRotated, innerBounds);
        }
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetColumnHeaderBar().Title().IsVisible() && secondary.Count > 0)
        {
            CenterWithin(preview.GetColumnHeaderBar(), secondaryRotated, innerBounds);
        }
        if (!DrawingUtils.IsDegenerate(bounds) && preview.GetVerticalScroll().Title().IsVisible() && secondary.Count > 0)
        {
            CenterWithin(preview.GetVerticalScroll(), secondaryRotated, innerBounds);
        }

        // The horizontal scroll fit check runs again on the final rectangle. It uses the same
        // conditions and restored flags as the earlier retry.
        if (preview.GetOverlayView().IsManual() && preview.GetHorizontalScroll().IsVisible() && first.Kind() != TokenKind.Pie && first.Kind() != TokenKind.Doughnut)
        {
            int textWidth = MeasureTextWidth(context, preview.GetHorizontalScroll(), primaryRotated, first, bounds);
            int room = primaryRotated ? bounds.Width : bounds.Height;
            if (autoMinimum && preview.GetHorizontalScroll().TickValues.Count > 3 && textWidth > room && room != 0)
            {
                double previousSpan = preview.GetHorizontalScroll().GetSpan();
                preview.GetHorizontalScroll().TickValues.Clear();
                preview.GetHorizontalScroll().SetAutoMinimum(autoMinimum);
                preview.GetHorizontalScroll().SetAutoMaximum(autoMaximum);
                preview.GetHorizontalScroll().SetAutoMajor(autoMajor);
                preview.GetHorizontalScroll().SetAutoMinor(autoMinor);
                ConfigureAxisCore(context, preview.GetHorizontalScroll(), maximum, minimum, hasRange, preview.GetHorizontalScroll().TickValues, first.Kind(), bounds, primaryRotated, primary.ItemAt(0));
                if (preview.GetHorizontalScroll().GetSpan() > previousSpan)
                {
                    NumberFormatter5.MeasureAxisLabels(context, preview.GetHorizontalScroll(), first, primaryRotated);
                }
            }
        }

        // Only stacked bars retry the row header bar. The text is always measured as rotated, the
        // room follows the primary rotation, and the range is rewritten from the primary group.
        if (preview.GetOverlayView().IsManual() && preview.GetRowHeaderBar().IsVisible() && first.Kind() == TokenKind.BarStacked)
        {
            int textWidth = MeasureTextWidth(context, preview.GetRowHeaderBar(), true, first, bounds);
            int room = primaryRotated ? bounds.Width : bounds.Height;
            if (rowAutoMinimum && preview.GetRowHeaderBar().TickValues.Count > 3 && textWidth > room && room != 0)
            {
                preview.GetRowHeaderBar().TickValues.Clear();
                preview.GetRowHeaderBar().SetAutoMinimum(rowAutoMinimum);
                preview.GetRowHeaderBar().SetAutoMaximum(rowAutoMaximum);
                preview.GetRowHeaderBar().SetAutoMajor(rowAutoMajor);
                preview.GetRowHeaderBar().SetAutoMinor(rowAutoMinor);
                WriteRange(context, preview.GetRowHeaderBar(), preview.GetRowHeaderBar().TickValues, bounds, first.Kind(), primary, primaryRotated);
            }
        }

        // A rotated layout with auto minimum rebuilds the horizontal scroll's ticks from the saved
        // range and the final plot width, using the first row.
        if (primaryRotated && autoMinimum)
        {
            BuildTickValues(preview.GetHorizontalScroll(), savedMaximum, savedMinimum, preview.ViewMode(), (float)bounds.Width, primaryRotated, rows.ItemAt(0), autoMajor, autoMinor, autoMinimum);
        }
        // For line-break view modes, axis arrangement is also handed to the painter, along with
        // all eight auto flags captured earlier.
        if (IsLineBreakKind(preview.ViewMode()))
        {
            Painter.ArrangeAxes(context, rows, bounds, rows.GetOptions(), rowAutoMinimum, rowAutoMaximum, rowAutoMajor, rowAutoMinor, autoMinimum, autoMaximum, autoMajor, autoMinor);
        }

        // From here on, `bounds` is the overlay's final inner rectangle, and every axis position
        // below is derived from it.
        preview.GetOverlayView().Update();
        bounds = preview.GetOverlayView().InnerBounds;
        // Positions are mapped into the final rectangle. The horizontal scroll gives
        // `horizontalOffset` along X and `verticalOffset` along Y. The vertical scroll and column
        // bar calls run for their effect only; their return values are not kept.
        float horizontalOffset = InterpolateValue(preview.GetHorizontalScroll(), bounds.X, bounds.Width, primaryRotated);
        preview.GetHorizontalScroll().UpdateScale();
        InterpolateValue(preview.GetVerticalScroll(), bounds.X, bounds.Width, secondaryRotated);
        preview.GetVerticalScroll().UpdateScale();
        float verticalOffset = InterpolateValue(preview.GetHorizontalScroll(), bounds.Y, bounds.Height, primaryRotated);
        InterpolateValue(preview.GetVerticalScroll(), bounds.Y, bounds.Height, secondaryRotated);
        float rowOffset = ComputeInterpolatedOffset(preview.GetRowHeaderBar(), bounds.Y, bounds.Height, primaryRotated, primary);
        ComputeInterpolatedOffset(preview.GetColumnHeaderBar(), bounds.Y, bounds.Height, secondaryRotated, secondary);
        float crossOffset;
        // For bar kinds the cross position comes from a plain interpolation with the rotation
        // inverted. Other kinds use the group-aware offset.
        if (first.Kind() == TokenKind.BarClustered || first.Kind() == TokenKind.BarStacked)
        {
            crossOffset = InterpolateValue(preview.GetRowHeaderBar(), bounds.X, bounds.Width, !primaryRotated);
        }
        else
        {
            crossOffset = ComputeInterpolatedOffset(preview.GetRowHeaderBar(), bounds.X, bounds.Width, primaryRotated, primary);
        }
        if (second.Kind() == TokenKind.BarClustered || second.Kind() == TokenKind.BarStacked)
        {
            InterpolateValue(preview.GetColumnHeaderBar(), bounds.X, bounds.Width, !secondaryRotated);
        }
        else
        {
            ComputeInterpolatedOffset(preview.GetColumnHeaderBar(), bounds.X, bounds.Width, secondaryRotated, secondary);
        }

        // A rotated row header bar is a vertical line at `horizontalOffset`; an unrotated one is a
        // horizontal line at `verticalOffset`. Reverse order swaps the ends: when rotated and
        // reversed it starts at the top, when unrotated and reversed it starts at the right.
        if (primaryRotated)
        {
            PointF start = new PointF(horizontalOffset, bounds.Y);
            PointF end = new PointF(horizontalOffset, bounds.Bottom);
            if (preview.GetRowHeaderBar().IsReverseOrder())
            {
                preview.GetRowHeaderBar().SetStartPoint(start);
                preview.GetRowHeaderBar().SetEndPoint(end);
            }
            else
            {
                preview.GetRowHeaderBar().SetStartPoint(end);
                preview.GetRowHeaderBar().SetEndPoint(start);
            }
        }
        else
        {
            PointF start = new PointF(bounds.X, verticalOffset);
            PointF end = new PointF(bounds.Right, verticalOffset);
            if (preview.GetRowHeaderBar().IsReverseOrder())
            {
                preview.GetRowHeaderBar().SetStartPoint(end);
                preview.GetRowHeaderBar().SetEndPoint(start);
            }
            else
            {
                preview.GetRowHeaderBar().SetStartPoint(start);
                preview.GetRowHeaderBar().SetEndPoint(end);
            }
        }

        // The column header bar uses the same two offsets as the row header bar, both taken from
        // the horizontal scroll, so both bars sit on the same line.
        if (secondaryRotated)
        {
            PointF start = new PointF(horizontalOffset, bounds.Y);
            PointF end = new PointF(horizontalOffset, bounds.Bottom);
            if (preview.GetColumnHeaderBar().IsReverseOrder())
            {
                preview.GetColumnHeaderBar().SetStartPoint(start);
                preview.GetColumnHeaderBar().SetEndPoint(end);
            }
            else
            {
                preview.GetColumnHeaderBar().SetStartPoint(end);
                preview.GetColumnHeaderBar().SetEndPoint(start);
            }
        }
        else
        {
            PointF start = new PointF(bounds.X, verticalOffset);
            PointF end = new PointF(bounds.Right, verticalOffset);
            if (preview.GetColumnHeaderBar().IsReverseOrder())
            {
                preview.GetColumnHeaderBar().SetStartPoint(end);
                preview.GetColumnHeaderBar().SetEndPoint(start);
            }
            else
            {
                preview.GetColumnHeaderBar().SetStartPoint(start);
                preview.GetColumnHeaderBar().SetEndPoint(end);
            }
        }

        // A rotated horizontal scroll is a horizontal line at `rowOffset`; an unrotated one is a
        // vertical line at `crossOffset`. When unrotated and not reversed it runs from the bottom
        // up.
        if (primaryRotated)
        {
            PointF start = new PointF(bounds.X, rowOffset);
            PointF end = new PointF(bounds.Right, rowOffset);
            if (preview.GetHorizontalScroll().IsReverseOrder())
            {
                preview.GetHorizontalScroll().SetStartPoint(end);
                preview.GetHorizontalScroll().SetEndPoint(start);
            }
            else
            {
                preview.GetHorizontalScroll().SetStartPoint(start);
                preview.GetHorizontalScroll().SetEndPoint(end);
            }
        }
        else
        {
            PointF start = new PointF(crossOffset, bounds.Y);
            PointF end = new PointF(crossOffset, bounds.Bottom);
            if (preview.GetHorizontalScroll().IsReverseOrder())
            {
                preview.GetHorizontalScroll().SetStartPoint(start);
                preview.GetHorizontalScroll().SetEndPoint(end);
            }
            else
            {
                preview.GetHorizontalScroll().SetStartPoint(end);
                preview.GetHorizontalScroll().SetEndPoint(start);
            }
        }

        // The vertical scroll reuses `rowOffset` and `crossOffset` from the primary side, so it
        // lies on the same line as the horizontal scroll and differs only in direction.
        if (secondaryRotated)
        {
            PointF start = new PointF(bounds.X, rowOffset);
            PointF end = new PointF(bounds.Right, rowOffset);
            if (preview.GetVerticalScroll().IsReverseOrder())
            {
                preview.GetVerticalScroll().SetStartPoint(end);
                preview.GetVerticalScroll().SetEndPoint(start);
            }
            else
            {
                preview.GetVerticalScroll().SetStartPoint(start);
                preview.GetVerticalScroll().SetEndPoint(end);
            }
        }
        else
        {
            PointF start = new PointF(crossOffset, bounds.Y);
            PointF end = new PointF(crossOffset, bounds.Bottom);
            if (preview.GetVerticalScroll().IsReverseOrder())
            {
                preview.GetVerticalScroll().SetStartPoint(start);
                preview.GetVerticalScroll().SetEndPoint(end);
            }
            else
            {
                preview.GetVerticalScroll().SetStartPoint(end);
                preview.GetVerticalScroll().SetEndPoint(start);
            }
        }

        // `isRendering` is set only here, after every position is final. The early returns and the
        // exception path leave it unchanged.
        AlignAllItems(preview);
        preview.isRendering = true;
    }
}
