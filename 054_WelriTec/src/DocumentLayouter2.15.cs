/*
 * Decides how much of a laid-out area's child boxes stay on the current page, and where a table is
 * split when content overflows. FitSectionContent finds the owning section and, when the height
 * left below the first child is less than the page client height, removes trailing children,
 * passes each to ApplyTextWrapping and lowers m_layoutedCount. SplitAtRow does the same, then
 * trims surplus rows, re-adds the row area and records a split point so layout resumes at a later
 * row. The other helpers read KeepFollow paragraph formatting and cell position to choose
 * keep-with-next behaviour.
 */
#region Using directives

using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using Spire.Layouting;
using System.Collections.Generic;
using System.Drawing;

#endregion

internal partial class DocumentLayouter2 : TableLayoutBase
{
    /// <summary>
    /// The section comes from the area's container or its wrapped item, then from FindSectionOf on
    /// the first child, and last from the container's owner section; forceSplit also removes the
    /// first child, e.g. firstIndex 3, lastIndex 6 removes 6 to 3, otherwise 6 to 4.
    /// </summary>
    private void FitSectionContent(RectangleF bodyBounds, LayoutBox3 area, int firstIndex, int lastIndex,
        bool forceSplit)
    {
        // Items after this index are moved out of the area
        int lastKeptIndex = forceSplit ? firstIndex - 1 : firstIndex;
        // Height left below the first item
        float remainingHeight = bodyBounds.Bottom - area.Children()[firstIndex].Bounds().Bottom;

        Section section = null;
        if (area.Container() is Section)
        {
            section = area.Container() as Section;
        }
        else if (area.Container() is LayoutContainer
            && (area.Container() as LayoutContainer).WrappedItem() is Section)
        {
            section = (area.Container() as LayoutContainer).WrappedItem() as Section;
        }

        if (section == null)
        {
            LayoutItem item = area.Children()[firstIndex].Container();
            section = FindSectionOf(area, ref item);
            if (section == null)
            {
                if (area.Container() is LayoutContainer)
                {
                    item = (area.Container() as LayoutContainer).WrappedItem();
                }
                else
                {
                    item = area.Container();
                }
                section = (item as DocumentObject).GetOwnerSection();
            }
        }

        // Nothing is removed when no section is found or the remaining height is at least the
        // client height, e.g. 700 left with a client height of 650.
        if (section == null || !(remainingHeight < section.PageSetup.ClientHeight))
        {
            return;
        }

        // Removal runs from the end so lower indices stay valid while the list shrinks.
        for (int i = lastIndex; i > lastKeptIndex; i--)
        {
            LayoutBox3 child = area.Children()[i];
            area.Children().RemoveAt(i);
            ApplyTextWrapping(child, true);
            m_layoutedCount--;
        }
    }

    private void FitSection(RectangleF bodyBounds, LayoutBox3 area, int firstIndex, int lastIndex)
    {
        FitSectionContent(bodyBounds, area, firstIndex, lastIndex, false);
    }

    private void SplitAtRow(RectangleF bodyBounds, LayoutBox3 area, LayoutBox3 rowArea, int firstIndex, int lastIndex,
        int rowCount, int splitRowIndex)
    {
        FitSectionContent(bodyBounds, area, firstIndex, lastIndex, true);
        // Nothing is trimmed when the split row is at or past the row count.
        if (rowCount <= splitRowIndex)
        {
            return;
        }

        // Drops rowCount minus splitRowIndex rows from the end, e.g. 5 rows split at 3 removes 2,
        // and the split point then records index 4.
        for (int i = rowCount - splitRowIndex; i > 0; i--)
        {
            rowArea.Children().RemoveAt(rowArea.Children().Count - 1);
        }

        area.Children().Add(rowArea);
        m_splitPoint = new SplitPoint(rowArea.Container() as PositionedElement, splitRowIndex + 1);
        (rowArea.Container() as PositionedElement).GetLayoutInfo().IsSplitted = true;
        m_layoutState = LayoutState.Splitted;
    }

    /// <summary>
    /// Moves rowIndex up over each earlier row whose first cell's first paragraph has KeepFollow,
    /// stopping at the first row without cells, paragraphs or the flag; rowIndex 4 with rows 3 and
    /// 2 flagged ends at 2.
    /// </summary>
    private void ApplyRowKeepWithNext(Table table, ref int rowIndex)
    {
        for (int i = rowIndex - 1; i > -1; i--)
        {
            TableRow row = table.Rows[i];
            if (row.Cells.Count <= 0
                || row.Cells[0].Paragraphs.Count <= 0
                || !row.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                return;
            }
            rowIndex--;
        }
    }

    /// <summary>
    /// Requires exactly one child; for a cell container, true when content height minus both border
    /// widths equals the client area Y.
    /// </summary>
    private bool IsCellContentAtTop()
    {
        if (m_currentArea.Children().Count != 1)
        {
            return false;
        }

        LayoutItem container = m_currentArea.Container();
        if (container is TableCell
            || (container is LayoutContainer && (container as LayoutContainer).WrappedItem() is TableCell))
        {
            double top = (container.GetLayoutInfo() as CellFormat3).ContentHeight()
                - container.GetLayoutInfo().TopBorder().Width()
                - container.GetLayoutInfo().BottomBorder().Width();
            RectangleF clientArea = (m_layoutArea as LayoutContext).ClientArea();
            if (top == clientArea.Y)
            {
                return true;
            }
        }

        // Otherwise true unless the container itself is a TableCell.
        return !(m_currentArea.Container() is TableCell);
    }

    private bool ShouldKeepTableWithNext()
    {
        Paragraph paragraph = m_currentLine.Container() as Paragraph;
        Table table = paragraph.IsInCell ? paragraph.Owner.Owner.Owner as Table : null;
        // Climbs three Owner levels at a time until the table is not inside a cell.
        while (table != null && table.IsInCell)
        {
            table = table.Owner.Owner.Owner as Table;
        }
        if (table == null)
        {
            return false;
        }
        // The answer is the KeepFollow flag of the first row's first cell's first child paragraph.
        Paragraph prg = table.Rows[0].Cells[0].ChildObjects[0] as Paragraph;
        return prg.Format.KeepFollow;
    }

    /// <summary>
    /// True when the previous sibling is a KeepFollow paragraph or a table whose last row passes
    /// IsTableKeepFollow.
    /// </summary>
    private bool HasKeepFollowChain(DocumentObject doSave)
    {
        if (doSave == null)
        {
            return false;
        }

        IDocumentObject doLast = doSave.PreviousSibling;
        if (doLast == null)
        {
            return false;
        }

        if (doLast is Paragraph && (doLast as Paragraph).Format.KeepFollow)
        {
            return true;
        }

        if (doLast is Table)
        {
            Table table = doLast as Table;
            if (table.IsTableKeepFollow(table.Rows.Count - 1))
                return true;
        }
        return false;
    }

    /// <summary>
    /// The wrap bound and style lists are static, so every instance shares them.
    /// </summary>
    static DocumentLayouter2()
    {
        s_wrapBounds = new List<RectangleF>();
        s_wrapStyles = new List<TextWrappingStyle>();
    }
}
