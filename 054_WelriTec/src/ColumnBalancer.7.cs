/*
 * Adjusts layout state for paragraphs, tables, breaks and page content during column balancing.
 * ApplyBreakSpacing resets a paragraph formatter's position through pbk, using the position of a
 * trailing page or column break when there is one. WalkTableContent records the outcome of table
 * layout in ovu. Three recursive walkers move floating objects, footnotes and frame paragraphs
 * onto either owl().ehu() or the second-to-last entry of owl().egv(), depending on a bool flag.
 * ComputeVerticalOffset adds a top value and a bottom value taken from the current page.
 */
using System.Drawing;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class ColumnBalancer : LayoutBase2
{
    /// <summary>
    /// Works in two stages: every paragraph gets pax(true) and a pbk reset, and then a LayoutNode
    /// holding a paragraph is checked for a trailing break.
    /// </summary>
    private void ApplyBreakSpacing(LayoutItem2 A_0)
    {
        if (A_0 is Paragraph)
        {
            (A_0.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pax(true);

            if (IsInCellContext(A_0 as Paragraph))
            {
                RectangleF rec = this.ows((DocumentObject)(A_0 as Paragraph), LayoutHelper.tlv());
                (A_0.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pbk(rec.Y);
            }
            else
            {
                BaseDocumentFormatter formatter = A_0.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
                RectangleF rec = LayoutHelper.tlv();
                formatter.pbk(rec.Y);
            }
        }

        if (!(A_0 is LayoutNode) || !((A_0 as LayoutNode).cqd() is Paragraph))
        {
            return;
        }

        LayoutNode node = A_0 as LayoutNode;
        Paragraph paragraph = node.cqd() as Paragraph;
        int childCount = paragraph.ChildObjects.Count;

        // Keeps the index below non-negative. For example, 5 children and a value of 1 read index
        // 3.
        if (childCount > node.__n4e07408562bedb8b60ce05c1())
        {
            DocumentObject lastObject = paragraph.ChildObjects[childCount - 1 - node.__n4e07408562bedb8b60ce05c1()];

            if (lastObject.DocumentObjectType == DocumentObjectType.Break)
            {
                Break lastBreak = lastObject as Break;

                if (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak)
                {
                    BaseDocumentFormatter formatter = paragraph.hj as BaseDocumentFormatter;
                    RectangleF rec = LayoutHelper.tlv();
                    formatter.pbk(rec.Y);
                }

                // Any break returns here, so a break that is not a page or column break also skips
                // the clamp below.
                return;
            }
        }

        // The clamp runs only when ehu().lgt() holds exactly two entries. It lowers pbj to tlv().Y
        // and never raises it.
        if (owl().ehu().lgt().Count == 2)
        {
            float currentY = (paragraph.hj as BaseDocumentFormatter).pbj();
            RectangleF rec = LayoutHelper.tlv();

            if (currentY > rec.Y)
            {
                BaseDocumentFormatter formatter = paragraph.hj as BaseDocumentFormatter;
                formatter.pbk(LayoutHelper.tlv().Y);
            }
        }
    }

    protected virtual void WalkTableContent(LayoutBase2 A_0)
    {
        // owd is assigned before every early return, so it is updated on all paths.
        owd = A_0.owq();

        if (TryLayoutRow(A_0))
        {
            return;
        }

        if (GeometryHelper.itk() is TableCell)
        {
            Table ownerTable = (GeometryHelper.itk() as TableCell).OwnerRow.OwnerTable;

            // When both table flags are set, RelayoutBlock takes over and ovu is left unchanged.
            if (ownerTable.DontBreakWrappedTables && ownerTable.TableFormat.WrapTextAround)
            {
                RelayoutBlock(A_0);
                return;
            }
        }

        // When oxc is false, the method marks the layout Skipped without calling BeginFrame or
        // ClearFlowState.
        if (!oxc)
        {
            ovu = LayoutStatus.Skipped;
            return;
        }

        BeginFrame(this.oxh());

        BaseDocumentFormatter formatter = this.owj() as BaseDocumentFormatter;

        // If the as-cast yields null, ClearFlowState is skipped, but the status is still set to
        // Completed.
        if (formatter != null)
        {
            ClearFlowState(A_0, formatter);
        }

        ovu = LayoutStatus.Completed;
    }

    /// <summary>
    /// Returns true only for a Break whose owner paragraph is non-null and lies in a cell.
    /// </summary>
    private bool IsStandaloneBreak(LayoutItem2 A_0)
    {
        Break breakItem;

        if (A_0 is Break)
        {
            breakItem = A_0 as Break;

            if (breakItem.OwnerParagraph != null && breakItem.OwnerParagraph.IsInCell)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Floating means a text-box table wrapped Behind or InFrontOfText, or a picture with any
    /// wrapping other than Inline. Non-floating items are searched recursively, and floating items
    /// are not descended into. The false branch indexes egv() at Count - 2, so it needs at least
    /// two entries.
    /// </summary>
    private void ProcessFloatingObjects(LayoutItem A_0, bool A_1)
    {
        foreach (LayoutItem item in A_0.itl())
        {
            bool isFloating = false;

            if (item.itk() is Table && (item.itk() as Table).IsTextBox)
            {
                TextWrappingStyle wrappingStyle = (item.itk() as Table).TextBoxFormat.TextWrappingStyle;
                isFloating = wrappingStyle == TextWrappingStyle.Behind || wrappingStyle == TextWrappingStyle.InFrontOfText;
            }
            else if (item.itk() is DocPicture)
            {
                isFloating = (item.itk() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline;
            }

            if (!isFloating)
            {
                ProcessFloatingObjects(item, A_1);
                continue;
            }

            if (A_1)
            {
                owl().ehu().lgw(item);
                owl().ehu().lgx(item);
            }
            else
            {
                owl().egv()[owl().egv().Count - 2].lgw(item);
                owl().egv()[owl().egv().Count - 2].lgx(item);
            }
        }
    }

    /// <summary>
    /// In the false branch, the footnote goes to the earlier entry, and the current page also calls
    /// lgx with lgw() - 1.
    /// </summary>
    private void ProcessFootnotes(LayoutItem A_0, bool A_1)
    {
        foreach (LayoutItem item in A_0.itl())
        {
            if (item.itk() is WelriTec.Fields.Footnote)
            {
                if (A_1)
                {
                    owl().ehu().lhf(item);
                    continue;
                }

                owl().egv()[owl().egv().Count - 2].lhf(item);
                PageItem currentPage = owl().ehu();
                currentPage.lgx(currentPage.lgw() - 1);
                continue;
            }

            ProcessFootnotes(item, A_1);
        }
    }

    /// <summary>
    /// Frame paragraphs are registered through lho and are not searched further.
    /// </summary>
    private void ProcessFrameParagraphs(LayoutItem A_0, bool A_1)
    {
        foreach (LayoutItem item in A_0.itl())
        {
            if (!(item.itk() is Paragraph) || !(item.itk() as Paragraph).Format.IsFrame)
            {
                // Non-frame items are scanned for floating objects on the page the flag chooses.
                ProcessFloatingObjects(item, A_1);
                continue;
            }

            if (A_1)
            {
                owl().ehu().lho(item);
                continue;
            }

            owl().egv()[owl().egv().Count - 2].lho(item);
        }
    }

    /// <summary>
    /// Returns 0 with fewer than two lgt entries. With more than two, the top value is itg().Top.
    /// With exactly two, it is the larger of lhs() and the top margin. The larger of lhu() and the
    /// bottom margin is then added. Example: lhs 30 and top margin 72 give 72, then lhu 80 and
    /// bottom margin 72 add 80, for a result of 152.
    /// </summary>
    private float ComputeVerticalOffset()
    {
        PageItem pageItem;
        float offset, bottomPos, tempTop;

        if (owl().ehu().lgt().Count < 2)
        {
            return 0;
        }

        pageItem = owl().ehu();

        if (pageItem.lgt().Count > 2)
        {
            RectangleF rec = GeometryHelper.itg();
            offset = rec.Top;
        }
        else
        {
            tempTop = pageItem.lhs();

            if (tempTop > pageItem.lhl().Margins.Top)
            {
                offset = tempTop;
            }
            else
            {
                offset = pageItem.lhl().Margins.Top;
            }
        }

        bottomPos = pageItem.lhu();

        if (bottomPos > pageItem.lhl().Margins.Bottom)
        {
            offset += bottomPos;
        }
        else
        {
            offset += pageItem.lhl().Margins.Bottom;
        }

        return offset;
    }
}
