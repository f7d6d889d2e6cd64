/*
 * Lays out the table row at the host's selected index and decides whether the table splits or
 * stops at that row. The result goes into crw and the resume point into crx. LayoutRows either
 * takes a short path when crw is already set or xdd is false, or it measures and lays out each
 * cell, realigns the row box xcz and then checks for pending layout. Several split paths pass the
 * row box to ArrangeFloatingObjects and ProcessFootnotes, which walk the box tree and hand
 * floating objects and footnotes to csn().nrt(). ResolveFloatingObjects uses FindOwnerCell to drop
 * a cell's wrap entries from the scy and scz lists, together with the matching slots in
 * DocumentLayouter2.jtu and jtv.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class TableLayoutEngine : TableLayoutBase
{
    private void LayoutRows()
    {
        this.xdi = 0;
        this.xdj = 0;
        bool layoutCells = true;
        // The row comes from the host at the selected index, and its OwnerTable decides every
        // later branch.
        TableRow tableRow = this.GetHost().__n6b86b273ff34fce19d6b804e(this.GetSelectedIndex()) as TableRow;
        Table ownerTable = tableRow.OwnerTable;
        // Short path, taken when crw already holds a state or xdd is false. It never measures
        // cells and always returns.
        if (this.crw != LayoutState.Unknown || !this.xdd)
        {
            // Nothing is recorded when crz has no children, the row has no owner table or the
            // table is a frame, so crw keeps its earlier value.
            if (this.crz.Children().Count <= 0 || ownerTable == null || ownerTable.IsFrame)
            {
                return;
            }
            if (this.GetCellMap().Count > 0)
            {
                // The values are copied into a list first, so the enumeration of
                // GetCellMap().Values ends before any AdjustCellBounds call runs.
                List<LayoutBox3> cellBoxes = new List<LayoutBox3>();
                foreach (LayoutBox3 cellBox in this.GetCellMap().Values)
                {
                    cellBoxes.Add(cellBox);
                }
                foreach (LayoutBox3 cellBox in cellBoxes)
                {
                    this.AdjustCellBounds(cellBox);
                }
                cellBoxes.Clear();
            }
            // For a wrapped table that must not break, the first visit marks the positioned item
            // as split and reports NotFitted with a split point at index 0. A later visit sees
            // IsSplitted already set and reports Unknown instead.
            if (ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
            {
                if (((PositionedElement)ownerTable).__n6b86b273ff34fce19d6b804e().IsSplitted)
                {
                    this.crw = LayoutState.Unknown;
                    return;
                }
                this.crx = new SplitPoint(this.GetHost(), 0);
                this.crw = LayoutState.NotFitted;
                ((PositionedElement)ownerTable).__n6b86b273ff34fce19d6b804e().IsSplitted = true;
                return;
            }
            if (!ownerTable.TableFormat.WrapTextAround)
            {
                // TrimTableRows may lower xcv, and the drop is the number of trimmed rows. For
                // example, if 7 becomes 5, cxg is called twice with crz's last child index, but
                // only if crz has more than 2 children. Otherwise xcv goes back to 7, and it is
                // also restored when trimming reaches 0.
                int previousRow = this.xcv;
                this.TrimTableRows(this.xdh, ref this.xcv);
                if (previousRow > this.xcv)
                {
                    if (this.xcv > 0)
                    {
                        int removedCount = previousRow - this.xcv;
                        if (this.crz.Children().Count - removedCount <= 0)
                        {
                            this.xcv = previousRow;
                        }
                        else
                        {
                            while (removedCount > 0)
                            {
                                this.crz.Children().cxg(this.crz.Children().Count - 1);
                                removedCount--;
                            }
                        }
                    }
                    else
                    {
                        this.xcv = previousRow;
                    }
                }
            }
            // Layout resumes at the row after xcv, so xcv is the last row index kept before the
            // split.
            this.crx = new SplitPoint(this.GetHost(), this.xcv + 1);
            this.GetItemState().IsSplitted = true;
            this.crw = LayoutState.Splitted;
            this.ArrangeFloatingObjects(this.xcz);
            this.ProcessFootnotes(this.xcz);
            return;
        }
        // Normal path: cell heights are measured before any split decision.
        this.MeasureCellHeights();
        // When this check on the row's ft member succeeds, the method returns with crw unchanged
        // and no cells laid out.
        if (tableRow.ft.__nf5ca38f748a1d6eaf726b8a4())
        {
            return;
        }
        // A split decision is made here only when xdf reports Splitted and the table is not a
        // wrapped table that must stay whole.
        if ((!ownerTable.TableFormat.WrapTextAround || !ownerTable.DontBreakWrappedTables) && this.xdf == LayoutState.Splitted)
        {
            int childCount = (this.crz != null) ? this.crz.Children().Count : 0;
            // This goes on when crz is empty, when crz has more than xct children, or when the row
            // may break across pages.
            if (childCount <= 0 || childCount - this.xct > 0 || tableRow.RowFormat.IsBreakAcrossPages)
            {
                bool keepWithNext = this.ShouldKeepWithNext(this.xde);
                // A breakable row that is not a header and has no keep-with-next splits after
                // itself, with xde passed to SplitPoint. layoutCells stays true, so its cells are
                // still laid out below.
                if (tableRow.RowFormat.IsBreakAcrossPages && !tableRow.IsHeader && !keepWithNext)
                {
                    this.GetItemState().IsSplitted = true;
                    this.crx = new SplitPoint(this.GetHost(), this.GetSelectedIndex() + 1, this.xde);
                    this.crw = LayoutState.Splitted;
                }
                else
                {
                    // With keep-with-next, rows are trimmed using the same rules as the short
                    // path.
                    if (keepWithNext && !ownerTable.TableFormat.WrapTextAround)
                    {
                        int previousRow = this.xcv;
                        this.TrimTableRows(this.xdh, ref this.xcv);
                        if (previousRow > this.xcv)
                        {
                            if (this.xcv > 0)
                            {
                                int removedCount = previousRow - this.xcv;
                                if (this.crz.Children().Count - removedCount <= 0)
                                {
                                    this.xcv = previousRow;
                                }
                                else
                                {
                                    while (removedCount > 0)
                                    {
                                        this.crz.Children().cxg(this.crz.Children().Count - 1);
                                        removedCount--;
                                    }
                                }
                            }
                            else
                            {
                                this.xcv = previousRow;
                            }
                        }
                    }
                    // This split skips cell layout. IsRowCanSplit is cleared here, so the flag
                    // causes one split only.
                    if (tableRow.RowFormat.IsBreakAcrossPages || tableRow.IsRowCanSplit)
                    {
                        this.crx = new SplitPoint(this.GetHost(), this.GetSelectedIndex() + 1);
                        tableRow.IsRowCanSplit = false;
                        this.GetItemState().IsSplitted = true;
                        this.crw = LayoutState.Splitted;
                        layoutCells = false;
                        this.ArrangeFloatingObjects(this.xcz);
                        this.ProcessFootnotes(this.xcz);
                    }
                }
            }
        }
        if (layoutCells)
        {
            // LayoutRowRange runs once for each cell index of the selected row in xdh.
            for (int cellIndex = 0; cellIndex < this.xdh.Rows[this.GetSelectedIndex()].Cells.Count; cellIndex++)
            {
                this.LayoutRowRange(cellIndex);
            }
            // The row box is passed to cxf on crz's children, and then the frame is resized, xet
            // runs and the frame bounds are applied, in that order.
            this.crz.Children().cxf(this.xcz);
            this.ResizeFrameToContent();
            this.xet();
            this.ApplyFrameBounds();
            // Realignment applies only to left-aligned tables with a point width whose row has a
            // grid width before or after it.
            if (ownerTable.PreferredTableWidth.aewr() == FtsWidth.Point
                && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                && (tableRow.RowFormat.GridAfterWidth.aewp() > 0f || tableRow.RowFormat.GridBeforeWidth.aewp() > 0f))
            {
                RowAlignment rowAlignment = tableRow.RowFormat.HorizontalAlignment;
                if (rowAlignment == RowAlignment.Center)
                {
                    float width = this.xdo.Width;
                    RectangleF bounds = this.xcz.Bounds();
                    // Example: xdo.Width 400 and row width 300 give centerOffset 50. With xdo.Left
                    // and xdn.Left both 72, the shift is 50.
                    float centerOffset = (width - bounds.Width) / 2f;
                    float shift = this.xdo.Left - this.xdn.Left + centerOffset;
                    this.xcz.OffsetBy((double)shift, 0.0, true);
                }
                else if (rowAlignment == RowAlignment.Right)
                {
                    float right = this.xdo.Right;
                    RectangleF bounds = this.xcz.Bounds();
                    // Example: xdo.Right 500 and row right 450 give rightOffset 50. With xdn.Right
                    // 480, the shift is 20 + 50 = 70.
                    float rightOffset = right - bounds.Right;
                    float shift = this.xdo.Right - this.xdn.Right + rightOffset;
                    this.xcz.OffsetBy((double)shift, 0.0, true);
                }
            }
        }
        // If layout is still pending, or the container reports this condition, the row is split.
        // The resume index is the next row, set only when at least one row still follows.
        if (this.xcz.IsLayoutPending() || this.xcz.Container().__n6b86b273ff34fce19d6b804e().__n8527a891e224136950ff32ca())
        {
            if (this.GetSelectedIndex() < this.GetHost().__n4e07408562bedb8b60ce05c1() - 1)
            {
                this.crx = new SplitPoint(this.GetHost(), this.GetSelectedIndex() + 1);
            }
            this.crw = LayoutState.Splitted;
            this.ArrangeFloatingObjects(this.xcz);
            this.ProcessFootnotes(this.xcz);
        }
    }

    /// <summary>
    /// Walks the box tree depth first. Text box tables and pictures with Behind or InFrontOfText
    /// wrapping are passed to scn and then sct and are not descended into, while every other child
    /// is searched recursively.
    /// </summary>
    private void ArrangeFloatingObjects(LayoutBox3 box)
    {
        if (box != null)
        {
            foreach (LayoutBox3 child in box.Children())
            {
                object entity = child.Container();
                Table table = entity as Table;
                DocPicture docPicture = entity as DocPicture;
                bool isFloating;
                if (table != null && table.IsTextBox
                    && (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                        || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
                {
                    isFloating = true;
                }
                else
                {
                    isFloating = docPicture != null
                        && (docPicture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                            || docPicture.TextWrappingStyle == TextWrappingStyle.Behind);
                }
                if (!isFloating)
                {
                    this.ArrangeFloatingObjects(child);
                    continue;
                }
                this.csn().nrt().scn(child);
                this.csn().nrt().sct(child);
            }
        }
    }

    /// <summary>
    /// Walks the box tree recursively. Footnote boxes are passed to scl without visiting their
    /// children, and all other boxes are searched further.
    /// </summary>
    private void ProcessFootnotes(LayoutBox3 box)
    {
        if (box != null)
        {
            foreach (LayoutBox3 child in box.Children())
            {
                if (child.Container() is Footnote)
                {
                    this.csn().nrt().scl(child);
                }
                else
                {
                    this.ProcessFootnotes(child);
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest TableCell among the owners, never the object itself, or null when the
    /// chain ends without one. For example, a picture whose paragraph sits in a cell returns that
    /// cell.
    /// </summary>
    private TableCell FindOwnerCell(DocumentObject documentObject)
    {
        DocumentObject current = documentObject;
        while (current != null)
        {
            if (current.Owner is TableCell)
            {
                return current.Owner as TableCell;
            }
            current = current.Owner;
        }
        return null;
    }

    /// <summary>
    /// Scans the scy wrap list for entries whose object lies in the given cell and removes the ones
    /// that match a rectangle in jtu.
    /// </summary>
    private void ResolveFloatingObjects(TableCell cell)
    {
        int index = 0;
        while (index < this.csn().nrt().scy().Count)
        {
            WrapInfo wrapInfo = this.csn().nrt().scy()[index];
            if (wrapInfo.shc() != null && this.FindOwnerCell(wrapInfo.shc() as DocumentObject) == cell)
            {
                if (wrapInfo.shc() is TextBox)
                {
                    // A text box entry matches when a jtu rectangle equals sgz(). The same index
                    // is removed from jtu and jtv to keep the two lists aligned, and index--
                    // cancels the index++ below so the shifted entry is not skipped.
                    int count = DocumentLayouter2.jtu.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (DocumentLayouter2.jtu[i] == wrapInfo.sgz())
                        {
                            WrapInfo removed = this.csn().nrt().scy()[index];
                            this.csn().nrt().scy().Remove(removed);
                            if (this.csn().nrt().scz().Contains(removed))
                            {
                                this.csn().nrt().scz().Remove(removed);
                            }
                            DocumentLayouter2.jtu.RemoveAt(i);
                            DocumentLayouter2.jtv.RemoveAt(i);
                            index--;
                            break;
                        }
                    }
                }
                else if (wrapInfo.shc() is Table)
                {
                    Table table = wrapInfo.shc() as Table;
                    int count = DocumentLayouter2.jtu.Count;
                    for (int i = 0; i < count; i++)
                    {
                        RectangleF frame = DocumentLayouter2.jtu[i];
                        // The jtu rectangle is grown by the table's distance on each side before
                        // comparing. For example, (100,200,50,40) with 10 on every side becomes
                        // (90,190,70,60).
                        RectangleF outerBounds = new RectangleF(
                            frame.X - table.TableFormat.Positioning.DistanceFromLeft,
                            frame.Y - table.TableFormat.Positioning.DistanceFromTop,
                            frame.Width + table.TableFormat.Positioning.DistanceFromRight + table.TableFormat.Positioning.DistanceFromLeft,
                            frame.Height + table.TableFormat.Positioning.DistanceFromBottom + table.TableFormat.Positioning.DistanceFromTop);
                        if (outerBounds == wrapInfo.sgz())
                        {
                            // The entry is removed only when VertPositionEx is not negative or the
                            // vertical relation is not Paragraph. Otherwise the entry stays, but
                            // the search still stops at the first match.
                            if (table.TableFormat.Positioning.VertPositionEx >= 0f
                                || table.TableFormat.Positioning.VertRelationTo != VerticalRelation.Paragraph)
                            {
                                WrapInfo removed = this.csn().nrt().scy()[index];
                                this.csn().nrt().scy().Remove(removed);
                                if (this.csn().nrt().scz().Contains(removed))
                                {
                                    this.csn().nrt().scz().Remove(removed);
                                }
                                DocumentLayouter2.jtu.RemoveAt(i);
                                DocumentLayouter2.jtv.RemoveAt(i);
                                index--;
                            }
                            break;
                        }
                    }
                }
            }
            index++;
        }
    }
}
