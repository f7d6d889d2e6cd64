/*
 * Lays out the body of a layout pass. When laid-out children of a section fall inside the note
 * container's region, it pulls them back out and restarts layout in a smaller area. LayoutBody
 * either passes the current range item to LayoutElement or, for section content, removes the
 * overlapping run of children, rewinds the element index, drops floating bounds that the note
 * container covers and calls RestartLayout. LayoutElement adds the item to the current context and
 * ends with ApplySpacing, which shrinks the page bounds by footnote height or a break-style
 * offset. The shared state is CurrentLayoutContext, FloatingBounds, PageMetrics and State.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections.Generic;
using System.Drawing;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    protected void LayoutBody(LayoutBase2 layout)
    {
        // An item that is not yet positioned skips the overlap check and is laid out directly.
        if (!RangeNavigator.IsPositioned)
        {
            LayoutElement(layout);
            return;
        }

        DocumentElement2 owner = CurrentLayoutContext.Owner;
        // Only a section context, owned directly or through an ElementWrapper, gets the overlap
        // handling below.
        bool inSection = owner is Section
            || (owner is ElementWrapper && (owner as ElementWrapper).GetInner() is Section);
        if (!inSection)
        {
            LayoutElement(layout);
            return;
        }

        List<LayoutItem> overlapping = new List<LayoutItem>();
        // Walks the children from last to first, so overlapping[0] is the latest child whose box
        // lies in the note container and the final entry is the earliest.
        for (int i = CurrentLayoutContext.Children.Count - 1; i >= 0; i--)
        {
            if (GetFontResolver().GetNoteContainer().Contains(CurrentLayoutContext.Children.GetAt(i).Box))
                overlapping.Add(CurrentLayoutContext.Children.GetAt(i));
        }

        if (overlapping.Count <= 0)
        {
            // With nothing overlapping but children present, clearing IsPositioned lets the item
            // be laid out as an ordinary addition.
            if (CurrentLayoutContext.Children.Count != 0)
            {
                RangeNavigator.IsPositioned = false;
                LayoutElement(layout);
                return;
            }

            // The context is empty here, so layout restarts at the context's position with the
            // full client width and height. The covered floating bounds are collected first and
            // removed afterwards, so FloatingBounds is not changed while it is being indexed.
            State = LayoutState.None;
            List<RectangleF> coveredBounds = new List<RectangleF>();
            for (int i = FloatingBounds.Count - 1; i >= 0; i--)
            {
                if (GetFontResolver().GetNoteContainer().Contains(FloatingBounds[i]))
                    coveredBounds.Add(FloatingBounds[i]);
            }
            foreach (RectangleF bounds in coveredBounds)
                FloatingBounds.Remove(bounds);
            coveredBounds.Clear();

            CurrentLayoutContext.IsBreaking = true;
            RestartLayout(new RectangleF(CurrentLayoutContext.Box.X, CurrentLayoutContext.Box.Y,
                (float)GetPageInfo().GetClientWidth(), (float)GetPageInfo().GetClientHeight()));
            return;
        }

        int firstIndex = CurrentLayoutContext.Children.IndexOf(overlapping[0]);
        int lastIndex = CurrentLayoutContext.Children.IndexOf(overlapping[overlapping.Count - 1]);
        // Both branches give Count - 1. The rebuilt list therefore runs from the last child down
        // to the earliest overlapping one, also taking in any children between them, and its final
        // entry is the earliest moved child.
        int startIndex = firstIndex == CurrentLayoutContext.Children.Count - 1
            ? firstIndex
            : CurrentLayoutContext.Children.Count - 1;
        overlapping.Clear();
        for (int i = startIndex; i >= lastIndex; i--)
            overlapping.Add(CurrentLayoutContext.Children.GetAt(i));

        // This is the height the moved run occupies, from the earliest moved child's top to the
        // context bottom; for example, a bottom of 600 and a top of 450 give 150.
        float movedHeight = CurrentLayoutContext.Box.Bottom - overlapping[overlapping.Count - 1].Box.Top;
        // Floating objects and footnotes of the current item, and of each moved child, are laid
        // out again with true before that child is removed from the context.
        LayoutFloatingObjects(RangeNavigator, true);
        LayoutFootnotes(RangeNavigator, true);
        foreach (LayoutItem item in overlapping)
        {
            LayoutFootnotes(item, true);
            LayoutFloatingObjects(item, true);
            CurrentLayoutContext.Children.Remove(item);
        }

        // Rewinds so the moved elements are laid out again. A context owned directly by a Section
        // uses the earliest moved owner's own index; otherwise, or when that index is -1, it uses
        // the current index minus the moved count, for example 10 - 3 = 7.
        DocumentElement2 lastOwner = overlapping[overlapping.Count - 1].Owner;
        int index = -1;
        if (CurrentLayoutContext.Owner is Section)
            index = (lastOwner as DocumentBase).GetIndex();
        MoveToIndex(index > -1 ? index : GetCurrentIndex() - overlapping.Count);

        // The restart point follows the last child still in the context plus its paragraph's
        // after-spacing; with no child left, it is the earliest moved child's top.
        LayoutItem lastChild = CurrentLayoutContext.Children.Count > 0
            ? CurrentLayoutContext.Children.GetAt(CurrentLayoutContext.Children.Count - 1)
            : null;
        PointF movedLocation = overlapping[overlapping.Count - 1].Box.Location;

        Paragraph lastParagraph = null;
        if (lastChild != null)
        {
            if (lastChild.Owner is Paragraph)
                lastParagraph = lastChild.Owner as Paragraph;
            else if (lastChild.Owner is ElementWrapper)
                lastParagraph = (lastChild.Owner as ElementWrapper).GetInner() as Paragraph;
        }

        float spaceAfter = lastParagraph != null ? lastParagraph.Format.AfterSpacing : 0f;
        float nextTop = lastChild != null ? lastChild.Box.Bottom + spaceAfter : movedLocation.Y;
        // The same after-spacing is added to movedHeight, so the remaining-space figure below
        // includes it.
        if (lastParagraph != null)
            movedHeight += spaceAfter;

        PointF contextLocation = CurrentLayoutContext.Box.Location;
        float left = contextLocation.X;
        // When the context has been emptied and the moved child sits above the context's top, the
        // context top is used instead.
        float top = CurrentLayoutContext.Children.Count == 0 && movedLocation.Y < contextLocation.Y
            ? contextLocation.Y
            : nextTop;

        // This is the height left in the context after the move; it is zero when the context is
        // already breaking and is never negative.
        float remaining = !CurrentLayoutContext.IsBreaking ? CurrentLayoutContext.Box.Height - movedHeight : 0f;
        if (remaining <= 0f)
            remaining = 0f;

        // The new area's height is the available height minus that remainder and the note
        // separator height; for example, context 500, moved 200, available 700 and separator 10
        // give 700 - 300 - 10 = 390.
        SizeF size = new SizeF((float)GetPageInfo().GetClientWidth(),
            (float)(GetPageInfo().GetAvailableHeight() - remaining - GetFontResolver().GetNoteContainer().GetSeparatorHeight()));
        RectangleF area = new RectangleF(new PointF(left, top), size);
        State = LayoutState.None;
        overlapping.Clear();

        // As in the empty case, floating bounds inside the note container are dropped before the
        // restart is marked as breaking.
        List<RectangleF> overlappedBounds = new List<RectangleF>();
        for (int i = FloatingBounds.Count - 1; i >= 0; i--)
        {
            if (GetFontResolver().GetNoteContainer().Contains(FloatingBounds[i]))
                overlappedBounds.Add(FloatingBounds[i]);
        }
        foreach (RectangleF bounds in overlappedBounds)
            FloatingBounds.Remove(bounds);
        overlappedBounds.Clear();

        CurrentLayoutContext.IsBreaking = true;
        RestartLayout(area);
    }

    /// <summary>
    /// Adds the current range item to the context, then lays out its floating objects and spacing.
    /// A section with an enabled break style resets the context box to the item's location with
    /// zero size, and a paragraph item takes the current page's content bounds as its box.
    /// </summary>
    private void LayoutElement(LayoutBase2 layout)
    {
        DocumentElement2 owner = RangeNavigator.Owner;
        bool inSection = owner is Section
            || (owner is ElementWrapper && (owner as ElementWrapper).GetInner() is Section);
        if (inSection && RangeNavigator.Owner.GetBreakStyle().IsEnabled())
            CurrentLayoutContext.Box = new RectangleF(RangeNavigator.Box.Location, default(SizeF));

        CurrentLayoutContext.Children.Add(RangeNavigator);
        if (RangeNavigator.Owner is Paragraph)
            RangeNavigator.Box = GetDocumentLayouter().GetCurrentPage().GetContentBounds();

        CurrentLayoutContext.IsSplit = RangeNavigator.IsSplit;
        LayoutFloatingObjects();
        LayoutFloatingObject(layout);
        ApplySpacing(GetFontResolver(), layout);
    }

    /// <summary>
    /// Shrinks the page bounds for the current item. For a Footnote-type footnote when notes exist,
    /// the last note is parented to the item. The note height, plus 12 when it is the only note, is
    /// then added to the context owner's break-style offset and, unless the footnote's paragraph is
    /// in a cell, taken off the page height; for example, a single note 30 high gives 42, so a 700
    /// page becomes 658. Paragraphs outside cells and tables with an applicable break style
    /// subtract their own break-style offset instead.
    /// </summary>
    protected virtual void ApplySpacing(FontResolver resolver, LayoutBase2 layout)
    {
        RectangleF pageBounds;
        if (resolver.GetNoteContainer().GetNotes().Count > 0
            && layout.GetCurrentItem().Owner is Footnote
            && (layout.GetCurrentItem().Owner as Footnote).FootnoteType == FootnoteType.Footnote)
        {
            resolver.GetNoteContainer().GetNotes().GetLast().SetParent(layout.GetCurrentItem());
            float noteHeight = resolver.GetNoteContainer().GetTotalHeight();
            if (resolver.GetNoteContainer().GetNotes().Count == 1)
                noteHeight += 12f;

            BreakStyleInfo contextStyle = CurrentLayoutContext.Owner.GetBreakStyle() as BreakStyleInfo;
            contextStyle.SetOffset(contextStyle.GetOffset() + noteHeight);

            if ((layout.GetCurrentItem().Owner as Footnote).OwnerParagraph.IsInCell)
                return;

            pageBounds = PageMetrics.GetBounds();
            PageMetrics.SetBounds(new RectangleF(pageBounds.Location,
                new SizeF(pageBounds.Width, pageBounds.Height - noteHeight)));
            return;
        }

        DocumentElement2 owner = layout.GetCurrentItem().Owner;
        bool isParagraphOwner = owner is Paragraph
            || (owner is ElementWrapper && (owner as ElementWrapper).GetInner() is Paragraph);
        if (isParagraphOwner && (owner.GetBreakStyle() as BreakStyleInfo).IsApplicable())
        {
            Paragraph paragraph = null;
            if (owner is Paragraph)
                paragraph = owner as Paragraph;
            else if (owner is ElementWrapper)
                paragraph = (owner as ElementWrapper).GetInner() as Paragraph;

            if (paragraph == null || paragraph.IsInCell)
                return;

            pageBounds = PageMetrics.GetBounds();
            PageMetrics.SetBounds(new RectangleF(pageBounds.Location,
                new SizeF(pageBounds.Width, pageBounds.Height - (owner.GetBreakStyle() as BreakStyleInfo).GetOffset())));
            return;
        }

        if (owner is Table && (owner.GetBreakStyle() as BreakStyleInfo).IsApplicable())
        {
            Table table = owner as Table;
            if (table != null)
            {
                pageBounds = PageMetrics.GetBounds();
                PageMetrics.SetBounds(new RectangleF(pageBounds.Location,
                    new SizeF(pageBounds.Width, pageBounds.Height - (owner.GetBreakStyle() as BreakStyleInfo).GetOffset())));
            }
        }
    }

    /// <summary>
    /// Returns true for anything that is not a text-box table, and for a text-box table only when
    /// its wrapping style is Inline.
    /// </summary>
    private bool IsWrappedTextBox()
    {
        Table table = RangeNavigator.Owner as Table;
        if (table == null || !table.IsTextBox)
            return true;
        return table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline;
    }
}
