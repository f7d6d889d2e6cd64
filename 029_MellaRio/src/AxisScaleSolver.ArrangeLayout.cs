/*
 * Lays out a chart view in one pass and ends by setting the view's IsLocked flag. It returns early
 * when there are no series or no points, and throws when the record table reports an error.
 * Otherwise it splits the series groups into a primary set and a secondary set, then carves space
 * for the title, the XAxis, TitleBox, YAxis and Legend elements and the plot area out of one
 * working rectangle, `rect`. Each step passes `rect` by ref, so every step shrinks what the next
 * one sees, and the order of the steps decides which element gets space first. The value extents
 * found in the middle are reused when ticks are thinned. Last, it sets anchor and center points
 * for the four axis-like elements from positions interpolated inside the plot area's final bounds,
 * then calls WalkTree.
 */
using System;
using System.Drawing;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// Arranges axes, titles, legend and plot area of a chart view
    /// </summary>
    /// <param name="view">Chart view to arrange</param>
    internal static void ArrangeLayout(ChartView view)
    {
        // The one canvas used for every text and label measurement in this method.
        Canvas canvas = view.GetCanvas();
        // The full series list is kept because the clipped XAxis layout and RenderChart use every
        // group, not only the primary ones.
        ElementList series = view.GetDataSeries();
        // With no series, or no points in any series, the method returns before touching any
        // layout state, and IsLocked is not set.
        if (view.GetDataSeries().Count == 0)
        {
            return;
        }
        if (GetLargestCount(view.GetDataSeries().InnerElements()) == 0)
        {
            return;
        }

        // ReadRecordTable reports problems as a string. Any non-empty result aborts with
        // ArgumentException before this method changes any layout state.
        string error = ReadRecordTable(view);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        // Split the series groups by axis
        ElementList primaryGroups = new ElementList(view);
        // Every group whose layout mode is not AxisKind.Primary lands in secondaryGroups, so any
        // other kind counts as secondary.
        ElementList secondaryGroups = new ElementList(view);
        foreach (ChartSeriesGroup group in series)
        {
            if (group.GetLayoutMode() == AxisKind.Primary)
            {
                primaryGroups.AttachElement(group);
            }
            else
            {
                secondaryGroups.AttachElement(group);
            }
        }

        // With YAxisView gridlines off and structured markers present, both axes are flagged as
        // clipped. The flag later triggers CopyState and CloneItems, makes the XAxis layout use
        // the full series list, and makes the YAxis take the XAxis ticks and margins.
        if (!view.GetYAxisView().ShowGridlines() && HasStructuredMarkers(view))
        {
            view.GetYAxis().isClipped = true;
            view.GetXAxis().isClipped = true;
        }
        // Both group lists are written before the panel layout is applied.
        WriteSheetRecords(view, primaryGroups, secondaryGroups);
        ApplyPanelLayout(view);

        // A non-empty first page list sets isSorted on the data series, and a non-empty last page
        // list sets isLocked.
        if (view.PageListView().First().Count > 0)
        {
            view.GetDataSeries().isSorted = true;
        }
        if (view.PageListView().Last().Count > 0)
        {
            view.GetDataSeries().isLocked = true;
        }
        // The pairing crosses over: the second groups and buckets are built from First(), and the
        // first groups and buckets from Last(). FirstBuckets later multiplies the XAxis label
        // extent.
        view.GetDataSeries().SetSecondGroups(ListLevelNodes(view.GetDataSeries().First()));
        view.GetDataSeries().SetFirstGroups(ListLevelNodes(view.GetDataSeries().Last()));
        view.GetDataSeries().SetSecondBuckets(SplitByLevel(view.GetDataSeries().First()));
        view.GetDataSeries().SetFirstBuckets(SplitByLevel(view.GetDataSeries().Last()));

        // Runs only when the YAxis clipped flag is set, either by the marker check above or by
        // earlier state on the axis.
        if (view.GetYAxis().isClipped)
        {
            CopyState(view.GetYAxis(), view.GetXAxis());
            CloneItems(view);
        }

        // The XAxis is cleaned against FirstGroups and the primary groups, and the YAxis against
        // SecondGroups and the secondary groups.
        DrawingUtils.RemoveInvalidEntries(view.GetXAxis(), view.GetDataSeries().FirstGroups(), primaryGroups);
        DrawingUtils.RemoveInvalidEntries(view.GetYAxis(), view.GetDataSeries().SecondGroups(), secondaryGroups);
        // This relies on primaryGroups holding at least one group.
        ChartSeriesGroup primaryGroup = primaryGroups.ElementAt(0);
        // When there are no secondary groups, this Default-kind group built with a null argument
        // is used. Later calls such as GetKind and IsLogicalType on secondaryGroup then always
        // have an object.
        ChartSeriesGroup secondaryGroup = new ChartSeriesGroup(view, null, PatternKind2.Default);
        if (secondaryGroups.Count > 0)
        {
            secondaryGroup = (ChartSeriesGroup)(object)secondaryGroups.ElementAt(0);
        }

        // Data labels pair the XAxis with the TitleBox for the primary groups, and the YAxis with
        // the Legend for the secondary groups.
        DrawingUtils.LayoutDataLabels(view.GetXAxis(), view.GetTitleBox(), primaryGroups, primaryGroup);
        DrawingUtils.LayoutDataLabels(view.GetYAxis(), view.GetLegend(), secondaryGroups, secondaryGroup);
        // These two flags steer every later measurement. Depending on the flag and the element,
        // the reserved area is either a column (20% of the width, 90% of the height) or a strip
        // (90% of the width, 20% of the height).
        bool primaryRotated = IsNavigationKey(primaryGroup.GetKind());
        bool secondaryRotated = IsNavigationKey(secondaryGroup.GetKind());
        WalkTreePair(view, primaryRotated, secondaryRotated);
        // The simple-formula result is stored on the chart border and also chooses single-item
        // positioning in the grid step below.
        bool simpleFormula = SheetLayout2.IsSimpleFormula(view);
        view.GetChartBorder().isSimpleLayout = simpleFormula;
        ApplyFormatting(view);

        // The working rectangle starts inset by EdgeMargin on every side. For example, a 600 by
        // 400 view with an EdgeMargin of 10 gives a 580 by 380 rectangle at (10, 10).
        Rectangle rect = new Rectangle(EdgeMargin, EdgeMargin,
            view.Width - EdgeMargin * 2,
            view.get_Height() - EdgeMargin * 2);

        // Chart title at the top
        if (view.GetSeriesFactory().HasLabel())
        {
            // The title may use up to 80% of the width and half the height, and is centred across
            // the full view width. A 200-wide title in a 600-wide view gets X = 200. The rectangle
            // then loses the title height plus ControlGap from its top.
            SizeF titleArea = new SizeF(rect.Width * 0.8f, rect.Height * 0.5f);
            Size titleSize = ElementRenderer.MeasureText(canvas, view.GetSeriesFactory(), titleArea);
            view.GetSeriesFactory().GetRenderer().initialBounds.X = (view.Width - titleSize.Width) / 2;
            view.GetSeriesFactory().GetRenderer().initialBounds.Y = EdgeMargin;
            view.GetSeriesFactory().GetRenderer().initialBounds.Size = titleSize;
            rect.Y += titleSize.Height + ControlGap;
            rect.Height -= titleSize.Height + ControlGap;
        }

        // Runs only when the grid is visible. Both branches shrink `rect` through their ref
        // parameter.
        if (view.IsGridVisible())
        {
            // A chart with no secondary groups whose primary group is a Doughnut or Pie, or whose
            // layout is simple, positions one series. Every other chart goes through BuildLayout
            // and cell-content positioning.
            if (secondaryGroups.Count == 0
                && (primaryGroup.GetKind() == PatternKind2.Doughnut
                    || primaryGroup.GetKind() == PatternKind2.Pie
                    || simpleFormula))
            {
                ChartSeriesGroup largest = primaryGroup;
                // This check uses NextToken, not GetKind. For Pie or PieOfPie, it scans the series
                // from index 1 for the one with the most points, comparing against the current
                // pick's value count. Skipped if either side is null. Example: the primary group
                // has 4 values, series 1 has 7 points and series 2 has 5, so series 1 is picked.
                if (primaryGroup.NextToken() == PatternKind2.Pie || primaryGroup.NextToken() == PatternKind2.PieOfPie)
                {
                    for (int index = 1; index < view.GetDataSeries().Count; index++)
                    {
                        if (view.GetDataSeries().ElementAt(index).PointsRef() != null
                            && largest.GetValues() != null
                            && view.GetDataSeries().ElementAt(index).PointsRef().Count > largest.GetValues().Count)
                        {
                            largest = view.GetDataSeries().ElementAt(index);
                        }
                    }
                }
                SheetLayout2.PositionItemInRect(canvas, view.GetChartBorder(), largest, ref rect);
            }
            else
            {
                BuildLayout(view);
                SheetLayout2.PositionCellContent(canvas, view.GetChartBorder(), ref rect);
            }
        }

        // Axis titles
        if (view.GetXAxis().Scroller().HasLabel())
        {
            // The XAxis title area is a column when primaryRotated and a strip otherwise.
            ApplyToggleState(view.GetXAxis(), primaryRotated);
            SizeF area = primaryRotated
                ? new SizeF(rect.Width * 0.2f, rect.Height * 0.9f)
                : new SizeF(rect.Width * 0.9f, rect.Height * 0.2f);
            Size size = ElementRenderer.MeasureText(canvas, view.GetXAxis().Scroller(), area);
            // isInteractive on the XAxis is cleared when exactly one of these holds: the TitleBox
            // status is Auto, or the TitleBox fits to the page. In any other case the flag is left
            // as it was.
            if (view.GetTitleBox().UpdateStatus() == AlignMode.Auto)
            {
                if (!view.GetTitleBox().FitToPage())
                {
                    view.GetXAxis().isInteractive = false;
                }
            }
            else if (view.GetTitleBox().FitToPage())
            {
                view.GetXAxis().isInteractive = false;
            }
            // Docking removes the measured title size from one edge of `rect`.
            DockChildToEdge(view.GetXAxis(), ref rect, primaryRotated, size);
        }

        if (view.GetTitleBox().Scroller().HasLabel())
        {
            // Mirrors the XAxis step with the area orientation swapped, and checks the XAxis
            // status and fit instead of the TitleBox ones.
            ApplyToggleState(view.GetTitleBox(), primaryRotated);
            SizeF area = primaryRotated
                ? new SizeF(rect.Width * 0.9f, rect.Height * 0.2f)
                : new SizeF(rect.Width * 0.2f, rect.Height * 0.9f);
            Size size = ElementRenderer.MeasureText(canvas, view.GetTitleBox().Scroller(), area);
            if (view.GetXAxis().UpdateStatus() == AlignMode.Auto)
            {
                if (!view.GetXAxis().FitToPage())
                {
                    view.GetTitleBox().isInteractive = false;
                }
            }
            else if (view.GetXAxis().FitToPage())
            {
                view.GetTitleBox().isInteractive = false;
            }
            DockChildToEdge(view.GetTitleBox(), ref rect, primaryRotated, size);
        }

        // The YAxis title is docked only when secondary groups exist. Its isInteractive is set to
        // the opposite of the TitleBox's when the two rotations differ, and to the opposite of the
        // XAxis's when they match.
        if (view.GetYAxis().Scroller().HasLabel() && secondaryGroups.Count > 0)
        {
            ApplyToggleState(view.GetYAxis(), secondaryRotated);
            SizeF area = secondaryRotated
                ? new SizeF(rect.Width * 0.2f, rect.Height * 0.9f)
                : new SizeF(rect.Width * 0.9f, rect.Height * 0.2f);
            Size size = ElementRenderer.MeasureText(canvas, view.GetYAxis().Scroller(), area);
            if (primaryRotated != secondaryRotated)
            {
                view.GetYAxis().isInteractive = !view.GetTitleBox().isInteractive;
            }
            else
            {
                view.GetYAxis().isInteractive = !view.GetXAxis().isInteractive;
            }
            DockChildToEdge(view.GetYAxis(), ref rect, secondaryRotated, size);
        }

        // The Legend follows the same rule with the partners swapped: it takes the opposite of the
        // XAxis when the rotations differ, and the opposite of the TitleBox when they match.
        if (view.GetLegend().Scroller().HasLabel() && secondaryGroups.Count > 0)
        {
            ApplyToggleState(view.GetLegend(), secondaryRotated);
            SizeF area = secondaryRotated
                ? new SizeF(rect.Width * 0.9f, rect.Height * 0.2f)
                : new SizeF(rect.Width * 0.2f, rect.Height * 0.9f);
            Size size = ElementRenderer.MeasureText(canvas, view.GetLegend().Scroller(), area);
            if (primaryRotated != secondaryRotated)
            {
                view.GetLegend().isInteractive = !view.GetXAxis().isInteractive;
            }
            else
            {
                view.GetLegend().isInteractive = !view.GetTitleBox().isInteractive;
            }
            DockChildToEdge(view.GetLegend(), ref rect, secondaryRotated, size);
        }

        // Plot area
        if (view.GetPlotArea().IsEnabled())
        {
            // For an enabled plot area, the selection bounds are the remaining rectangle moved
            // LargeGap up and left, with the width and height rounded half up.
            view.SetSelectionBounds(new Rectangle(rect.X - LargeGap, rect.Y - LargeGap,
                DrawingUtils.RoundHalfUp(rect.Width), DrawingUtils.RoundHalfUp(rect.Height)));
        }
        else
        {
            // A disabled plot area keeps its own stored bounds, which become both the selection
            // bounds and the clip bounds before they are corrected below.
            view.SetSelectionBounds(view.GetPlotArea().GetBounds());
            view.ClipBounds = view.GetPlotArea().GetBounds();
            Rectangle plotBounds = view.GetPlotArea().GetBounds();
            // A negative top is folded into the height. A top of -20 with a height of 300 becomes
            // a height of 280 at top 0.
            if (plotBounds.Y < 0)
            {
                TextBoxLayout plotArea = view.GetPlotArea();
                int height = plotArea.BoundsHeight();
                plotBounds = view.GetPlotArea().GetBounds();
                plotArea.BoundsHeight(height + plotBounds.Y);
                view.GetPlotArea().BoundsTop(0);
            }
            plotBounds = view.GetPlotArea().GetBounds();
            // A negative left is folded into the width in the same way.
            if (plotBounds.X < 0)
            {
                TextBoxLayout plotArea = view.GetPlotArea();
                int width = plotArea.BoundsWidth();
                plotBounds = view.GetPlotArea().GetBounds();
                plotArea.BoundsWidth(width + plotBounds.X);
                view.GetPlotArea().BoundsLeft(0);
            }
            // The right edge is capped at 4000. A left of 3500 with a width of 800 leaves a width
            // of 500.
            if (view.GetPlotArea().BoundsWidth() + view.GetPlotArea().BoundsLeft() > 4000)
            {
                view.GetPlotArea().BoundsWidth(4000 - view.GetPlotArea().BoundsLeft());
            }
            // The height is capped so that it plus GetLineCount stays within 4000.
            if (view.GetPlotArea().BoundsHeight() + view.GetPlotArea().GetLineCount() > 4000)
            {
                view.GetPlotArea().BoundsHeight(4000 - view.GetPlotArea().GetLineCount());
            }

            // The rectangle is rebuilt from the plot area's computed values and shifted by
            // LargeGap. It is then cut so the right and bottom edges stay LargeGap inside the
            // view. With a view width of 600, a LargeGap of 5, X = 100 and a width of 520, the
            // width becomes 495.
            rect.X = view.GetPlotArea().ComputeLeft();
            rect.Y = view.GetPlotArea().ComputeTop();
            rect.Width = view.GetPlotArea().ComputeWidth();
            rect.Height = view.GetPlotArea().ComputeHeight();
            rect.X += LargeGap;
            rect.Y += LargeGap;
            if (rect.Right + LargeGap > view.Width)
            {
                rect.Width = view.Width - LargeGap - rect.X;
            }
            if (rect.Bottom + LargeGap > view.get_Height())
            {
                rect.Height = view.get_Height() - LargeGap - rect.Y;
            }

            // Each element that has a label, and that was docked above under the same conditions,
            // is aligned to the new rectangle.
            if (view.GetXAxis().Scroller().HasLabel())
            {
                AlignToAnchor(view.GetXAxis(), rect, primaryRotated);
            }
            if (view.GetYAxis().Scroller().HasLabel() && secondaryGroups.Count > 0)
            {
                AlignToAnchor(view.GetYAxis(), rect, secondaryRotated);
            }
            if (view.GetTitleBox().Scroller().HasLabel())
            {
                AlignToAnchor(view.GetTitleBox(), rect, primaryRotated);
            }
            if (view.GetLegend().Scroller().HasLabel() && secondaryGroups.Count > 0)
            {
                AlignToAnchor(view.GetLegend(), rect, secondaryRotated);
            }
        }

        // outer records the rectangle before any axis label space is taken. Every later padding
        // check measures against it.
        Rectangle outer = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        // This initial plot bounds value is overwritten with the final rectangle near the end.
        view.GetPlotArea().initialBounds = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        bool panesReset = false;
        bool numericCategory = CanEvaluateCell(view.GetXAxis()) || IsNumericCategory(view.GetChartType());

        // Printing reserves row-header and footer space.
        if (view.IsPrinting())
        {
            BuildRows(view);
            // With neither group rotated and neither axis using a vertical primary scale, both
            // axes are reset to index 0 with no fill or line panes. panesReset then skips the
            // XAxis and YAxis label arrangement below.
            if (!primaryRotated && !secondaryRotated
                && view.GetXAxis().PrimaryScale() != Orientation2.Vertical
                && view.GetYAxis().PrimaryScale() != Orientation2.Vertical)
            {
                view.GetXAxis().selectedIndex = 0;
                view.HorizontalBarView().SetFillKind(PaneKind.None);
                view.HorizontalBarView().SetLineKind(PaneKind.None);
                view.GetYAxis().selectedIndex = 0;
                view.GetYAxisView().SetFillKind(PaneKind.None);
                view.GetYAxisView().SetLineKind(PaneKind.None);
                panesReset = true;
            }

            // Example: a 40 by 20 header and a 15-high footer move X right by 40 and cut the width
            // by 40 and the height by 35. Y is unchanged, so the height comes off the bottom.
            Size headerSize = SheetPrinter.MeasureRowHeaders(canvas, view.GetRenderOptions(), rect);
            view.GetRenderOptions().SetSize(headerSize);
            int footerHeight = SheetPrinter.MeasureHeight(canvas, view.GetRenderOptions(), rect);
            view.GetRenderOptions().SetPadding(footerHeight);
            int reserved = headerSize.Height + footerHeight;
            rect.X += headerSize.Width;
            rect.Width -= headerSize.Width;
            rect.Height -= reserved;
            // Numeric categories get a render-options band starting at the new bottom edge, and
            // one more ControlGap is removed.
            if (numericCategory)
            {
                view.GetRenderOptions().bounds.X = rect.X;
                view.GetRenderOptions().bounds.Y = rect.Bottom;
                view.GetRenderOptions().bounds.Width = rect.Width;
                rect.Height -= ControlGap;
            }
        }

        // Value ranges
        int primaryCount = GetLargestCount(primaryGroups.InnerElements());
        // The largest point counts per group set feed the axis layout measurement.
        int secondaryCount = GetLargestCount(secondaryGroups.InnerElements());
        bool hasExtent = false;
        double minimum;
        double maximum;
        // Without matching sequences, the extent comes from the primary groups only. Otherwise
        // both sets are combined against the first valid range, stored on the view as MinimumX and
        // MaximumX, and that range becomes ActiveAxis. minimum and maximum are out parameters, so
        // they are assigned on both branches.
        if (!MatchSequences(view, primaryGroups.InnerElements(), secondaryGroups.InnerElements()))
        {
            hasExtent = TryGetExtent(primaryGroups.InnerElements(), out minimum, out maximum, view.GetTitleBox());
        }
        else
        {
            ChartLayout firstRange = FirstValidRange(view);
            hasExtent = TryGetBounds(primaryGroups.InnerElements(), secondaryGroups.InnerElements(), out minimum, out maximum, firstRange);
            view.MinimumX = minimum;
            view.MaximumX = maximum;
            view.IsInitialized = true;
            view.ActiveAxis = firstRange;
        }

        // These four TitleBox settings are captured before any layout changes them. The
        // tick-thinning step passes them back when it rebuilds the ticks.
        bool titleGridlines = view.GetTitleBox().PrintGridlines();
        bool titleDraft = view.GetTitleBox().DraftQuality();
        bool titleCentered = view.GetTitleBox().CenterVertically();
        bool titleComments = view.GetTitleBox().PrintComments();

        // IsInitialized may also be true from earlier state on the view, not only from the branch
        // above. In that case the column layout goes to the Legend or the TitleBox, depending on
        // ActiveAxis.
        if (view.IsInitialized)
        {
            if (view.ActiveAxis != view.GetTitleBox())
            {
                LayoutColumn(canvas, view.GetLegend(), maximum, minimum, hasExtent, view.GetLegend().tickValues,
                    secondaryGroup.GetKind(), rect, secondaryRotated, secondaryGroups.ElementAt(0));
            }
            else
            {
                LayoutColumn(canvas, view.GetTitleBox(), maximum, minimum, hasExtent, view.GetTitleBox().tickValues,
                    primaryGroup.GetKind(), rect, primaryRotated, primaryGroups.ElementAt(0));
            }

            // When both groups are logical types, each side is laid out again from its own extent
            // and its cached values are copied.
            if (primaryGroup.IsLogicalType() && secondaryGroup.IsLogicalType())
            {
                double low;
                double high;
                bool found = TryGetExtent(primaryGroups.InnerElements(), out low, out high, view.GetTitleBox());
                LayoutColumn(canvas, view.GetTitleBox(), high, low, found, view.GetTitleBox().tickValues,
                    primaryGroup.GetKind(), rect, primaryRotated, primaryGroups.ElementAt(0));
                found = TryGetExtent(secondaryGroups.InnerElements(), out low, out high, view.GetLegend());
                LayoutColumn(canvas, view.GetLegend(), high, low, found, view.GetLegend().tickValues,
                    secondaryGroup.GetKind(), rect, secondaryRotated, secondaryGroups.ElementAt(0));
                CopyCachedValues(view.GetTitleBox());
                CopyCachedValues(view.GetLegend());
            }

            ChartLayout lastRange = LastValidRange(view);
            // The active axis is then synchronised with the last valid range.
            CopyState(lastRange, view.ActiveAxis);
        }
        else if (primaryGroup.GetKind() != PatternKind2.Doughnut && primaryGroup.GetKind() != PatternKind2.Pie)
        {
            // Without initialisation, Doughnut and Pie primary groups get no TitleBox column
            // layout.
            LayoutColumn(canvas, view.GetTitleBox(), maximum, minimum, hasExtent, view.GetTitleBox().tickValues,
                primaryGroup.GetKind(), rect, primaryRotated, primaryGroups.ElementAt(0));
        }

        // The XAxis settings are captured for the same reason as the TitleBox ones, and are reused
        // when XAxis ticks are redone and by RenderChart.
        bool xGridlines = view.GetXAxis().PrintGridlines();
        bool xDraft = view.GetXAxis().DraftQuality();
        bool xCentered = view.GetXAxis().CenterVertically();
        bool xComments = view.GetXAxis().PrintComments();
        new ElementList(view);
        // A clipped XAxis lays out regions over every series group, not only the primary groups.
        if (!view.GetXAxis().isClipped)
        {
            LayoutRegions(canvas, view.GetXAxis(), view.GetXAxis().tickValues, rect, primaryGroup.GetKind(), primaryGroups, primaryRotated);
        }
        else
        {
            LayoutRegions(canvas, view.GetXAxis(), view.GetXAxis().tickValues, rect, primaryGroup.GetKind(), series, primaryRotated);
        }

        // Primary axis labels
        if (!DrawingUtils.IsDegenerate(rect) && view.GetTitleBox().ShowGridlines() && !primaryGroup.IsLogicalType())
        {
            // The TitleBox labels and legend panel are measured, and ArrangeInRect takes their
            // space from `rect`.
            ComputeLayoutState(view.GetTitleBox(), view.GetXAxis(), primaryGroups, view);
            Size labelSize = CellRenderer3.MeasureSeriesLabels(canvas, view.GetTitleBox(), primaryGroup, primaryRotated);
            ApplyAlternateToggle(view.GetTitleBox(), primaryRotated);
            SizeF panelArea = primaryRotated
                ? new SizeF(rect.Width * 0.9f, rect.Height * 0.2f)
                : new SizeF(rect.Width * 0.2f, rect.Height * 0.9f);
            Size panelSize = ElementRenderer.MeasureElement(view, view.GetTitleBox().LegendPanel(), panelArea, outer);
            ArrangeInRect(view, canvas, view.GetTitleBox(), labelSize, panelSize, ref rect, primaryRotated);
        }

        // Skipped when the printing branch reset the panes.
        if (!DrawingUtils.IsDegenerate(rect) && !panesReset && view.GetXAxis().ShowGridlines() && !primaryGroup.IsLogicalType())
        {
            ComputeLayoutState(view.GetXAxis(), view.GetTitleBox(), primaryGroups, view);
            // A rectangle 15 or less high, or no higher than the label width, counts as compact.
            // In that case the measuring area is enlarged by twice that width, and ArrangeInRect
            // is skipped so that `rect` keeps its size.
            bool compact = rect.Height <= 15 || rect.Height <= view.GetXAxis().Renderer().MeasuredWidth();
            Rectangle labelArea = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
            if (compact)
            {
                labelArea.Height += 2 * (int)view.GetXAxis().Renderer().MeasuredWidth();
            }
            Size axisSize = CellRenderer3.MeasureLayout(canvas, view.GetXAxis(), labelArea, primaryCount, primaryRotated, primaryGroup);
            // The extent is truncated after adding 0.5, so it is rounded: 12.3 + 2 + 3 + 0.5 gives
            // 17. With n first buckets it grows to n + 1 times, so 2 buckets turn 17 into 51.
            int axisExtent = (int)(view.GetXAxis().Renderer().MeasuredWidth() + view.GetXAxis().LabelPrecision() + view.GetXAxis().LabelDigits() + 0.5);
            if (view.GetDataSeries().FirstBuckets() != null)
            {
                axisExtent += axisExtent * view.GetDataSeries().FirstBuckets().Length;
            }
            // Bar and BarStacked kinds also reserve the height of the XAxis legend panel.
            if (primaryGroup.GetKind() == PatternKind2.BarStacked || primaryGroup.GetKind() == PatternKind2.Bar)
            {
                ApplyAlternateToggle(view.GetXAxis(), primaryRotated);
                SizeF panelArea = primaryRotated
                    ? new SizeF(rect.Width * 0.2f, rect.Height * 0.9f)
                    : new SizeF(rect.Width * 0.9f, rect.Height * 0.2f);
                Size panelSize = ElementRenderer.MeasureElement(view, view.GetXAxis().LegendPanel(), panelArea, outer);
                axisExtent += panelSize.Height;
            }
            if (!compact)
            {
                ArrangeInRect(view, canvas, view.GetXAxis(), axisSize, axisExtent, ref rect, primaryRotated);
            }
        }

        // Secondary axis labels
        if (secondaryGroups.Count > 0)
        {
            // Without an initialised shared range, the Legend column is laid out from the
            // secondary extent alone.
            if (!view.IsInitialized)
            {
                double secondaryMinimum;
                double secondaryMaximum;
                bool found = TryGetExtent(secondaryGroups.InnerElements(), out secondaryMinimum, out secondaryMaximum, view.GetLegend());
                LayoutColumn(canvas, view.GetLegend(), secondaryMaximum, secondaryMinimum, found, view.GetLegend().tickValues,
                    secondaryGroup.GetKind(), rect, secondaryRotated, secondaryGroups.ElementAt(0));
            }
            BuildSeries(view.GetLegend(), secondaryGroups);

            if (!view.GetXAxis().isClipped)
            {
                LayoutRegions(canvas, view.GetYAxis(), view.GetYAxis().tickValues, rect, secondaryGroup.GetKind(), secondaryGroups, secondaryRotated);
            }
            else
            {
                // A clipped XAxis hands its ticks to the YAxis. Its left, bottom, top and right
                // margins become the YAxis lower limit, upper limit, lower bound and upper bound,
                // in that order.
                view.GetYAxis().tickValues = view.GetXAxis().tickValues;
                view.GetYAxis().LowerLimit(view.GetXAxis().LeftMargin());
                view.GetYAxis().UpperLimit(view.GetXAxis().BottomMargin());
                view.GetYAxis().LowerBound(view.GetXAxis().TopMargin());
                view.GetYAxis().UpperBound(view.GetXAxis().RightMargin());
            }
            BuildSeries(view.GetYAxis(), secondaryGroups);

            if (!DrawingUtils.IsDegenerate(rect) && view.GetLegend().ShowGridlines() && !secondaryGroup.IsLogicalType())
            {
                ComputeLayoutState(view.GetLegend(), view.GetYAxis(), secondaryGroups, view);
                Size labelSize = CellRenderer3.MeasureSeriesLabels(canvas, view.GetLegend(), secondaryGroup, secondaryRotated);
                ApplyAlternateToggle(view.GetLegend(), secondaryRotated);
                SizeF panelArea = secondaryRotated
                    ? new SizeF(rect.Width * 0.9f, rect.Height * 0.2f)
                    : new SizeF(rect.Width * 0.2f, rect.Height * 0.9f);
                Size panelSize = ElementRenderer.MeasureElement(view, view.GetLegend().LegendPanel(), panelArea, outer);
                // When the Legend's selectedIndex is not 3 and equals that of the XAxis (rotations
                // differ) or the TitleBox (rotations match), it is reset to 0.
                if (primaryRotated != secondaryRotated)
                {
                    if (view.GetLegend().selectedIndex != 3 && view.GetLegend().selectedIndex == view.GetXAxis().selectedIndex)
                    {
                        view.GetLegend().selectedIndex = 0;
                    }
                }
                else if (view.GetLegend().selectedIndex != 3 && view.GetLegend().selectedIndex == view.GetTitleBox().selectedIndex)
                {
                    view.GetLegend().selectedIndex = 0;
                }
                ArrangeInRect(view, canvas, view.GetLegend(), labelSize, panelSize, ref rect, secondaryRotated);
            }

            // The YAxis mirrors the XAxis sizing but has no compact check, so it always arranges
            // when it runs.
            if (!DrawingUtils.IsDegenerate(rect) && !panesReset && view.GetYAxis().ShowGridlines() && !secondaryGroup.IsLogicalType())
            {
                ComputeLayoutState(view.GetYAxis(), view.GetLegend(), secondaryGroups, view);
                Size axisSize = CellRenderer3.MeasureLayout(canvas, view.GetYAxis(), rect, secondaryCount, secondaryRotated, secondaryGroup);
                int axisExtent = (int)(view.GetYAxis().Renderer().MeasuredWidth() + view.GetYAxis().LabelPrecision() + view.GetYAxis().LabelDigits() + 0.5);
                if (secondaryGroup.GetKind() == PatternKind2.BarStacked || secondaryGroup.GetKind() == PatternKind2.Bar)
                {
                    ApplyAlternateToggle(view.GetYAxis(), secondaryRotated);
                    SizeF panelArea = secondaryRotated
                        ? new SizeF(rect.Width * 0.2f, rect.Height * 0.9f)
                        : new SizeF(rect.Width * 0.9f, rect.Height * 0.2f);
                    Size panelSize = ElementRenderer.MeasureElement(view, view.GetYAxis().LegendPanel(), panelArea, outer);
                    axisExtent += panelSize.Height;
                }
                // Same collision rule as the Legend, but with the partners swapped.
                if (primaryRotated != secondaryRotated)
                {
                    if (view.GetYAxis().selectedIndex != 3 && view.GetYAxis().selectedIndex == view.GetTitleBox().selectedIndex)
                    {
                        view.GetYAxis().selectedIndex = 0;
                    }
                }
                else if (view.GetYAxis().selectedIndex != 3 && view.GetYAxis().selectedIndex == view.GetXAxis().selectedIndex)
                {
                    view.GetYAxis().selectedIndex = 0;
                }
                ArrangeInRect(view, canvas, view.GetYAxis(), axisSize, axisExtent, ref rect, secondaryRotated);
            }
        }

        // Keep room for labels that overhang the plot area
        if (!DrawingUtils.IsDegenerate(rect) && view.GetTitleBox().ShowGridlines()
            && view.GetTitleBox().Scaling() != Alignment6.None && !primaryGroup.IsLogicalType())
        {
            // The same compact test skips the padding. ComputeLabelPadding fills padX and padY.
            // Example: outer.Y 50, rect.Y 52 and padY 7.6 give a shift of (int)5.6 = 5, so Y
            // becomes 57 and the height drops by 5.
            bool tooSmall = rect.Height <= 15 || rect.Height <= view.GetTitleBox().Renderer().MeasuredWidth();
            if (!tooSmall)
            {
                CellRenderer3.ComputeLabelPadding(canvas, view.GetTitleBox(), primaryGroup, primaryRotated);
                float padX = view.GetTitleBox().padX;
                float padY = view.GetTitleBox().padY;
                // Rotated labels pad the left by padX and the right by padY. Unrotated labels pad
                // the top by padY and the bottom by padX.
                if (primaryRotated)
                {
                    if (rect.X - outer.X < padX)
                    {
                        int shift = (int)(padX - (rect.X - outer.X));
                        rect.X += shift;
                        rect.Width -= shift;
                    }
                    if (outer.Right - rect.Right < padY)
                    {
                        int shift = (int)(padY - (outer.Right - rect.Right));
                        rect.Width -= shift;
                    }
                }
                else
                {
                    if (rect.Y - outer.Y < padY)
                    {
                        int shift = (int)(padY - (rect.Y - outer.Y));
                        rect.Y += shift;
                        rect.Height -= shift;
                    }
                    if (outer.Bottom - rect.Bottom < padX)
                    {
                        int shift = (int)(padX - (outer.Bottom - rect.Bottom));
                        rect.Height -= shift;
                    }
                }
            }
        }

        // The XAxis padding uses the opposite orientation to the TitleBox and runs only when a pad
        // is positive.
        if (!DrawingUtils.IsDegenerate(rect) && view.GetXAxis().ShowGridlines()
            && view.GetXAxis().Scaling() != Alignment6.None && !primaryGroup.IsLogicalType()
            && (view.GetXAxis().padX > 0f || view.GetXAxis().padY > 0f))
        {
            float padX = view.GetXAxis().padX;
            float padY = view.GetXAxis().padY;
            if (!primaryRotated)
            {
                if (rect.X - outer.X < padX)
                {
                    int shift = (int)(padX - (rect.X - outer.X));
                    rect.X += shift;
                    rect.Width -= shift;
                }
                if (outer.Right - rect.Right < padY)
                {
                    int shift = (int)(padY - (outer.Right - rect.Right));
                    rect.Width -= shift;
                }
            }
            else
            {
                if (rect.Y - outer.Y < padY)
                {
                    int shift = (int)(padY - (rect.Y - outer.Y));
                    rect.Y += shift;
                    rect.Height -= shift;
                }
                if (outer.Bottom - rect.Bottom < padX)
                {
                    int shift = (int)(padX - (outer.Bottom - rect.Bottom));
                    rect.Height -= shift;
                }
            }
        }

        if (secondaryGroups.Count > 0)
        {
            if (!DrawingUtils.IsDegenerate(rect) && view.GetLegend().ShowGridlines()
                && view.GetLegend().Scaling() != Alignment6.None && !secondaryGroup.IsLogicalType())
            {
                if (secondaryRotated)
                {
                    // Half the Legend tick width is kept on each side. A tickWidth of 20 with only
                    // 4 pixels of room gives a shift of 6.
                    float half = view.GetLegend().tickWidth / 2f;
                    if (rect.X - outer.X < half)
                    {
                        int shift = (int)(half - (rect.X - outer.X));
                        rect.X += shift;
                        rect.Width -= shift;
                    }
                    if (outer.Right - rect.Right < half)
                    {
                        int shift = (int)(half - (outer.Right - rect.Right));
                        rect.Width -= shift;
                    }
                }
                else
                {
                    float half = view.GetLegend().tickHeight / 2f;
                    if (rect.Y - outer.Y < half)
                    {
                        int shift = (int)(half - (rect.Y - outer.Y));
                        rect.Y += shift;
                        rect.Height -= shift;
                    }
                    if (outer.Bottom - rect.Bottom < half)
                    {
                        int shift = (int)(half - (outer.Bottom - rect.Bottom));
                        rect.Height -= shift;
                    }
                }
            }

            if (!DrawingUtils.IsDegenerate(rect) && view.GetYAxis().ShowGridlines()
                && view.GetYAxis().Scaling() != Alignment6.None && !secondaryGroup.IsLogicalType()
                && (view.GetYAxis().padX > 0f || view.GetYAxis().padY > 0f))
            {
                // The gate checks the YAxis pads, but the shift uses half the tick size. The
                // orientation is opposite to the Legend's.
                if (!secondaryRotated)
                {
                    float half = view.GetYAxis().tickWidth / 2f;
                    if (rect.X - outer.X < half)
                    {
                        int shift = (int)(half - (rect.X - outer.X));
                        rect.X += shift;
                        rect.Width -= shift;
                    }
                    if (outer.Right - rect.Right < half)
                    {
                        int shift = (int)(half - (outer.Right - rect.Right));
                        rect.Width -= shift;
                    }
                }
                else
                {
                    float half = view.GetYAxis().tickHeight / 2f;
                    if (rect.Y - outer.Y < half)
                    {
                        int shift = (int)(half - (rect.Y - outer.Y));
                        rect.Y += shift;
                        rect.Height -= shift;
                    }
                    if (outer.Bottom - rect.Bottom < half)
                    {
                        int shift = (int)(half - (outer.Bottom - rect.Bottom));
                        rect.Height -= shift;
                    }
                }
            }
        }

        // The view bounds are set before ArrangeRegions, which may still change `rect` through its
        // ref parameter.
        view.SetBounds(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
        if (!DrawingUtils.IsDegenerate(rect))
        {
            ArrangeRegions(canvas, view, primaryGroup, secondaryGroup, ref rect);
        }
        // The plot area's initial bounds now take the final rectangle, and the chart border is
        // centred in it.
        view.GetPlotArea().initialBounds = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        SheetLayout2.CenterInRect(view.GetChartBorder(), rect);

        // Each element docked earlier is centred on its parent under the same conditions it was
        // docked under.
        if (view.GetXAxis().Scroller().HasLabel())
        {
            CenterOnParent(view.GetXAxis(), primaryRotated);
        }
        if (view.GetTitleBox().Scroller().HasLabel())
        {
            CenterOnParent(view.GetTitleBox(), primaryRotated);
        }
        if (view.GetYAxis().Scroller().HasLabel() && secondaryGroups.Count > 0)
        {
            CenterOnParent(view.GetYAxis(), secondaryRotated);
        }
        if (view.GetLegend().Scroller().HasLabel() && secondaryGroups.Count > 0)
        {
            CenterOnParent(view.GetLegend(), secondaryRotated);
        }

        // Thin out ticks that do not fit
        if (!DrawingUtils.IsDegenerate(rect) && view.GetTitleBox().ShowGridlines() && !primaryGroup.IsLogicalType())
        {
            // A cramped rectangle needs more than 2 ticks and any other needs more than 3. If the
            // labels span more than the nonzero space, the ticks are cleared and rebuilt with the
            // captured settings. Example: 6 ticks, a span of 420 and 300 available trigger a
            // rebuild.
            int span = MeasureTickLabels(canvas, view.GetTitleBox(), primaryRotated, primaryGroup, rect);
            int available = primaryRotated ? rect.Width : rect.Height;
            bool cramped = rect.Height <= 15 || rect.Height <= view.GetTitleBox().Renderer().MeasuredWidth();
            int minimumTicks = cramped ? 2 : 3;
            if (titleGridlines && view.GetTitleBox().tickValues.Count > minimumTicks && span > available && available != 0)
            {
                double previousMargin = view.GetTitleBoxView().LeftMargin();
                view.GetTitleBox().tickValues.Clear();
                view.GetTitleBox().FitToPageEnabled(titleGridlines);
                view.GetTitleBox().ShowGridlinesEnabled(titleDraft);
                view.GetTitleBox().ZoomEnabled(titleCentered);
                view.GetTitleBox().CenterVertically(titleComments);
                LayoutColumn(canvas, view.GetTitleBox(), maximum, minimum, hasExtent, view.GetTitleBox().tickValues,
                    primaryGroup.GetKind(), rect, primaryRotated, primaryGroups.ElementAt(0));
                // If the rebuilt ticks widened the margin, the series labels are measured again.
                if (view.GetTitleBox().LeftMargin() > previousMargin)
                {
                    CellRenderer3.MeasureSeriesLabels(canvas, view.GetTitleBox(), primaryGroup, primaryRotated);
                }
            }
        }

        // Only for BarStacked with an enabled plot area. The XAxis labels are always measured as
        // rotated, then rebuilt the same way when they do not fit.
        if (view.GetPlotArea().IsEnabled() && view.GetXAxis().ShowGridlines() && primaryGroup.GetKind() == PatternKind2.BarStacked)
        {
            int span = MeasureTickLabels(canvas, view.GetXAxis(), true, primaryGroup, rect);
            int available = primaryRotated ? rect.Width : rect.Height;
            if (xGridlines && view.GetXAxis().tickValues.Count > 3 && span > available && available != 0)
            {
                view.GetXAxis().tickValues.Clear();
                view.GetXAxis().FitToPageEnabled(xGridlines);
                view.GetXAxis().ShowGridlinesEnabled(xDraft);
                view.GetXAxis().ZoomEnabled(xCentered);
                view.GetXAxis().CenterVertically(xComments);
                LayoutRegions(canvas, view.GetXAxis(), view.GetXAxis().tickValues, rect, primaryGroup.GetKind(), primaryGroups, primaryRotated);
            }
        }

        // A rotated primary group with TitleBox gridlines has its ticks solved against the plot
        // width.
        if (!DrawingUtils.IsDegenerate(rect) && primaryRotated && titleGridlines)
        {
            SolveTicks(view.GetTitleBox(), maximum, minimum, view.GetChartType(), rect.Width, primaryRotated,
                series.ElementAt(0), titleCentered, titleComments, titleGridlines);
        }

        // RenderChart receives both sets of captured settings, not the values after any rebuild.
        if (!DrawingUtils.IsDegenerate(rect) && IsNewlineCode(view.GetChartType()))
        {
            ChartRenderer2.RenderChart(canvas, series, rect, series.MaxChildCount(),
                xGridlines, xDraft, xCentered, xComments,
                titleGridlines, titleDraft, titleCentered, titleComments);
        }

        // Axis line positions
        view.GetPlotArea().Layout();
        // From here on, `rect` is the plot area's bounds after Layout, and every position below is
        // taken inside it.
        rect = view.GetPlotArea().currentBounds;
        // Only the TitleBox results are kept, as titleX and titleY. The Legend results are
        // discarded, and ScrollerSource runs between calls.
        float titleX = InterpolateValue(view.GetTitleBox(), rect.X, rect.Width, primaryRotated);
        view.GetTitleBox().ScrollerSource();
        InterpolateValue(view.GetLegend(), rect.X, rect.Width, secondaryRotated);
        view.GetLegend().ScrollerSource();
        float titleY = InterpolateValue(view.GetTitleBox(), rect.Y, rect.Height, primaryRotated);
        InterpolateValue(view.GetLegend(), rect.Y, rect.Height, secondaryRotated);
        float xAxisY = InterpolateAxisPosition(view.GetXAxis(), rect.Y, rect.Height, primaryRotated, primaryGroups);
        InterpolateAxisPosition(view.GetYAxis(), rect.Y, rect.Height, secondaryRotated, secondaryGroups);
        float xAxisX;
        // Bar kinds interpolate the XAxis position with the rotation flag inverted.
        if (primaryGroup.GetKind() == PatternKind2.Bar || primaryGroup.GetKind() == PatternKind2.BarStacked)
        {
            xAxisX = InterpolateValue(view.GetXAxis(), rect.X, rect.Width, !primaryRotated);
        }
        else
        {
            xAxisX = InterpolateAxisPosition(view.GetXAxis(), rect.X, rect.Width, primaryRotated, primaryGroups);
        }
        if (secondaryGroup.GetKind() == PatternKind2.Bar || secondaryGroup.GetKind() == PatternKind2.BarStacked)
        {
            InterpolateValue(view.GetYAxis(), rect.X, rect.Width, !secondaryRotated);
        }
        else
        {
            InterpolateAxisPosition(view.GetYAxis(), rect.X, rect.Width, secondaryRotated, secondaryGroups);
        }

        // Rotated, the XAxis line is vertical at titleX and anchors at the bottom unless it fits
        // to page. Unrotated, it is horizontal at titleY and anchors on the left unless it fits to
        // page.
        if (primaryRotated)
        {
            PointF top = new PointF(titleX, rect.Y);
            PointF bottom = new PointF(titleX, rect.Bottom);
            if (!view.GetXAxis().FitToPage())
            {
                view.GetXAxis().AnchorPoint(bottom);
                view.GetXAxis().CenterPoint(top);
            }
            else
            {
                view.GetXAxis().AnchorPoint(top);
                view.GetXAxis().CenterPoint(bottom);
            }
        }
        else
        {
            PointF left = new PointF(rect.X, titleY);
            PointF right = new PointF(rect.Right, titleY);
            if (view.GetXAxis().FitToPage())
            {
                view.GetXAxis().AnchorPoint(right);
                view.GetXAxis().CenterPoint(left);
            }
            else
            {
                view.GetXAxis().AnchorPoint(left);
                view.GetXAxis().CenterPoint(right);
            }
        }

        // The YAxis uses the same titleX and titleY as the XAxis, not positions of its own.
        if (secondaryRotated)
        {
            PointF top = new PointF(titleX, rect.Y);
            PointF bottom = new PointF(titleX, rect.Bottom);
            if (!view.GetYAxis().FitToPage())
            {
                view.GetYAxis().AnchorPoint(bottom);
                view.GetYAxis().CenterPoint(top);
            }
            else
            {
                view.GetYAxis().AnchorPoint(top);
                view.GetYAxis().CenterPoint(bottom);
            }
        }
        else
        {
            PointF left = new PointF(rect.X, titleY);
            PointF right = new PointF(rect.Right, titleY);
            if (view.GetYAxis().FitToPage())
            {
                view.GetYAxis().AnchorPoint(right);
                view.GetYAxis().CenterPoint(left);
            }
            else
            {
                view.GetYAxis().AnchorPoint(left);
                view.GetYAxis().CenterPoint(right);
            }
        }

        // The TitleBox line crosses at the XAxis position: horizontal at xAxisY when rotated,
        // vertical at xAxisX otherwise. FitToPage reverses the ends.
        if (primaryRotated)
        {
            PointF left = new PointF(rect.X, xAxisY);
            PointF right = new PointF(rect.Right, xAxisY);
            if (view.GetTitleBox().FitToPage())
            {
                view.GetTitleBox().AnchorPoint(right);
                view.GetTitleBox().CenterPoint(left);
            }
            else
            {
                view.GetTitleBox().AnchorPoint(left);
                view.GetTitleBox().CenterPoint(right);
            }
        }
        else
        {
            PointF top = new PointF(xAxisX, rect.Y);
            PointF bottom = new PointF(xAxisX, rect.Bottom);
            if (!view.GetTitleBox().FitToPage())
            {
                view.GetTitleBox().AnchorPoint(bottom);
                view.GetTitleBox().CenterPoint(top);
            }
            else
            {
                view.GetTitleBox().AnchorPoint(top);
                view.GetTitleBox().CenterPoint(bottom);
            }
        }

        // The Legend reuses the XAxis positions in the same way as the TitleBox.
        if (secondaryRotated)
        {
            PointF left = new PointF(rect.X, xAxisY);
            PointF right = new PointF(rect.Right, xAxisY);
            if (view.GetLegend().FitToPage())
            {
                view.GetLegend().AnchorPoint(right);
                view.GetLegend().CenterPoint(left);
            }
            else
            {
                view.GetLegend().AnchorPoint(left);
                view.GetLegend().CenterPoint(right);
            }
        }
        else
        {
            PointF top = new PointF(xAxisX, rect.Y);
            PointF bottom = new PointF(xAxisX, rect.Bottom);
            if (!view.GetLegend().FitToPage())
            {
                view.GetLegend().AnchorPoint(bottom);
                view.GetLegend().CenterPoint(top);
            }
            else
            {
                view.GetLegend().AnchorPoint(top);
                view.GetLegend().CenterPoint(bottom);
            }
        }

        // IsLocked is set only here, after a full layout pass.
        WalkTree(view);
        view.IsLocked = true;
    }
}
