/*
 * Keeps per-page layout bookkeeping: the starting line number, footnote frames, floating objects
 * (all in Items, non-inline ones also in ExtraItems), and header/footer parts in the RightBorder
 * and TopBorder lists. Removing a footnote gives its frame height back to the owning paragraph
 * and, inside a table, to the row and table too. Query methods read the first frame list to find
 * bottoms and remaining height. They also test floating object areas against a rectangle to find
 * the object that an element must wrap around. Registration methods use Contains checks to skip
 * duplicates, and removal methods drop only the first match before returning.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Layout state of a page.
/// </summary>
internal partial class DocumentLayout : IDisposable
{
    #region Internal Methods

    /// <summary>
    /// Set the starting line number from the section's page setup.
    /// </summary>
    internal void ApplyLineNumbering()
    {
        // The previous section's layout serves twice: to find the section, and as the source of
        // Level when counting continues.
        DocumentLayout previous = PreviousSection;

        // Get the section.
        Section section;
        // The previous layout's section is preferred; otherwise the section is searched for from
        // the third frame.
        if (previous != null && previous.ContainingSection != null)
            section = previous.ContainingSection;
        else
            section = FindContainingSection();

        // With no section found, Level keeps whatever value it already had.
        if (section == null)
            return;

        PageSetup setup = section.PageSetup;
        // A step of zero means line numbering is off, so Level is left unchanged.
        if (setup.LineNumberingStep == 0)
            return;

        int startValue = setup.LineNumberingStartValue;
        // A start value of 0 is treated as 1.
        if (startValue == 0)
            startValue = 1;

        // Continue counting from the previous section.
        if (setup.LineNumberingRestartMode != LineNumberingRestartMode.RestartPage
            && setup.LineNumberingRestartMode != LineNumberingRestartMode.None
            && previous != null)
            Level = previous.Level;
        else
            Level = startValue;
    }

    /// <summary>
    /// Remove a footnote and give its height back to the owner paragraph.
    /// </summary>
    internal void RemoveFootnote(LayoutItem footnoteItem)
    {
        // Looks for the frame whose parent is the footnote item; only the first such frame is
        // handled.
        for (int index = 0; index < DefaultFrames.Count; index++)
        {
            if (DefaultFrames.GetItem(index).Parent != footnoteItem)
                continue;

            #region Get paragraph

            // The item's owner must be a Footnote whose paragraph carries BreakStyleInfo layout
            // info.
            Paragraph para = (footnoteItem.Owner as Footnote).OwnerParagraph;

            #endregion

            BreakStyleInfo paraInfo = para.LayoutInfo as BreakStyleInfo;
            // The frame height comes off the paragraph: for example, a paragraph of height 120
            // with a 20-high footnote frame becomes 100.
            paraInfo.Height = paraInfo.Height - DefaultFrames.GetItem(index).Box.Height;

            // In a cell, the same height also comes off the row (the paragraph owner's owner) and
            // its table, so all three heights stay in step.
            if (para.IsInCell)
            {
                // Change the row height.
                BreakStyleInfo rowInfo = (para.Owner.Owner as TableRow).LayoutInfo as BreakStyleInfo;
                rowInfo.Height = rowInfo.Height - DefaultFrames.GetItem(index).Box.Height;

                // Change the table height.
                BreakStyleInfo tableInfo = (para.Owner.Owner as TableRow).OwnerTable.LayoutInfo as BreakStyleInfo;
                tableInfo.Height = tableInfo.Height - DefaultFrames.GetItem(index).Box.Height;
            }

            // The frame is removed only after every height has been read from it at this index.
            DefaultFrames.RemoveItemAt(index);

            // Each removed footnote frame counts as one line fewer.
            LineCount--;

            ((footnoteItem.Owner as Footnote).LayoutInfo as BreakStyleInfo).HasFootnote = false;
            // If no frame matches, nothing changes and the footnote keeps its flag.
            return;
        }
    }

    /// <summary>
    /// Register a floating object.
    /// </summary>
    internal void RegisterFloatingObject(FloatingItem item)
    {
        // Every floating object goes into Items, inline ones included, each held once.
        if (!Items.Contains(item))
            Items.Add(item);

        // Inline objects stop here and never reach ExtraItems.
        if (item.IsInline)
            return;

        if (!ExtraItems.Contains(item))
            ExtraItems.Add(item);
    }

    /// <summary>
    /// Drops the first RightBorder part that has the same entry before adding, so this path
    /// replaces a part instead of stacking a second one for that entry.
    /// </summary>
    internal void RegisterEntry(HeaderFooterPart part)
    {
        RemoveEntriesOwnedBy(part.Entry);

        if (!RightBorder.Contains(part))
            RightBorder.Add(part);
    }

    /// <summary>
    /// Removes only the first RightBorder part whose Entry equals the owner by Equals. Returning
    /// right after RemoveAt keeps the cached count from running past the shortened list.
    /// </summary>
    internal void RemoveEntriesOwnedBy(LayoutItem owner)
    {
        int count = RightBorder.Count;

        for (int loopStart = 0; loopStart < count; loopStart++)
        {
            HeaderFooterPart part = RightBorder[loopStart];

            if (part.Entry.Equals(owner))
            {
                RightBorder.RemoveAt(loopStart);
                return;
            }
        }
    }

    /// <summary>
    /// Remove the floating object of a layout item.
    /// </summary>
    internal void RemoveFloatingObjectFor(LayoutItem owner)
    {
        // Items are matched by reference between their Element and the owner's Owner; the first
        // match is removed from Items and ExtraItems.
        for (int loopStart = 0; loopStart < Items.Count; loopStart++)
        {
            if (!object.ReferenceEquals(Items[loopStart].Element, owner.Owner))
                continue;

            FloatingItem item = Items[loopStart];
            Items.Remove(item);

            if (ExtraItems.Contains(item))
                ExtraItems.Remove(item);
            return;
        }
    }

    /// <summary>
    /// Adds to TopBorder, skipping a part already there.
    /// </summary>
    internal void AddToLayoutList(HeaderFooterPart part)
    {
        if (!TopBorder.Contains(part))
            TopBorder.Add(part);
    }

    /// <summary>
    /// Works like RemoveEntriesOwnedBy, but on TopBorder and by reference comparison with ==.
    /// </summary>
    internal void RemoveFromLayoutList(LayoutItem owner)
    {
        int count = TopBorder.Count;

        for (int loopStart = 0; loopStart < count; loopStart++)
        {
            HeaderFooterPart part = TopBorder[loopStart];

            if (part.Entry == owner)
            {
                TopBorder.RemoveAt(loopStart);
                return;
            }
        }
    }

    /// <summary>
    /// Unlike RegisterEntry, this leaves earlier parts for the same entry in RightBorder.
    /// </summary>
    internal void AddToOwnerList(HeaderFooterPart part)
    {
        if (!RightBorder.Contains(part))
            RightBorder.Add(part);
    }

    /// <summary>
    /// Get the bottom of the first frame.
    /// </summary>
    internal float GetFirstBoxBottom()
    {
        // Returns 0 when there are no frames, or when the first frame has zero height even if its
        // Bottom is non-zero.
        if (firstFrames.Count == 0)
            return 0f;

        if (firstFrames.GetItem(0).Box.Height == 0f)
            return 0f;

        return firstFrames.GetItem(0).Box.Bottom;
    }

    /// <summary>
    /// Get the lowest bottom of the first frame's items, skipping tables with text wrapping.
    /// </summary>
    internal float GetMaxTableBottom()
    {
        // Needs at least one first frame owned by a HeaderFooter. In mode 15 the frame's own
        // bottom is used. Otherwise the result is the deepest child bottom, skipping wrapped
        // tables: child bottoms 40, 90 (wrapped table) and 60 give 60.
        if ((firstFrames.GetItem(0).Owner as HeaderFooter).Document.Settings.CompatibilityMode == 15)
            return GetFirstBoxBottom();

        float bottom = 0f;
        foreach (LayoutItem child in firstFrames.GetItem(0).Children)
        {
            if (child.Owner is Table && (child.Owner as Table).TableFormat.WrapTextAround)
                continue;

            bottom = Math.Max(bottom, child.Box.Bottom);
        }
        return bottom;
    }

    /// <summary>
    /// Get the height from the second frame's top to the page bottom.
    /// </summary>
    internal float GetRemainingHeight()
    {
        // Needs a second frame; with one frame or none the result is 0.
        if (firstFrames.Count <= 1)
            return 0f;

        RectangleF box = firstFrames.GetItem(1).Box;
        // An empty second frame with no children also gives 0.
        if (box.Height <= 0f && firstFrames.GetItem(1).Children.Count <= 0)
            return 0f;

        // Measured from the frame top down to the page bottom: a page height of 842 with the box
        // top at 700 gives 142.
        return pageSetup.PageSize.Height - box.Top;
    }

    /// <summary>
    /// Get the lowest bottom of the floating objects not owned by the element.
    /// </summary>
    internal float GetFloatingBottom(DocumentElement2 element)
    {
        float bottom = 0f;
        if (Items.Count <= 0)
            return bottom;

        // Refresh runs before the bounds are read, so bottoms reflect the current layout; a null
        // element skips no item.
        Items.Refresh();
        foreach (FloatingItem item in Items)
        {
            if (element != null && item.Element != null
                && object.ReferenceEquals(element, item.Element))
                continue;

            bottom = Math.Max(bottom, item.Bounds.Bottom);
        }
        return bottom;
    }

    /// <summary>
    /// Find the floating object that overlaps the area.
    /// </summary>
    internal FloatingItem FindFloatingObjectAt(RectangleF rect, DocumentElement2 element)
    {
        // With fewer than two first frames outside mode 15, callers get an empty FloatingItem
        // rather than null, as they do when no item matches.
        if (FirstFrames.Count <= 1 && PageSetup.Document.Settings.CompatibilityMode != 15)
            return new FloatingItem();

        FloatingItem result = new FloatingItem();
        if (Items.Count <= 0)
            return result;

        Items.Refresh();

        // Classifies the element by type, checked in order so that the first matching branch wins.
        // inTable comes with the table and cell found, and inFrame marks frame content.
        bool inTable = false;
        bool inFrame = false;
        Table tableContainAtom = null;
        TableCell cell = null;

        if (element is TextRange)
        {
            inTable = TryGetTableCell(element as TextRange, ref tableContainAtom, ref cell);
            inFrame = IsInFrameTextRange(element as TextRange);
        }
        else if (element is FieldResult)
        {
            inTable = TryGetTableCell((element as FieldResult).GetTextRange() as TextRange, ref tableContainAtom, ref cell);
            inFrame = IsInFrameTextRange((element as FieldResult).GetTextRange() as TextRange);
        }
        else if (element is Paragraph)
        {
            inFrame = IsInFrameOrCell(element as Paragraph);
        }
        else if (element is Table)
        {
            inFrame = IsFrameTable(element as Table);
        }
        else if (element is ParagraphBase)
        {
            inTable = TryGetTableCellFromParagraph(element as ParagraphBase, ref tableContainAtom, ref cell);
            inFrame = IsInFrameParagraph(element as ParagraphBase);
        }

        // If the paragraph is in a cell, get its table.
        if (element is Paragraph && (element as Paragraph).IsInCell)
            tableContainAtom = (element as Paragraph).Owner.Owner.Owner as Table;

        // Text boxes behind or in front of text take no part.
        if (tableContainAtom != null
            && tableContainAtom.IsTextBox
            && (tableContainAtom.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
            || tableContainAtom.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
            return result;

        foreach (FloatingItem item in Items)
        {
            // Intersecting a clone leaves the item's own area untouched, and the using block
            // disposes the clone.
            using (Region region = item.Area.Clone())
            {
                region.Intersect(rect);

                // After the intersection, IsVisible tells whether any part of rect lies in the
                // item's area, which makes this an overlap test.
                if (!region.IsVisible(rect))
                    continue;

                // Frame content never wraps around objects that are themselves in frames.
                if (inFrame && item.InFrame)
                    continue;

                // Skip the element's own floating object.
                if (item.Element != null && element != null
                    && object.ReferenceEquals(item.Element, element))
                    continue;

                // Three cases match. Cell text outside frames matches items in the same cell.
                // Plain body text matches any item once there are two or more first frames, and
                // otherwise only items outside frames. Table text inside a frame matches items
                // that are both in a table and in a frame.
                bool matched =
                    (inTable && !inFrame && item.InTable && !item.InFrame && item.Cell == cell)
                    || (!inTable && !inFrame && (FirstFrames.Count >= 2 || !item.InFrame))
                    || (inTable && inFrame && item.InTable && item.InFrame);

                if (matched)
                {
                    result = item;
                    // An identity matrix yields the overlap scans in page coordinates; the first
                    // matching item wins and the loop stops.
                    using (Matrix identity = new Matrix())
                        result.SetVisibleRects(region.GetRegionScans(identity));
                    break;
                }
            }
        }

        return result;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Find the section that holds the third frame.
    /// </summary>
    private Section FindContainingSection()
    {
        // The search starts from the third frame, so three frames are required.
        if (FirstFrames.Count <= 2)
            return null;

        LayoutItem frame = FirstFrames.GetItem(2);
        // Begins at the first child of the third frame.
        DocumentObject docObject = FindAncestorObject(frame.Children.GetFirst());

        if (docObject is Section)
            return docObject as Section;

        if (docObject == null)
            return null;

        // A paragraph or table found here is mapped to the section that owns it.
        return docObject.GetOwnerSection();
    }

    /// <summary>
    /// Get the document object of a layout item, following its first child.
    /// </summary>
    private DocumentObject FindAncestorObject(LayoutItem record)
    {
        // Section, Paragraph and Table owners are returned as they are, and an ElementWrapper
        // gives its target. Any other item descends into its first child until an item without
        // children ends the search with null.
        if (record == null)
            return null;

        if (record.Owner is Section)
            return record.Owner as DocumentObject;

        if (record.Owner is Paragraph)
            return record.Owner as DocumentObject;

        if (record.Owner is Table)
            return record.Owner as DocumentObject;

        if (record.Owner is ElementWrapper)
            return (record.Owner as ElementWrapper).GetTarget() as DocumentObject;

        if (record.Children.Count <= 0)
            return null;

        return FindAncestorObject(record.Children.GetFirst());
    }

    #endregion
}
