/*
 * Lays out a chart-style page preview held in A_0 by shrinking one working rectangle, bounds, as
 * each element claims space. Series are split into a primary and a secondary group by axis kind,
 * and the four axis objects (HorizontalBar, VerticalBar, RulerTopHost, RulerLeftHost) get their
 * values from LayoutAxis or ReadArrayValues before their labels are measured, because label sizes
 * depend on those values. Title, legends, row headers, axis labels and tick padding then either
 * take space out of bounds or widen the clip rectangle on A_0. The final bounds are written to the
 * clip, ViewBounds and the overlay, and each axis gets its start and end points from them.
 */
using System;
using System.Drawing;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Returns with A_0 untouched when there are no segments or the widest group is zero. It throws
    /// ArgumentException when validation reports a message. Otherwise it mutates A_0 throughout and
    /// sets ClipEnabled only as its last step, so an exception part way through leaves the layout
    /// half applied.
    /// </summary>
    internal static void ArrangeLayout(PagePreview A_0)
    {
        Canvas canvas = A_0.Canvas;
        SegmentCollection segments = A_0.PageListHost();
        if (A_0.PageListHost().Count == 0) return;
        // A group width of zero means there is nothing to lay out, so the method leaves before any
        // axis is touched.
        if (MaxGroupWidth(A_0.PageListHost().Items) == 0) return;
        // Validation runs before any state on A_0 changes, so a rejected table leaves the preview
        // exactly as it was.
        string error = SerializeTable(A_0);
        if (error != "") throw new ArgumentException(error);

        // Each series goes to exactly one group: those whose Visibility is AxisKind.Primary go to
        // primary and all others go to secondary. Much of the code below tests secondary.Count ==
        // 0 to mean a chart with a single axis group.
        SegmentCollection primary = new SegmentCollection(A_0);
        SegmentCollection secondary = new SegmentCollection(A_0);
        foreach (ChartSeries2 series in segments)
        {
            if (series.Visibility() == AxisKind.Primary) primary.Attach(series);
            else secondary.Attach(series);
        }
        if (!A_0.VerticalBarView().ShowGridlines() && IsSimpleReference(A_0))
        {
            A_0.VerticalBar().isLocked = true;
            A_0.HorizontalBar().isLocked = true;
        }
        ApplySheetLayout(A_0, primary, secondary);
        ApplyPartLayouts(A_0);
        // These flags come from the first and last entries of the page list view, each tested for
        // a non-zero count.
        if (A_0.PageListView().First().Count > 0) A_0.PageListHost().IsReversed = true;
        if (A_0.PageListView().Last().Count > 0) A_0.PageListHost().IsFrozen = true;
        A_0.PageListHost().SetPrimaryBuckets(AxisScaleSolver.SplitByLevel(A_0.PageListHost().SortColumns));
        A_0.PageListHost().SetSecondaryBuckets(AxisScaleSolver.SplitByLevel(A_0.PageListHost().Last));
        A_0.PageListHost().SetPrimaryList(AxisScaleSolver.ListLevelNodes(A_0.PageListHost().SortColumns));
        A_0.PageListHost().SetSecondaryList(AxisScaleSolver.ListLevelNodes(A_0.PageListHost().Last));
        if (!A_0.VerticalBarView().ShowGridlines() && IsSimpleReference(A_0))
        {
            // This copy and the cell cloning run only after the buckets and lists above are set,
            // so the copy includes them.
            CopyFrom(A_0.VerticalBar(), A_0.HorizontalBar());
            CloneCells(A_0);
        }
        // Pruning uses the list that matches each bar together with that bar's own series group,
        // so items are removed per group.
        RenderHelpers.PruneEmptyItems(A_0.HorizontalBar(), A_0.PageListHost().PrimaryList, primary);
        RenderHelpers.PruneEmptyItems(A_0.VerticalBar(), A_0.PageListHost().SecondaryList, secondary);
        ChartSeries2 primarySeries = primary.SegmentAt(0);
        // A placeholder Line series with a null source stands in when there are no secondary
        // series. Because of this, every later call to LastToken and IsErrorLiteral on
        // secondarySeries has an object to work on.
        ChartSeries2 secondarySeries = new ChartSeries2(A_0, null, PatternKind2.Line);
        if (secondary.Count > 0) secondarySeries = secondary.SegmentAt(0);
        RenderHelpers.ApplyLogTransform(A_0.HorizontalBar(), A_0.RulerTopHost(), primary, primarySeries);
        RenderHelpers.ApplyLogTransform(A_0.VerticalBar(), A_0.RulerLeftHost(), secondary, secondarySeries);
        // Both framed flags come from the kind of the first series in each group. They choose
        // orientation in almost every later branch: room is taken from the width when the flag is
        // true and from the height otherwise, and the axis lines at the end are drawn vertical or
        // horizontal to match.
        bool primaryFramed = IsFrameKind(primarySeries.LastToken());
        bool secondaryFramed = IsFrameKind(secondarySeries.LastToken());
        TraverseChildren(A_0, primaryFramed, secondaryFramed);
        bool supported = SheetLayout.IsSupportedType(A_0);
        A_0.ToolbarHost().UseItemRendering = supported;
        PaintRows(A_0);
        Rectangle centered = A_0.CenteredBounds();
        // The working rectangle is the centered bounds with Margin removed from every side. For
        // example, centered bounds of (0,0,400,300) and a Margin of 10 give (10,10,380,280).
        Rectangle bounds = new Rectangle(Margin + centered.X, Margin + centered.Y, centered.Width - Margin * 2, centered.Height - Margin * 2);

        // Title text is measured against 80% of the width and 50% of the height of the working
        // rectangle.
        if (A_0.ZoomControlHost().HasText())
        {
            SizeF zoomLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size zoomSize = A_0.ZoomControlHost().MeasureRotatedSize(zoomLimit);
            // The title is centered across the full width of A_0, not across bounds, and placed
            // Margin below the top of the centered bounds.
            A_0.ZoomControlHost().Context().OriginalBounds.X = (A_0.Width() - zoomSize.Width) / 2;
            A_0.ZoomControlHost().Context().OriginalBounds.Y = A_0.CenteredBounds().Y + Margin;
            A_0.ZoomControlHost().Context().OriginalBounds.Size = zoomSize;
            // The title's height plus Spacing comes off the top of bounds. For example,
            // (10,10,380,280) with a title 30 high and a Spacing of 5 becomes (10,45,380,245).
            bounds.Y += zoomSize.Height + Spacing;
            bounds.Height -= zoomSize.Height + Spacing;
        }

        if (A_0.IsGridVisible())
        {
            // Anchored placement is used only when there is no secondary group and the first
            // series is Bubble or Scatter, or the type is supported. Every other case builds lines
            // and places the toolbar inside bounds.
            if (secondary.Count == 0 && (primarySeries.LastToken() == PatternKind2.Bubble || primarySeries.LastToken() == PatternKind2.Scatter || supported))
            {
                ChartSeries2 anchor = primarySeries;
                // For scatter kinds, the anchor becomes the series with the most points. Index 0
                // is the starting anchor, and later series replace it only when they have strictly
                // more points, so on a tie the earlier series wins. A series without a points list
                // is skipped.
                if (primarySeries.NextToken() == PatternKind2.Scatter || primarySeries.NextToken() == PatternKind2.ScatterLines)
                {
                    for (int index = 1; index < A_0.PageListHost().Count; index++)
                    {
                        if (A_0.PageListHost().SegmentAt(index).PointsRef() != null && anchor.Points() != null
                            && A_0.PageListHost().SegmentAt(index).PointsRef().Count > anchor.Points().Count)
                        {
                            anchor = A_0.PageListHost().SegmentAt(index);
                        }
                    }
                }
                // This call receives bounds by ref and may take space out of it.
                SheetLayout.PlaceAnchored(canvas, A_0.ToolbarHost(), anchor, ref bounds);
            }
            else
            {
                BuildLines(A_0);
                SheetLayout.PlaceInsideBounds(canvas, A_0.ToolbarHost(), ref bounds);
            }
        }

        // Rotation values are adjusted one by one. When the bar's pane is Far, -1 becomes 90. In
        // any other pane, -1 becomes 0 and 89 becomes 90. Any other value is left as it is.
        if (A_0.HorizontalBar().Legend().HasText())
        {
            ApplyRotationToggle(A_0.HorizontalBar(), primaryFramed);
            var barRotation = A_0.HorizontalBar().LegendInterface();
            if (A_0.HorizontalBar().Pane() == AnchorKind2.Far)
            {
                if (barRotation.GetRotation() == -1) barRotation.SetRotation(barRotation.GetRotation() + 91);
            }
            else if (barRotation.GetRotation() == -1 || barRotation.GetRotation() == 89)
            {
                barRotation.SetRotation(barRotation.GetRotation() + 1);
            }
            // The top ruler's rules differ from the bar's. When its pane is Near, 89 becomes 0. In
            // any other pane, 89 becomes 90 and -1 becomes 0.
            var topRotation = A_0.RulerTopHost().LegendInterface();
            if (A_0.RulerTopHost().Pane() == AnchorKind2.Near)
            {
                if (topRotation.GetRotation() == 89) topRotation.SetRotation(topRotation.GetRotation() - 89);
            }
            else if (topRotation.GetRotation() == 89 || topRotation.GetRotation() == -1)
            {
                topRotation.SetRotation(topRotation.GetRotation() + 1);
            }
            // The legend is measured against 90% of the full size of A_0, not against the
            // shrinking bounds.
            SizeF barLimit = new SizeF(A_0.Width() * 0.9f, A_0.Height() * 0.9f);
            Size barSize = A_0.HorizontalBar().Legend().MeasureRotatedSize(barLimit);
            // The bar stops drawing its line when the top ruler's Fixed state and its FitToPage
            // setting disagree.
            if ((A_0.RulerTopHost().State() == AlignMode.Fixed) != A_0.RulerTopHost().FitToPage())
                A_0.HorizontalBar().isVisibleLine = false;
            // Docking takes the measured legend size out of bounds on the side that the framed
            // flag selects.
            DockInRect(A_0.HorizontalBar(), ref bounds, primaryFramed, barSize);
        }
        else if (A_0.RulerTopHost().Legend().HasText())
        {
            // This branch runs when the bar has no legend text. It applies the same rotation rules
            // to the top ruler, so that ruler is adjusted on either path before it docks in the
            // next block.
            var topRotation = A_0.RulerTopHost().LegendInterface();
            if (A_0.RulerTopHost().Pane() == AnchorKind2.Near)
            {
                if (topRotation.GetRotation() == 89) topRotation.SetRotation(topRotation.GetRotation() - 89);
            }
            else if (topRotation.GetRotation() == 89 || topRotation.GetRotation() == -1)
            {
                topRotation.SetRotation(topRotation.GetRotation() + 1);
            }
        }

        // The top ruler docks after the bar, so its legend takes space from what the bar's legend
        // left.
        if (A_0.RulerTopHost().Legend().HasText())
        {
            ApplyRotationToggle(A_0.RulerTopHost(), primaryFramed);
            SizeF topLimit = new SizeF(A_0.Width() * 0.9f, A_0.Height() * 0.9f);
            Size topSize = A_0.RulerTopHost().Legend().MeasureRotatedSize(topLimit);
            if ((A_0.HorizontalBar().State() == AlignMode.Fixed) != A_0.HorizontalBar().FitToPage())
                A_0.RulerTopHost().isVisibleLine = false;
            DockInRect(A_0.RulerTopHost(), ref bounds, primaryFramed, topSize);
        }

        // Secondary legends are placed only when secondary series exist, even if the axis has
        // legend text.
        if (A_0.VerticalBar().Legend().HasText() && secondary.Count > 0)
        {
            ApplyRotationToggle(A_0.VerticalBar(), secondaryFramed);
            var verticalRotation = A_0.VerticalBar().LegendInterface();
            if (A_0.VerticalBar().Pane() == AnchorKind2.Far)
            {
                if (verticalRotation.GetRotation() == -1) verticalRotation.SetRotation(verticalRotation.GetRotation() + 91);
            }
            else if (verticalRotation.GetRotation() == -1 || verticalRotation.GetRotation() == 89)
            {
                verticalRotation.SetRotation(verticalRotation.GetRotation() + 1);
            }
            SizeF verticalLimit = new SizeF(A_0.Width() * 0.9f, A_0.Height() * 0.9f);
            Size verticalSize = A_0.VerticalBar().Legend().MeasureRotatedSize(verticalLimit);
            // Line visibility is set to the opposite of a primary axis. That is HorizontalBar when
            // both groups share the same framed flag, and RulerTopHost when they differ.
            if (primaryFramed == secondaryFramed) A_0.VerticalBar().isVisibleLine = !A_0.HorizontalBar().isVisibleLine;
            else A_0.VerticalBar().isVisibleLine = !A_0.RulerTopHost().isVisibleLine;
            DockInRect(A_0.VerticalBar(), ref bounds, secondaryFramed, verticalSize);
        }

        if (A_0.RulerLeftHost().Legend().HasText() && secondary.Count > 0)
        {
            ApplyRotationToggle(A_0.RulerLeftHost(), secondaryFramed);
            var leftRotation = A_0.RulerLeftHost().LegendInterface();
            if (A_0.RulerLeftHost().Pane() == AnchorKind2.Near)
            {
                if (leftRotation.GetRotation() == 89) leftRotation.SetRotation(leftRotation.GetRotation() - 89);
            }
            else if (leftRotation.GetRotation() == 89 || leftRotation.GetRotation() == -1)
            {
                leftRotation.SetRotation(leftRotation.GetRotation() + 1);
            }
            SizeF leftLimit = new SizeF(A_0.Width() * 0.9f, A_0.Height() * 0.9f);
            Size leftSize = A_0.RulerLeftHost().Legend().MeasureRotatedSize(leftLimit);
            if (primaryFramed == secondaryFramed) A_0.RulerLeftHost().isVisibleLine = !A_0.RulerTopHost().isVisibleLine;
            else A_0.RulerLeftHost().isVisibleLine = !A_0.HorizontalBar().isVisibleLine;
            DockInRect(A_0.RulerLeftHost(), ref bounds, secondaryFramed, leftSize);
        }

        // The toolbar is centered in bounds after every legend has docked.
        SheetLayout.CenterInCell(A_0.ToolbarHost(), bounds);
        // The full preview area is kept separately because label auto-fit measures against it as
        // well as against bounds.
        Rectangle fullArea = new Rectangle(0, 0, A_0.Width(), A_0.Height());
        // When the overlay is disabled, its own rectangle replaces bounds after being clipped to
        // the preview.
        if (!A_0.OverlayHost().IsEnabled())
        {
            // A negative top edge is cut off. For example, Y = -20 with Height 100 leaves Height
            // 80, and the line count is then reset to 0.
            if (A_0.OverlayHost().GetBounds().Y < 0)
            {
                var overlay = A_0.OverlayHost();
                int offsetY = overlay.Height;
                overlay.Height = offsetY + A_0.OverlayHost().GetBounds().Y;
                A_0.OverlayHost().SetLineCount(0);
            }
            // A negative left edge is handled the same way. For example, X = -15 with Width 200
            // leaves Width 185, and Left is then set to 0.
            if (A_0.OverlayHost().GetBounds().X < 0)
            {
                var overlay = A_0.OverlayHost();
                int offsetX = overlay.Width;
                overlay.Width = offsetX + A_0.OverlayHost().GetBounds().X;
                A_0.OverlayHost().Left = 0;
            }
            // The right and bottom edges are capped at 4000 in overlay units.
            if (A_0.OverlayHost().Width + A_0.OverlayHost().Left > 4000)
                A_0.OverlayHost().Width = 4000 - A_0.OverlayHost().Left;
            if (A_0.OverlayHost().Height + A_0.OverlayHost().GetLineCount() > 4000)
                A_0.OverlayHost().Height = 4000 - A_0.OverlayHost().GetLineCount();
            bounds.X = A_0.OverlayHost().Left;
            bounds.Y = A_0.OverlayHost().GetLineCount();
            bounds.Width = A_0.OverlayHost().GetPixelWidth();
            bounds.Height = A_0.OverlayHost().GetPixelHeight();
            // Bounds are then clipped to the preview size. For example, X 50 with Width 400 in a
            // preview 420 wide gives Width 370.
            if (bounds.Right > A_0.Width()) bounds.Width = A_0.Width() - bounds.X;
            if (bounds.Bottom > A_0.Height()) bounds.Height = A_0.Height() - bounds.Y;
            SizeF captionSize = RotatedTextHelper.MeasureTextSize(canvas, "", A_0.HorizontalBar().Painter().Font());
            int captionHeight = (int)captionSize.Height;
            // Caption height is kept free below bounds. For example, a preview 300 high with
            // bounds ending at 295 and a caption 12 high leaves a gap of 5, so bounds lose 7.
            if (A_0.Height() - bounds.Bottom < captionHeight)
                bounds.Height -= captionHeight - (A_0.Height() - bounds.Bottom);
        }

        // The clip and the overlay both start from this rectangle. Later padding either shrinks
        // bounds or widens the clip, depending on whether the overlay is enabled.
        A_0.SetClipBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        A_0.OverlayHost().OriginalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        Rectangle initial = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool labelsHidden = false;
        bool hasArray = CanReadAsArray(A_0.HorizontalBar()) || IsErrorKind(A_0.ViewModeValue());
        int labelHeight = 0;
        // Row header labels are handled only while printing and only while HasPositiveSize(bounds)
        // returns false.
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.IsPrinting())
        {
            PopulateEntries(A_0);
            if (!primaryFramed && !secondaryFramed && !hasArray)
            {
                A_0.HorizontalBar().index = 0;
                A_0.HorizontalBarView().SetFillKind(PaneKind.None);
                A_0.HorizontalBarView().SetLineKind(PaneKind.None);
                A_0.VerticalBar().index = 0;
                A_0.VerticalBarView().SetFillKind(PaneKind.None);
                A_0.VerticalBarView().SetLineKind(PaneKind.None);
                labelsHidden = true;
            }
            Size labelSize = CategoryLabelPainter.GetRowHeaderSize(canvas, A_0.RendererStyle);
            A_0.RendererStyle.Set(labelSize);
            // The header body height is computed for bounds narrowed by the header width.
            // labelHeight is the header height plus this body height.
            int labelBodyHeight = CategoryLabelPainter.ComputeHeaderHeight(canvas, A_0.RendererStyle, new Rectangle(bounds.X, bounds.Y, bounds.Width - labelSize.Width, bounds.Height));
            A_0.RendererStyle.Set(labelBodyHeight);
            labelHeight = labelSize.Height + labelBodyHeight;
            // If the overlay is enabled or A_0 is not read-only, the labels take space out of
            // bounds: bounds shift right by the header width and lose labelHeight from their
            // height.
            if (A_0.OverlayHost().IsEnabled() || !A_0.IsReadOnly())
            {
                bounds.X += labelSize.Width;
                bounds.Width -= labelSize.Width;
                bounds.Height -= labelHeight;
                // With an array, the renderer area is placed just below the reduced bounds, and
                // MaxCells more is removed from the height to make room for it.
                if (hasArray)
                {
                    A_0.RendererStyle.Bounds.X = bounds.X;
                    A_0.RendererStyle.Bounds.Y = bounds.Bottom;
                    A_0.RendererStyle.Bounds.Width = bounds.Width;
                    bounds.Height -= MaxCells;
                }
            }
            else
            {
                // Otherwise bounds stay as they are and the clip rectangle grows left and down by
                // the label size.
                A_0.ClipX -= labelSize.Width;
                A_0.ClipWidth += labelSize.Width;
                A_0.ClipHeight += labelHeight;
                if (hasArray) A_0.RendererStyle.Bounds.Y = bounds.Bottom + MaxCells;
            }
        }

        int primaryGroups = MaxGroupWidth(primary.Items);
        int secondaryGroups = MaxGroupWidth(secondary.Items);
        bool extentFound;
        double extentLow, extentHigh;
        // When the two groups can share a range, one extent covers both groups and is stored in
        // ScrollX and ScrollY. PendingLayout and ActiveBar then steer which ruler is laid out
        // below.
        if (CanMatch(A_0, primary.Items, secondary.Items))
        {
            LogarithmicAxis sharedAxis = PickLeading(A_0);
            extentFound = ComputeRange(primary.Items, secondary.Items, out extentLow, out extentHigh, sharedAxis);
            A_0.ScrollX = extentLow;
            A_0.ScrollY = extentHigh;
            A_0.PendingLayout = true;
            A_0.ActiveBar = sharedAxis;
        }
        else
        {
            // Without a shared range, only the primary group's extent is computed here, against
            // the top ruler.
            extentFound = TryGetExtent(primary.Items, out extentLow, out extentHigh, A_0.RulerTopHost());
        }
        bool topPrintGridlines = A_0.RulerTopHost().PrintGridlines();
        bool topDraftQuality = A_0.RulerTopHost().DraftQuality();
        bool topCenterVertically = A_0.RulerTopHost().CenterVertically();
        bool topPrintComments = A_0.RulerTopHost().PrintComments();
        if (A_0.PendingLayout)
        {
            // Only the ruler picked as ActiveBar is laid out with the shared extent. Note that
            // LayoutAxis takes the high value before the low one.
            if (ReferenceEquals(A_0.ActiveBar, A_0.RulerTopHost()))
                LayoutAxis(canvas, A_0.RulerTopHost(), extentHigh, extentLow, extentFound, A_0.RulerTopHost().values, primarySeries.LastToken(), bounds, primaryFramed, primary.SegmentAt(0));
            else
                LayoutAxis(canvas, A_0.RulerLeftHost(), extentHigh, extentLow, extentFound, A_0.RulerLeftHost().values, secondarySeries.LastToken(), bounds, secondaryFramed, secondary.SegmentAt(0));
            // When both first series are error literals, each ruler is laid out again from its own
            // group's extent, and both states are saved.
            if (primarySeries.IsErrorLiteral() && secondarySeries.IsErrorLiteral())
            {
                double low, high;
                bool primaryExtent = TryGetExtent(primary.Items, out low, out high, A_0.RulerTopHost());
                LayoutAxis(canvas, A_0.RulerTopHost(), high, low, primaryExtent, A_0.RulerTopHost().values, primarySeries.LastToken(), bounds, primaryFramed, primary.SegmentAt(0));
                extentFound = TryGetExtent(secondary.Items, out low, out high, A_0.RulerLeftHost());
                LayoutAxis(canvas, A_0.RulerLeftHost(), high, low, primaryExtent, A_0.RulerLeftHost().values, secondarySeries.LastToken(), bounds, secondaryFramed, secondary.SegmentAt(0));
                SnapshotState(A_0.RulerTopHost());
                SnapshotState(A_0.RulerLeftHost());
            }
            // The other ruler then takes its settings from ActiveBar, so both rulers end up
            // sharing one scale.
            LogarithmicAxis trailing = PickTrailing(A_0);
            CopyFrom(trailing, A_0.ActiveBar);
        }
        else
        {
            LayoutAxis(canvas, A_0.RulerTopHost(), extentHigh, extentLow, extentFound, A_0.RulerTopHost().values, primarySeries.LastToken(), bounds, primaryFramed, primary.SegmentAt(0));
        }

        bool primaryGridlines = A_0.HorizontalBar().PrintGridlines();
        bool primaryDraft = A_0.HorizontalBar().DraftQuality();
        bool primaryCenter = A_0.HorizontalBar().CenterVertically();
        bool primaryComments = A_0.HorizontalBar().PrintComments();
        new SegmentCollection(A_0);
        // A locked bar reads values from every segment, not just the primary group.
        ReadArrayValues(canvas, A_0.HorizontalBar(), A_0.HorizontalBar().values, bounds, primarySeries.LastToken(), A_0.HorizontalBar().isLocked ? segments : primary, primaryFramed);

        // Pie and Doughnut charts skip all margin work for the axes. Here the top ruler's radial
        // labels and cursor are measured, and bounds shrink to fit them.
        if (!RenderHelpers.HasPositiveSize(bounds) && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut)
        {
            ApplyDockMode(A_0.RulerTopHost(), A_0.HorizontalBar(), primary, A_0);
            Size topLabels = LabelRenderer.MeasureRadialLabels(canvas, A_0.RulerTopHost(), primarySeries, primaryFramed);
            ApplyRotationToggleAlt(A_0.RulerTopHost(), primaryFramed);
            // The cursor is measured against the snapshot size, not against the bounds that have
            // already shrunk.
            SizeF topAvailable = new SizeF((float)initial.Width, (float)initial.Height);
            Size topCursor = A_0.RulerTopHost().Cursor().MeasureSize(topAvailable);
            AdjustBoundsForMargins(A_0, canvas, A_0.RulerTopHost(), topLabels, topCursor, ref bounds, primaryFramed);
        }

        if (!RenderHelpers.HasPositiveSize(bounds) && !labelsHidden && A_0.HorizontalBar().ShowGridlines()
            && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut)
        {
            ApplyDockMode(A_0.HorizontalBar(), A_0.RulerTopHost(), primary, A_0);
            Size primaryFit = LabelRenderer.MeasureAutoFit(canvas, A_0.HorizontalBar(), bounds, fullArea, primaryGroups, primaryFramed, primarySeries);
            // The label extent is the point size plus the column and row counts, rounded by adding
            // 0.5 and truncating. For example, 9.2 + 1 + 0 gives (int)10.7 = 10.
            int primaryExtent = (int)(A_0.HorizontalBar().Painter().GetPointSize() + A_0.HorizontalBar().ColumnCount() + A_0.HorizontalBar().RowCount() + 0.5);
            // Each primary bucket adds another full copy of the extent. For example, 10 with 2
            // buckets gives 30.
            if (A_0.PageListHost().PrimaryBuckets != null)
                primaryExtent += primaryExtent * A_0.PageListHost().PrimaryBuckets.Length;
            // Bar kinds also add the bar cursor's measured height to the extent.
            if (primarySeries.LastToken() == PatternKind2.StackedBar || primarySeries.LastToken() == PatternKind2.Bar)
            {
                ApplyRotationToggleAlt(A_0.HorizontalBar(), primaryFramed);
                SizeF barAvailable = new SizeF((float)initial.Width, (float)initial.Height);
                Size barCursor = A_0.HorizontalBar().Cursor().MeasureSize(barAvailable);
                primaryExtent += barCursor.Height;
            }
            ArrangeCell(A_0, canvas, A_0.HorizontalBar(), primaryFit, primaryExtent, ref bounds, primaryFramed, hasArray);
            // When the overlay is enabled, the top ruler is laid out again if its labels still
            // don't fit.
            if (A_0.OverlayHost().IsEnabled() && A_0.RulerTopHost().ShowGridlines()
                && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut)
            {
                int needed = MeasureTextWidth(canvas, A_0.RulerTopHost(), primaryFramed, primarySeries, bounds);
                int room = primaryFramed ? bounds.Width : bounds.Height;
                // A refit needs four things: the captured flag is set, there are more than 3
                // values, the room is not zero, and the needed width exceeds it. For example, 420
                // needed against 380 of room with 6 values triggers a refit.
                if (topPrintGridlines && A_0.RulerTopHost().values.Count > 3 && needed > room && room != 0)
                {
                    double before = A_0.RulerTopHost().LeftMargin();
                    // Clearing the values and restoring the captured flags lets LayoutAxis rebuild
                    // the ruler against the current, smaller bounds. Radial labels are measured
                    // again only when the left margin grew.
                    A_0.RulerTopHost().values.Clear();
                    A_0.RulerTopHost().FitToPageEnabled(topPrintGridlines);
                    A_0.RulerTopHost().ShowGridlinesEnabled(topDraftQuality);
                    A_0.RulerTopHost().ZoomEnabled(topCenterVertically);
                    A_0.RulerTopHost().CenterVertically(topPrintComments);
                    LayoutAxis(canvas, A_0.RulerTopHost(), extentHigh, extentLow, extentFound, A_0.RulerTopHost().values, primarySeries.LastToken(), bounds, primaryFramed, primary.SegmentAt(0));
                    if (A_0.RulerTopHost().LeftMargin() > before)
                        LabelRenderer.MeasureRadialLabels(canvas, A_0.RulerTopHost(), primarySeries, primaryFramed);
                }
            }
        }

        if (secondary.Count > 0)
        {
            // Without a shared layout, the left ruler gets its own extent from the secondary
            // group.
            if (!A_0.PendingLayout)
            {
                double low, high;
                bool found = TryGetExtent(secondary.Items, out low, out high, A_0.RulerLeftHost());
                LayoutAxis(canvas, A_0.RulerLeftHost(), high, low, found, A_0.RulerLeftHost().values, secondarySeries.LastToken(), bounds, secondaryFramed, secondary.SegmentAt(0));
            }
            ApplyRecordFlags(secondary, A_0.RulerLeftHost());
            // A locked vertical bar takes the horizontal bar's values and margins instead of
            // reading its own. LeftMargin goes to Offset, BottomMargin to BottomMargin, TopMargin
            // to Interval and RightMargin to Step.
            if (A_0.HorizontalBar().isLocked)
            {
                A_0.VerticalBar().values = A_0.HorizontalBar().values;
                A_0.VerticalBar().Offset(A_0.HorizontalBar().LeftMargin());
                A_0.VerticalBar().BottomMargin(A_0.HorizontalBar().BottomMargin());
                A_0.VerticalBar().Interval(A_0.HorizontalBar().TopMargin());
                A_0.VerticalBar().Step(A_0.HorizontalBar().RightMargin());
            }
            else
            {
                ReadArrayValues(canvas, A_0.VerticalBar(), A_0.VerticalBar().values, bounds, secondarySeries.LastToken(), secondary, secondaryFramed);
            }
            ApplyRecordFlags(secondary, A_0.VerticalBar());

            if (!RenderHelpers.HasPositiveSize(bounds) && A_0.RulerLeftHost().ShowGridlines()
                && secondarySeries.LastToken() != PatternKind2.Pie && secondarySeries.LastToken() != PatternKind2.Doughnut)
            {
                ApplyDockMode(A_0.RulerLeftHost(), A_0.VerticalBar(), secondary, A_0);
                Size leftLabels = LabelRenderer.MeasureRadialLabels(canvas, A_0.RulerLeftHost(), secondarySeries, secondaryFramed);
                ApplyRotationToggleAlt(A_0.RulerLeftHost(), secondaryFramed);
                SizeF leftAvailable = new SizeF((float)initial.Width, (float)initial.Height);
                Size leftCursor = A_0.RulerLeftHost().Cursor().MeasureSize(leftAvailable);
                AdjustBoundsForMargins(A_0, canvas, A_0.RulerLeftHost(), leftLabels, leftCursor, ref bounds, secondaryFramed);
            }

            // The secondary labels are fitted the same way as the primary labels, except that
            // buckets are not counted here.
            if (!RenderHelpers.HasPositiveSize(bounds) && !labelsHidden && A_0.VerticalBar().ShowGridlines()
                && secondarySeries.LastToken() != PatternKind2.Pie && secondarySeries.LastToken() != PatternKind2.Doughnut)
            {
                ApplyDockMode(A_0.VerticalBar(), A_0.RulerLeftHost(), secondary, A_0);
                Size secondaryFit = LabelRenderer.MeasureAutoFit(canvas, A_0.VerticalBar(), bounds, fullArea, secondaryGroups, secondaryFramed, secondarySeries);
                int secondaryExtent = (int)(A_0.VerticalBar().Painter().GetPointSize() + A_0.VerticalBar().ColumnCount() + A_0.VerticalBar().RowCount() + 0.5);
                if (secondarySeries.LastToken() == PatternKind2.StackedBar || secondarySeries.LastToken() == PatternKind2.Bar)
                {
                    ApplyRotationToggleAlt(A_0.HorizontalBar(), secondaryFramed);
                    SizeF barAvailable = new SizeF((float)initial.Width, (float)initial.Height);
                    Size barCursor = A_0.HorizontalBar().Cursor().MeasureSize(barAvailable);
                    secondaryExtent += barCursor.Height;
                }
                LogarithmicAxis partner = primaryFramed == secondaryFramed ? A_0.HorizontalBar() : A_0.RulerTopHost();
                if (A_0.VerticalBar().index != 3 && A_0.VerticalBar().index == partner.index)
                    A_0.VerticalBar().index = 0;
                ArrangeCell(A_0, canvas, A_0.VerticalBar(), secondaryFit, secondaryExtent, ref bounds, secondaryFramed, hasArray);
            }
        }

        // This makes room for the top ruler's edge labels, using the spacing and tick length read
        // after MeasureEdgeLabels. When framed, the left side needs the spacing and the right side
        // needs the tick length. Otherwise the top needs the tick length and the bottom needs the
        // spacing.
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.RulerTopHost().ShowGridlines() && A_0.RulerTopHost().Scaling() != Alignment6.Hidden
            && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut)
        {
            LabelRenderer.MeasureEdgeLabels(canvas, A_0.RulerTopHost(), primarySeries, primaryFramed);
            float spacing = A_0.RulerTopHost().labelSpacing;
            float tick = A_0.RulerTopHost().tickLength;
            if (primaryFramed)
            {
                // With the overlay enabled, bounds shrink relative to the snapshot. For example, a
                // spacing of 12 and a current gap of 5 give a shift of 7, so X increases by 7 and
                // Width decreases by 7.
                if (A_0.OverlayHost().IsEnabled())
                {
                    if (bounds.X - initial.X < spacing)
                    {
                        int shift = (int)(spacing - (bounds.X - initial.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (initial.Right - bounds.Right < tick)
                    {
                        int shift = (int)(tick - (initial.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    // With the overlay disabled, bounds stay as they are and the clip rectangle
                    // grows outward by the shortfall.
                    if (bounds.X - A_0.ClipX < spacing)
                    {
                        int shift = (int)(spacing - (bounds.X - A_0.ClipX));
                        A_0.ClipX -= shift;
                        A_0.ClipWidth += shift;
                    }
                    if (A_0.ClipX + A_0.ClipWidth - bounds.Right < tick)
                    {
                        int shift = (int)(tick - (A_0.ClipX + A_0.ClipWidth - bounds.Right));
                        A_0.ClipWidth += shift;
                    }
                }
            }
            else
            {
                if (A_0.OverlayHost().IsEnabled())
                {
                    if (bounds.Y - initial.Y < tick)
                    {
                        int shift = (int)(tick - (bounds.Y - initial.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (initial.Bottom - bounds.Bottom < spacing)
                    {
                        int shift = (int)(spacing - (initial.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - A_0.ClipY < tick)
                    {
                        int shift = (int)(tick - (bounds.Y - A_0.ClipY));
                        A_0.ClipY -= shift;
                        A_0.ClipHeight += shift;
                    }
                    if (A_0.ClipY + A_0.ClipHeight - bounds.Bottom < spacing)
                    {
                        int shift = (int)(spacing - (A_0.ClipY + A_0.ClipHeight - bounds.Bottom));
                        A_0.ClipHeight += shift;
                    }
                }
            }
        }

        // The horizontal bar's padding uses the opposite sides from the top ruler. It runs only
        // when the bar has some spacing or tick length.
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.HorizontalBar().ShowGridlines() && A_0.HorizontalBar().Scaling() != Alignment6.Hidden
            && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut
            && (A_0.HorizontalBar().labelSpacing > 0f || A_0.HorizontalBar().tickLength > 0f))
        {
            float spacing = A_0.HorizontalBar().labelSpacing;
            float tick = A_0.HorizontalBar().tickLength;
            if (primaryFramed)
            {
                if (A_0.OverlayHost().IsEnabled())
                {
                    if (bounds.Y - initial.Y < tick)
                    {
                        int shift = (int)(tick - (bounds.Y - initial.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (initial.Bottom - bounds.Bottom < spacing)
                    {
                        int shift = (int)(spacing - (initial.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - A_0.ClipY < tick)
                    {
                        int shift = (int)(tick - (bounds.Y - A_0.ClipY));
                        A_0.ClipY -= shift;
                        A_0.ClipHeight += shift;
                    }
                    if (A_0.ClipY + A_0.ClipHeight - bounds.Bottom < spacing)
                    {
                        int shift = (int)(spacing - (A_0.ClipY + A_0.ClipHeight - bounds.Bottom));
                        A_0.ClipHeight += shift;
                    }
                }
            }
            else
            {
                if (A_0.OverlayHost().IsEnabled())
                {
                    if (bounds.X - initial.X < spacing)
                    {
                        int shift = (int)(spacing - (bounds.X - initial.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (initial.Right - bounds.Right < tick)
                    {
                        int shift = (int)(tick - (initial.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    if (bounds.X - A_0.ClipX < spacing)
                    {
                        int shift = (int)(spacing - (bounds.X - A_0.ClipX));
                        A_0.ClipX -= shift;
                        A_0.ClipWidth += shift;
                    }
                    if (A_0.ClipX + A_0.ClipWidth - bounds.Right < tick)
                    {
                        int shift = (int)(tick - (A_0.ClipX + A_0.ClipWidth - bounds.Right));
                        A_0.ClipWidth += shift;
                    }
                }
            }
        }

        // Secondary axes are padded only when the overlay is enabled. Half of the margin is kept
        // on both sides.
        if (secondary.Count > 0)
        {
            if (!RenderHelpers.HasPositiveSize(bounds) && A_0.OverlayHost().IsEnabled() && A_0.RulerLeftHost().ShowGridlines()
                && A_0.RulerLeftHost().Scaling() != Alignment6.Hidden
                && secondarySeries.LastToken() != PatternKind2.Pie && secondarySeries.LastToken() != PatternKind2.Doughnut)
            {
                if (secondaryFramed)
                {
                    // For example, a left margin of 20 gives a half of 10. A gap of 4 then means a
                    // shift of 6.
                    float half = A_0.RulerLeftHost().leftMargin / 2f;
                    if (bounds.X - initial.X < half)
                    {
                        int shift = (int)(half - (bounds.X - initial.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (initial.Right - bounds.Right < half)
                    {
                        int shift = (int)(half - (initial.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float half = A_0.RulerLeftHost().topMargin / 2f;
                    if (bounds.Y - initial.Y < half)
                    {
                        int shift = (int)(half - (bounds.Y - initial.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (initial.Bottom - bounds.Bottom < half)
                    {
                        int shift = (int)(half - (initial.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }

            if (!RenderHelpers.HasPositiveSize(bounds) && A_0.OverlayHost().IsEnabled() && A_0.VerticalBar().ShowGridlines()
                && A_0.VerticalBar().Scaling() != Alignment6.Hidden
                && secondarySeries.LastToken() != PatternKind2.Pie && secondarySeries.LastToken() != PatternKind2.Doughnut
                && (A_0.VerticalBar().labelSpacing > 0f || A_0.VerticalBar().tickLength > 0f))
            {
                if (secondaryFramed)
                {
                    float half = A_0.VerticalBar().topMargin / 2f;
                    if (bounds.Y - initial.Y < half)
                    {
                        int shift = (int)(half - (bounds.Y - initial.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (initial.Bottom - bounds.Bottom < half)
                    {
                        int shift = (int)(half - (initial.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    float half = A_0.VerticalBar().leftMargin / 2f;
                    if (bounds.X - initial.X < half)
                    {
                        int shift = (int)(half - (bounds.X - initial.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (initial.Right - bounds.Right < half)
                    {
                        int shift = (int)(half - (initial.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
            }
        }

        // ViewBounds takes bounds as they are here when HasPositiveSize is true.
        if (RenderHelpers.HasPositiveSize(bounds))
        {
            A_0.ViewBounds = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        }
        else
        {
            // Otherwise bounds are clamped first and copied into ViewBounds. FitTextToBounds may
            // then change bounds again, so ViewBounds can differ from the overlay bounds set on
            // the next line.
            ClampToContainer(A_0, ref bounds);
            A_0.ViewBounds = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            FitTextToBounds(canvas, A_0, primarySeries, secondarySeries, ref bounds);
        }
        A_0.OverlayHost().OriginalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // The outer rectangle is the current clip rectangle.
        Rectangle outer = new Rectangle(A_0.ClipX, A_0.ClipY, A_0.ClipWidth, A_0.ClipHeight);
        // When read-only printing is combined with an array and labels, outer loses labelHeight
        // minus Spacing from its height. For example, 40 and 5 remove 35.
        if (A_0.IsReadOnly() && A_0.IsPrinting() && hasArray && labelHeight != 0)
            outer.Height -= labelHeight - Spacing;

        // With the overlay disabled, each legend is aligned to outer. Secondary legends are
        // included only when secondary series exist.
        if (!RenderHelpers.HasPositiveSize(bounds) && !A_0.OverlayHost().IsEnabled())
        {
            if (A_0.HorizontalBar().Legend().HasText())
                AlignToBounds(A_0.HorizontalBar(), outer, primaryFramed);
            if (A_0.VerticalBar().Legend().HasText() && secondary.Count > 0)
                AlignToBounds(A_0.VerticalBar(), outer, secondaryFramed);
            if (A_0.RulerTopHost().Legend().HasText())
                AlignToBounds(A_0.RulerTopHost(), outer, primaryFramed);
            if (A_0.RulerLeftHost().Legend().HasText() && secondary.Count > 0)
                AlignToBounds(A_0.RulerLeftHost(), outer, secondaryFramed);
        }

        // The overlay is refreshed first, so the legends align to its updated bounds.
        A_0.OverlayHost().Refresh();
        Rectangle overlayBounds = A_0.OverlayHost().Bounds;
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.HorizontalBar().Legend().HasText())
            AlignToContainer(A_0.HorizontalBar(), primaryFramed, overlayBounds);
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.RulerTopHost().Legend().HasText())
            AlignToContainer(A_0.RulerTopHost(), primaryFramed, overlayBounds);
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.VerticalBar().Legend().HasText() && secondary.Count > 0)
            AlignToContainer(A_0.VerticalBar(), secondaryFramed, overlayBounds);
        if (!RenderHelpers.HasPositiveSize(bounds) && A_0.RulerLeftHost().Legend().HasText() && secondary.Count > 0)
            AlignToContainer(A_0.RulerLeftHost(), secondaryFramed, overlayBounds);

        if (A_0.OverlayHost().IsEnabled() && A_0.RulerTopHost().ShowGridlines()
            && primarySeries.LastToken() != PatternKind2.Pie && primarySeries.LastToken() != PatternKind2.Doughnut)
        {
            int needed = MeasureTextWidth(canvas, A_0.RulerTopHost(), primaryFramed, primarySeries, bounds);
            int room = primaryFramed ? bounds.Width : bounds.Height;
            if (topPrintGridlines && A_0.RulerTopHost().values.Count > 3 && needed > room && room != 0)
            {
                double before = A_0.RulerTopHost().LeftMargin();
                A_0.RulerTopHost().values.Clear();
                A_0.RulerTopHost().FitToPageEnabled(topPrintGridlines);
                A_0.RulerTopHost().ShowGridlinesEnabled(topDraftQuality);
                A_0.RulerTopHost().ZoomEnabled(topCenterVertically);
                A_0.RulerTopHost().CenterVertically(topPrintComments);
                LayoutAxis(canvas, A_0.RulerTopHost(), extentHigh, extentLow, extentFound, A_0.RulerTopHost().values, primarySeries.LastToken(), bounds, primaryFramed, primary.SegmentAt(0));
                if (A_0.RulerTopHost().LeftMargin() > before)
                    LabelRenderer.MeasureRadialLabels(canvas, A_0.RulerTopHost(), primarySeries, primaryFramed);
            }
        }

        if (A_0.OverlayHost().IsEnabled() && A_0.HorizontalBar().ShowGridlines() && primarySeries.LastToken() == PatternKind2.StackedBar)
        {
            int needed = MeasureTextWidth(canvas, A_0.HorizontalBar(), true, primarySeries, bounds);
            int room = primaryFramed ? bounds.Width : bounds.Height;
            if (primaryGridlines && A_0.HorizontalBar().values.Count > 3 && needed > room && room != 0)
            {
                A_0.HorizontalBar().values.Clear();
                A_0.HorizontalBar().FitToPageEnabled(primaryGridlines);
                A_0.HorizontalBar().ShowGridlinesEnabled(primaryDraft);
                A_0.HorizontalBar().ZoomEnabled(primaryCenter);
                A_0.HorizontalBar().CenterVertically(primaryComments);
                ReadArrayValues(canvas, A_0.HorizontalBar(), A_0.HorizontalBar().values, bounds, primarySeries.LastToken(), primary, primaryFramed);
            }
        }

        // Ticks are laid out only for a framed primary group whose captured top-ruler gridline
        // flag was set.
        if (primaryFramed && topPrintGridlines)
            LayoutTicks(A_0.RulerTopHost(), extentHigh, extentLow, A_0.ViewModeValue(), bounds.Width, primaryFramed, segments.SegmentAt(0), topCenterVertically, topPrintComments, topPrintGridlines);
        // Series layout gets all eight captured flags, so it sees the state from before any refit.
        if (IsLineBreak(A_0.ViewModeValue()))
            ChartPainter.RenderSeriesLayout(canvas, segments, bounds, segments.MaxSegmentCount(), primaryGridlines, primaryDraft, primaryCenter, primaryComments, topPrintGridlines, topDraftQuality, topCenterVertically, topPrintComments);

        // From here on, bounds are the refreshed overlay bounds, and every axis position below is
        // taken from them.
        A_0.OverlayHost().Refresh();
        bounds = A_0.OverlayHost().Bounds;
        // The ruler offsets give the cross position for the bar lines, and the bar positions give
        // the cross position for the ruler lines. For bar kinds, the bar offset is computed with
        // the framed flag inverted.
        float rulerX = InterpolateOffset(A_0.RulerTopHost(), bounds.X, bounds.Width, primaryFramed);
        A_0.RulerTopHost().LegendInterface();
        InterpolateOffset(A_0.RulerLeftHost(), bounds.X, bounds.Width, secondaryFramed);
        A_0.RulerLeftHost().LegendInterface();
        float rulerY = InterpolateOffset(A_0.RulerTopHost(), bounds.Y, bounds.Height, primaryFramed);
        InterpolateOffset(A_0.RulerLeftHost(), bounds.Y, bounds.Height, secondaryFramed);
        float barY = InterpolatePosition(A_0.HorizontalBar(), bounds.Y, bounds.Height, primaryFramed, primary);
        InterpolatePosition(A_0.VerticalBar(), bounds.Y, bounds.Height, secondaryFramed, secondary);
        float barX;
        if (primarySeries.LastToken() == PatternKind2.Bar || primarySeries.LastToken() == PatternKind2.StackedBar)
            barX = InterpolateOffset(A_0.HorizontalBar(), bounds.X, bounds.Width, !primaryFramed);
        else
            barX = InterpolatePosition(A_0.HorizontalBar(), bounds.X, bounds.Width, primaryFramed, primary);
        if (secondarySeries.LastToken() == PatternKind2.Bar || secondarySeries.LastToken() == PatternKind2.StackedBar)
            InterpolateOffset(A_0.VerticalBar(), bounds.X, bounds.Width, !secondaryFramed);
        else
            InterpolatePosition(A_0.VerticalBar(), bounds.X, bounds.Width, secondaryFramed, secondary);

        // When framed, the horizontal bar is a vertical line at rulerX from top to bottom.
        // Otherwise it is a horizontal line at rulerY. For example, bounds (10,45,380,245) with
        // rulerX 100 give a line from (100,45) to (100,290).
        PointF lineStart = primaryFramed ? new PointF(rulerX, (float)bounds.Y) : new PointF((float)bounds.X, rulerY);
        PointF lineEnd = primaryFramed ? new PointF(rulerX, (float)bounds.Bottom) : new PointF((float)bounds.Right, rulerY);
        // The direction depends on FitToPage. When it matches the framed flag, Position is the
        // start and Origin is the end. Otherwise the two are swapped.
        if (primaryFramed == A_0.HorizontalBar().FitToPage())
        {
            A_0.HorizontalBar().Position(lineStart);
            A_0.HorizontalBar().Origin(lineEnd);
        }
        else
        {
            A_0.HorizontalBar().Position(lineEnd);
            A_0.HorizontalBar().Origin(lineStart);
        }

        // The vertical bar is placed with the top ruler's rulerX and rulerY, but with its own
        // framed flag and its own FitToPage check.
        lineStart = secondaryFramed ? new PointF(rulerX, (float)bounds.Y) : new PointF((float)bounds.X, rulerY);
        lineEnd = secondaryFramed ? new PointF(rulerX, (float)bounds.Bottom) : new PointF((float)bounds.Right, rulerY);
        if (secondaryFramed == A_0.VerticalBar().FitToPage())
        {
            A_0.VerticalBar().Position(lineStart);
            A_0.VerticalBar().Origin(lineEnd);
        }
        else
        {
            A_0.VerticalBar().Position(lineEnd);
            A_0.VerticalBar().Origin(lineStart);
        }

        // The ruler lines run across the bar lines, at barY or barX.
        lineStart = primaryFramed ? new PointF((float)bounds.X, barY) : new PointF(barX, (float)bounds.Y);
        lineEnd = primaryFramed ? new PointF((float)bounds.Right, barY) : new PointF(barX, (float)bounds.Bottom);
        // When FitToPage matches, a ruler gets Position at the end, which is the opposite of the
        // bars above.
        if (primaryFramed == A_0.RulerTopHost().FitToPage())
        {
            A_0.RulerTopHost().Position(lineEnd);
            A_0.RulerTopHost().Origin(lineStart);
        }
        else
        {
            A_0.RulerTopHost().Position(lineStart);
            A_0.RulerTopHost().Origin(lineEnd);
        }

        // The left ruler uses the primary bar's barX and barY together with the secondary framed
        // flag.
        lineStart = secondaryFramed ? new PointF((float)bounds.X, barY) : new PointF(barX, (float)bounds.Y);
        lineEnd = secondaryFramed ? new PointF((float)bounds.Right, barY) : new PointF(barX, (float)bounds.Bottom);
        if (secondaryFramed == A_0.RulerLeftHost().FitToPage())
        {
            A_0.RulerLeftHost().Position(lineEnd);
            A_0.RulerLeftHost().Origin(lineStart);
        }
        else
        {
            A_0.RulerLeftHost().Position(lineStart);
            A_0.RulerLeftHost().Origin(lineEnd);
        }

        ApplyPartAlignments(A_0);
        // Clipping is switched on only here, at the end of a completed layout. The early returns
        // at the top never reach it.
        A_0.ClipEnabled = true;
    }
}
