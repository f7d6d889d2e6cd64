/*
 * Helpers for the partial ColumnBalancer layout pass. They test the paragraph that owns
 * CurrentBlock, shift CurrentBlock to the tab stop of the last item in PageBounds, and pull
 * trailing paragraphs back out of PageBounds when keep-with-next or keep-lines-together applies.
 * The removal paths share state: each child taken out of PageBounds or another block decrements
 * hty, and a split sets eip to LayoutState.Splitted after CreateLayoutArea is called for the
 * element being moved. TrySplitLastElement runs IsAtTableCellBoundary first, then may call
 * DetachTrailingElement, which can go on to RelayoutFromSection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Spire.Layouting;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;
using System.Drawing;
using System;
using WelriTec;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Rendering;
#pragma warning disable 1591

internal partial class ColumnBalancer : LayoutBase
{

    /// <summary>
    /// Returns true when the owning paragraph holds any child typed exactly as a TextRange, or when
    /// its only child is a column Break; it returns false if the owner is not a Paragraph or
    /// CurrentBlock has no children.
    /// </summary>
    internal bool ParagraphHasColumnBreak()
    {
        if (!(this.CurrentBlock.Owner() is Paragraph))
            return false;
        if (this.CurrentBlock.Children().Count <= 0)
            return false;
        Paragraph paragraph = this.CurrentBlock.Owner() as Paragraph;
        IDocumentObjectCollection docObjCol = paragraph.WidgetCollection;
        IEnumerator childEnum = docObjCol.GetEnumerator();
        try
        {
            while (childEnum.MoveNext())
            {
                object objChild = childEnum.Current;
                if (objChild is TextRange &&
                    (objChild as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
                    return true;
                // The Break case counts only when the widget collection has exactly one entry.
                if (docObjCol.Count == 1 && objChild is Break &&
                    (objChild as Break).BreakType == BreakType.ColumnBreak)
                    return true;
            }
        }
        finally
        {
            IDisposable disposable = childEnum as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        return false;
    }

    /// <summary>
    /// Looks for an IfField whose End marker sits in this same paragraph, compared by reference;
    /// fields whose End is null or lies in another paragraph are skipped.
    /// </summary>
    internal bool ParagraphHasIfFieldEnd()
    { 
        if (!(this.CurrentBlock.Owner() is Paragraph))
            return false;
        if (this.CurrentBlock.Children().Count <= 0)
            return false;
        Paragraph para = this.CurrentBlock.Owner() as Paragraph;
        IDocumentObjectCollection docObjCol = para.WidgetCollection;
        IEnumerator childEnum = docObjCol.GetEnumerator();
        try
        {
            while (childEnum.MoveNext())
            {
                object objChild = childEnum.Current;
                if (!(objChild is IfField) || (objChild as IfField).DocumentObjectType != DocumentObjectType.Field ||
                    (objChild as IfField).End == null || (object)(objChild as IfField).End.Owner != (object)para)
                    continue;
                return true;
            }
        }
        finally
        {
            IDisposable disposable = childEnum as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        return false;
    }

    /// <summary>
    /// Counts the TextRange children and how many of them have Hidden set; other widget types are
    /// ignored.
    /// </summary>
    internal bool IsParagraphAllHidden()
    {
        if (!(this.CurrentBlock.Owner() is Paragraph))
            return false;
        if (this.CurrentBlock.Children().Count <= 0)
            return false;
        Paragraph para = this.CurrentBlock.Owner() as Paragraph;
        IDocumentObjectCollection docObjCol = para.WidgetCollection;
        int hiddenCount = 0;
        int textCount = 0;
        IEnumerator childEnum = docObjCol.GetEnumerator();
        try
        {
            while (childEnum.MoveNext())
            {
                object objChild = childEnum.Current;
                if (!(objChild is TextRange))
                    continue;
                if ((objChild as TextRange).CharacterFormat.Hidden)
                {
                    hiddenCount++;
                }
                textCount++;
            }
        }
        finally
        {
            IDisposable disposable = childEnum as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        // A paragraph with no TextRange children gives 0 == 0 and so counts as all hidden.
        if (hiddenCount != textCount)
            return false;
        return true;
    }

    /// <summary>
    /// Only centered, right, decimal and other non-left stops move the block here; left stops
    /// return before any shift.
    /// </summary>
    private void AlignTabStop()
    {
        if (this.PageBounds.Children().Count <= 0)
            return;

        // The tab layout comes from the owner of the last child in PageBounds, which is the most
        // recently placed item.
        TabStopLayout tabLayout = this.PageBounds.Children()[this.PageBounds.Children().Count - 1].Owner().GetLayoutInfo() as TabStopLayout;
        if (tabLayout == null || this.CurrentBlock == null)
            return;
        if (tabLayout.CurrentJustification == WelriTec.Documents.TabJustification.Left)
            return;
     
        RectangleF bounds = this.CurrentBlock.Bounds();
        // The value from Align is a starting offset; it is reduced by the block's full width for
        // right and decimal stops or by half its width for centered ones. For example, with 100
        // and width 40, a right stop gives 60 and a centered stop gives 80. Other justifications
        // keep it unchanged.
        float diff = (float)tabLayout.Align(bounds.X, null);
        WelriTec.Documents.TabJustification alignment = tabLayout.CurrentJustification;
        if (alignment != WelriTec.Documents.TabJustification.Centered)
        {
            if (alignment == WelriTec.Documents.TabJustification.Right || alignment == WelriTec.Documents.TabJustification.Decimal)
            {
                diff -= bounds.Width;
            }
        }
        else
        {
            diff -= bounds.Width / 2;
        }
        // A zero or negative offset leaves X unchanged, although the bounds are still written
        // back.
        if (diff > 0)
        {
            bounds.X += diff;
        }
        CurrentBlock.Bounds(bounds);
    }

    /// <summary>
    /// Returns true only when the last paragraph was removed from PageBounds to be laid out again.
    /// The keep-with-next path also sets Splitted but returns false.
    /// </summary>
    private bool TrySplitLastElement()
    {
        if (this.PageBounds.Children().Count <= 0)
            return false;

        if (this.IsAtTableCellBoundary())
            return false;

        LayoutElement2 last = this.PageBounds.Children()[this.PageBounds.Children().Count - 1].Owner();
        ParagraphLayoutInfo paragraphInfo = last.GetLayoutInfo() as ParagraphLayoutInfo;
        if (paragraphInfo == null)
            return false;

        // Keep-with-next moves the whole chain of linked paragraphs; DetachTrailingElement returns
        // the first element of that chain, and that element is laid out again.
        if (paragraphInfo.IsKeepWithNext())
        {
            last = this.DetachTrailingElement(last, this.PageBounds, this.PageBounds.Children().Count - 1);
            this.CreateLayoutArea(last);
            this.eip = LayoutState.Splitted;
            return false;
        }

        // With keep-together off, or once the pass has set hub (an item was placed), the last
        // paragraph stays on this page.
        if (!paragraphInfo.IsKeepLinesTogether() || this.hub)
            return false;

        this.PageBounds.Children().RemoveAt(this.PageBounds.Children().Count - 1);
        this.hty--;

        // A negative IndentOffset has its split offset reset before the paragraph is laid out
        // again.
        if (paragraphInfo.IndentOffset < 0)
        {
            paragraphInfo.ResetSplitOffset();
        }

        this.CreateLayoutArea(last);
        this.eip = LayoutState.Splitted;
        return true;
    }

    /// <summary>
    /// Walks backwards from index while paragraphs are keep-with-next and returns the earliest one
    /// in the chain. With children [A, B(kwn), C(kwn)] and index 2, B becomes the result, and A,
    /// which is not keep-with-next, triggers RelayoutFromSection(bounds of C, block, 0, 2).
    /// </summary>
    private LayoutElement2 DetachTrailingElement(LayoutElement2 item, LayoutBlock block, int index)
    {
        LayoutElement2 ret = item;
        RectangleF bounds = block.Children()[index].Bounds();
        int rowIndex = index;
        ParagraphLayoutInfo rowItem = (item.GetLayoutInfo() as ParagraphLayoutInfo);
        // A keep-with-next item at index 0 cannot pull anything before it, so only that first
        // child is removed and its floating objects are reattached.
        if (index == 0 && rowItem.IsKeepWithNext())
        {
            LayoutBlock firstBlock = block.Children()[0];
            block.Children().RemoveAt(0);
            this.AttachFloatingObjects(firstBlock, true);
            this.hty--;
            return ret;
        }
        // If a previous element has no paragraph layout info, it becomes the result and the loop
        // stops without a relayout.
        while (rowItem != null && index > 0 && rowItem.IsKeepWithNext())
        {
            int prevIndex = index - 1;
            LayoutElement2 previous = block.Children()[prevIndex].Owner();
            rowItem = previous.GetLayoutInfo() as ParagraphLayoutInfo;
            if (rowItem != null && !rowItem.IsKeepWithNext())
            {
                RelayoutFromSection(bounds, block, prevIndex, rowIndex);
                break;
            }
            ret = previous;
            index--;
        }
        return ret;
    }

    private void RelayoutFromSection(RectangleF bounds, LayoutBlock block, int fromIndex, int toIndex)
    {

        // diff is the height from the bottom of the anchor at fromIndex to the bottom of the
        // trailing element. In the A, B, C example it is C.Bottom minus A.Bottom.
        float diff = bounds.Bottom - block.Children()[fromIndex].Bounds().Bottom;
 
        WelriTec.Section section = null;
        if (block.Owner() is WelriTec.Section)
        {
            section =  (block.Owner() as WelriTec.Section);
        }
        else if (block.Owner() is ChildWindow)
        {
            if ((( block.Owner() as ChildWindow).Parent) is WelriTec.Section)
            {
                section = ( block.Owner() as ChildWindow).Parent as WelriTec.Section;
            }
        }

        // When neither the block owner nor a ChildWindow parent is a Section, the owning section
        // is found from the fromIndex child; without one, nothing is removed.
        if (section == null)
        {
            LayoutElement2 lastCell = block.Children()[fromIndex].Owner();
            section = FindOwningSection(block, ref lastCell);
            if (section == null)
                return;
        }

        // The chain is removed only if it is shorter than the page's client height. A taller chain
        // would not fit on a fresh page either, so it stays.
        if (diff < section.PageSetup.ClientHeight)
        {
            // Children are removed from toIndex down to fromIndex + 1, so the anchor stays, and
            // removing from the high end keeps the lower indices valid.
            int backCount = toIndex;
            while (backCount > fromIndex)
            {
                LayoutBlock backPage = block.Children()[backCount];
                block.Children().RemoveAt(backCount);
                this.AttachFloatingObjects(backPage, true);
                this.hty--;
                backCount--;
            }
        }

    }

    /// <summary>
    /// Only a PageBounds with exactly one child can qualify; any other count returns false.
    /// </summary>
    private bool IsAtTableCellBoundary()
    {
        if (PageBounds.Children().Count != 1)
            return false;

        if (this.PageBounds.Owner() is TableCell ||
            (this.PageBounds.Owner() is ChildWindow && (this.PageBounds.Owner() as ChildWindow).Parent is TableCell))
        {
            // The cell's outer top is its content top minus its top margin and top padding. It is
            // compared by exact equality with the Y of the section layouter's last bounds.
            double cellTop = (this.PageBounds.Owner().GetLayoutInfo() as CellLayoutInfo).GetContentTop()
                - (this.PageBounds.Owner().GetLayoutInfo() as LayoutContainer2).GetMargins().GetTop()
                - (this.PageBounds.Owner().GetLayoutInfo() as LayoutContainer2).GetPaddings().GetTop();
            RectangleF rowbound = (this.LayoutContext as SectionLayouter).LastBounds;

            if (cellTop == rowbound.Y)
            {
                return true;
            }
        }

        // Inside a ChildWindow within a cell a mismatch still yields true, because the owner is
        // not itself a TableCell; a direct TableCell with a mismatch yields false.
        return !(this.PageBounds.Owner() is TableCell);
    }

    /// <summary>
    /// Creates the static lists of floating bounds and wrap styles once, and every ColumnBalancer
    /// instance shares them.
    /// </summary>
    static ColumnBalancer()
    {
        floatingBounds = new List<RectangleF>();
        floatingWrapStyles = new List<TextWrappingStyle>();
    }
}
