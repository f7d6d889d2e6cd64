/*
 * Walks layout item trees and table data while a table is laid out. Two recursive walks hand text
 * boxes and pictures set behind or in front of text, and footnotes, to the object returned by
 * owl().ehu(). ArrangeFloatingTable removes the floating items anchored in one cell, together with
 * their entries in the parallel ColumnBalancer lists. Other helpers test keep-with-next on leading
 * rows and cells, check whether an item's last leaf is a page break, grow the context bounds and
 * advance the header-row counters.
 */
using System;
using System.Drawing;

internal partial class TableLayoutEngine : LayoutBase2
{
    /// <summary>
    /// Depth-first walk; a matching item is passed to lgw and then lgx, and its own children are
    /// not visited.
    /// </summary>
    private void ProcessFloatingShapes(LayoutItem A_0)
    {
        if (A_0 != null)
        {
            foreach (LayoutItem item in A_0.itl())
            {
                object obj = item.itk();
                // Matches a table that is a text box whose wrapping style is Behind or
                // InFrontOfText.
                if (obj is WelriTec.Table && ((WelriTec.Table)obj).IsTextBox && (((WelriTec.Table)obj).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind || ((WelriTec.Table)obj).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText))
                {
                    owl().ehu().lgw(item);
                    owl().ehu().lgx(item);
                }
                else if (obj is WelriTec.Fields.DocPicture && (((WelriTec.Fields.DocPicture)obj).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || ((WelriTec.Fields.DocPicture)obj).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind))
                {
                    owl().ehu().lgw(item);
                    owl().ehu().lgx(item);
                }
                else
                {
                    // Items that match neither test are descended into, so qualifying shapes are
                    // found at any depth.
                    ProcessFloatingShapes(item);
                }
            }
        }
    }

    /// <summary>
    /// Depth-first walk; each Footnote item goes to lhf and its subtree is not searched further.
    /// </summary>
    private void ProcessFootnotes(LayoutItem A_0)
    {
        if (A_0 != null)
        {
            foreach (LayoutItem item in A_0.itl())
            {
                if (item.itk() is WelriTec.Fields.Footnote)
                {
                    owl().ehu().lhf(item);
                }
                else
                {
                    ProcessFootnotes(item);
                }
            }
        }
    }

    /// <summary>
    /// Climbs the Owner chain and returns the nearest enclosing TableCell, or null when there is
    /// none or A_0 is null; A_0 itself is never returned, because only owners are tested.
    /// </summary>
    private WelriTec.TableCell FindOwnerCell(WelriTec.DocumentObject A_0)
    {
        WelriTec.DocumentObject owner = A_0;
        while (owner != null)
        {
            if (owner.Owner is WelriTec.TableCell)
            {
                return owner.Owner as WelriTec.TableCell;
            }
            owner = owner.Owner;
        }
        return null;
    }

