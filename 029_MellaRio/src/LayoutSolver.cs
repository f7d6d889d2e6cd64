/*
 * Lays out a page in one pass: series are split into primary and secondary groups by aehs(), the
 * four margins are measured and placed, value ranges are solved onto them, and a working rectangle
 * is trimmed until it becomes the clip and header bounds. That rectangle, `bounds`, is the shared
 * state: most helpers take it by ref and shrink it, so each step sees what earlier ones left. Left
 * and top follow the primary group, while right and bottom follow the secondary group and run only
 * when it is non-empty. With a manual header, page.ailq, ailr, ails and ailt are adjusted instead.
 * The pass ends by setting each margin's line endpoints and page.ailu.
 */
using System;
using System.Drawing;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Runs the whole layout for one page by mutating the page and its margins in place. It returns
    /// without changing anything when there are no sheets or when MaxChildCount of their mzs() is
    /// zero, and it throws ArgumentException when ExtractSheetText reports text. Every later step
    /// depends on what earlier steps wrote, so statements should not be reordered without tracing
    /// which margin fields and which `bounds` values they read.
    /// </summary>
    internal static void ArrangeLayout(PageRenderer2 page)
    {
        // This canvas is the one measuring context for the whole pass. It is passed to every text
        // and label measurement below (TextMeasurer2, HeaderLayoutPainter, AxisGridPainter,
        // SolveLayout, WriteRecordValues), so all sizes come from the same surface.
        Canvas context = page.__nd59eced1ded07f84c145592f();
        // The collection is captured once here. The split loop, the aoxa branch of
        // WriteRecordValues, LayoutTicks and RenderSeries use this reference, while other steps
        // call page.Sheets() again.
        SegmentCollection sheets = page.Sheets();
        // The two early exits run before any field of the page is written, so an empty page or one
        // whose series have no children keeps its previous layout, and page.ailu is not set.
        if (page.Sheets().Count == 0)
        {
            return;
        }
        if (MaxChildCount(page.Sheets().mzs()) == 0)
        {
            return;
        }
        // A non-empty message aborts the pass with an exception before the series are split. The
        // message text becomes the exception message as it is.
        string errorText = ExtractSheetText(page);
        if (errorText != "")
        {
            throw new ArgumentException(errorText);
        }

        // Each series goes to exactly one group. It goes to the primary group when aehs() equals
        // AxisKind.Primary, and every other value goes to the secondary group. For example, series
        // marked Primary, Primary and some other kind give two primary and one secondary. The
        // secondary count later decides whether the right and bottom margins are laid out at all.
        SegmentCollection primarySeries = new SegmentCollection(page);
        SegmentCollection secondarySeries = new SegmentCollection(page);
        foreach (DataSeries2 series in sheets)
        {
            if (series.aehs() == AxisKind.Primary)
            {
                primarySeries.mzl(series);
            }
            else
            {
                secondarySeries.mzl(series);
            }
        }

        // Setting aoxa on both side margins changes two later steps. The left margin's record
        // values are then written from all sheets instead of only the primary group, and the right
        // margin copies the left margin's values instead of writing its own.
        if (!page.__nef2d127de37b942baad06145().__n19581e27de7ced00ff1ce50b() && IsSimpleFormula(page))
        {
            page.RightMargin().aoxa = true;
            page.LeftMargin().aoxa = true;
        }
        // Sheet state is synced with both groups before any side is sized, and SizeAllSides runs
        // right after on that synced state.
        SyncSheetState(page, primarySeries, secondarySeries);
        SizeAllSides(page);
        // The two flags are only ever set here, never cleared. Each one is set when the matching
        // SheetsView collection is non-empty.
        if (page.SheetsView().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            page.Sheets().isDirty = true;
        }
        if (page.SheetsView().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            page.Sheets().isLocked = true;
        }
        // The two item checks and the two child checks are fed crosswise. For the first
        // sub-collection, the item result goes to mzn and the child result to mzl. For the second
        // sub-collection, the item result goes to mzl and the child result to mzn.
        page.Sheets().mzn(AllItemsValid(page.Sheets().__n5feceb66ffc86f38d952786c()));
        page.Sheets().mzl(AllItemsValid(page.Sheets().__n6b86b273ff34fce19d6b804e()));
        page.Sheets().mzl(AllChildrenValid(page.Sheets().__n5feceb66ffc86f38d952786c()));
        page.Sheets().mzn(AllChildrenValid(page.Sheets().__n6b86b273ff34fce19d6b804e()));
        // The same condition as above is evaluated again, now after the sync, sizing and flag
        // steps. When it holds, properties are copied onto LeftMarginView and the sheet items are
        // cloned.
        if (!page.__nef2d127de37b942baad06145().__n19581e27de7ced00ff1ce50b() && IsSimpleFormula(page))
        {
            CopyProperties(page.__nef2d127de37b942baad06145(), page.LeftMarginView());
            CloneSheetItems(page);
        }

        // Each side pair is prepared in two calls. The first call pairs a side with a collection
        // part (left with mzk, right with mzm). The second call pairs a side with its cross margin
        // and the group's first series (left with top, right with bottom).
        GeometryHelper2.acfm(page.LeftMargin(), page.Sheets().mzk(), primarySeries);
        GeometryHelper2.acfm(page.RightMargin(), page.Sheets().mzm(), secondarySeries);
        DataSeries2 primaryFirst = primarySeries.mzn(0);
        // When there is no secondary group, secondaryFirst is a fresh Line series rather than an
        // element. This gives every later aeht() test on it a value to compare, so those branches
        // need no separate empty check.
        DataSeries2 secondaryFirst = new DataSeries2(page, null, TokenKind5.Line);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = secondarySeries[0];
        }

        GeometryHelper2.acfm(page.LeftMargin(), page.TopMargin(), primarySeries, primaryFirst);
        GeometryHelper2.acfm(page.RightMargin(), page.BottomMargin(), secondarySeries, secondaryFirst);
        // The two flipped flags choose orientation for each group for the rest of the pass. For
        // example, when primaryFlipped is true, the left margin's line is vertical at topOffsetX
        // and the top margin's line is horizontal at leftOffsetY. Padding checks also switch
        // between horizontal and vertical gaps on these flags.
        bool primaryFlipped = IsSpecialKind(primaryFirst.aeht());
        bool secondaryFlipped = IsSpecialKind(secondaryFirst.aeht());
        ProcessTree(page, primaryFlipped, secondaryFlipped);
        // The overlay result is stored on the overlay object and also forces the single-series
        // placement branch under AutoFit below, even for kinds other than Pie or Doughnut.
        bool overlay = GraphicsHelper.avie(page);
        page.OverlayAccess().pzt = overlay;
        aviq(page);
        // The working rectangle starts as the page bounds inset by DefaultSpacing on every side.
        // For example, page bounds (0, 0, 400, 300) with a spacing of 10 give (10, 10, 380, 280).
        Rectangle bounds = new Rectangle(
            DefaultSpacing + page.PageBounds().X,
            DefaultSpacing + page.PageBounds().Y,
            page.PageBounds().Width - DefaultSpacing * 2,
            page.PageBounds().Height - DefaultSpacing * 2);

        // The scroll bar is measured against 80% of the working width and 50% of its height, then
        // centred horizontally within page.__n5feceb66ffc86f38d952786c(). For example, a total of
        // 400 and a measured width of 200 give X = 100. Its Y sits one DefaultSpacing below the
        // page top.
        if (page.ScrollBar().aiit())
        {
            SizeF scrollAvailable = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size scrollSize = page.ScrollBar().aiir(scrollAvailable);
            page.ScrollBar().aiir().BaseBounds.X = (page.__n5feceb66ffc86f38d952786c() - scrollSize.Width) / 2;
            page.ScrollBar().aiir().BaseBounds.Y = page.PageBounds().Y + DefaultSpacing;
            page.ScrollBar().aiir().BaseBounds.Size = scrollSize;
            // The top edge moves down by the bar height plus avik, and the height shrinks by the
            // same amount, so the bottom edge stays put. For example, (10, 10, 380, 280) with a
            // bar 30 high and avik 5 becomes Y 45, Height 245, and the bottom stays at 290.
            bounds.Y += scrollSize.Height + avik;
            bounds.Height -= scrollSize.Height + avik;
        }

        if (page.AutoFit())
        {
            // The single-series branch applies only when there is no secondary group and the first
            // primary series is Doughnut or Pie, or when overlay is set. Everything else goes
            // through PlaceSegments and the overload without a series.
            if (secondarySeries.Count == 0
                && (primaryFirst.aeht() == TokenKind5.Doughnut || primaryFirst.aeht() == TokenKind5.Pie || overlay))
            {
                DataSeries2 pivotSeries = primaryFirst;
                // For Pie or PieExploded, read here through __n8527a891e224136950ff32ca() rather
                // than aeht(), a pivot series is chosen by size. The scan starts at index 1 of
                // page.Sheets(). It switches to a candidate only when the candidate's count is
                // strictly greater than the current pivot's, so ties keep the earlier one. A null
                // collection on either side skips the candidate.
                if (primaryFirst.__n8527a891e224136950ff32ca() == TokenKind5.Pie
                    || primaryFirst.__n8527a891e224136950ff32ca() == TokenKind5.PieExploded)
                {
                    for (int index = 1; index < page.Sheets().Count; index++)
                    {
                        if (page.Sheets()[index].__n4fc82b26aecb47d2868c4efb() != null
                            && pivotSeries.aehh() != null
                            && page.Sheets()[index].__n4fc82b26aecb47d2868c4efb().Count > pivotSeries.aehh().Count)
                        {
                            pivotSeries = page.Sheets().mzn(index);
                        }
                    }
                }
                // Both avie overloads take `bounds` by ref, so what the overlay reserves here is
                // already gone before the margin labels are placed.
                GraphicsHelper.avie(context, page.OverlayAccess(), pivotSeries, ref bounds);
            }
            else
            {
                PlaceSegments(page);
                GraphicsHelper.avie(context, page.OverlayAccess(), ref bounds);
            }
        }

        // The left margin's angle-like value is normalised before measuring. It is read through
        // __n6b86b273ff34fce19d6b804e() and written through __n5feceb66ffc86f38d952786c(). In
        // Fixed mode, -1 becomes 90 (adds 91). In other modes, -1 becomes 0 and 89 becomes 90
        // (adds 1).
        bool leftVisible = page.LeftMargin().aoxv().aiit();
        if (leftVisible)
        {
            RotateShape(page.LeftMargin(), primaryFlipped);
            if (page.LeftMargin().aoxj() == AnchorMode.Fixed)
            {
                if (page.LeftMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1)
                {
                    CoordinateBox leftBox = page.LeftMargin().__n5f9c4ab08cac7457e9111a30();
                    leftBox.__n5feceb66ffc86f38d952786c(leftBox.__n6b86b273ff34fce19d6b804e() + 91);
                }
            }
            else if (page.LeftMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1
                || page.LeftMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89)
            {
                CoordinateBox leftBox = page.LeftMargin().__n5f9c4ab08cac7457e9111a30();
                leftBox.__n5feceb66ffc86f38d952786c(leftBox.__n6b86b273ff34fce19d6b804e() + 1);
            }
        }
        // The top margin is normalised when either the left or the top label is visible. In
        // non-Auto mode, 89 becomes 90 and -1 becomes 0. In Auto mode, 89 becomes 0 (subtracts 89)
        // and -1 is left unchanged.
        if (leftVisible || page.TopMargin().aoxv().aiit())
        {
            if (page.TopMargin().aoxj() != AnchorMode.Auto)
            {
                if (page.TopMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89
                    || page.TopMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1)
                {
                    CoordinateBox topBox = page.TopMargin().__n5f9c4ab08cac7457e9111a30();
                    topBox.__n5feceb66ffc86f38d952786c(topBox.__n6b86b273ff34fce19d6b804e() + 1);
                }
            }
            else if (page.TopMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89)
            {
                CoordinateBox topBox = page.TopMargin().__n5f9c4ab08cac7457e9111a30();
                topBox.__n5feceb66ffc86f38d952786c(topBox.__n6b86b273ff34fce19d6b804e() - 89);
            }
        }
        if (leftVisible)
        {
            // Side labels are measured against 90% of page.__n5feceb66ffc86f38d952786c() and of
            // ContentHeight(). Each PlaceOnEdge takes `bounds` by ref, so the order left, top,
            // right, bottom decides which side's label sees the largest remaining rectangle.
            SizeF leftAvailable = new SizeF(page.__n5feceb66ffc86f38d952786c() * 0.9f, page.ContentHeight() * 0.9f);
            Size leftLabelSize = page.LeftMargin().aoxv().aiir(leftAvailable);
            // aowx on the left margin is cleared when "top edge kind is Near" differs from top's
            // __n2c624232cdd221771294dfbb(). For example, Near with true keeps it, and Near with
            // false clears it. The top margin below does the same test against the left margin.
            if ((page.TopMargin().__nef2d127de37b942baad06145() == EdgeKind.Near) != page.TopMargin().__n2c624232cdd221771294dfbb())
            {
                page.LeftMargin().aowx = false;
            }
            PlaceOnEdge(page.LeftMargin(), ref bounds, primaryFlipped, leftLabelSize);
        }

        if (page.TopMargin().aoxv().aiit())
        {
            RotateShape(page.TopMargin(), primaryFlipped);
            SizeF topAvailable = new SizeF(page.__n5feceb66ffc86f38d952786c() * 0.9f, page.ContentHeight() * 0.9f);
            Size topLabelSize = page.TopMargin().aoxv().aiir(topAvailable);
            if ((page.LeftMargin().__nef2d127de37b942baad06145() == EdgeKind.Near) != page.LeftMargin().__n2c624232cdd221771294dfbb())
            {
                page.TopMargin().aowx = false;
            }
            PlaceOnEdge(page.TopMargin(), ref bounds, primaryFlipped, topLabelSize);
        }

        if (page.RightMargin().aoxv().aiit() && secondarySeries.Count > 0)
        {
            RotateShape(page.RightMargin(), secondaryFlipped);
            // Right uses the same normalisation as left, and then its label is measured against
            // the same 90% limits.
            if (page.RightMargin().aoxj() == AnchorMode.Fixed)
            {
                if (page.RightMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1)
                {
                    CoordinateBox rightBox = page.RightMargin().__n5f9c4ab08cac7457e9111a30();
                    rightBox.__n5feceb66ffc86f38d952786c(rightBox.__n6b86b273ff34fce19d6b804e() + 91);
                }
            }
            else if (page.RightMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1
                || page.RightMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89)
            {
                CoordinateBox rightBox = page.RightMargin().__n5f9c4ab08cac7457e9111a30();
                rightBox.__n5feceb66ffc86f38d952786c(rightBox.__n6b86b273ff34fce19d6b804e() + 1);
            }
            SizeF rightAvailable = new SizeF(page.__n5feceb66ffc86f38d952786c() * 0.9f, page.ContentHeight() * 0.9f);
            Size rightLabelSize = page.RightMargin().aoxv().aiir(rightAvailable);
            // The right margin's aowx is the opposite of a primary margin's value. It mirrors the
            // top margin when the two groups' flip flags differ and the left margin when they
            // match. The bottom margin below uses the reverse pairing.
            if (primaryFlipped != secondaryFlipped)
            {
                page.RightMargin().aowx = !page.TopMargin().aowx;
            }
            else
            {
                page.RightMargin().aowx = !page.LeftMargin().aowx;
            }
            PlaceOnEdge(page.RightMargin(), ref bounds, secondaryFlipped, rightLabelSize);
        }

        if (page.BottomMargin().aoxv().aiit() && secondarySeries.Count > 0)
        {
            RotateShape(page.BottomMargin(), secondaryFlipped);
            // Bottom uses the same normalisation rules as top: 89 or -1 step up by one outside
            // Auto mode, and only 89 drops to 0 in Auto mode.
            if (page.BottomMargin().aoxj() != AnchorMode.Auto)
            {
                if (page.BottomMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89
                    || page.BottomMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == -1)
                {
                    CoordinateBox bottomBox = page.BottomMargin().__n5f9c4ab08cac7457e9111a30();
                    bottomBox.__n5feceb66ffc86f38d952786c(bottomBox.__n6b86b273ff34fce19d6b804e() + 1);
                }
            }
            else if (page.BottomMargin().__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e() == 89)
            {
                CoordinateBox bottomBox = page.BottomMargin().__n5f9c4ab08cac7457e9111a30();
                bottomBox.__n5feceb66ffc86f38d952786c(bottomBox.__n6b86b273ff34fce19d6b804e() - 89);
            }
            SizeF bottomAvailable = new SizeF(page.__n5feceb66ffc86f38d952786c() * 0.9f, page.ContentHeight() * 0.9f);
            Size bottomLabelSize = page.BottomMargin().aoxv().aiir(bottomAvailable);
            if (primaryFlipped != secondaryFlipped)
            {
                page.BottomMargin().aowx = !page.LeftMargin().aowx;
            }
            else
            {
                page.BottomMargin().aowx = !page.TopMargin().aowx;
            }
            PlaceOnEdge(page.BottomMargin(), ref bounds, secondaryFlipped, bottomLabelSize);
        }

        // The overlay receives the rectangle that is left after all four side labels have taken
        // their space.
        GraphicsHelper.avie(page.OverlayAccess(), bounds);
        // This full-page rectangle from the origin is handed to MeasureCellSize later as the outer
        // limit, independent of the shrunken `bounds`.
        Rectangle pageRect = new Rectangle(0, 0, page.__n5feceb66ffc86f38d952786c(), page.ContentHeight());
        // With a manual header, its stored rectangle is repaired before it replaces `bounds`. A
        // negative Y is absorbed into the height, and that coordinate is then set to 0; for
        // example, Y -20 with height 200 becomes height 180. A negative X is handled the same way
        // with the width.
        if (!page.HeaderAccess().AutoSize())
        {
            if (page.HeaderAccess().Bounds().Y < 0)
            {
                CellEditor header = page.HeaderAccess();
                int height = header.Height();
                header.Height(height + page.HeaderAccess().Bounds().Y);
                page.HeaderAccess().__n4e07408562bedb8b60ce05c1(0);
            }
            if (page.HeaderAccess().Bounds().X < 0)
            {
                CellEditor header = page.HeaderAccess();
                int width = header.Width();
                header.Width(width + page.HeaderAccess().Bounds().X);
                page.HeaderAccess().__n4e07408562bedb8b60ce05c1(0);
            }
            // The header's far edges are capped at 4000. For example, LayoutInterface() 3500 with
            // width 700 sums to 4200, so the width becomes 500 and the right edge lands on 4000.
            // Height is capped the same way against Top().
            if (page.HeaderAccess().Width() + page.HeaderAccess().LayoutInterface() > 4000)
            {
                page.HeaderAccess().Width(4000 - page.HeaderAccess().LayoutInterface());
            }
            if (page.HeaderAccess().Height() + page.HeaderAccess().Top() > 4000)
            {
                page.HeaderAccess().Height(4000 - page.HeaderAccess().Top());
            }
            // From here `bounds` is the header's scaled rectangle rather than the inset page
            // rectangle. It is then cut back so its right and bottom edges do not pass the page
            // width and ContentHeight().
            bounds.X = page.HeaderAccess().ScaledLeft();
            bounds.Y = page.HeaderAccess().ScaledTop();
            bounds.Width = page.HeaderAccess().__nef2d127de37b942baad06145();
            bounds.Height = page.HeaderAccess().ScaledHeight();
            if (bounds.Right > page.__n5feceb66ffc86f38d952786c())
            {
                bounds.Width = page.__n5feceb66ffc86f38d952786c() - bounds.X;
            }
            if (bounds.Bottom > page.ContentHeight())
            {
                bounds.Height = page.ContentHeight() - bounds.Y;
            }
            // Only the height of this measured text is used. It is the space that must stay free
            // below `bounds`, measured in the left margin's font.
            SizeF textSize = (SizeF)TextMeasurer2.aedz(
                context,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
                page.LeftMargin().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c());
            int textHeight = (int)textSize.Height;
            // When the gap under `bounds` is smaller than that text height, the shortfall is taken
            // from the height. For example, ContentHeight 300, bottom 290 and text height 16 give
            // a shortfall of 6, so the bottom moves to 284, leaving a gap of 16.
            if (page.ContentHeight() - bounds.Bottom < textHeight)
            {
                int overflow = textHeight - (page.ContentHeight() - bounds.Bottom);
                bounds.Height -= overflow;
            }
        }

        // Extents, header base bounds and plotBounds are all set from the same rectangle.
        // plotBounds stays fixed from here on as the reference for every padding gap computed
        // later and as the area used to measure padding.
        page.SetExtents(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        page.HeaderAccess().BaseBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        Rectangle plotBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // axesHidden becomes true only in the branch below. Once set, it skips the left and right
        // MeasureCellSize and ArrangeChild blocks.
        bool axesHidden = false;
        bool hasScroller = HasNumericRecords(page.LeftMargin()) || IsStringLikeKind(page.ElementKindValue());
        int scrollerHeight = 0;

        // GeometryHelper2.acfq(bounds) guards nearly every step from here that reads or changes
        // `bounds`. When it returns true, those steps are skipped and `bounds` goes straight to
        // ClipBounds.
        if (!GeometryHelper2.acfq(bounds) && page.IsLayoutDirty())
        {
            AddRecords(page);
            // When neither group is flipped and there is no scroller, both side margins get aoww 0
            // and both view directions are set to None. This is the only place axesHidden is set.
            if (!primaryFlipped && !secondaryFlipped && !hasScroller)
            {
                page.LeftMargin().aoww = 0;
                page.LeftMarginView().__n5feceb66ffc86f38d952786c(Direction.None);
                page.LeftMarginView().__n6b86b273ff34fce19d6b804e(Direction.None);
                page.RightMargin().aoww = 0;
                page.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(Direction.None);
                page.__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(Direction.None);
                axesHidden = true;
            }
            // The scroller header is measured first. Its height is then computed in `bounds`
            // narrowed by the measured width, so scrollerHeight is the measured height plus that
            // computed height.
            Size headerSize = HeaderLayoutPainter.MeasureHeaderSize(context, page.Scroller());
            page.Scroller().__n5feceb66ffc86f38d952786c(headerSize);
            int headerHeight = HeaderLayoutPainter.ComputeHeaderHeight(
                context,
                page.Scroller(),
                new Rectangle(bounds.X, bounds.Y, bounds.Width - headerSize.Width, bounds.Height));
            page.Scroller().__n5feceb66ffc86f38d952786c(headerHeight);
            scrollerHeight = headerSize.Height + headerHeight;
            // In auto-size or non-dirty mode, the scroller's space comes out of `bounds`. The left
            // edge moves right by the header width, and the height drops by scrollerHeight. When
            // there is a scroller, avji is placed at the new bottom with the new width, and
            // another avil is removed.
            if (page.HeaderAccess().AutoSize() || !page.IsDirty())
            {
                bounds.X += headerSize.Width;
                bounds.Width -= headerSize.Width;
                bounds.Height -= scrollerHeight;
                if (hasScroller)
                {
                    page.Scroller().avji.X = bounds.X;
                    page.Scroller().avji.Y = bounds.Bottom;
                    page.Scroller().avji.Width = bounds.Width;
                    bounds.Height -= avil;
                }
            }
            else
            {
                // Otherwise the margin fields grow instead of `bounds` shrinking. ailq and ails
                // are the X and Width of the margin rectangle, so subtracting and adding the same
                // width keeps its right edge. For example, 50 and 300 with width 20 become 30 and
                // 320, and the right edge stays at 350.
                page.ailq -= headerSize.Width;
                page.ails += headerSize.Width;
                page.ailt += scrollerHeight;
                if (hasScroller)
                {
                    page.Scroller().avji.Y = bounds.Bottom + avil;
                }
            }
        }

        // The deepest child count of each group is passed to MeasureCellSize for the matching
        // side.
        int primaryDepth = MaxChildCount(primarySeries.mzs());
        int secondaryDepth = MaxChildCount(secondarySeries.mzs());
        bool rangeValid;
        double rangeStart;
        double rangeEnd;
        // When the two groups pair up, one merged range is computed for an axis chosen by
        // SelectPrimary. The range and that axis are stored on page.ailo, ailp and ailn, and ailm
        // is set. Otherwise only the primary group's range is computed, against the top margin.
        if (PairsMatch(page, primarySeries.mzs(), secondarySeries.mzs()))
        {
            AxisScale3 primaryAxis = SelectPrimary(page);
            rangeValid = TryMergeRanges(primarySeries.mzs(), secondarySeries.mzs(), out rangeStart, out rangeEnd, primaryAxis);
            page.ailo = rangeStart;
            page.ailp = rangeEnd;
            page.ailm = true;
            page.ailn = primaryAxis;
        }
        else
        {
            rangeValid = ComputeBounds(primarySeries.mzs(), out rangeStart, out rangeEnd, page.TopMargin());
        }

        // These copies are what LayoutTicks receives near the end.
        double savedEnd = rangeEnd;
        double savedStart = rangeStart;
        // The top margin's four flags are captured before any solve. The re-solve blocks later
        // clear the margin's list and write these values back through the setters, so a repeated
        // SolveLayout starts from the same flags as the first.
        bool topFirstFlag = page.TopMargin().__n35135aaa6cc23891b40cb3f3();
        bool topSecondFlag = page.TopMargin().__n624b60c58c9d8bfb6ff1886c();
        bool topThirdFlag = page.TopMargin().__n59e19706d51d39f66711c265();
        bool topFourthFlag = page.TopMargin().__n670671cd97404156226e5079();
        if (!page.ailm)
        {
            SolveLayout(context, page.TopMargin(), rangeEnd, rangeStart, rangeValid, page.TopMargin().aowv, primaryFirst.aeht(), bounds, primaryFlipped, primarySeries.mzn(0));
        }
        else
        {
            // With a merged range, only the margin that is the same object as page.ailn is solved
            // with it. If both first series report aeie(), each margin is then solved again with
            // its own group's range and snapshotted. Finally, state is copied from the alternate
            // axis into page.ailn.
            if (object.ReferenceEquals(page.ailn, page.TopMargin()))
            {
                SolveLayout(context, page.TopMargin(), rangeEnd, rangeStart, rangeValid, page.TopMargin().aowv, primaryFirst.aeht(), bounds, primaryFlipped, primarySeries.mzn(0));
            }
            else
            {
                SolveLayout(context, page.BottomMargin(), rangeEnd, rangeStart, rangeValid, page.BottomMargin().aowv, secondaryFirst.aeht(), bounds, secondaryFlipped, secondarySeries.mzn(0));
            }
            if (primaryFirst.aeie() && secondaryFirst.aeie())
            {
                double boundStart;
                double boundEnd;
                bool primaryValid = ComputeBounds(primarySeries.mzs(), out boundStart, out boundEnd, page.TopMargin());
                SolveLayout(context, page.TopMargin(), boundEnd, boundStart, primaryValid, page.TopMargin().aowv, primaryFirst.aeht(), bounds, primaryFlipped, primarySeries.mzn(0));
                rangeValid = ComputeBounds(secondarySeries.mzs(), out boundStart, out boundEnd, page.BottomMargin());
                SolveLayout(context, page.BottomMargin(), boundEnd, boundStart, primaryValid, page.BottomMargin().aowv, secondaryFirst.aeht(), bounds, secondaryFlipped, secondarySeries.mzn(0));
                SnapshotState(page.TopMargin());
                SnapshotState(page.BottomMargin());
            }
            AxisScale3 alternateAxis = SelectAlternate(page);
            CopyState(alternateAxis, page.ailn);
        }

        // The left margin's flags are captured for the same restore-and-retry use, and together
        // with the top flags they go to RenderSeries.
        bool leftFirstFlag = page.LeftMargin().__n35135aaa6cc23891b40cb3f3();
        bool leftSecondFlag = page.LeftMargin().__n624b60c58c9d8bfb6ff1886c();
        bool leftThirdFlag = page.LeftMargin().__n59e19706d51d39f66711c265();
        bool leftFourthFlag = page.LeftMargin().__n670671cd97404156226e5079();
        new SegmentCollection(page);
        // aoxa is the flag set near the start. With it, the left margin's values come from every
        // sheet instead of only the primary group.
        if (!page.LeftMargin().aoxa)
        {
            WriteRecordValues(context, page.LeftMargin(), page.LeftMargin().aowv, bounds, primaryFirst.aeht(), primarySeries, primaryFlipped);
        }
        else
        {
            WriteRecordValues(context, page.LeftMargin(), page.LeftMargin().aowv, bounds, primaryFirst.aeht(), sheets, primaryFlipped);
        }

        // Top margin labels are sized only when the first primary kind is not Bar or BarStacked.
        // Radial labels are measured, the text is rotated, padding is measured against the fixed
        // plotBounds size, and ApplyPadding shrinks `bounds` by the result.
        if (!GeometryHelper2.acfq(bounds)
            && primaryFirst.aeht() != TokenKind5.Bar
            && primaryFirst.aeht() != TokenKind5.BarStacked)
        {
            ApplyFlowState(page.TopMargin(), page.LeftMargin(), primarySeries, page);
            Size topSize = AxisGridPainter.MeasureRadialLabels(context, page.TopMargin(), primaryFirst, primaryFlipped);
            RotateShapeText(page.TopMargin(), primaryFlipped);
            SizeF topPaddingArea = new SizeF(plotBounds.Width, plotBounds.Height);
            Size topPadding = page.TopMargin().__n4b227777d4dd1fc61c6f884f().aotk(topPaddingArea);
            ApplyPadding(page, context, page.TopMargin(), topSize, topPadding, ref bounds, primaryFlipped);
        }

        if (!GeometryHelper2.acfq(bounds)
            && !axesHidden
            && page.LeftMargin().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.aeht() != TokenKind5.Bar
            && primaryFirst.aeht() != TokenKind5.BarStacked)
        {
            ApplyFlowState(page.LeftMargin(), page.TopMargin(), primarySeries, page);
            Size leftSize = AxisGridPainter.MeasureCellSize(context, page.LeftMargin(), bounds, pageRect, primaryDepth, primaryFlipped, primaryFirst);
            // The left extent is a sum rounded to the nearest integer by adding 0.5 and
            // truncating. For example, 12.3 + 4 + 3.4 = 19.7, which becomes 20. When mzo() is
            // non-null, the extent is multiplied by one plus its length, so 20 with length 2 gives
            // 60.
            int leftExtent = (int)(page.LeftMargin().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() + page.LeftMargin().aoxt() + page.LeftMargin().aoya() + 0.5);
            if (page.Sheets().mzo() != null)
            {
                leftExtent += leftExtent * page.Sheets().mzo().Length;
            }
            // For BarStacked100 and Scatter, the padding height is added to the extent before
            // ArrangeChild reserves the space in `bounds`.
            if (primaryFirst.aeht() == TokenKind5.BarStacked100 || primaryFirst.aeht() == TokenKind5.Scatter)
            {
                RotateShapeText(page.LeftMargin(), primaryFlipped);
                SizeF leftPaddingArea = new SizeF(plotBounds.Width, plotBounds.Height);
                Size leftPadding = page.LeftMargin().__n4b227777d4dd1fc61c6f884f().aotk(leftPaddingArea);
                leftExtent += leftPadding.Height;
            }
            ArrangeChild(page, context, page.LeftMargin(), leftSize, leftExtent, ref bounds, primaryFlipped, hasScroller);

            // The top margin is re-solved when its labels do not fit. This requires topFirstFlag,
            // more than three entries in aowv, and a label width larger than a non-zero available
            // length (width when flipped, height otherwise). For example, flipped with width 300,
            // six entries and labels 420 wide triggers it. Radial labels are remeasured only if
            // __nb17ef6d19c7a5b1ee83b907c() grew.
            if (page.HeaderAccess().AutoSize()
                && page.TopMargin().__n19581e27de7ced00ff1ce50b()
                && primaryFirst.aeht() != TokenKind5.Bar
                && primaryFirst.aeht() != TokenKind5.BarStacked)
            {
                int labelWidth = MeasureLabelWidth(context, page.TopMargin(), primaryFlipped, primaryFirst, bounds);
                int availableWidth = primaryFlipped ? bounds.Width : bounds.Height;
                if (topFirstFlag && page.TopMargin().aowv.Count > 3 && labelWidth > availableWidth && availableWidth != 0)
                {
                    double previousValue = page.TopMargin().__nb17ef6d19c7a5b1ee83b907c();
                    page.TopMargin().aowv.Clear();
                    page.TopMargin().__n2c624232cdd221771294dfbb(topFirstFlag);
                    page.TopMargin().__n19581e27de7ced00ff1ce50b(topSecondFlag);
                    page.TopMargin().__n7902699be42c8a8e46fbbb45(topThirdFlag);
                    page.TopMargin().__ne7f6c011776e8db7cd330b54(topFourthFlag);
                    SolveLayout(context, page.TopMargin(), rangeEnd, rangeStart, rangeValid, page.TopMargin().aowv, primaryFirst.aeht(), bounds, primaryFlipped, primarySeries.mzn(0));
                    if (page.TopMargin().__nb17ef6d19c7a5b1ee83b907c() > previousValue)
                    {
                        AxisGridPainter.MeasureRadialLabels(context, page.TopMargin(), primaryFirst, primaryFlipped);
                    }
                }
            }
        }

        // In the merged case the bottom margin was already solved with the shared range, so its
        // own range is computed here only when ailm is not set.
        if (secondarySeries.Count > 0)
        {
            if (!page.ailm)
            {
                double secondaryStart;
                double secondaryEnd;
                bool secondaryValid = ComputeBounds(secondarySeries.mzs(), out secondaryStart, out secondaryEnd, page.BottomMargin());
                SolveLayout(context, page.BottomMargin(), secondaryEnd, secondaryStart, secondaryValid, page.BottomMargin().aowv, secondaryFirst.aeht(), bounds, secondaryFlipped, secondarySeries.mzn(0));
            }
            BuildSchedule(page.BottomMargin(), secondarySeries);
            // Without aoxa, the right margin writes values from the secondary group. With aoxa, it
            // takes the left margin's aowv and four of its properties, so both sides show the same
            // values.
            if (!page.RightMargin().aoxa)
            {
                WriteRecordValues(context, page.RightMargin(), page.RightMargin().aowv, bounds, secondaryFirst.aeht(), secondarySeries, secondaryFlipped);
            }
            else
            {
                page.RightMargin().aowv = page.LeftMargin().aowv;
                page.RightMargin().__n6b86b273ff34fce19d6b804e(page.LeftMargin().__nb17ef6d19c7a5b1ee83b907c());
                page.RightMargin().__nef2d127de37b942baad06145(page.LeftMargin().__nf5ca38f748a1d6eaf726b8a4());
                page.RightMargin().__ne7f6c011776e8db7cd330b54(page.LeftMargin().__n8527a891e224136950ff32ca());
                page.RightMargin().aoxp(page.LeftMargin().__n4ec9599fc203d176a301536c());
            }
            BuildSchedule(page.RightMargin(), secondarySeries);

            if (!GeometryHelper2.acfq(bounds)
                && page.BottomMargin().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.aeht() != TokenKind5.Bar
                && secondaryFirst.aeht() != TokenKind5.BarStacked)
            {
                ApplyFlowState(page.BottomMargin(), page.RightMargin(), secondarySeries, page);
                Size bottomSize = AxisGridPainter.MeasureRadialLabels(context, page.BottomMargin(), secondaryFirst, secondaryFlipped);
                RotateShapeText(page.BottomMargin(), secondaryFlipped);
                SizeF bottomPaddingArea = new SizeF(plotBounds.Width, plotBounds.Height);
                Size bottomPadding = page.BottomMargin().__n4b227777d4dd1fc61c6f884f().aotk(bottomPaddingArea);
                ApplyPadding(page, context, page.BottomMargin(), bottomSize, bottomPadding, ref bounds, secondaryFlipped);
            }

            if (!GeometryHelper2.acfq(bounds)
                && !axesHidden
                && page.RightMargin().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.aeht() != TokenKind5.Bar
                && secondaryFirst.aeht() != TokenKind5.BarStacked)
            {
                ApplyFlowState(page.RightMargin(), page.BottomMargin(), secondarySeries, page);
                Size rightSize = AxisGridPainter.MeasureCellSize(context, page.RightMargin(), bounds, pageRect, secondaryDepth, secondaryFlipped, secondaryFirst);
                int rightExtent = (int)(page.RightMargin().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() + page.RightMargin().aoxt() + page.RightMargin().aoya() + 0.5);
                if (secondaryFirst.aeht() == TokenKind5.BarStacked100 || secondaryFirst.aeht() == TokenKind5.Scatter)
                {
                    RotateShapeText(page.LeftMargin(), secondaryFlipped);
                    SizeF rightPaddingArea = new SizeF(plotBounds.Width, plotBounds.Height);
                    Size rightPadding = page.LeftMargin().__n4b227777d4dd1fc61c6f884f().aotk(rightPaddingArea);
                    rightExtent += rightPadding.Height;
                }
                // The right margin's aoww is reset to 0 when it equals the comparison margin's
                // value and is not 3. It is compared with top when the flip flags differ,
                // otherwise with left. For example, right 2 and left 2 with equal flags gives 0,
                // and right 3 is kept.
                if (primaryFlipped != secondaryFlipped)
                {
                    if (page.RightMargin().aoww != 3 && page.RightMargin().aoww == page.TopMargin().aoww)
                    {
                        page.RightMargin().aoww = 0;
                    }
                }
                else if (page.RightMargin().aoww != 3 && page.RightMargin().aoww == page.LeftMargin().aoww)
                {
                    page.RightMargin().aoww = 0;
                }
                ArrangeChild(page, context, page.RightMargin(), rightSize, rightExtent, ref bounds, secondaryFlipped, hasScroller);
            }
        }

        // Top margin padding makes sure at least aowt and aowu remain between `bounds` and the
        // fixed plotBounds. When flipped with an auto-sized header, a short left gap shifts X
        // right and shrinks Width by the shortfall. For example, plotBounds.X 10, bounds.X 25 and
        // leading 30 give a shift of 15, so X becomes 40.
        if (!GeometryHelper2.acfq(bounds)
            && page.TopMargin().__n19581e27de7ced00ff1ce50b()
            && page.TopMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None
            && primaryFirst.aeht() != TokenKind5.Bar
            && primaryFirst.aeht() != TokenKind5.BarStacked)
        {
            AxisGridPainter.PositionCellText(context, page.TopMargin(), primaryFirst, primaryFlipped);
            float topLeading = page.TopMargin().aowt;
            float topTrailing = page.TopMargin().aowu;
            if (primaryFlipped)
            {
                if (page.HeaderAccess().AutoSize())
                {
                    if (bounds.X - plotBounds.X < topLeading)
                    {
                        int shift = (int)(topLeading - (bounds.X - plotBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotBounds.Right - bounds.Right < topTrailing)
                    {
                        int shift = (int)(topTrailing - (plotBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    // With a manual header, the same shortfalls widen the margin rectangle fields
                    // instead of moving `bounds`. A short leading side moves ailq out and grows
                    // ails by the same amount, and a short trailing side grows only ails.
                    if (bounds.X - page.ailq < topLeading)
                    {
                        int shift = (int)(topLeading - (bounds.X - page.ailq));
                        page.ailq -= shift;
                        page.ails += shift;
                    }
                    if (page.ailq + page.ails - bounds.Right < topTrailing)
                    {
                        int shift = (int)(topTrailing - (page.ailq + page.ails - bounds.Right));
                        page.ails += shift;
                    }
                }
            }
            else
            {
                // When not flipped, the gaps are vertical. The trailing value guards the top edge
                // and the leading value guards the bottom edge, the reverse of the horizontal
                // case.
                if (page.HeaderAccess().AutoSize())
                {
                    if (bounds.Y - plotBounds.Y < topTrailing)
                    {
                        int shift = (int)(topTrailing - (bounds.Y - plotBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotBounds.Bottom - bounds.Bottom < topLeading)
                    {
                        int shift = (int)(topLeading - (plotBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - page.ailr < topTrailing)
                    {
                        int shift = (int)(topTrailing - (bounds.Y - page.ailr));
                        page.ailr -= shift;
                        page.ailt += shift;
                    }
                    if (page.ailr + page.ailt - bounds.Bottom < topLeading)
                    {
                        int shift = (int)(topLeading - (page.ailr + page.ailt - bounds.Bottom));
                        page.ailt += shift;
                    }
                }
            }
        }

        // Left margin padding mirrors the top logic with the axes swapped. It uses vertical gaps
        // when flipped and horizontal ones otherwise, and it runs only when at least one of aowt
        // and aowu is positive.
        if (!GeometryHelper2.acfq(bounds)
            && page.LeftMargin().__n19581e27de7ced00ff1ce50b()
            && page.LeftMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None
            && primaryFirst.aeht() != TokenKind5.Bar
            && primaryFirst.aeht() != TokenKind5.BarStacked
            && (page.LeftMargin().aowt > 0f || page.LeftMargin().aowu > 0f))
        {
            float leftLeading = page.LeftMargin().aowt;
            float leftTrailing = page.LeftMargin().aowu;
            if (primaryFlipped)
            {
                if (page.HeaderAccess().AutoSize())
                {
                    if (bounds.Y - plotBounds.Y < leftTrailing)
                    {
                        int shift = (int)(leftTrailing - (bounds.Y - plotBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotBounds.Bottom - bounds.Bottom < leftLeading)
                    {
                        int shift = (int)(leftLeading - (plotBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    if (bounds.Y - page.ailr < leftTrailing)
                    {
                        int shift = (int)(leftTrailing - (bounds.Y - page.ailr));
                        page.ailr -= shift;
                        page.ailt += shift;
                    }
                    if (page.ailr + page.ailt - bounds.Bottom < leftLeading)
                    {
                        int shift = (int)(leftLeading - (page.ailr + page.ailt - bounds.Bottom));
                        page.ailt += shift;
                    }
                }
            }
            else
            {
                if (page.HeaderAccess().AutoSize())
                {
                    if (bounds.X - plotBounds.X < leftLeading)
                    {
                        int shift = (int)(leftLeading - (bounds.X - plotBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotBounds.Right - bounds.Right < leftTrailing)
                    {
                        int shift = (int)(leftTrailing - (plotBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    if (bounds.X - page.ailq < leftLeading)
                    {
                        int shift = (int)(leftLeading - (bounds.X - page.ailq));
                        page.ailq -= shift;
                        page.ails += shift;
                    }
                    if (page.ailq + page.ails - bounds.Right < leftTrailing)
                    {
                        int shift = (int)(leftTrailing - (page.ailq + page.ails - bounds.Right));
                        page.ails += shift;
                    }
                }
            }
        }

        // Secondary padding runs only with an auto-sized header and uses half of one size value on
        // both ends. For example, aowp 40 reserves 20 on each side. The bottom margin uses aowp
        // horizontally when flipped, while the right margin uses it horizontally when not flipped.
        if (secondarySeries.Count > 0)
        {
            if (!GeometryHelper2.acfq(bounds)
                && page.HeaderAccess().AutoSize()
                && page.BottomMargin().__n19581e27de7ced00ff1ce50b()
                && page.BottomMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None
                && secondaryFirst.aeht() != TokenKind5.Bar
                && secondaryFirst.aeht() != TokenKind5.BarStacked)
            {
                if (secondaryFlipped)
                {
                    float bottomHalfWidth = page.BottomMargin().aowp / 2f;
                    if (bounds.X - plotBounds.X < bottomHalfWidth)
                    {
                        int shift = (int)(bottomHalfWidth - (bounds.X - plotBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotBounds.Right - bounds.Right < bottomHalfWidth)
                    {
                        int shift = (int)(bottomHalfWidth - (plotBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float bottomHalfHeight = page.BottomMargin().aowq / 2f;
                    if (bounds.Y - plotBounds.Y < bottomHalfHeight)
                    {
                        int shift = (int)(bottomHalfHeight - (bounds.Y - plotBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotBounds.Bottom - bounds.Bottom < bottomHalfHeight)
                    {
                        int shift = (int)(bottomHalfHeight - (plotBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }

            if (!GeometryHelper2.acfq(bounds)
                && page.HeaderAccess().AutoSize()
                && page.RightMargin().__n19581e27de7ced00ff1ce50b()
                && page.RightMargin().__n6f4b6612125fb3a0daecd279() != Orientation.None
                && secondaryFirst.aeht() != TokenKind5.Bar
                && secondaryFirst.aeht() != TokenKind5.BarStacked
                && (page.RightMargin().aowt > 0f || page.RightMargin().aowu > 0f))
            {
                if (!secondaryFlipped)
                {
                    float rightHalfWidth = page.RightMargin().aowp / 2f;
                    if (bounds.X - plotBounds.X < rightHalfWidth)
                    {
                        int shift = (int)(rightHalfWidth - (bounds.X - plotBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotBounds.Right - bounds.Right < rightHalfWidth)
                    {
                        int shift = (int)(rightHalfWidth - (plotBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float rightHalfHeight = page.RightMargin().aowq / 2f;
                    if (bounds.Y - plotBounds.Y < rightHalfHeight)
                    {
                        int shift = (int)(rightHalfHeight - (bounds.Y - plotBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotBounds.Bottom - bounds.Bottom < rightHalfHeight)
                    {
                        int shift = (int)(rightHalfHeight - (plotBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // ClipBounds receives the rectangle after clamping but before ApplyAutoFit. The header
        // base bounds set next receive it after ApplyAutoFit, so the two rectangles can differ.
        if (GeometryHelper2.acfq(bounds))
        {
            page.ClipBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
        else
        {
            ClampToBounds(page, ref bounds);
            page.ClipBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            ApplyAutoFit(context, page, primaryFirst, secondaryFirst, ref bounds);
        }
        page.HeaderAccess().BaseBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // ailq, ailr, ails and ailt are read as X, Y, Width and Height. The height drops by
        // scrollerHeight minus avik only when both dirty flags are set, a scroller exists and
        // scrollerHeight is non-zero. For example, 40 and 5 remove 35.
        Rectangle marginRect = new Rectangle(page.ailq, page.ailr, page.ails, page.ailt);
        if (page.IsDirty() && page.IsLayoutDirty() && hasScroller && scrollerHeight != 0)
        {
            marginRect.Height -= scrollerHeight - avik;
        }

        // With a manual header, visible margin labels are placed against the margin rectangle
        // instead. Right and bottom are placed only when there is a secondary group.
        if (!GeometryHelper2.acfq(bounds) && !page.HeaderAccess().AutoSize())
        {
            if (page.LeftMargin().aoxv().aiit())
            {
                PlaceAgainstEdge(page.LeftMargin(), marginRect, primaryFlipped);
            }
            if (page.RightMargin().aoxv().aiit() && secondarySeries.Count > 0)
            {
                PlaceAgainstEdge(page.RightMargin(), marginRect, secondaryFlipped);
            }
            if (page.TopMargin().aoxv().aiit())
            {
                PlaceAgainstEdge(page.TopMargin(), marginRect, primaryFlipped);
            }
            if (page.BottomMargin().aoxv().aiit() && secondarySeries.Count > 0)
            {
                PlaceAgainstEdge(page.BottomMargin(), marginRect, secondaryFlipped);
            }
        }

        // The visible bounds are refreshed after the new base bounds were set, and each visible
        // label is aligned to that refreshed rectangle.
        page.HeaderAccess().UpdateVisibleBounds();
        Rectangle visibleRect = page.HeaderAccess().VisibleBounds;
        if (!GeometryHelper2.acfq(bounds) && page.LeftMargin().aoxv().aiit())
        {
            AlignToRect(page.LeftMargin(), primaryFlipped, visibleRect);
        }
        if (!GeometryHelper2.acfq(bounds) && page.TopMargin().aoxv().aiit())
        {
            AlignToRect(page.TopMargin(), primaryFlipped, visibleRect);
        }
        if (!GeometryHelper2.acfq(bounds) && page.RightMargin().aoxv().aiit() && secondarySeries.Count > 0)
        {
            AlignToRect(page.RightMargin(), secondaryFlipped, visibleRect);
        }
        if (!GeometryHelper2.acfq(bounds) && page.BottomMargin().aoxv().aiit() && secondarySeries.Count > 0)
        {
            AlignToRect(page.BottomMargin(), secondaryFlipped, visibleRect);
        }

        // The top re-solve check runs again on the final `bounds`. The earlier check ran only
        // inside the left margin block and saw `bounds` before clamping and auto-fit.
        if (page.HeaderAccess().AutoSize()
            && page.TopMargin().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.aeht() != TokenKind5.Bar
            && primaryFirst.aeht() != TokenKind5.BarStacked)
        {
            int labelWidth = MeasureLabelWidth(context, page.TopMargin(), primaryFlipped, primaryFirst, bounds);
            int availableWidth = primaryFlipped ? bounds.Width : bounds.Height;
            if (topFirstFlag && page.TopMargin().aowv.Count > 3 && labelWidth > availableWidth && availableWidth != 0)
            {
                double previousValue = page.TopMargin().__nb17ef6d19c7a5b1ee83b907c();
                page.TopMargin().aowv.Clear();
                page.TopMargin().__n2c624232cdd221771294dfbb(topFirstFlag);
                page.TopMargin().__n19581e27de7ced00ff1ce50b(topSecondFlag);
                page.TopMargin().__n7902699be42c8a8e46fbbb45(topThirdFlag);
                page.TopMargin().__ne7f6c011776e8db7cd330b54(topFourthFlag);
                SolveLayout(context, page.TopMargin(), rangeEnd, rangeStart, rangeValid, page.TopMargin().aowv, primaryFirst.aeht(), bounds, primaryFlipped, primarySeries.mzn(0));
                if (page.TopMargin().__nb17ef6d19c7a5b1ee83b907c() > previousValue)
                {
                    AxisGridPainter.MeasureRadialLabels(context, page.TopMargin(), primaryFirst, primaryFlipped);
                }
            }
        }

        // For BarStacked100 the left margin gets the same retry. Its label width is measured with
        // the flipped argument forced to true, its list is cleared, its flags are restored, and
        // its values are written again from the primary group.
        if (page.HeaderAccess().AutoSize()
            && page.LeftMargin().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.aeht() == TokenKind5.BarStacked100)
        {
            int labelWidth = MeasureLabelWidth(context, page.LeftMargin(), true, primaryFirst, bounds);
            int availableWidth = primaryFlipped ? bounds.Width : bounds.Height;
            if (leftFirstFlag && page.LeftMargin().aowv.Count > 3 && labelWidth > availableWidth && availableWidth != 0)
            {
                page.LeftMargin().aowv.Clear();
                page.LeftMargin().__n2c624232cdd221771294dfbb(leftFirstFlag);
                page.LeftMargin().__n19581e27de7ced00ff1ce50b(leftSecondFlag);
                page.LeftMargin().__n7902699be42c8a8e46fbbb45(leftThirdFlag);
                page.LeftMargin().__ne7f6c011776e8db7cd330b54(leftFourthFlag);
                WriteRecordValues(context, page.LeftMargin(), page.LeftMargin().aowv, bounds, primaryFirst.aeht(), primarySeries, primaryFlipped);
            }
        }

        // Ticks are laid out only for a flipped primary group with topFirstFlag set, using the
        // range saved before any re-solve and the final width.
        if (primaryFlipped && topFirstFlag)
        {
            LayoutTicks(page.TopMargin(), savedEnd, savedStart, page.ElementKindValue(), bounds.Width, primaryFlipped, sheets.mzn(0), topThirdFlag, topFourthFlag, topFirstFlag);
        }
        if (IsLineBreakKey(page.ElementKindValue()))
        {
            // RenderSeries receives all eight flags captured before the retries, not the values
            // the margins hold after them.
            ChartLayout2.RenderSeries(context, sheets, bounds, sheets.mzq(), leftFirstFlag, leftSecondFlag, leftThirdFlag, leftFourthFlag, topFirstFlag, topSecondFlag, topThirdFlag, topFourthFlag);
        }

        // From here `bounds` is the header's visible rectangle, and every offset below is a
        // coordinate inside it. Left offsets use ComputeSplitOffset with the series group. For
        // Scatter or BarStacked100, the X offset uses InterpolateValue with the flip flag inverted
        // instead.
        page.HeaderAccess().UpdateVisibleBounds();
        bounds = page.HeaderAccess().VisibleBounds;
        float topOffsetX = InterpolateValue(page.TopMargin(), bounds.X, bounds.Width, primaryFlipped);
        page.TopMargin().__n5f9c4ab08cac7457e9111a30();
        InterpolateValue(page.BottomMargin(), bounds.X, bounds.Width, secondaryFlipped);
        page.BottomMargin().__n5f9c4ab08cac7457e9111a30();
        float topOffsetY = InterpolateValue(page.TopMargin(), bounds.Y, bounds.Height, primaryFlipped);
        InterpolateValue(page.BottomMargin(), bounds.Y, bounds.Height, secondaryFlipped);
        float leftOffsetY = ComputeSplitOffset(page.LeftMargin(), bounds.Y, bounds.Height, primaryFlipped, primarySeries);
        ComputeSplitOffset(page.RightMargin(), bounds.Y, bounds.Height, secondaryFlipped, secondarySeries);
        float leftOffsetX;
        if (primaryFirst.aeht() == TokenKind5.Scatter || primaryFirst.aeht() == TokenKind5.BarStacked100)
        {
            leftOffsetX = InterpolateValue(page.LeftMargin(), bounds.X, bounds.Width, !primaryFlipped);
        }
        else
        {
            leftOffsetX = ComputeSplitOffset(page.LeftMargin(), bounds.X, bounds.Width, primaryFlipped, primarySeries);
        }
        if (secondaryFirst.aeht() == TokenKind5.Scatter || secondaryFirst.aeht() == TokenKind5.BarStacked100)
        {
            InterpolateValue(page.RightMargin(), bounds.X, bounds.Width, !secondaryFlipped);
        }
        else
        {
            ComputeSplitOffset(page.RightMargin(), bounds.X, bounds.Width, secondaryFlipped, secondarySeries);
        }

        // Each margin's two endpoints are set through aoxk() and __n6b86b273ff34fce19d6b804e().
        // Its own __n2c624232cdd221771294dfbb() decides which end goes to which setter. When
        // flipped, the left margin's line is vertical at topOffsetX across the full height;
        // otherwise it is horizontal at topOffsetY across the full width.
        if (primaryFlipped)
        {
            PointF lineStart = new PointF(topOffsetX, bounds.Y);
            PointF lineEnd = new PointF(topOffsetX, bounds.Bottom);
            if (page.LeftMargin().__n2c624232cdd221771294dfbb())
            {
                page.LeftMargin().aoxk(lineStart);
                page.LeftMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                page.LeftMargin().aoxk(lineEnd);
                page.LeftMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }
        else
        {
            PointF lineStart = new PointF(bounds.X, topOffsetY);
            PointF lineEnd = new PointF(bounds.Right, topOffsetY);
            if (page.LeftMargin().__n2c624232cdd221771294dfbb())
            {
                page.LeftMargin().aoxk(lineEnd);
                page.LeftMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                page.LeftMargin().aoxk(lineStart);
                page.LeftMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }

        // The right margin reuses the offsets computed from the top margin, so with the same flip
        // flag it lies on the same coordinate as the left margin's line.
        if (secondaryFlipped)
        {
            PointF lineStart = new PointF(topOffsetX, bounds.Y);
            PointF lineEnd = new PointF(topOffsetX, bounds.Bottom);
            if (page.RightMargin().__n2c624232cdd221771294dfbb())
            {
                page.RightMargin().aoxk(lineStart);
                page.RightMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                page.RightMargin().aoxk(lineEnd);
                page.RightMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }
        else
        {
            PointF lineStart = new PointF(bounds.X, topOffsetY);
            PointF lineEnd = new PointF(bounds.Right, topOffsetY);
            if (page.RightMargin().__n2c624232cdd221771294dfbb())
            {
                page.RightMargin().aoxk(lineEnd);
                page.RightMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                page.RightMargin().aoxk(lineStart);
                page.RightMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }

        // The top margin's line is horizontal at leftOffsetY when flipped and vertical at
        // leftOffsetX otherwise, crossing the left margin's line.
        if (primaryFlipped)
        {
            PointF lineStart = new PointF(bounds.X, leftOffsetY);
            PointF lineEnd = new PointF(bounds.Right, leftOffsetY);
            if (page.TopMargin().__n2c624232cdd221771294dfbb())
            {
                page.TopMargin().aoxk(lineEnd);
                page.TopMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                page.TopMargin().aoxk(lineStart);
                page.TopMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }
        else
        {
            PointF lineStart = new PointF(leftOffsetX, bounds.Y);
            PointF lineEnd = new PointF(leftOffsetX, bounds.Bottom);
            if (page.TopMargin().__n2c624232cdd221771294dfbb())
            {
                page.TopMargin().aoxk(lineStart);
                page.TopMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                page.TopMargin().aoxk(lineEnd);
                page.TopMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }

        // The bottom margin reuses the left-derived offsets in the same way as the top margin,
        // with the secondary flip flag choosing the orientation.
        if (secondaryFlipped)
        {
            PointF lineStart = new PointF(bounds.X, leftOffsetY);
            PointF lineEnd = new PointF(bounds.Right, leftOffsetY);
            if (page.BottomMargin().__n2c624232cdd221771294dfbb())
            {
                page.BottomMargin().aoxk(lineEnd);
                page.BottomMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
            else
            {
                page.BottomMargin().aoxk(lineStart);
                page.BottomMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
        }
        else
        {
            PointF lineStart = new PointF(leftOffsetX, bounds.Y);
            PointF lineEnd = new PointF(leftOffsetX, bounds.Bottom);
            if (page.BottomMargin().__n2c624232cdd221771294dfbb())
            {
                page.BottomMargin().aoxk(lineStart);
                page.BottomMargin().__n6b86b273ff34fce19d6b804e(lineEnd);
            }
            else
            {
                page.BottomMargin().aoxk(lineEnd);
                page.BottomMargin().__n6b86b273ff34fce19d6b804e(lineStart);
            }
        }

        // The sides are positioned last, after all endpoints exist. page.ailu is set only on this
        // path, so an early return or the thrown exception leaves it unchanged.
        PositionAllSides(page);
        page.ailu = true;
    }
}
