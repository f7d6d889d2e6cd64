/*
 * Lays out one table row during pagination and decides whether it is committed here, split across
 * pages, or reported NotFitted. PrepareTableRowLayout sizes cellLayouts for the row at
 * get_CellIndex(), may narrow the row rectangle for grid widths, then lays out elements until
 * bok() leaves Unknown. SplitTableAcrossPages reads the resulting state in boa and layoutState and
 * either commits ContentContainer or builds a CellSequence in bob for the continuation. Rows
 * dropped by KeepRowsWithNext are also removed from the end of bod.ᜆ(). ArrangeFloatingObjects and
 * IsKeepWithNext support these decisions.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class TableLayouter : LayoutBase
{
    private void PrepareTableRowLayout()
    {
        // One slot per cell of the current row; IsKeepWithNext later inspects this array.
        cellLayouts = new CellLayout[table.Rows[get_CellIndex()].Cells.Count];
        var rowFormat = table.Rows[get_CellIndex()].RowFormat;
        // The grid adjustment applies only to point-width, left-aligned tables whose row has a
        // nonzero grid width on at least one side.
        if (table.PreferredTableWidth.ᜀ() == FtsWidth.Point
            && table.TableFormat.HorizontalAlignment == RowAlignment.Left
            && (rowFormat.GridBeforeWidth.ᜁ() > 0f || rowFormat.GridAfterWidth.ᜁ() > 0f))
        {
            RectangleF bounds = new RectangleF(cellBounds.X, bof.ᜆ().Y, cellBounds.Width, bof.ᜆ().Height);
            if (rowFormat.GridBeforeWidth.ᜁ() > 0f)
            {
                // The stored width is divided by 20 before use, so a GridBeforeWidth of 360 moves
                // the left edge 18 units right.
                bounds.X = bounds.X + rowFormat.GridBeforeWidth.ᜁ() / 20f;
            }
            if (rowFormat.GridAfterWidth.ᜁ() > 0f)
            {
                // Same scale as above: a GridAfterWidth of 200 narrows the rectangle by 10.
                bounds.Width = bounds.Width - rowFormat.GridAfterWidth.ᜁ() / 20f;
            }
            // Spacing is applied after both grid adjustments, so it acts on the already narrowed
            // rectangle.
            ApplyCellSpacing(ref bounds);
            base.ᜀ(bounds, bof.ᜈ());
        }

        LayoutBase element;
        // The loop stops when no element remains, or as soon as bok() reports a state other than
        // Unknown.
        while ((element = GetNextElement()) != null)
        {
            sprṖ info = element.ᜡ().ᜀ() as sprṖ;
            bool flag = info != null && info.axq();
            spr᫉ rowBounds = BuildCellBounds(flag, get_CellIndex(), cellIndex);
            // A cell taller than the remaining height is not laid out and marks the row NotFitted.
            // This check is skipped when the remaining height equals bof.ᜈ().Height, and for frame
            // tables.
            if (rowBounds.ᜍ() > bof.ᜆ().Height && bof.ᜆ().Height != bof.ᜈ().Height && !table.IsFrame)
            {
                (element.ᜡ().ᜀ() as TableCell.j).ᜀ(false);
                boa = LayoutState.NotFitted;
            }
            else
            {
                LayoutCells(element, rowBounds.ᜈ());
                LayoutByState(element);
            }
            if (bok() != LayoutState.Unknown)
            {
                return;
            }
        }
    }

    private void SplitTableAcrossPages()
    {
        startRow = 0;
        endRow = 0;
        // Stays true unless the no-break or keep-with-next branch defers the row; it decides
        // whether the container is committed and aligned below.
        bool fitsOnPage = true;
        TableRow row = get_ParentContext().ᜀ(get_CellIndex()) as TableRow;
        Table ownerTable = row.OwnerTable;

        // Handles a row whose state is still Unknown when row breaks are allowed; every other case
        // falls through to the cache, wrap and keep-with-next handling further down.
        if (boa == LayoutState.Unknown && allowRowBreak)
        {
            ArrangeFrameCells();
            for (int i = 0; i < table.Rows[get_CellIndex()].Cells.Count; i++)
            {
                LayoutRowsFrom(i);
            }

            // Wrapped tables that must not break skip this split logic, and it runs only when cell
            // layout reported Splitted.
            if (!(ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
                && layoutState == LayoutState.Splitted)
            {
                bool keepWithNext = IsKeepWithNext(cellLayouts);
                // A row that may not break, is a header, or must stay with the next row is handled
                // as a unit instead of being cut inside.
                if (!row.RowFormat.IsBreakAcrossPages || row.IsHeader || keepWithNext)
                {
                    if (keepWithNext)
                    {
                        // KeepRowsWithNext may lower lastIndex, and the drop is the number of
                        // trailing entries removed from bod.ᜆ(). For example, 7 to 5 removes two.
                        int previous = lastIndex;
                        KeepRowsWithNext(table, ref lastIndex);
                        for (int removed = previous - lastIndex; removed > 0; removed--)
                        {
                            bod.ᜆ().RemoveAt(bod.ᜆ().Count - 1);
                        }
                    }
                    if (row.RowFormat.IsBreakAcrossPages || row.IsRowCanSplit)
                    {
                        bob = new CellSequence(get_ParentContext(), get_CellIndex() + 1);
                        // The flag is cleared once this continuation has been built from it.
                        row.IsRowCanSplit = false;
                        // When both this row and the paragraph before the table keep with the next
                        // item, NotFitted is reported instead of a split.
                        if (keepWithNext && table.PreviousSibling is Paragraph
                            && (table.PreviousSibling as Paragraph).Format.KeepFollow)
                        {
                            boa = LayoutState.NotFitted;
                        }
                        else
                        {
                            get_LayoutResult().IsSplitted = true;
                            boa = LayoutState.Splitted;
                        }
                        fitsOnPage = false;
                        ArrangeFloatingObjects(ContentContainer);
                    }
                }
                else
                {
                    get_LayoutResult().IsSplitted = true;
                    // This continuation also receives cellLayouts, unlike the other CellSequence
                    // objects built here.
                    bob = new CellSequence(get_ParentContext(), get_CellIndex() + 1, cellLayouts);
                    boa = LayoutState.Splitted;
                }
            }

            if (fitsOnPage)
            {
                bod.ᜆ().ᜁ(ContentContainer);
                UpdateBodyBounds();
                UpdateBottom();
                // Same condition as in PrepareTableRowLayout. The committed container is shifted
                // horizontally by the row's own alignment; Left causes no shift.
                if (ownerTable.PreferredTableWidth.ᜀ() == FtsWidth.Point
                    && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                    && (row.RowFormat.GridAfterWidth.ᜁ() > 0f || row.RowFormat.GridBeforeWidth.ᜁ() > 0f))
                {
                    switch (row.RowFormat.HorizontalAlignment)
                    {
                        case RowAlignment.Center:
                            {
                                // Centers on the page. With page left 72, page width 468,
                                // container width 368 and cellBounds.Left 72, offset is 50 and
                                // shift is 50.
                                float offset = (pageBounds.Width - ContentContainer.ᜐ().Width) / 2f;
                                float shift = pageBounds.Left - cellBounds.Left + offset;
                                ContentContainer.ᜀ((double)shift, 0d, true);
                                break;
                            }
                        case RowAlignment.Right:
                            {
                                // Right edges meet: with page right 540 and container right 500,
                                // the shift is 40.
                                float offset = pageBounds.Right - ContentContainer.ᜐ().Right;
                                float shift = offset;
                                ContentContainer.ᜀ((double)shift, 0d, true);
                                break;
                            }
                    }
                }
            }

            // Splitting after a committed row happens only when ContentContainer.bqi() is true.
            if (!ContentContainer.bqi())
            {
                return;
            }
            // The next part starts at the row that follows, and only while at least one row is
            // still left.
            if (get_CellIndex() < get_ParentContext().ᜃ() - 1)
            {
                bob = new CellSequence(get_ParentContext(), get_CellIndex() + 1);
            }
            boa = LayoutState.Splitted;
            ArrangeFloatingObjects(ContentContainer);
            return;
        }

        // Nothing more is done when no rows were placed, or for a missing or frame table.
        if (bod.ᜆ().Count <= 0 || ownerTable == null || ownerTable.IsFrame)
        {
            return;
        }

        if (get_LayoutCache().Count > 0)
        {
            // Values are copied to a list first, so the loop that calls ApplyTextDirection does
            // not enumerate the cache directly.
            List<LayoutBox> boxes = new List<LayoutBox>();
            foreach (LayoutBox box in get_LayoutCache().Values)
            {
                boxes.Add(box);
            }
            foreach (LayoutBox box in boxes)
            {
                ApplyTextDirection(box);
            }
            boxes.Clear();
        }

        // The first visit defers the whole wrapped table from row 0 and sets IsSplitted. A later
        // visit sees the flag and resets the state to Unknown, so the table is not deferred a
        // second time.
        if (ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
        {
            if (ownerTable.IsSplitted)
            {
                boa = LayoutState.Unknown;
                return;
            }
            bob = new CellSequence(get_ParentContext(), 0);
            boa = LayoutState.NotFitted;
            ownerTable.IsSplitted = true;
            return;
        }

        // Same trimming as in the keep-with-next branch; the continuation then starts after the
        // last row kept.
        int lastBefore = lastIndex;
        KeepRowsWithNext(table, ref lastIndex);
        for (int removed = lastBefore - lastIndex; removed > 0; removed--)
        {
            bod.ᜆ().RemoveAt(bod.ᜆ().Count - 1);
        }
        bob = new CellSequence(get_ParentContext(), lastIndex + 1);
        // If only row 0 remains and the preceding paragraph keeps with the next item, the table
        // reports NotFitted rather than leaving one row behind.
        if (lastIndex == 0 && table.PreviousSibling is Paragraph
            && (table.PreviousSibling as Paragraph).Format.KeepFollow)
        {
            boa = LayoutState.NotFitted;
        }
        else
        {
            get_LayoutResult().IsSplitted = true;
            boa = LayoutState.Splitted;
        }
        ArrangeFloatingObjects(ContentContainer);
    }

    /// <summary>
    /// Walks the box tree depth first. A child whose element is a text-box table or picture wrapped
    /// Behind or InFrontOfText goes to bon().ᜮ() and its own children are not visited; every other
    /// child is searched recursively.
    /// </summary>
    private void ArrangeFloatingObjects(LayoutBox box)
    {
        if (box == null)
        {
            return;
        }
        foreach (LayoutBox child in box.ᜆ())
        {
            bool floating = false;
            Table textBox = child.ᜑ() as Table;
            DocPicture picture = child.ᜑ() as DocPicture;
            if (textBox != null && textBox.IsTextBox
                && (textBox.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                    || textBox.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
            {
                floating = true;
            }
            else if (picture != null
                && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || picture.TextWrappingStyle == TextWrappingStyle.Behind))
            {
                floating = true;
            }

            if (floating)
            {
                bon().ᜮ().ᜂ(child);
                bon().ᜮ().ᜀ(child);
            }
            else
            {
                ArrangeFloatingObjects(child);
            }
        }
    }

    private bool IsKeepWithNext(CellLayout[] layouts)
    {
        if (layouts == null || layouts.Length <= 0)
        {
            return false;
        }
        CellLayout first = layouts[0];
        if (first == null || !(first.ᜁ() is TableCell))
        {
            return false;
        }
        // When the first cell's ᜀ() is null and another cell starts with keep-follow, the first
        // cell's first paragraph decides the result.
        if (first.ᜀ() == null && HasAnyKeepWithNext(layouts))
        {
            TableCell cell = first.ᜁ() as TableCell;
            if (cell.Paragraphs.Count > 0 && cell.Paragraphs[0].Format.KeepFollow)
            {
                return true;
            }
        }
        // Otherwise only a first cell with ᜃ() equal to 0 counts. Its ᜀ() is tested as a
        // paragraph, or one level down through a nested CellLayout.
        if (first.ᜃ() != 0)
        {
            return false;
        }
        if (first.ᜀ() is Paragraph && (first.ᜀ() as Paragraph).Format.KeepFollow)
        {
            return true;
        }
        CellLayout inner = first.ᜀ() as CellLayout;
        return inner != null && inner.ᜁ() is Paragraph && (inner.ᜁ() as Paragraph).Format.KeepFollow;
    }

    private bool HasAnyKeepWithNext(CellLayout[] layouts)
    {
        // Starts at 1 because the caller tests the first cell itself. Null cells, non-cell layouts
        // and nonzero ᜃ() are skipped.
        for (int i = 1; i < layouts.Length; i++)
        {
            CellLayout layout = layouts[i];
            if (layout == null || !(layout.ᜁ() is TableCell) || layout.ᜃ() != 0)
            {
                continue;
            }
            if (layout.ᜀ() is Paragraph && (layout.ᜀ() as Paragraph).Format.KeepFollow)
            {
                return true;
            }
            CellLayout inner = layout.ᜀ() as CellLayout;
            if (inner != null && inner.ᜁ() is Paragraph && (inner.ᜁ() as Paragraph).Format.KeepFollow)
            {
                return true;
            }
        }
        return false;
    }
}
