/*
 * Adjusts table row rectangles around floating objects, builds column widths, and moves row by row
 * through a table, laying out each row's cells and deciding whether the row is placed, split
 * across pages or held back. MoveToNextRow advances the row counters and creates a fresh row node
 * in rkc. LayoutCurrentRow then fills rkc cell by cell, and PaginateCurrentRow turns the result
 * into a LayoutBreak in ozs and a LayoutState in ozr. ProcessRepeatedHeaderRow runs that same pair
 * for each repeated header row, counting them in rjw. The state shared across these methods
 * includes rjy (row counter), rjz (cell cursor, reset to -1 per row), rkh (per-cell resume
 * anchors) and rky. The remaining helpers walk the LayoutNode tree to strip floating objects and
 * footnotes, test keep-with-next paragraphs, and remove a cell's floating shapes from
 * FloatingBoundsStore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Collections;

internal partial class TableLayouter:LayoutBase
{
    /// <summary>
    /// Moves or narrows the row rectangle A_1 around the object bounds A_3. Each branch that
    /// changes A_1 finishes with ApplyCellSpacing followed by pau(A_1). Both blocks act only while
    /// FloatingBoundsStore.pba holds entries. The first block handles every wrapping style except
    /// Inline, TopAndBottom, InFrontOfText and Behind. The second block handles TopAndBottom, which
    /// always pushes the row below the object.
    /// </summary>
    void ApplyTextWrapping(SizeF A_0, ref RectangleF A_1, RectangleF A_2, RectangleF A_3, TextWrappingStyle A_4)
    {
        // The method proceeds only when A_2 lies horizontally within 16 points of A_3. For
        // example, if A_3 spans X 100 to 200, an A_2 starting at 217 is skipped, while one
        // starting at 210 is processed.
        if (!(A_2.X > A_3.Right + 16) &&
            !(A_2.Right < A_3.X - 16))
        {
            if (FloatingBoundsStore.pba.Count > 0)
            {
                // Vertical overlap is tested on A_1's top and on a bottom taken from A_0.Height
                // rather than A_1.Height. Both ranges are half-open, so a row that starts exactly
                // at A_3.Bottom counts as clear of the object.
                if ((A_1.Y >= A_3.Y && A_1.Y < A_3.Bottom) ||
                    (A_1.Y + A_0.Height >= A_3.Y && A_1.Y + A_0.Height < A_3.Bottom))
                {
                    if (A_4 != TextWrappingStyle.Inline &&
                        A_4 != TextWrappingStyle.TopAndBottom &&
                        A_4 != TextWrappingStyle.InFrontOfText &&
                        A_4 != TextWrappingStyle.Behind)
                    {
                        // This branch covers a row whose left edge starts inside the object's
                        // horizontal span.
                        if (A_1.X >= A_3.X && A_1.X < A_3.Right)
                        {
                            // When this test holds, the row drops below the object, and its height
                            // shrinks by the distance it moved. For example, Y 50 with height 300
                            // and A_3.Bottom 120 gives Y 120 and height 230.
                            if (A_1.Width - A_3.Right < rkk.LayoutWidth)
                            {
                                A_1.Height = A_1.Height - (A_3.Bottom - A_1.Y);
                                A_1.Y = A_3.Bottom;
                                ApplyCellSpacing(ref A_1);
                                pau(A_1);
                            }
                            else
                            {
                                // num is the part of the row's width that remains to the right of
                                // the object. For example, X 100, width 200 and A_3.Right 290 give
                                // num 10, which is under the 16-point minimum.
                                float num = A_1.Width - (A_3.Right - A_1.X);
                                if (num < 16)
                                {//Paragraph flow around object on right side.
                                    // f2 is the free space between the object's right edge and
                                    // rkr.Right. If the row's full width does not fit there, the
                                    // row drops below the object instead.
                                    float f2 = rkr.Right - A_3.Right;
                                    if (f2 < A_1.Width)
                                    {//move to next line
                                        A_1.Height = A_1.Height - (A_3.Bottom - A_1.Y);
                                        A_1.Y = A_3.Bottom;
                                        ApplyCellSpacing(ref A_1);
                                        pau(A_1);
                                    }
                                    else
                                    {
                                        if (rkk.TableFormat.HorizontalAlignment ==
                                            RowAlignment.Center)
                                        {
                                            // Centered tables sit midway in the space left of
                                            // rkr.Right. For example, rkr.Right 600, A_3.Right 300
                                            // and width 200 give f 50, so X becomes 350.
                                            float f = (rkr.Right - A_3.Right - A_1.Width) / 2;
                                            A_1.X = A_3.Right + f;
                                        }
                                        else
                                        {
                                            A_1.X = A_3.Right;
                                        }
                                        ApplyCellSpacing(ref A_1);
                                        pau(A_1);
                                    }
                                }
                                else
                                {
                                    // A remaining width of 16 points or more keeps the row beside
                                    // the object. The row's X is placed at the object's right
                                    // edge, or centered in the remaining space for centered
                                    // tables, the same way as above.
                                    if (rkk.TableFormat.HorizontalAlignment == RowAlignment.Center)
                                    {
                                        float f = (rkr.Right - A_3.Right - A_1.Width) / 2;
                                        A_1.X = A_3.Right + f;
                                    }
                                    else
                                    {
                                        A_1.X = A_3.Right;
                                    }
                                    ApplyCellSpacing(ref A_1);
                                    pau(A_1);
                                }
                            }
                        }
                        else if (A_1.Right - A_3.Left > 0 && A_1.Right - A_3.Right < A_1.Width &&
                            (A_1.Y >= A_3.Y || A_1.Y + A_0.Height >= A_3.Y))
                        {
                            // The row starts left of the object and reaches past its left edge, so
                            // it is moved down to the object's bottom. This happens only when some
                            // height would remain; FloatComparer.cnl with tolerance 0.005 must
                            // report the remainder above zero.
                            float y = A_3.Bottom;
                            float f = A_1.Height - (y - A_1.Y);
                            if (FloatComparer.cnl(f, 0, 0.005) > 0)
                            {
                                A_1.Y = y;
                                A_1.Height = f;
                            }
                            ApplyCellSpacing(ref A_1);
                            pau(A_1);
                        }
                        else if (A_3.X > A_1.X && A_1.Right > A_3.X)
                        {
                            A_1.Width = A_3.X - A_1.X;
                            // If the left gap is under 16 points, the space to the right of the
                            // object is tried instead. If that is also under 16 points, the row
                            // drops below the object. If the right side is wide enough, the row
                            // moves to the object's right edge.
                            if (A_1.Width < 16)
                            {
                                A_1.Width = LayoutContext.tpt().Right - A_3.Right;
                                if (A_1.Width < 16)
                                {
                                    A_1.Height = A_1.Height - (A_3.Bottom - A_1.Y);
                                    A_1.Y = A_3.Bottom;
                                }
                                else
                                {
                                    A_1.X = A_3.Right;
                                }
                                ApplyCellSpacing(ref A_1);
                                pau(A_1);
                            }
                            else
                            {
                                ApplyCellSpacing(ref A_1);
                                pau(A_1);
                            }
                        }
                        else if (A_1.X > A_3.X && A_1.X > A_3.Right)
                        {
                            // The rectangle lies wholly to the right of the object, so it takes
                            // the width up to the right edge of LayoutContext.tpt().
                            A_1.Width = LayoutContext.tpt().Right - A_1.X;
                            ApplyCellSpacing(ref A_1);
                            pau(A_1);
                        }
                        else if (A_1.X > A_3.X && A_1.X < A_3.Right)
                        {
                            A_1.Width = A_1.Width - (A_3.Right - A_1.X);
                            A_1.X = A_3.Right;
                            ApplyCellSpacing(ref A_1);
                            pau(A_1);
                        }
                    }
                }
            }

            // TopAndBottom wrapping never shares the line: any vertical overlap sends the row
            // below the object, giving up the height it skips over.
            if (FloatingBoundsStore.pba.Count > 0)
            {
                if ((A_1.Y >= A_3.Y && A_1.Y < A_3.Bottom) ||
                    (A_1.Y + A_0.Height >= A_3.Y && A_1.Y + A_0.Height < A_3.Bottom))
                {
                    if (A_4 == TextWrappingStyle.TopAndBottom)
                    {
                        A_1.Height = A_1.Height - (A_3.Bottom - A_1.Y);
                        A_1.Y = A_3.Bottom;
                        ApplyCellSpacing(ref A_1);
                        pau(A_1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Extends the rectangle to the left by twice CellSpacingEx while keeping its right edge fixed.
    /// For example, spacing 1.5 gives f 3, so X 100 and width 200 become X 97 and width 203, with
    /// the right edge still at 300. A spacing of zero or less leaves the rectangle unchanged.
    /// </summary>
    void ApplyCellSpacing(ref RectangleF A_0)
    {
        float f = rkk.TableFormat.CellSpacingEx > 0 ? rkk.TableFormat.CellSpacingEx * 2 : 0;
        A_0 = new RectangleF(A_0.X - f, A_0.Y, A_0.Width + f, A_0.Height);
    }
    /// <summary>
    /// Fills rka with per-column widths taken as differences between consecutive offsets from
    /// GetColumnOffsets. For example, offsets [10, 40, 100] with four columns give rka [10, 30, 60,
    /// 0]. Columns beyond the offset list get 0. rkb is allocated at the same length but is not
    /// filled here.
    /// </summary>
    void ComputeColumnWidths()
    {
        int num = GetDocument().__ne7f6c011776e8db7cd330b54();
        rka = new double[num];
        rkb = new double[num];
        ArrayList arrayList = GetColumnOffsets(rkk);
        for (int i = rka.Length - 1; i >= 1; i--)
        {
            if (i < arrayList.Count)
            {
                rka[i] = Convert.ToDouble(arrayList[i]) - Convert.ToDouble(arrayList[i - 1]);
            }
            else
            {
                rka[i] = 0;
            }
        }
        // The first width is the first offset itself, so the offset list needs at least one entry.
        rka[0] = Convert.ToDouble(arrayList[0]);
    }
    /// <summary>
    /// Returns false without touching any state when GetCurrentIndex()+1 is not below the row
    /// count. Otherwise it resets the cell cursor rjz to -1 and advances the row counters. It then
    /// creates rkc as a zero-size node at the layout area's location, ready for LayoutCurrentRow to
    /// grow it.
    /// </summary>
    bool MoveToNextRow()
    {
        if (GetCurrentIndex() + 1 < GetDocument().__nef2d127de37b942baad06145())
        {
            rjz = -1;

            AdvanceRowIndex();
            rkc = new LayoutNode(GetDocument().__n6b86b273ff34fce19d6b804e(GetCurrentIndex()));
            rkc.ite(new RectangleF(LayoutContext.tpt().Location, new SizeF()));
            rkc.iut().__n6b86b273ff34fce19d6b804e();

            return true;
        }
        return false;
    }
    /// <summary>
    /// Allocates one anchor slot per cell in rkh, then runs MoveToNextCell until it returns null or
    /// paf() becomes nonzero. Rows with grid-before or grid-after widths first narrow the table
    /// area passed to pap. rky records that this happened, so the next row without such widths
    /// restores the full rkq width.
    /// </summary>
    void LayoutCurrentRow()
    {
        rkh = new CellAnchor[rkk.Rows[GetCurrentIndex()].Cells.Count];
        LayoutBase p;
        LayoutBounds bounds;
        if (rkk.Rows[GetCurrentIndex()].RowFormat.GridBeforeWidth.vsd() > 0f ||
            rkk.Rows[GetCurrentIndex()].RowFormat.GridAfterWidth.vsd() > 0f)
        {

            rky = true;
            RectangleF tableTop = new RectangleF(rkq.X,
                LayoutContext.tpt().Y, rkq.Width, LayoutContext.tpt().Height);
            float f = 0;
            float tempFloat1 = 0;
            if (rkk.Rows[GetCurrentIndex()].RowFormat.GridBeforeWidth.vsd() > 0f)
            {
                // The grid widths are divided by 20 before use, so a GridBeforeWidth of 720 moves
                // the left edge in by 36 and narrows the area by the same 36.
                f = rkk.Rows[GetCurrentIndex()].RowFormat.GridBeforeWidth.vsd() / 20;
                tableTop.X = tableTop.X + f;
                tableTop.Width = tableTop.Width - f;
            }
            if (rkk.Rows[GetCurrentIndex()].RowFormat.GridAfterWidth.vsd() > 0f)
            {
                tempFloat1 = rkk.Rows[GetCurrentIndex()].RowFormat.GridAfterWidth.vsd() / 20;
                tableTop.Width = tableTop.Width - tempFloat1;
            }

            float toffset = 0;
            // For Center alignment the area shifts by half of (after minus before); for Right
            // alignment it shifts by the full difference. For example, Center with before 36 and
            // after 0 gives toffset -18, so the area ends up 18 right of rkq.X instead of 36.
            // Other alignments add no shift.
            switch (rkk.TableFormat.HorizontalAlignment)
            {
                case RowAlignment.Center:
                    if (f > 0)
                    {
                        toffset -= f / 2;
                    }
                    if (tempFloat1 > 0)
                    {
                        toffset += tempFloat1 / 2;
                    }
                    tableTop = new RectangleF(tableTop.X + toffset, tableTop.Y, tableTop.Width,
                        tableTop.Height);
                    break;
                case RowAlignment.Right:
                    if (f > 0)
                    {
                        toffset -= f;
                    }
                    if (tempFloat1 > 0)
                    {
                        toffset += tempFloat1;
                    }
                    tableTop = new RectangleF(tableTop.X + toffset, tableTop.Y, tableTop.Width,
                        tableTop.Height);
                    break;
            }
            ApplyCellSpacing(ref tableTop);
            pap(tableTop, LayoutContext.tps());
        }
        else
        {
            if (rky)
            {
                rky = false;
                RectangleF tmp = new RectangleF(rkq.X, LayoutContext.tpt().Y, rkq.Width, LayoutContext.tpt().Height);
                ApplyCellSpacing(ref tmp);
                pap(tmp, LayoutContext.tps());
            }
        }
        while ((p = MoveToNextCell()) != null)
        {
            CellFormatting hrp = p.pam().__n6b86b273ff34fce19d6b804e() as CellFormatting;
            CellBox trp = p.pag() as CellBox;
            TableCell tmpCell = rkk.Rows[GetCurrentIndex()].Cells[rjz];
            bounds = ComputeCellBounds(hrp != null ? hrp.phf() : false, GetCurrentIndex(), rjz);
            trp.ahba((float)(bounds.tpj()));
            // The cell box rectangle is moved right and narrowed by the same iqj() amount, so the
            // right edge from ComputeCellBounds is kept.
            trp.ahay(new RectangleF((float)(bounds.tpt().Left + p.pag().__ne29c9c180c6279b0b02abd6a().iqj()), bounds.tpt().Top,
                (float)(bounds.tpt().Width - p.pag().__ne29c9c180c6279b0b02abd6a().iqj()),
                bounds.tpt().Height));

            // A cell counts as not fitting when its height tpk() exceeds the available height
            // beyond a 0.005 tolerance. The available height must also differ from tps().Height,
            // and the table must not be a frame. In that case the cell box is flagged through
            // ahba(false) and ozr becomes notFitted instead of the row being placed.
            if (FloatComparer.cnl(bounds.tpk(), LayoutContext.tpt().Height, 0.005) > 0 &&
                FloatComparer.cnl(LayoutContext.tpt().Height, LayoutContext.tps().Height, 0.005) != 0 &&
                !rkk.IsFrame)
            {
                (p.pam().__n6b86b273ff34fce19d6b804e() as CellBox).ahba(false);
                ozr = LayoutState.notFitted;
            }
            else
            {
                PlaceRowOnPage(p, bounds.tps());
                DispatchLayoutAction(p);
            }
            // A nonzero paf() ends the cell loop early, leaving the remaining cells unvisited.
            if (paf() != 0)
            {
                break;
            }
        }

    }
    /// <summary>
    /// Decides the row's outcome after LayoutCurrentRow. When ozr is init and rkg is set, the row
    /// may be split by a break-across-pages rule, deferred by keep-with-next, or committed to ozu
    /// through the flag block. Otherwise, if ozu already holds rows, the table breaks at an earlier
    /// row. The next position is stored in ozs and the state in ozr, and held-back rows have their
    /// floating objects and footnotes handed back through RemoveWrappedFloatingObjects and
    /// RemoveFootnotes.
    /// </summary>
    void PaginateCurrentRow()
    {
        rkl = 0;
        rkm = 0;
        // flag stays true only while the row's cells should be laid out and the row node added to
        // ozu. Each split or not-fitted path below clears it.
        bool flag = true;

        TableRow tableRow = GetDocument().__n6b86b273ff34fce19d6b804e(GetCurrentIndex()) as TableRow;
        Table ownerTable = tableRow.OwnerTable;
        if (ozr == LayoutState.init &&
            rkg)
        {
            ArrangeRowHeights();

            if (tableRow.hk.__n535fa30d7e25dd8a49f15367())
            {
                return;
            }

            // Split handling is skipped entirely for wrapped tables that must not break. Those
            // tables are handled as a whole in the else-if branch at the end.
            if ((!ownerTable.TableFormat.WrapTextAround ||
                !ownerTable.DontBreakWrappedTables))
            {

                if (rki == LayoutState.split)
                {
                    // Splitting is considered when ozu is null or empty, or holds more children
                    // than the rjw repeated header rows, or when the row itself may break across
                    // pages.
                    if ((ozu != null && ozu.iuu().Count > 0 && ((ozu.iuu().Count - rjw > 0) ||
                        tableRow.RowFormat.IsBreakAcrossPages)) ||
                        (ozu == null || ozu.iuu().Count <= 0))
                    {
                        // When the first cell continues a keep-with-next paragraph, rjy is walked
                        // back over preceding keep-with-next rows. If that reaches row 0, the keep
                        // is ignored and rjy restored. For wrapped tables rjy is also restored,
                        // but isSpan stays true.
                        bool isSpan = IsKeepWithNextCell(rkh);
                        int tempSaveVerCell = rjy;
                        if (isSpan)
                        {
                            AdjustRowIndexForKeepWithNext(rkk, ref rjy);
                            if (rjy == 0)
                            {
                                isSpan = false;
                                rjy = tempSaveVerCell;
                            }
                            else if (ownerTable.TableFormat.WrapTextAround)
                            {
                                rjy = tempSaveVerCell;
                            }
                        }

                        if ((tableRow.RowFormat.IsBreakAcrossPages &&
                             !tableRow.IsHeader) && !isSpan)
                        {
                            GetCurrentTable().IsSplitted = true;
                            bool allowTryHave = false;
                            TableRow nextRow = tableRow.NextSibling as TableRow;
                            CellAnchor[] valueRow = new CellAnchor[rkh.Length];
                            float maxHeightRow = float.MinValue;
                            // For AtLeast rows the row height is the smallest height the row may
                            // be trimmed to. float.MinValue serves as the "no minimum" marker here
                            // and in maxHeightRow.
                            float recStartHeight = tableRow.HeightType == TableRowHeightType.AtLeast
                                ? tableRow.Height
                                : float.MinValue;
                            // The continuation anchors in valueRow are built only if every cell
                            // has an anchor and the next row has a matching cell. Each cell must
                            // also either be finished (cqv() null, within the height limit) or sit
                            // above a vertically merged Continue cell. Finished cells resume at
                            // the next row's first child with offset 0, and unfinished ones keep
                            // their anchor. Any other case clears allowTryHave.
                            if (nextRow != null)
                            {
                                allowTryHave = true;
                                int k = 0;
                                foreach (CellAnchor saveRow in rkh)
                                {
                                    if (saveRow == null)
                                    {
                                        allowTryHave = false;
                                        break;
                                    }
                                    if (nextRow.Cells.Count <= k)
                                    {
                                        allowTryHave = false;
                                        break;
                                    }
                                    TableCell next = nextRow.Cells[k];
                                    if ((saveRow.cqv() == null && (maxHeightRow == float.MinValue ||
                                        FloatComparer.cnl(recStartHeight, maxHeightRow, false) >= 0)) ||
                                        next.CellFormat.VerticalMerge == CellMerge.Continue)
                                    {
                                        if (saveRow.cqv() == null && recStartHeight != float.MinValue)
                                        {
                                            maxHeightRow = Math.Max(rkc.iuu().ivn(k).iup().Height,
                                                maxHeightRow);
                                        }
                                        valueRow[k] = saveRow.cqv() != null
                                            ? new CellAnchor(saveRow.cqw(), saveRow.cqv(),
                                                saveRow.__nd4735e3a265e16eee03f5971())
                                            : new CellAnchor(next, next.FirstChild as ChildObjectRef, 0);

                                        k++;
                                    }
                                    else
                                    {
                                        allowTryHave = false;
                                        break;
                                    }
                                }
                            }

                            if (allowTryHave)
                            {
                                // When no minimum height came from the row or its finished cells,
                                // the row's current height is used. In that case the trimming loop
                                // below removes nothing.
                                maxHeightRow = Math.Max(maxHeightRow, recStartHeight);
                                if (maxHeightRow == float.MinValue)
                                {
                                    maxHeightRow = rkc.iup().Height;
                                }
                                RectangleF recStartRow = rkc.iup();
                                if (FloatComparer.cnl(recStartRow.Height, maxHeightRow, false) > 0)
                                {
                                    int m;
                                    // Only cells whose anchor still points into this row are
                                    // trimmed. Finished cells point into the next row and are
                                    // skipped.
                                    for (m = 0; m < valueRow.Length; m++)
                                    {
                                        var saveCellSibling = valueRow[m].cqw() as TableCell;
                                        if (saveCellSibling.OwnerRow == tableRow)
                                        {
                                            LayoutNode unitUp = rkc.iuu().ivn(m);
                                            LayoutNode cpArrow5 = unitUp.iuu().ivj();
                                            // The last content is removed repeatedly until the
                                            // cell fits maxHeightRow or nothing remains. The cell
                                            // node and its inner node both lose that item's
                                            // height, and its floating objects are released.
                                            while (FloatComparer.cnl(unitUp.iup().Height, maxHeightRow, false) > 0)
                                            {
                                                if (!(cpArrow5.iuu().Count > 0))
                                                {
                                                    break;
                                                }
                                                unitUp.ite(new RectangleF(unitUp.iup().Location,
                                                    new SizeF(unitUp.iup().Width,
                                                        unitUp.iup().Height - cpArrow5.iuu().ivj().iup().Height)));
                                                cpArrow5.ite(new RectangleF(cpArrow5.iup().Location,
                                                    new SizeF(cpArrow5.iup().Width,
                                                        cpArrow5.iup().Height - cpArrow5.iuu().ivj().iup().Height)));
                                                // The resume anchor steps back one child, clamped at
                                                // 0. For example, an anchor at index 3 moves to
                                                // ChildObjects[2], so the removed content is laid
                                                // out again on the next page.
                                                int rmovetag = valueRow[m].__nd4735e3a265e16eee03f5971() > 0
                                                    ? valueRow[m].__nd4735e3a265e16eee03f5971() - 1
                                                    : 0;
                                                valueRow[m] = new CellAnchor(valueRow[m].cqw(),
                                                    saveCellSibling.ChildObjects[rmovetag] as
                                                        ChildObjectRef, rmovetag);
                                                RemoveWrappedFloatingObjects(cpArrow5.iuu().ivj());
                                                unitUp.iuu().ivj().iuu().ivm(cpArrow5.iuu().ivj());
                                            }
                                        }
                                    }
                                }
                                rkc.ite(new RectangleF(rkc.iup().Location, new SizeF(rkc.iup().Width,
                                    maxHeightRow)));
                                // With continuation anchors the break starts two rows on, at
                                // GetCurrentIndex()+2, because the merged next row is resumed
                                // through valueRow. Otherwise it restarts at the next row with the
                                // original rkh anchors.
                                ozs = new LayoutBreak(GetDocument(), GetCurrentIndex() + 2, valueRow);
                            }
                            else
                            {
                                ozs = new LayoutBreak(GetDocument(), GetCurrentIndex() + 1, rkh);
                            }

                            ozr = LayoutState.split;
                        }
                        else
                        {
                            bool isFit = true;
                            if (isSpan &&
                                !ownerTable.TableFormat.WrapTextAround)
                            {
                                // If keep-with-next moved rjy back by ss rows, that many trailing
                                // row nodes are removed from ozu, provided more than ss are
                                // present. Otherwise rjy is restored. For example, rjy moving from
                                // 5 to 3 removes two nodes when ozu holds four, and keeps rjy at 5
                                // when ozu holds only two.
                                if ((isFit = tempSaveVerCell > rjy) && rjy > 0)
                                {
                                    int ss = tempSaveVerCell - rjy;
                                    int tempCount = ozu.iuu().Count;
                                    if (tempCount - ss > 0)
                                    {
                                        for (; ss > 0; ss--)
                                        {
                                            ozu.iuu().ivk(ozu.iuu().Count - 1);
                                        }
                                    }
                                    else
                                    {
                                        rjy = tempSaveVerCell;
                                    }
                                }
                                else if (!isFit)
                                {
                                    isFit = true;
                                }
                                else
                                {
                                    rjy = tempSaveVerCell;
                                }
                            }
                            if (tableRow.RowFormat.IsBreakAcrossPages ||
                                tableRow.IsRowCanSplit)
                            {
                                ozs = new LayoutBreak(GetDocument(), GetCurrentIndex() + 1);
                                tableRow.IsRowCanSplit = false;
                                // A header row that starts at the top of the layout area stops
                                // being repeated. For one settings value, zmb() equal to 15, it is
                                // instead split and carried on with the rkh anchors.
                                if (tableRow.IsHeader &&
                                    rkc.iup().Y == GetLayoutContext().paj().iup().Y)
                                {
                                    GetCurrentTable().IsHeaderValid = false;
                                    if ((int)tableRow.Document.Settings.zmb() == 15)
                                    {

                                        ozs = new LayoutBreak(GetDocument(), GetCurrentIndex() + 1, rkh);
                                        GetCurrentTable().IsSplitted = true;
                                        ozr = LayoutState.split;
                                    }
                                }
                                else if (!isFit)
                                {
                                    ozr = LayoutState.notFitted;
                                    flag = false;
                                    RemoveWrappedFloatingObjects(rkc);
                                    RemoveFootnotes(rkc);
                                }
                                else
                                {
                                    // The row is held back for the next page: flag is cleared so
                                    // its cells are not added, and its floating objects and
                                    // footnotes are released from the page.
                                    GetCurrentTable().IsSplitted = true;
                                    ozr = LayoutState.split;
                                    flag = false;
                                    RemoveWrappedFloatingObjects(rkc);
                                    RemoveFootnotes(rkc);
                                }
                            }
                        }
                    }
                }
            }
            {
                // Commits the row: each cell is laid out, rkc is appended to ozu, and the owner
                // bounds, text bottom and frame offset are updated in that order.
                if (flag)
                {
                    for (int i = 0; i < rkk.Rows[GetCurrentIndex()].Cells.Count; i++)
                    {
                        LayoutRow(i);
                    }
                    ozu.iuu().ivl(rkc);
                    UpdateOwnerBounds();
                    SetTextBottom();
                    ApplyRowFrameOffset();
                    // Only percentage-width, left-aligned tables with grid widths get per-row
                    // alignment. A centered row shifts by the gap between rkr.Left and rkq.Left
                    // plus half the spare width; for example, equal lefts, rkr.Width 400 and a
                    // 300-wide row give a shift of 50. A right-aligned row shifts so its right
                    // edge meets rkr.Right.
                    if (ownerTable.PreferredTableWidth.vse() ==
                        PreferredWidthType.percentage &&
                        ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left)
                    {
                        if (tableRow.RowFormat.GridAfterWidth.vsd() > 0f ||
                            tableRow.RowFormat.GridBeforeWidth.vsd() > 0f)
                        {
                            switch (ownerTable.TableFormat.HorizontalAlignment)
                            {
                                case RowAlignment.Left:
                                    switch (tableRow.RowFormat.HorizontalAlignment)
                                    {
                                        case RowAlignment.Center:
                                            float tX = (rkr.Width - rkc.iup().Width) / 2;
                                            float dl = rkr.Left - rkq.Left + tX;
                                            rkc.ite(dl, 0, true);
                                            break;
                                        case RowAlignment.Right:
                                            float endPoint5 = rkr.Right - rkc.iup().Right;
                                            float endPoint6 = endPoint5;
                                            rkc.ite(endPoint6, 0, true);
                                            break;
                                    }
                                    break;
                                case RowAlignment.Center:
                                    switch (tableRow.RowFormat.HorizontalAlignment)
                                    {
                                        case RowAlignment.Center:
                                            float tX = (rkr.Width - rkc.iup().Width) / 2;
                                            float dl = rkr.Left - rkq.Left + tX;
                                            rkc.ite(dl, 0, true);
                                            break;
                                        case RowAlignment.Right:
                                            float endPoint5 = rkr.Right - rkc.iup().Right;
                                            float endPoint6 = endPoint5;
                                            rkc.ite(endPoint6, 0, true);
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Checked even after the split paths above. When either test holds, it replaces
                // ozs with a break two rows on, marks the row split and releases its floating
                // objects and footnotes.
                if (rkc.itv() ||
                    rkc.iut().__n6b86b273ff34fce19d6b804e().__n4523540f1504cd17100c4835())
                {
                    ozs = new LayoutBreak(GetDocument(), GetCurrentIndex() + 2);
                    ozr = LayoutState.split;

                    RemoveWrappedFloatingObjects(rkc);
                    RemoveFootnotes(rkc);
                    return;
                }
            }
        }
        else if (ozu.iuu().Count > 0 && ownerTable != null && !ownerTable.IsFrame)
        {
            // The cell styles are copied into a separate list first, so ArrangeCell can change the
            // collection without breaking the enumeration.
            if (GetOrCreateCellStyles().Count > 0)
            {
                ArrayList list = new ArrayList();
                foreach (LayoutNode move in GetOrCreateCellStyles().Values)
                {
                    list.Add(move);
                }
                foreach (LayoutNode move in list)
                {
                    ArrangeCell(move);
                }
                list.Clear();
                list = null;
            }

            // A wrapped table that must not break is first rejected whole with a break at row 0
            // and marked split. On the next pass the IsSplitted mark makes ozr init, so the table
            // is laid out from the start.
            if (ownerTable.TableFormat.WrapTextAround &&
                ownerTable.DontBreakWrappedTables)
            {
                if (!((TableLayoutInfo)ownerTable).__n4e07408562bedb8b60ce05c1().IsSplitted)
                {
                    ozs = new LayoutBreak(GetDocument(), 0);
                    ozr = LayoutState.notFitted;
                    ((TableLayoutInfo)ownerTable).__n4e07408562bedb8b60ce05c1().IsSplitted = true;
                }
                else
                {
                    ozr = LayoutState.init;
                }
            }
            else
            {
                bool flag1 = true;
                if (!ownerTable.TableFormat.WrapTextAround)
                {
                    int tempSaveVerCell = rjy;
                    // As in the split path, keep-with-next can move the break point back, removing
                    // the matching trailing row nodes from ozu or restoring rjy when too few are
                    // present.
                    AdjustRowIndexForKeepWithNext(rkk, ref rjy);
                    if ((flag1 = tempSaveVerCell > rjy) && rjy > 0)
                    {
                        int ss = tempSaveVerCell - rjy;
                        int tempCount = ozu.iuu().Count;
                        if (tempCount - ss > 0)
                        {
                            for (; ss > 0; ss--)
                            {
                                ozu.iuu().ivk(ozu.iuu().Count - 1);
                            }
                        }
                        else
                        {
                            rjy = tempSaveVerCell;
                        }
                    }
                    else if (!flag1)
                    {
                        flag1 = true;
                    }
                    else
                    {
                        rjy = tempSaveVerCell;
                    }
                }
                // The table resumes at the row after rjy. The rejected row's floating objects and
                // footnotes are then released from the page.
                ozs = new LayoutBreak(GetDocument(), rjy + 1);
                if (!flag1)
                {
                    ozr = LayoutState.notFitted;
                }
                else
                {
                    GetCurrentTable().IsSplitted = true;
                    ozr = LayoutState.split;
                }

                RemoveWrappedFloatingObjects(rkc);
                RemoveFootnotes(rkc);
            }
        }
    }
    /// <summary>
    /// Walks the node tree depth-first. Text box tables and pictures that wrap Behind or
    /// InFrontOfText are passed to lkn and lkj on pai().eip(), and their own children are not
    /// visited. A null node does nothing.
    /// </summary>
    void RemoveWrappedFloatingObjects(LayoutNode A_0)
    {//do not add floating border rect which where set Behind or InFrontOfText to page
        if (A_0 != null)
        {
            foreach (LayoutNode saveSp in A_0.iuu())
            {
                if ((saveSp.iut() is Table && ((saveSp.iut() as Table).IsTextBox &&
                    ((saveSp.iut() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind ||
                        (saveSp.iut() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)))
                    ||
                    (saveSp.iut() is DocPicture &&
                    ((saveSp.iut() as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
                        (saveSp.iut() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind)))
                {
                    pai().eip().lkn(saveSp);
                    pai().eip().lkj(saveSp);
                    continue;
                }
                RemoveWrappedFloatingObjects(saveSp);
            }
        }
    }

    /// <summary>
    /// Walks the node tree depth-first, handing each Footnote node to lkv without descending into
    /// it. A null node does nothing.
    /// </summary>
    void RemoveFootnotes(LayoutNode A_0)
    {//do not add footnote & endnote rect to page
        if (A_0 != null)
        {
            foreach (LayoutNode saveSp in A_0.iuu())
            {
                if (saveSp.iut() is Footnote)
                {
                    pai().eip().lkv(saveSp);
                    continue;
                }
                RemoveFootnotes(saveSp);
            }
        }
    }

    /// <summary>
    /// Returns the nearest TableCell in A_0's Owner chain, or null when there is none or A_0 is
    /// null. A_0 itself is never returned, even if it is a cell, because only owners are tested.
    /// </summary>
    TableCell FindOwningCell(DocumentObject A_0)
    {
        DocumentObject owner = A_0;
        while (owner != null)
        {
            if (owner.Owner is TableCell)
            {
                break;
            }
            owner = owner.Owner;
        }
        return owner != null ? owner.Owner as TableCell : null;
    }
    /// <summary>
    /// Removes each floating entry owned by cell A_0 from lkx and lky, together with its matching
    /// slot in FloatingBoundsStore. pba and pbb are removed at the same index, so the two lists
    /// stay aligned. After a removal, i is decremented so the entry that moved into slot i is still
    /// checked.
    /// </summary>
    void RemoveFloatingShapesInCell(TableCell A_0)
    {
        for (int i = 0; i < pai().eip().lkx().Count; i++)
        {
            if (pai().eip().lkx()[i].hjr() != null)
            {
                TableCell owneCell = FindOwningCell(pai().eip().lkx()[i].hjr() as DocumentObject);
                if (owneCell == A_0)
                {
                    if (pai().eip().lkx()[i].hjr() is TextBox)
                    {
                        pai().eip().lkx()[i].hjr();
                        for (int j = 0, n = FloatingBoundsStore.pba.Count; j < n; j++)
                        {
                            // Text boxes are matched by exact equality between their stored
                            // rectangle and the entry's hjo() rectangle.
                            if (FloatingBoundsStore.pba[j] == pai().eip().lkx()[i].hjo())
                            {
                                FloatingEntry it = pai().eip().lkx()[i];
                                pai().eip().lkx().Remove(it);
                                if (pai().eip().lky().Contains(it))
                                {
                                    pai().eip().lky().Remove(it);
                                }
                                FloatingBoundsStore.pba.RemoveAt(j);
                                FloatingBoundsStore.pbb.RemoveAt(j);
                                i--;
                                break;
                            }
                        }
                        continue;
                    }
                    else if (pai().eip().lkx()[i].hjr() is Table)
                    {
                        pai().eip().lkx()[i].hjr();
                        var posi =
                            (pai().eip().lkx()[i].hjr() as TableLayoutInfo).__n4e07408562bedb8b60ce05c1().TablePosition;

                        for (int j = 0, n = FloatingBoundsStore.pba.Count; j < n; j++)
                        {
                            RectangleF tLayoutRect = FloatingBoundsStore.pba[j];
                            // For tables, the stored rectangle is widened by the table's distances
                            // before comparing. For example, (100, 200, 50, 40) with left 5, top
                            // 3, right 7 and bottom 2 becomes (95, 197, 62, 45).
                            RectangleF textBox =
                                new RectangleF(
                                    tLayoutRect.X - posi.DistanceFromLeft,
                                    tLayoutRect.Y - posi.DistanceFromTop,
                                    tLayoutRect.Width + posi.DistanceFromRight +
                                    posi.DistanceFromLeft,
                                    tLayoutRect.Height +
                                    posi.DistanceFromBottom +
                                    posi.DistanceFromTop);
                            if (textBox == pai().eip().lkx()[i].hjo())
                            {
                                // A matched table entry is removed unless it has a negative
                                // vertical position relative to a paragraph. Either way, the
                                // search stops at the first match.
                                if ((posi.VertPositionEx < 0 &&
                                    posi.VertRelationTo != VerticalRelation.Paragraph) ||
                                    (posi.VertPositionEx >= 0))
                                {
                                    FloatingEntry it2 = pai().eip().lkx()[i];
                                    pai().eip().lkx().Remove(it2);
                                    if (pai().eip().lky().Contains(it2))
                                    {
                                        pai().eip().lky().Remove(it2);
                                    }
                                    FloatingBoundsStore.pba.RemoveAt(j);
                                    FloatingBoundsStore.pbb.RemoveAt(j);
                                    i--;
                                }
                                break;
                            }
                        }
                        continue;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when the first cell's anchor starts on a keep-with-next paragraph. This holds
    /// in two cases. The first is a finished first cell (cqv() null) whose first paragraph has
    /// KeepFollow while some later cell in A_0 also starts on one. The second is an anchor at
    /// offset 0 whose cqv() is, or wraps, a paragraph with KeepFollow. Null or empty arrays give
    /// false.
    /// </summary>
    bool IsKeepWithNextCell(CellAnchor[] A_0)
    {
        if (A_0 != null && A_0.Length > 0)
        {
            CellAnchor tuple = A_0[0];
            if (tuple != null && tuple.cqw() is TableCell)
            {
                if (tuple.cqv() == null)
                {
                    if (HasKeepWithNextTail(A_0))
                    {
                        if ((tuple.cqw() as TableCell).Paragraphs.Count > 0 &&
                            (tuple.cqw() as TableCell).Paragraphs[0].Format.KeepFollow)
                        {
                            return true;
                        }
                    }
                }
                if (tuple.__nd4735e3a265e16eee03f5971() == 0)
                {
                    if (tuple.cqv() is Paragraph &&
                        (tuple.cqv() as Paragraph).Format.KeepFollow)
                    {
                        return true;
                    }
                    else if (tuple.cqv() is CellAnchor &&
                             (tuple.cqv() as CellAnchor).cqw() is Paragraph &&
                             ((tuple.cqv() as CellAnchor).cqw() as Paragraph).Format.KeepFollow)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Applies the offset-0 KeepFollow test to every anchor after the first, and returns true on
    /// the first match.
    /// </summary>
    bool HasKeepWithNextTail(CellAnchor[] A_0)
    {
        for (int i = 1, n = A_0.Length; i < n; i++)
        {
            CellAnchor tuple = A_0[i];
            if (tuple != null && tuple.cqw() is TableCell)
            {
                if (tuple.__nd4735e3a265e16eee03f5971() == 0)
                {
                    if (tuple.cqv() is Paragraph &&
                        (tuple.cqv() as Paragraph).Format.KeepFollow)
                    {
                        return true;
                    }
                    else if (tuple.cqv() is CellAnchor &&
                             (tuple.cqv() as CellAnchor).cqw() is Paragraph &&
                             ((tuple.cqv() as CellAnchor).cqw() as Paragraph).Format.KeepFollow)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Decrements A_1 once for each directly preceding row whose first cell's first paragraph has
    /// KeepFollow, stopping at the first row without it. For example, A_1 5 with rows 4 and 3
    /// keeping and row 2 not gives 3. A_1 can reach 0, and values outside 1 to Rows.Count are left
    /// unchanged.
    /// </summary>
    void AdjustRowIndexForKeepWithNext(Table A_0, ref int A_1)
    {
        if (A_1 >= 1 && A_0.Rows.Count >= A_1)
        {
            for (int p = A_1 - 1; p > -1; p--)
            {
                TableRow row = A_0.Rows[p];
                if (row.Cells.Count > 0)
                {
                    if (row.Cells[0].Paragraphs.Count > 0)
                    {
                        if (row.Cells[0].Paragraphs[0].Format.KeepFollow)
                        {
                            A_1--;
                            continue;
                        }
                    }
                }
                break;
            }
        }
    }
    /// <summary>
    /// Follows the last child down to the deepest last node. It returns true only when that node is
    /// a page Break. A node with no children is tested itself.
    /// </summary>
    bool EndsWithPageBreak(LayoutNode A_0)
    {
        if (A_0 != null)
        {
            LayoutNode tIt = A_0;
            while (tIt.iuu().Count > 0)
            {
                tIt = tIt.iuu().ivn(tIt.iuu().Count - 1);
            }
            if (tIt != null &&
                tIt.iut() is Break &&
                (tIt.iut() as Break).BreakType == BreakType.PageBreak)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Grows rkc so it encloses rkd plus padding: pak() is added to the paragraph's right edge and
    /// pal() to its bottom, and ozv suppresses both. Both branches take maxima, so rkc never
    /// shrinks. For example, rkc (0, 0, 100, 50) with a paragraph right of 90 plus 5 and a bottom
    /// of 60 plus 4 becomes 100 by 64.
    /// </summary>
    void UpdateCellBounds(LayoutBase A_0)
    {
        RectangleF targetRect = rkc.iup();
        RectangleF paragraphRect = rkd.iup();
        double paddingLeft = ozv ? 0 : A_0.pak();
        double paddingTop = ozv ? 0 : A_0.pal();
        SizeF size = paragraphRect.Size;

        double right = Math.Max(paragraphRect.Right + paddingLeft, targetRect.Right);
        if (A_0.pam() is TableCell &&
            (A_0.pam() as TableCell).OwnerRow.OwnerTable.IsFrame&&
            (A_0.pam() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeightRule!= FrameSizeType .Auto &&
            (A_0.pam() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeight != 0)
        {
            double bottom = 0;

            bottom = Math.Max(paragraphRect.Bottom + paddingTop, targetRect.Bottom);
            size = new SizeF(
                (float)(right - targetRect.Left),
                (float)(bottom - targetRect.Top));
            
        }
        else
        {
            double bottom = Math.Max(paragraphRect.Bottom + paddingTop, targetRect.Bottom);
            size = new SizeF(
                (float)(right - targetRect.Left),
                (float)(bottom - targetRect.Top));
        }
        rkc.ite(new RectangleF(targetRect.Location, size));
    }
    /// <summary>
    /// Without header repetition (rjv clear), this only increments rjy. With rjv set and a
    /// non-header row at rjy, it lays out every leading header row through
    /// ProcessRepeatedHeaderRow, counting them in rjw. It then clears rjv at the first non-header
    /// row. If the row at rjy is itself a header, or is missing, rjv is simply cleared.
    /// </summary>
    void AdvanceRowIndex()
    {
        if (rjv)
        {
            Table table = GetDocument() as Table;
            TableRow row = table.Rows[rjy] as TableRow;
            if (row != null && !row.IsHeader)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    TableRow tr = table.Rows[i];
                    if (tr.IsHeader && GetCurrentTable().IsHeaderValid)
                    {
                        ProcessRepeatedHeaderRow(tr);
                        rjw++;
                        continue;
                    }
                    rjv = false;
                    break;
                }
            }
            else
            {
                rjv = false;
            }
        }
        else
        {
            rjy++;
        }
    }

    /// <summary>
    /// Counts a repeated header in rjx. While rjy differs from rjx, the header row is rebuilt in a
    /// fresh rkc and passed through LayoutCurrentRow and then PaginateCurrentRow, and the cell
    /// cursor is reset afterwards. When they are equal, rjy is advanced instead.
    /// </summary>
    void ProcessRepeatedHeaderRow(TableRow A_0)
    {
        if (A_0.IsHeader)
        {
            if (GetCurrentTable().IsHeaderValid)
            {
                rjx++;
                if (rjy != rjx)
                {
                    rkc = new LayoutNode(GetDocument().__n6b86b273ff34fce19d6b804e(GetCurrentIndex()));
                    rkc.ite(new RectangleF(LayoutContext.tpt().Location, new SizeF()));

                    // Copies Text into TextToSplit for every text range in each paragraph directly
                    // in a cell, so the repeated header is laid out from each range's full text.
                    for (int i = 0; i < (rkc.iut() as TableRow).Cells.Count; i++)
                    {
                        for (int j = 0; j < (rkc.iut() as TableRow).Cells[i].Items.Count; j++)
                        {
                            if ((rkc.iut() as TableRow).Cells[i].Items[j] is Paragraph)
                            {
                                var tParagraph = (rkc.iut() as TableRow).Cells[i].Items[j] as Paragraph;
                                if (tParagraph != null)
                                {
                                    for (int k = 0; k < tParagraph.Items.Count; k++)
                                    {
                                        if (tParagraph.Items[k] is TextRange)
                                        {
                                            (tParagraph.Items[k] as TextRange).TextToSplit =
                                                (tParagraph.Items[k] as TextRange).Text;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    LayoutCurrentRow();
                    PaginateCurrentRow();
                    rjz = -1;
                    if (A_0.NextSibling != null &&
                        A_0.NextSibling is TableRow &&
                        (A_0.NextSibling as TableRow).IsHeader)
                    {
                        A_0 = A_0.NextSibling as TableRow;
                        return;
                    }
                    // When no further header row follows, repetition ends by clearing rjv.
                    rjv = false;
                    return;
                }
                rjy++;
            }

        }
    }
}
