internal partial class TableRowLayout : LayoutBase2 {
    public override LayoutNode rid(System.Drawing.RectangleF area) {
        bool alignToCell = true;
        // Cell widths are computed once per table. If the host table has not calculated them yet,
        // ApplyStyle runs before the table is stored in grid and measured below.
        if (host is WelriTec.Table && !(host as WelriTec.Table).IsHasCaculatedCellWidth) {
            (host as WelriTec.Table).ApplyStyle();
        }
        grid = host as WelriTec.Table;
        WelriTec.Section section = null;
        // This overload fills section through the ref argument and also returns the margins. Both
        // are used for the rest of the layout: section for text direction, page size, client width
        // and column count, and margins for positioning.
        WelriTec.Documents.MarginsF margins = rid(ref section);
        // For right-to-left sections the available area keeps its origin but has width and height
        // swapped. Every later test against area.Width or area.Height works on the rotated size.
        if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft) {
            area = new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(area.Height, area.Width));
        }
        // clipBounds keeps the area as it was before any repositioning. It is compared again when
        // choosing whether to keep the table bounds and when checking whether the node begins
        // above this area.
        clipBounds = area;

        if (!oxl().emb()) {
            bool positioned = false;
            System.Drawing.RectangleF anchorArea = area;
            // For text boxes anchored to a paragraph or line, only the copy anchorArea is shifted
            // down by the vertical position offset. The area used for layout itself stays
            // unshifted.
            if (grid.IsTextBox && (grid.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph || grid.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line)) {
                anchorArea.Y += Renderer().TablePosition.VertPositionEx;
            }

            // This branch applies only to a floating text box in front of or behind text, outside
            // a shape, and only when Marker().oyj() is zero. It measures a string with the owner
            // paragraph's last text range to get a line height.
            if (Marker().oyj() == 0 && grid.IsTextBox && !grid.TextBoxFormat.IsInShape
                && (grid.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || grid.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)) {
                WelriTec.Fields.TextRange lastRange = grid.TextBox.OwnerParagraph.adoh();
                System.Drawing.SizeF lineSize = oxl().elx(lastRange, WelriTec.BookmarkStart.b("", 4));
                // When cnf ranks the measured line height above the available height and the first
                // row has not been split yet, the layout gives up on this area. The
                // IsSplitFirstRow guard stops the same table from being split this way twice.
                if (FloatComparer.cnf((double)lineSize.Height, (double)area.Height, false) > 0 && !((TableModel)grid).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow) {
                    // Every early split sets the same four things: cell widths are marked for
                    // recalculation, IsSplitFirstRow is set, the restart position is row index 0
                    // of ParentControl(), and the state becomes Splitted. Returning null means no
                    // node was produced for this area.
                    grid.IsHasCaculatedCellWidth = false;
                    ((TableModel)grid).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow = true;
                    owv = new LayoutPosition(ParentControl(), 0);
                    owu = LayoutState.Splitted;
                    // Marker().oyc is set only when the area height and the line height also pass
                    // cnf with the looser tolerances 0.75 and 1.5. A near-zero area therefore
                    // splits without setting it.
                    if (FloatComparer.cnf(area.Height, 0f, 0.75f) > 0 && FloatComparer.cnf(lineSize.Height, area.Height, 1.5f) > 0) {
                        Marker().oyc = true;
                    }
                    return null;
                }
            }

            // Text boxes whose vertical origin is neither paragraph nor line are positioned
            // against the margins and the anchor area. The result, positioned, gates the
            // page-height test further down.
            if (grid.IsTextBox && grid.TextBoxFormat.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph && grid.TextBoxFormat.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Line) {
                positioned = rid(margins, anchorArea);
            }

            if (!grid.IsTextBox) {
                // A first row counts as too high either when its positive height exceeds the area,
                // or when its height type is Exactly and the absolute height exceeds it. For
                // example, an Exactly row of height -50 in an area 40 high gives 50 > 40, so it is
                // too high.
                bool rowTooHigh = (grid.Rows[0].Height > 0f && area.Height < grid.Rows[0].Height)
                    || (grid.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.Exactly && area.Height < System.Math.Abs(grid.Rows[0].Height));
                // Tables nested in a cell and frames are never split here, even when their first
                // row does not fit.
                if (rowTooHigh && !grid.IsInCell && !grid.IsFrame && !((TableModel)grid).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow) {
                    grid.IsHasCaculatedCellWidth = false;
                    ((TableModel)grid).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow = true;
                    owv = new LayoutPosition(ParentControl(), 0);
                    owu = LayoutState.Splitted;
                    return null;
                }
            }
            else if (!grid.TextBoxFormat.IsInShape
                && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                && (!anchorArea.IsEmpty || anchorArea.Height <= 0f)
                && grid.Rows[0].Height > 0f) {
                // The height the text box needs is its first-row height plus the vertical offset.
                // For example, 200 + 50 = 250, which is checked against the page height, so the
                // split only happens when the box could fit on a page at all.
                float requiredHeight = grid.Rows[0].Height + Renderer().TablePosition.VertPositionEx;
                System.Drawing.SizeF pageSize = section.PageSetup.PageSize;
                if (requiredHeight <= pageSize.Height && positioned && !grid.TextBoxFormat.IsFitShapeToText) {
                    bool anchoredToText = grid.Rows[0].Cells.Count > 0
                        && grid.Rows[0].Cells[0].CellFormat.TextDirection == default(WelriTec.Documents.TextDirection)
                        && (grid.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph || grid.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line);
                    // The split needs either a first cell with default text direction plus a
                    // paragraph or line origin, or apm() on the text box returning zero.
                    if (anchoredToText || (grid.TextBox as WelriTec.Fields.ParagraphBase).apm() == 0) {
                        grid.IsHasCaculatedCellWidth = false;
                        ((TableModel)grid).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow = true;
                        owv = new LayoutPosition(ParentControl(), 0);
                        owu = LayoutState.Splitted;
                        return null;
                    }
                }
            }
        }

        // cnf with tolerance 0.75 decides whether the area has no usable width for a text box.
        if (grid.IsTextBox && FloatComparer.cnf(area.Width, 0f, 0.75f) == 0) {
            WelriTec.Fields.TextBox textBox = grid.TextBox as WelriTec.Fields.TextBox;
            // An inline text box with no width becomes a zero-size node at the area's origin. The
            // restart position points at the box's index in its paragraph's widget collection, and
            // the state is Breaked, so the row layout below is skipped.
            if (textBox.Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                WelriTec.Documents.Paragraph ownerParagraph = textBox.he();
                int index = (ownerParagraph.WidgetCollection as WelriTec.Collections.DocumentObjectCollection).IndexOf(textBox);
                owv = new ParagraphHolder((IIndexedCollection)ownerParagraph, (IHasIdentity)textBox, index);
                owx = new LayoutNode((IHasIdentity)textBox);
                owx.isl(new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(0f, 0f)));
                owu = LayoutState.Breaked;
                return owx;
            }
            // Text boxes that fit their shape to the text are given the full client width of the
            // section, keeping the area's height.
            if (textBox.Format.IsFitShapeToText) {
                area = new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(section.PageSetup.ClientWidth, area.Height));
            }
        }

        // Absolutely positioned tables go through the margin overload. This includes split ones,
        // but only after their cell widths were calculated. All other tables are placed relative
        // to the surrounding flow.
        if (Renderer().UseAbsolutePosition && (!Renderer().IsSplitted || grid.IsHasCaculatedCellWidth)) {
            rid(margins, ref area);
        }
        else {
            WelriTec.Interface.IDocumentObject previous = grid.PreviousSibling;
            // A table with no previous sibling is pushed down past layout items already on the
            // page. The probe strip is as high as a measured mark in the first cell's font.
            if (previous == null && !oxv().__nd4735e3a265e16eee03f5971().gns()) {
                PageLayoutCalculator page = Marker().oxl().eij();
                if (page != null && page.lhn().Count == 2 && oxv() != null) {
                    System.Drawing.SizeF markSize = default(System.Drawing.SizeF);
                    // ehm() selects between measuring with a ResolvedFont through elx and
                    // measuring with a System.Drawing.Font through emg. Both take the last
                    // paragraph's break format when it exists and otherwise the cell's character
                    // format.
                    if (oxl().ehm()) {
                        ResolvedFont resolvedFont;
                        if (grid.Rows[0].Cells[0].LastParagraph != null) {
                            resolvedFont = oxl().ema(grid.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
                        }
                        else {
                            resolvedFont = oxl().ema(grid.Rows[0].Cells[0].CharacterFormat);
                        }
                        markSize = oxl().elx(WelriTec.BookmarkStart.b("", 4), resolvedFont, (System.Drawing.StringFormat)null);
                    }
                    else {
                        System.Drawing.Font font;
                        if (grid.Rows[0].Cells[0].LastParagraph != null) {
                            font = grid.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
                        }
                        else {
                            font = grid.Rows[0].Cells[0].CharacterFormat.Font;
                        }
                        markSize = oxl().emg(WelriTec.BookmarkStart.b("", 4), font, (System.Drawing.StringFormat)null);
                    }

                    System.Drawing.RectangleF nextBounds = System.Drawing.RectangleF.Empty;
                    System.Drawing.RectangleF probe = new System.Drawing.RectangleF(area.Location, new System.Drawing.SizeF(area.Width, markSize.Height));
                    CellLayout obstacle = oxl().eij().GetLayoutForElement(probe, (IHasIdentity)null);
                    // Each obstacle found is handed to Marker().oyk, and the probe jumps to the
                    // rectangle it returns. nextBounds keeps the last non-empty result, so the
                    // search ends at the first position with no further obstacle.
                    while (!obstacle.Bounds().IsEmpty) {
                        System.Drawing.RectangleF found = Marker().oyk(obstacle, area, area, (WelriTec.Documents.Paragraph)null, false, 0f);
                        if (found.IsEmpty) {
                            obstacle = new CellLayout();
                        }
                        else {
                            nextBounds = found;
                            probe = new System.Drawing.RectangleF(found.Location, probe.Size);
                            obstacle = oxl().eij().GetLayoutForElement(probe, (IHasIdentity)null);
                        }
                    }

                    if (!nextBounds.IsEmpty) {
                        // Only a downward shift is applied, and the height shrinks by the same
                        // amount. For example, area.Y = 100 and nextBounds.Y = 130 give an offset
                        // of 30, moving the area to Y = 130 with 30 less height.
                        float offset = nextBounds.Y - area.Y;
                        offset = offset < 0f ? 0f : offset;
                        if (offset > 0f) {
                            area = new System.Drawing.RectangleF(area.X, nextBounds.Y, area.Width, area.Height - offset);
                        }
                    }
                }
            }
            else {
                // The walk back skips empty paragraphs only. Any non-empty paragraph, or any other
                // non-table object, ends it without change, and reaching a table ends it after at
                // most one adjustment.
                while (previous != null) {
                    if (previous is WelriTec.Table) {
                        WelriTec.Table previousTable = previous as WelriTec.Table;
                        // The table is placed just under a previous flowing, left-aligned table
                        // when that table is on the same page in a one-column section and the area
                        // starts above its bottom. It moves to 0.75 below that bottom at the
                        // previous table's X, and cell alignment is turned off.
                        if (!(previous as TableModel).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition
                            && previousTable.LastLayoutPage == oxl().eij()
                            && previousTable.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
                            && section.Columns.Count == 1
                            && area.Y < previousTable.bxp.Bottom) {
                            area.Y = previousTable.bxp.Bottom + 0.75f;
                            area.X = previousTable.bxp.X;
                            alignToCell = false;
                        }
                        break;
                    }
                    if (!(previous is WelriTec.Documents.Paragraph) || (previous as WelriTec.Documents.Paragraph).Text != string.Empty) {
                        break;
                    }
                    previous = previous.PreviousSibling;
                }
            }
        }

        // alignToCell is false only after such a placement under a previous table.
        ApplyCellBounds(ref area, alignToCell);
        // A text box table laid out at the last position gets an AtLeast height rule on its first
        // row, so that row can grow.
        if (grid != null && grid.IsTextBox && oxl().eid().IsAtLast) {
            grid.Rows[0].HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
        }

        // This repeats the mark measurement above, now for sizing the table area. Only the
        // measured height is kept, since the width is replaced by the table's layout width.
        System.Drawing.SizeF breakSize = default(System.Drawing.SizeF);
        if (oxl().ehm()) {
            ResolvedFont breakFormat;
            if (grid.Rows[0].Cells[0].LastParagraph != null) {
                breakFormat = oxl().ema(grid.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
            }
            else {
                breakFormat = oxl().ema(grid.Rows[0].Cells[0].CharacterFormat);
            }
            breakSize = oxl().elx(WelriTec.BookmarkStart.b("", 4), breakFormat, (System.Drawing.StringFormat)null);
        }
        else {
            System.Drawing.Font breakFont;
            if (grid.Rows[0].Cells[0].LastParagraph != null) {
                breakFont = grid.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
            }
            else {
                breakFont = grid.Rows[0].Cells[0].CharacterFormat.Font;
            }
            breakSize = oxl().emg(WelriTec.BookmarkStart.b("", 4), breakFont, (System.Drawing.StringFormat)null);
        }
        breakSize.Width = grid.LayoutWidth;

        WelriTec.Section tableSection = grid.bzv();
        System.Drawing.RectangleF tableBounds = grid.TableBounds;
        // The stored TableBounds are reused only for a non-empty, text-wrapping, ordinary table,
        // under one of two conditions. Either the original area is narrower than the current one
        // in a multi-column section whose identity passes the check, or oxr() holds with a
        // negative vertical offset relative to a paragraph.
        bool keepTableBounds = !tableBounds.IsEmpty && grid.TableFormat.WrapTextAround && !grid.IsTextBox && !grid.IsSDTTable
            && ((clipBounds.Width < area.Width && tableSection != null && tableSection.Columns.Count > 1 && ((IHasIdentity)tableSection).Identity().__n5f9c4ab08cac7457e9111a30())
                || (oxr() && Renderer().TablePosition.VertPositionEx < 0f && Renderer().TablePosition.VertRelationTo == WelriTec.VerticalRelation.Paragraph));
        if (keepTableBounds) {
            area = grid.TableBounds;
            ApplyCellSpacing(ref area);
            oxx(area);
        }
        else {
            rid(breakSize, ref area);
        }

        // Square-style wrapped text boxes not placed in the left or right margin area get a margin
        // rectangle. If that rectangle is not empty, cell spacing is applied to area and oxx
        // receives the margin rectangle.
        if (grid.IsTextBox && !oxl().emb()
            && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
            && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
            && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && grid.TextBox.Format.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.RightMarginArea
            && grid.TextBox.Format.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.LeftMarginArea) {
            System.Drawing.RectangleF marginArea = rid(grid.TextBox.Format, area);
            if (!marginArea.IsEmpty) {
                ApplyCellSpacing(ref area);
                oxx(marginArea);
            }
        }

        // The deltas and location must be set before the per-cell arrays are sized. The arrays
        // hold one slot per cell of the row at index ParentControl().Count(), and the final area
        // is stored on both the layout and the table before rij runs.
        ComputeDeltas();
        this.oxs(area.Location);
        rhh = new double[grid.Rows[ParentControl().Count()].Cells.Count];
        rhi = new int[grid.Rows[ParentControl().Count()].Cells.Count];
        bounds = area;
        grid.TableBounds = area;
        rij();

        // Rows are laid out one at a time. The loop continues only while the state is still
        // Unknown after a row. It stops when a row sets a state, when no visible row is left
        // (Fitted), or when MoveToNextRow fails, which gives Fitted only if rhj is set.
        while (true) {
            if (MoveToNextRow()) {
                // Hidden rows are skipped by advancing selectedColumn until SelectedIndex() names
                // a visible row or passes the row count.
                while (SelectedIndex() < grid.Rows.Count && grid.Rows[SelectedIndex()].Hidden) {
                    selectedColumn++;
                }
                if (SelectedIndex() >= grid.Rows.Count) {
                    owu = LayoutState.Fitted;
                }
                else {
                    LayoutRowCells();
                    LayoutRowsAcrossPages();
                }
                if (owu == LayoutState.Unknown) {
                    continue;
                }
            }
            else if (rhj) {
                owu = LayoutState.Fitted;
            }
            break;
        }
        LayoutTableCells();
        ril();

        if (grid.IsTextBox && !((grid.TextBox as WelriTec.Fields.TextBox).hk as BlockSpacing).evl()
            && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
            && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText) {
            // The flag pair is set at most once, guarded by evl(). For a text box it is set when
            // the clip area's top lies more than 1 unit below the node's top.
            if (clipBounds.Y - owx.itw().Y > 1f) {
                owx.itg(true);
                ((grid.TextBox as WelriTec.Fields.TextBox).hk as BlockSpacing).evm(true);
            }
        }
        else if (!grid.IsTextBox && !(grid.hk as BlockSpacing).evl() && grid.IsFrame) {
            // Frames apply the same 1-unit test against the rectangle from ria.oxk().tmv() instead
            // of clipBounds.
            System.Drawing.RectangleF frameBounds = ria.oxk().tmv();
            if (frameBounds.Y - owx.itw().Y > 1f) {
                owx.itg(true);
                (grid.hk as BlockSpacing).evm(true);
            }
        }

        // The page is recorded so that a following table can compare its LastLayoutPage when
        // deciding whether to stack under this one.
        grid.LastLayoutPage = oxl().eij();
        rik();

        if (grid.IsTextBox) {
            CellLayout textBoxEntry = new CellLayout();
            System.Drawing.RectangleF wrapBounds = owx.itw();
            // The wrap rectangle grows by each wrap distance on its own side. For example, bounds
            // (100, 200, 50, 30) with all distances 9 become (91, 191, 68, 48).
            wrapBounds = new System.Drawing.RectangleF(wrapBounds.X - grid.TextBoxFormat.WrapDistanceLeft, wrapBounds.Y - grid.TextBoxFormat.WrapDistanceTop, wrapBounds.Width + grid.TextBoxFormat.WrapDistanceRight + grid.TextBoxFormat.WrapDistanceLeft, wrapBounds.Height + grid.TextBoxFormat.WrapDistanceBottom + grid.TextBoxFormat.WrapDistanceTop);
            textBoxEntry.IsVisible(grid.TextBoxFormat.IsAllowInCell);
            textBoxEntry.IsSelected(grid.TextBoxFormat.AllowOverlap);
            textBoxEntry.Bounds(wrapBounds);
            textBoxEntry.Style().hii(grid.TextBoxFormat.TextWrappingStyle);
            textBoxEntry.Style().hii(grid.TextBoxFormat.TextWrappingType);
            textBoxEntry.Owner(grid.TextBox as IHasIdentity);
            textBoxEntry.IsSplit(oxl().emd());
            textBoxEntry.IsComplete(oxl().emc());
            WelriTec.Documents.Paragraph ownerParagraph = (grid.TextBox as WelriTec.Fields.TextBox).he();
            textBoxEntry.Cell(ownerParagraph != null && ownerParagraph.IsInCell ? ownerParagraph.Owner as WelriTec.TableCell : null);
            // Only text boxes that wrap text around themselves and are not inside a shape register
            // their rectangle with the page.
            if (grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
                && !grid.TextBox.Format.IsInShape) {
                oxl().eij().RegisterItem(textBoxEntry);
            }

            // An unflagged text box gets a shape entry. In front of text goes to SetRegion and
            // behind text to AddPendingRegion. Other non-inline boxes go by z-order sign, positive
            // to SetRegion and negative to pending. Zero z-order or inline wrapping registers
            // nothing and leaves the flag unset.
            if (!owx.itf()) {
                long zOrder = (grid.TextBox as WelriTec.Fields.TextBox).ZOrderEx;
                ShapeEntry entry = new ShapeEntry();
                entry.ess((WelriTec.Fields.DocPicture)null);
                entry.esv(false);
                entry.ess(owx);
                entry.ess(oxl().emb());
                entry.ess(zOrder);
                if (grid.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText) {
                    oxl().eij().SetRegion(entry);
                    entry.est().itf(true);
                }
                else if (grid.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind) {
                    oxl().eij().AddPendingRegion(entry);
                    entry.est().itf(true);
                }
                else if (zOrder > 0L && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
                    oxl().eij().SetRegion(entry);
                    entry.est().itf(true);
                }
                else if (zOrder < 0L && grid.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
                    oxl().eij().AddPendingRegion(entry);
                    entry.est().itf(true);
                }
            }
        }
        else if (grid.TableFormat.WrapTextAround || grid.IsFrame) {
            CellLayout frameEntry = new CellLayout();
            System.Drawing.RectangleF frame = owx.itw();
            if (grid.IsFrame) {
                float horizontalDistance = grid.FrameFormat.FrameHorizontalDistanceFromTextEx;
                float verticalDistance = grid.FrameFormat.FrameVerticalDistanceFromTextEx;
                ushort frameHeight = (ushort)grid.FrameFormat.FrameHeight;
                // The top bit (32768) of the frame height chooses the rule. When it is set, the
                // height is adjusted only if the space from the context's Y to the frame bottom is
                // smaller than the frame height. Otherwise it is adjusted only for the Exactly
                // rule.
                bool hasAutoHeight = (frameHeight & 32768) != 0;
                float availableHeight = frame.Bottom - (oxc as LayoutContext2).gnr().Y;
                bool adjustHeight = hasAutoHeight
                    ? availableHeight < grid.FrameFormat.FrameHeightEx
                    : grid.FrameFormat.FrameHeightRule == ScanMode.Exactly;
                if (adjustHeight && (!grid.IsInSameFrameWithNextSibling || grid.NextSibling is WelriTec.Table)) {
                    // The frame grows by the shortfall. For example, FrameHeightEx 100 with 80
                    // available adds 20. A negative difference under the Exactly rule shrinks it
                    // instead.
                    frame.Height += grid.FrameFormat.FrameHeightEx - availableHeight;
                }
                // Frame distances are applied symmetrically. A horizontal distance of 5 moves X
                // left by 5 and widens the frame by 10.
                frame = new System.Drawing.RectangleF(frame.X - horizontalDistance, frame.Y - verticalDistance, frame.Width + horizontalDistance * 2f, frame.Height + verticalDistance * 2f);
            }
            else {
                // Wrapped tables use the four separate table distances instead, each added on its
                // own side.
                frame = new System.Drawing.RectangleF(frame.X - Renderer().TablePosition.DistanceFromLeft, frame.Y - Renderer().TablePosition.DistanceFromTop, frame.Width + Renderer().TablePosition.DistanceFromRight + Renderer().TablePosition.DistanceFromLeft, frame.Height + Renderer().TablePosition.DistanceFromBottom + Renderer().TablePosition.DistanceFromTop);
            }

            if (!grid.byx((WelriTec.DocumentObject)grid)) {
                frameEntry.IsVisible(grid.IsInCell);
            }
            frameEntry.IsSelected(Renderer().TablePosition.TableOverlap);
            frameEntry.Owner((IHasIdentity)grid);
            frameEntry.Bounds(frame);
            frameEntry.Style().hii(WelriTec.Documents.TextWrappingStyle.Square);
            frameEntry.Style().hii(WelriTec.Documents.TextWrappingType.Both);
            frameEntry.IsSplit(oxl().emd());
            frameEntry.IsComplete(oxl().emc());
            // The owning cell is recorded only when the entry is marked visible, and that happens
            // only through the byx check above.
            frameEntry.Cell(frameEntry.IsVisible() ? grid.Owner as WelriTec.TableCell : null);
            // The frame rectangle is not registered when the table sits in a cell of a table that
            // is itself a text box.
            if (!(grid.Owner is WelriTec.TableCell) || !(grid.Owner.Owner.Owner as WelriTec.Table).IsTextBox) {
                oxl().eij().RegisterItem(frameEntry);
            }
        }
        return owx;
    }
}