    /// <summary>
    /// For each floating item whose nearest owning cell is A_0, finds the rectangle in
    /// ColumnBalancer.oxd that matches the item's hif() bounds and drops the item from lhh and lhi.
    /// The same index is removed from both oxd and oxe, so the two lists stay aligned. If A_0 is
    /// null, items that lie in no cell match.
    /// </summary>
    private void ArrangeFloatingTable(WelriTec.TableCell A_0)
    {
        WelriTec.TableCell tableCell = null;
        for (int i = 0; i < owl().ehu().lhh().Count; i++)
        {
            FloatingItem floatingItem = owl().ehu().lhh()[i];
            if (floatingItem.hii() == null)
            {
                continue;
            }
            tableCell = FindOwnerCell(floatingItem.hii() as WelriTec.DocumentObject);
            if (tableCell != A_0)
            {
                continue;
            }
            if (floatingItem.hii() is WelriTec.Fields.TextBox)
            {
                floatingItem.hii();
                for (int j = 0; j < ColumnBalancer.oxd.Count; j++)
                {
                    if (ColumnBalancer.oxd[j] != floatingItem.hif())
                    {
                        continue;
                    }
                    FloatingItem current = owl().ehu().lhh()[i];
                    owl().ehu().lhh().Remove(current);
                    if (owl().ehu().lhi().Contains(current))
                    {
                        owl().ehu().lhi().Remove(current);
                    }
                    // oxd and oxe are removed at the same index so their entries keep lining up.
                    ColumnBalancer.oxd.RemoveAt(j);
                    ColumnBalancer.oxe.RemoveAt(j);
                    // Steps i back because lhh shrank; without it the next floating item would be
                    // skipped.
                    i--;
                    break;
                }
            }
            else if (floatingItem.hii() is WelriTec.Table)
            {
                WelriTec.Formatting.RowFormat.TablePositioning tablePosition = (floatingItem.hii() as FloatingObject).__n4e07408562bedb8b60ce05c1().TablePosition;
                for (int j = 0; j < ColumnBalancer.oxd.Count; j++)
                {
                    RectangleF rectangleF = ColumnBalancer.oxd[j];
                    // Expands the stored rectangle by the table's distances from text before the
                    // exact comparison, e.g. (100,50,200,80) with left 10, top 5, right 10, bottom
                    // 5 becomes (90,45,220,90).
                    RectangleF rectangle = new RectangleF(rectangleF.X - tablePosition.DistanceFromLeft, rectangleF.Y - tablePosition.DistanceFromTop, rectangleF.Width + tablePosition.DistanceFromRight + tablePosition.DistanceFromLeft, rectangleF.Height + tablePosition.DistanceFromBottom + tablePosition.DistanceFromTop);
                    if (rectangle != floatingItem.hif())
                    {
                        continue;
                    }
                    // A table placed above its anchor paragraph, with a negative vertical position
                    // relative to the paragraph, keeps its entries and the search stops.
                    if (tablePosition.VertPositionEx < 0f && tablePosition.VertRelationTo == WelriTec.VerticalRelation.Paragraph)
                    {
                        break;
                    }
                    FloatingItem current = owl().ehu().lhh()[i];
                    owl().ehu().lhh().Remove(current);
                    if (owl().ehu().lhi().Contains(current))
                    {
                        owl().ehu().lhi().Remove(current);
                    }
                    ColumnBalancer.oxd.RemoveAt(j);
                    ColumnBalancer.oxe.RemoveAt(j);
                    i--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Looks only at the first node, and only when it belongs to a TableCell; a null or empty array
    /// yields false.
    /// </summary>
    private bool HasKeepWithNextParagraph(LayoutNode[] A_0)
    {
        if (A_0 != null && A_0.Length > 0)
        {
            LayoutNode node = A_0[0];
            if (node != null && node.cqd() is WelriTec.TableCell)
            {
                WelriTec.TableCell cell = (WelriTec.TableCell)node.cqd();
                // With no cqc value, the result needs both a later node passing
                // ContainsNestedParagraph and KeepFollow on the cell's first paragraph.
                if (node.cqc() == null && ContainsNestedParagraph(A_0) && cell.Paragraphs.Count > 0 && cell.Paragraphs[0].Format.KeepFollow)
                {
                    return true;
                }
                // Otherwise, when the node's index value is zero, KeepFollow is read from cqc,
                // either directly as a paragraph or through a LayoutNode that wraps one.
                if (node.__nd4735e3a265e16eee03f5971() == 0)
                {
                    if (node.cqc() is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node.cqc()).Format.KeepFollow)
                    {
                        return true;
                    }
                    if (node.cqc() is LayoutNode && ((LayoutNode)node.cqc()).cqd() is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)((LayoutNode)node.cqc()).cqd()).Format.KeepFollow)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the same zero-index keep-follow test to every node after the first; A_0 must be
    /// non-null.
    /// </summary>
    private bool ContainsNestedParagraph(LayoutNode[] A_0)
    {
        for (int i = 1; i < A_0.Length; i++)
        {
            LayoutNode node = A_0[i];
            if (node != null && node.cqd() is WelriTec.TableCell && node.__nd4735e3a265e16eee03f5971() == 0)
            {
                if (node.cqc() is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node.cqc()).Format.KeepFollow)
                {
                    return true;
                }
                if (node.cqc() is LayoutNode && ((LayoutNode)node.cqc()).cqd() is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)((LayoutNode)node.cqc()).cqd()).Format.KeepFollow)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A_1 is a row count; it is lowered for each trailing row whose first cell's first paragraph
    /// has KeepFollow, stopping at the first row without it. Example: A_1 = 5, rows 4 and 3
    /// keep-follow, row 2 not, gives A_1 = 3. A_1 values below 1 or above the row count leave it
    /// unchanged.
    /// </summary>
    private void TrimTableRows(WelriTec.Table A_0, ref int A_1)
    {
        if (A_1 >= 1 && A_0.Rows.Count >= A_1)
        {
            for (int num = A_1 - 1; num > -1; num--)
            {
                WelriTec.TableRow tableRow = A_0.Rows[num];
                if (tableRow.Cells.Count > 0 && tableRow.Cells[0].Paragraphs.Count > 0 && tableRow.Cells[0].Paragraphs[0].Format.KeepFollow)
                {
                    A_1--;
                    continue;
                }
                break;
            }
        }
    }

    private bool EndsWithPageBreak(LayoutItem A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        LayoutItem current = A_0;
        while (current.itl().Count > 0)
        {
            // Follows the last child at each level down to a leaf; an item without children is
            // tested itself.
            current = current.itl().iue(current.itl().Count - 1);
        }
        if (current != null && current.itk() is WelriTec.Break && ((WelriTec.Break)current.itk()).BreakType == WelriTec.Documents.BreakType.PageBreak)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grows the LayoutContext rectangle, keeping its location, so it reaches LayoutMetrics' right
    /// and bottom edges plus A_0.own() and A_0.owo(); these add nothing while isLayoutPending is
    /// set. The rectangle never shrinks. Example: context (10,10,100,50), metrics right 90 and
    /// bottom 55, own() 30, owo() 0 gives right 120 and bottom 60, so the size is (110,50).
    /// </summary>
    private void UpdateFrameBounds(LayoutBase2 A_0)
    {
        RectangleF rectangleF = LayoutContext.itg();
        RectangleF rectangleF2 = LayoutMetrics.itg();
        double width = isLayoutPending ? 0.0 : A_0.own();
        double height = isLayoutPending ? 0.0 : A_0.owo();
        double right = Math.Max(rectangleF2.Right + width, (double)rectangleF.Right);
        double bottom = Math.Max(rectangleF2.Bottom + height, (double)rectangleF.Bottom);
        SizeF size = new SizeF((float)(right - rectangleF.Left), (float)(bottom - rectangleF.Top));
        LayoutContext.irv(new RectangleF(rectangleF.Location, size));
    }

    private void UpdateHeaderRows()
    {
        // With rfy cleared, this only moves rgb forward by one row.
        if (!rfy)
        {
            rgb++;
            return;
        }
        WelriTec.Table table = rhg() as WelriTec.Table;
        WelriTec.TableRow tableRow = table.Rows[rgb];
        // A missing or header row at rgb clears rfy.
        if (tableRow == null || tableRow.IsHeader)
        {
            rfy = false;
            return;
        }
        // Scans from row 0 and stops at the first non-header row or when rhf() reports invalid
        // headers, clearing rfy. rfz grows by one for each leading header row whose text ranges
        // were split before that point.
        for (int i = 0; i < table.Rows.Count; i++)
        {
            WelriTec.TableRow row = table.Rows[i];
            if (!row.IsHeader || !rhf().IsHeaderValid)
            {
                rfy = false;
                return;
            }
            SplitRowTextRanges(row);
            rfz++;
        }
    }
}
