using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class PageLayoutCalculator : IDisposable
{
    internal void ApplyLineNumbering()
    {
        PageLayoutCalculator previous = PreviousSection;
        Section section = null;
        // The previous section's current section takes priority. The header/footer lookup is used
        // only when it is unavailable.
        if (previous == null || previous.CurrentSection == null)
        {
            section = FindSection();
        }
        else
        {
            section = previous.CurrentSection;
        }
        if (section == null)
        {
            return;
        }
        PageSetup setup = section.PageSetup;
        // A step of 0 means line numbering is off for this section, so the count is left alone.
        if (setup.LineNumberingStep == 0)
        {
            return;
        }
        int num = setup.LineNumberingStartValue;
        // A start value of 0 is treated as 1, so numbering never begins at zero.
        num = (num == 0) ? 1 : num;
        // Restart-per-page and no-restart modes both reset to the start value. Any other mode
        // carries the count on from the previous section and falls back to the start value only
        // when there is none.
        if (setup.LineNumberingRestartMode == LineNumberingRestartMode.RestartPage)
        {
            PageCount = num;
            return;
        }
        if (setup.LineNumberingRestartMode == LineNumberingRestartMode.None)
        {
            PageCount = num;
            return;
        }
        if (previous != null)
        {
            PageCount = previous.PageCount;
            return;
        }
        PageCount = num;
    }

    private Section FindSection()
    {
        // Index 2 is read below, so at least three header/footer blocks must exist.
        if (HeaderFooters.Count <= 2)
        {
            return null;
        }
        LayoutBlock block = HeaderFooters.GetItem(2);
        DocumentObject container = GetContainer(block.Children().FirstItem());
        if (container is Section)
        {
            return container as Section;
        }
        if (container == null)
        {
            return null;
        }
        return container.OwnerSection();
    }

    /// <summary>
    /// Walks down first children until an owner maps to a document object. Returns null when a
    /// block has no owner match and no children.
    /// </summary>
    private DocumentObject GetContainer(LayoutBlock block)
    {
        if (block == null)
        {
            return null;
        }
        if (block.Owner() is Section || block.Owner() is Paragraph || block.Owner() is Table)
        {
            return block.Owner() as DocumentObject;
        }
        if (block.Owner() is ParagraphHolder)
        {
            return (block.Owner() as ParagraphHolder).cqq() as DocumentObject;
        }
        if (block.Children().Count <= 0)
        {
            return null;
        }
        return GetContainer(block.Children().FirstItem());
    }

#if WELRITEC_REMOVEFOOTNOTE_UNUSED // called only by the out FloatingObjectLayouter.5 (LayoutFootnotes); no built layouter takes a footnote back
    internal void RemoveFootnote(LayoutBlock block)
    {
        for (int i = 0; i < FirstPageHeaders.Count; i++)
        {
            if ((object)FirstPageHeaders.GetItem(i).Parent() != (object)block)
            {
                continue;
            }
            // The footnote's height was added to its paragraph, and to the row and table when the
            // paragraph is in a cell. Those heights are reduced by the same amount so the
            // containers shrink back.
            Paragraph paragraph = (block.Owner() as Footnote).OwnerParagraph;
            LayoutElement paraElement = paragraph.LayoutInfo as LayoutElement;
            float paraHeight = paraElement.GetHeight();
            RectangleF bounds = FirstPageHeaders.GetItem(i).GetBounds();
            paraElement.SetHeight(paraHeight - bounds.Height);
            if (paragraph.IsInCell)
            {
                TableRow row = paragraph.Owner.Owner as TableRow;
                LayoutElement rowElement = row.LayoutInfo as LayoutElement;
                float rowHeight = rowElement.GetHeight();
                RectangleF rowBounds = FirstPageHeaders.GetItem(i).GetBounds();
                rowElement.SetHeight(rowHeight - rowBounds.Height);
                LayoutElement tableElement = row.OwnerTable.LayoutInfo as LayoutElement;
                float tableHeight = tableElement.GetHeight();
                RectangleF tableBounds = FirstPageHeaders.GetItem(i).GetBounds();
                tableElement.SetHeight(tableHeight - tableBounds.Height);
            }
            FirstPageHeaders.RemoveAt(i);
            // Keeps Distance in step with the number of entries just removed.
            Distance = Distance - 1;
            ((block.Owner() as Footnote).LayoutInfo as LayoutElement).SetLayouted(false);
            // Only the first entry whose parent is the block is removed.
            return;
        }
    }
#endif

    internal void Track(WrapShape shape)
    {
        if (!FloatingShapes.Contains(shape))
        {
            FloatingShapes.Add(shape);
        }
        // Hidden shapes still count as floating but are never added to the inline set.
        if (shape.IsHidden || InlineShapes.Contains(shape))
        {
            return;
        }
        InlineShapes.Add(shape);
    }

    internal void Attach(PictureRecord item)
    {
        // Any earlier reference to the same block is dropped first, so the list keeps at most one
        // entry per block. The match uses Equals, while RemovePending compares references.
        Detach(item.Source);
        if (!BorderSetFirst.Contains(item))
        {
            BorderSetFirst.Add(item);
        }
    }

    internal void Detach(LayoutBlock block)
    {
        int count = BorderSetFirst.Count;
        for (int i = 0; i < count; i++)
        {
            PictureRecord item = BorderSetFirst[i];
            if (item.Source.Equals(block))
            {
                BorderSetFirst.RemoveAt(i);
                return;
            }
        }
    }

    internal void Untrack(LayoutBlock block)
    {
        for (int i = 0; i < FloatingShapes.Count; i++)
        {
            if ((object)FloatingShapes[i].Parent != (object)block.Owner())
            {
                continue;
            }
            WrapShape shape = FloatingShapes[i];
            FloatingShapes.Remove(shape);
            if (InlineShapes.Contains(shape))
            {
                InlineShapes.Remove(shape);
            }
            // Stops after the first shape owned by the block's owner.
            return;
        }
    }

    internal void AddToPending(PictureRecord item)
    {
        if (!BorderSetPrimary.Contains(item))
        {
            BorderSetPrimary.Add(item);
        }
    }

    internal void RemovePending(LayoutBlock block)
    {
        int count = BorderSetPrimary.Count;
        for (int i = 0; i < count; i++)
        {
            PictureRecord item = BorderSetPrimary[i];
            if ((object)item.Source == (object)block)
            {
                BorderSetPrimary.RemoveAt(i);
                return;
            }
        }
    }

    internal void Register(PictureRecord item)
    {
        if (!BorderSetFirst.Contains(item))
        {
            BorderSetFirst.Add(item);
        }
    }

    internal float GetFirstRowBottom()
    {
        if (layoutItems.Count == 0)
        {
            return 0f;
        }
        RectangleF bounds = layoutItems.GetItem(0).GetBounds();
        // A first item of zero height counts as no header, even if its bottom is nonzero.
        if (bounds.Height == 0f)
        {
            return 0f;
        }
        return layoutItems.GetItem(0).GetBounds().Bottom;
    }

    internal float GetHeaderHeight()
    {
        // Compatibility version 15 uses the first item's bottom directly. Assumes layoutItems is
        // non-empty and item 0 is owned by a HeaderFooter.
        if ((layoutItems.GetItem(0).Owner() as HeaderFooter).Document.Settings.GetCompatibilityMode() == 15)
        {
            return GetFirstRowBottom();
        }
        float height = 0f;
        foreach (LayoutBlock block in layoutItems.GetItem(0).Children())
        {
            // Tables with text wrapping float and do not push the header down.
            if (block.Owner() is Table && (block.Owner() as Table).TableFormat.WrapTextAround)
            {
                continue;
            }
            height = Math.Max(height, block.GetBounds().Bottom);
        }
        return height;
    }

    internal float GetRemainingHeight()
    {
        if (layoutItems.Count <= 1)
        {
            return 0f;
        }
        RectangleF bounds = layoutItems.GetItem(1).GetBounds();
        // An empty footer with no height leaves no reserved space.
        if (bounds.Height <= 0f && layoutItems.GetItem(1).Children().Count <= 0)
        {
            return 0f;
        }
        // Measured from the footer's top to the page bottom, e.g. 792 − 700 = 92.
        return pageSetup.PageSize.Height - bounds.Top;
    }

    internal float GetMaxBottom(LayoutElement2 element)
    {
        float bottom = 0f;
        if (FloatingShapes.Count <= 0)
        {
            return bottom;
        }
        // Sorted before reading bounds. Shapes owned by the given element are skipped, so the
        // element does not limit itself.
        FloatingShapes.SortShapes();
        foreach (WrapShape shape in FloatingShapes)
        {
            if (element != null && shape.Parent != null && (object)element == (object)shape.Parent)
            {
                continue;
            }
            bottom = Math.Max(bottom, shape.Bounds.Bottom);
        }
        return bottom;
    }
}
