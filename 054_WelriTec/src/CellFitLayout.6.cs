using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class CellFitLayout : TableLayoutBase
{
    // Input: width (float): The width of the element to be rendered.
    // Output: true if the paragraph items run out of the area and the element reaches the last tab position.
    private bool TryLayoutTabStops(float width)
    {
        bool outOfParagraph = false;
        // Only text ranges are handled here.
        if (!(GetHost() is TextRange))
        {
            return outOfParagraph;
        }
        // Get the owner empty paragraph, or the paragraph the text range belongs to.
        Paragraph paragraph = (GetHost() as TextRange).OwnerEmptyParagraph != null
            ? (GetHost() as TextRange).OwnerEmptyParagraph
            : (GetHost() as TextRange).fh();
        if (paragraph == null)
        {
            return outOfParagraph;
        }
        // Get the section from the paragraph.
        Section section = paragraph.rrb();
        // Get the number of tabs in the paragraph.
        int tabCount = paragraph.Format.Tabs.Count;
        if (tabCount <= 0)
        {
            return outOfParagraph;
        }
        if (!paragraph.rqm())
        {
            return outOfParagraph;
        }
        // Calculate the last tab position once per paragraph.
        if (!paragraph.HasCalculatedTabPosition)
        {
            // The flag is set before the position is computed, so the scan runs at most once per
            // paragraph, even across several text ranges in it.
            paragraph.HasCalculatedTabPosition = true;
            Tab lastTab = paragraph.Format.Tabs[tabCount - 1];
            int currentPosition = tabCount - 2;
            // Tabs are walked from the last one back, skipping left-aligned tabs at position 0. If
            // every tab is like that, the first tab is used. Example: positions [72, 0(left),
            // 0(left)] give 72.
            while (lastTab.Justification == TabJustification.Left && lastTab.Position == 0f && currentPosition >= 0)
            {
                lastTab = paragraph.Format.Tabs[currentPosition];
                currentPosition--;
            }
            paragraph.LastTabPosition = lastTab.Position;
        }
        // Check whether the current line reaches past the section width.
        LayoutContext2 lineLayout = ((LayoutItem2)GetHost()).__n6b86b273ff34fce19d6b804e() as LayoutContext2;
        if (lineLayout != null)
        {
            // This is the page's right text boundary: client width plus left margin. Example:
            // 451.3 + 72 = 523.3.
            float sectionWidth = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            if (lineLayout.lh() + ColumnBounds.snh().X >= section.PageSetup.ClientWidth)
            {
                // Both sides are rounded to two decimals so tiny float differences do not decide
                // the result. A zero value from both hcv and hcx also counts as reaching the edge.
                bool reachesEdge = Math.Round((double)lineLayout.lb.hcx(), 2) >= Math.Round((double)sectionWidth, 2)
                    || ((int)lineLayout.lb.hcv() == 0 && lineLayout.lb.hcx() == 0f);
                // The paragraph is flagged only when its last tab lies at or beyond the client
                // width. The flag is never cleared here, so it stays set for later items in the
                // paragraph.
                if (reachesEdge && paragraph.LastTabPosition >= section.PageSetup.ClientWidth)
                {
                    paragraph.IsItemsOutOfArea = true;
                }
            }
        }
        // If the items are out of the area, check the element against the last tab position.
        if (paragraph.IsItemsOutOfArea)
        {
            RectangleF bounds = ColumnBounds.snh();
            // Example: bounds.X = 400, width = 60, LastTabPosition = 450 gives 460 >= 450, so this
            // returns true.
            if (bounds.X + width >= paragraph.LastTabPosition)
            {
                outOfParagraph = true;
            }
        }
        return outOfParagraph;
    }

    // Input: size (SizeF): The size of the object.
    // Output: true if the object does not fit the available area, false otherwise.
    private bool CanFitObjectSize(SizeF size)
    {
        bool result = false;
        // Get the object to measure.
        DocumentObject documentObject;
        if (GetHost() is DocPicture)
        {
            documentObject = GetHost() as DocPicture;
        }
        else if (GetHost() is DocOleObject)
        {
            // For an embedded object, its preview picture is what gets measured.
            documentObject = (GetHost() as DocOleObject).OlePicture;
        }
        else
        {
            documentObject = GetHost() as DocumentObject;
        }

        if (ctk().__n5feceb66ffc86f38d952786c()
            && !(GetHost() is TextRange)
            && !(GetHost() is TextSegment)
            && ColumnBounds.smy() != 0d
            && ColumnBounds.smx() != 0d)
        {
            DocPicture picture = documentObject as DocPicture;
            if (picture != null && (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline))
            {
                // Find the paragraph that holds the picture.
                Paragraph paragraph = picture.OwnerParagraph;
                if (paragraph == null)
                {
                    DocumentObject owner = picture.Owner;
                    // When no paragraph is recorded directly, the owner chain is walked up to the
                    // nearest Paragraph. The result may stay null.
                    while (owner != null && !(owner is Paragraph))
                    {
                        owner = owner.Owner;
                    }
                    paragraph = owner as Paragraph;
                }
                // Compare the size with the column bounds.
                if (size.Height > ColumnBounds.snh().Height
                    && paragraph != null
                    && ((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c()
                    && !ctk().__n2c624232cdd221771294dfbb())
                {
                    result = true;
                }
                else if (ctk().__n2c624232cdd221771294dfbb() && size.Height > ColumnBounds.snh().Width)
                {
                    result = true;
                }
                if (size.Height <= ColumnBounds.snh().Height
                    && size.Width > ColumnBounds.snh().Width
                    && !ctk().__n2c624232cdd221771294dfbb())
                {
                    result = true;
                }
                else if (ctk().__n2c624232cdd221771294dfbb()
                    && size.Height <= ColumnBounds.snh().Width
                    && size.Width > ColumnBounds.snh().Height)
                {
                    result = true;
                }
                // An inline picture still fits if its container is wide enough.
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    DocumentObject container = FindWrappingContainer(documentObject);
                    if (container is Table)
                    {
                        // A cell width of 0 is used when the grandparent owner is not a TableCell.
                        // Then no positive width passes, and the result is kept.
                        float cellWidth = documentObject.Owner.Owner is TableCell
                            ? (documentObject.Owner.Owner as TableCell).LayoutWidth
                            : 0f;
                        if (size.Height <= ColumnBounds.snh().Height
                            && size.Width > ColumnBounds.snh().Width
                            && size.Width <= cellWidth)
                        {
                            result = false;
                        }
                    }
                    else if (container is Section)
                    {
                        float clientWidth = (container as Section).PageSetup.ClientWidth;
                        if (size.Height <= ColumnBounds.snh().Height
                            && size.Width > ColumnBounds.snh().Width
                            && size.Width <= clientWidth)
                        {
                            result = false;
                        }
                    }
                }
            }
            else if (!(documentObject is DocPicture))
            {
                result = true;
            }
        }

        // Get the text range to measure.
        TextRange textRange;
        if (GetHost() is TextRange)
        {
            textRange = GetHost() as TextRange;
        }
        else if (GetHost() is TextSegment)
        {
            textRange = (GetHost() as TextSegment).sbh() as TextRange;
        }
        else
        {
            textRange = null;
        }
        float availableWidth = ColumnBounds.snh().Width;
        bool singleCharacter = (textRange != null && textRange.Text.Length == 1)
            || (GetHost() is TextSegment
                && (GetHost() as TextSegment).sbf() != null
                && (GetHost() as TextSegment).sbf().Length == 1);
        // textRange is null when the host is a TextSegment whose sbh() is not a TextRange, and
        // then this check is skipped.
        if (singleCharacter && textRange != null && textRange.OwnerParagraph != null)
        {
            if (textRange.OwnerParagraph.IsInCell)
            {
                // In a cell, the available width comes from ctm().lht rather than the column
                // bounds.
                availableWidth = ctm().lht(textRange);
                if (size.Width > availableWidth)
                {
                    result = true;
                }
            }
            if (CheckParagraphFits(textRange))
            {
                result = true;
            }
        }

        // A symbol in a cell must fit the cell width.
        if (GetHost() is Symbol && (GetHost() as Symbol).OwnerParagraph.IsInCell)
        {
            availableWidth = ctm().lht(GetHost() as DocumentObject);
            if (size.Width > availableWidth)
            {
                result = true;
            }
        }
        return result;
    }

    // Input: paragraphItem (ParagraphBase): The item whose paragraph is measured.
    // Output: true if the paragraph is wider than its section or table cell, false otherwise.
    private bool CheckParagraphFits(ParagraphBase paragraphItem)
    {
        float contentWidth = 0f;
        float availableWidth = 0f;
        if (paragraphItem != null && paragraphItem.OwnerParagraph != null)
        {
            // Find the section or table that holds the item.
            DocumentObject container = paragraphItem;
            // The walk stops at the first Section or Table, so a nested table's innermost Table
            // wins. If neither is found, availableWidth stays 0.
            while (!(container is Section) && !(container is Table) && container.Owner != null)
            {
                container = container.Owner;
            }
            if (container is Section)
            {
                RectangleF bounds = (ctd as LayoutContext).hbi();
                availableWidth = (float)bounds.Width;
            }
            else if (container is Table)
            {
                // Find the cell that holds the item.
                DocumentObject cell = paragraphItem;
                // The nearest TableCell ancestor supplies the width. If there is none,
                // availableWidth stays 0.
                while (!(cell is TableCell) && cell.Owner != null)
                {
                    cell = cell.Owner;
                }
                if (cell is TableCell)
                {
                    availableWidth = (cell as TableCell).LayoutWidth;
                }
            }
            // Get the width of the paragraph content.
            ParagraphLayout paragraphLayout = ((LayoutItem2)paragraphItem.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
            // When hgs() is true, hfi() is added to the measured width before the comparison.
            if (paragraphLayout.hgs())
            {
                contentWidth = (float)paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvd() + paragraphLayout.hfi();
            }
            else
            {
                contentWidth = (float)paragraphLayout.__n4fc82b26aecb47d2868c4efb().mvd();
            }
        }
        // The comparison is strict, so content exactly as wide as the area fits. A missing item or
        // paragraph gives 0 > 0, which is false.
        return contentWidth > availableWidth;
    }
}
