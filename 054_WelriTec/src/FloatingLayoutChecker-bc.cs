/*
 * Decides whether an item being laid out overflows its area: past the paragraph's last tab stop,
 * or larger than the layout rectangle, table cell or paragraph width. IsBeyondLastTab keeps its
 * results on the owning paragraph: the last tab position is worked out once and cached, and
 * IsItemsOutOfArea, once set, is never cleared here, so later calls for the same paragraph reuse
 * it. ExceedsLayoutArea runs several checks in sequence and calls IsParagraphWiderThanArea for
 * single-character text.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingLayoutChecker : LayoutBase
{
    private bool IsBeyondLastTab(float A_0)
    {
        bool result = false;
        // Only text ranges can be tab-limited; every other owner gives false.
        if (this.Owner is TextRange)
        {
            Paragraph paragraph = ((TextRange)this.Owner).OwnerEmptyParagraph;
            if (paragraph == null)
                paragraph = ((TextRange)this.Owner).yw();
            if (paragraph == null)
                return result;
            Section section = paragraph.vfo();
            int tabCount = paragraph.Format.Tabs.Count;
            if (tabCount <= 0 || !paragraph.vez())
                return result;
            // The flag makes the backward tab scan run once per paragraph; later items read the
            // cached LastTabPosition.
            if (!paragraph.HasCalculatedTabPosition)
            {
                paragraph.HasCalculatedTabPosition = true;
                Tab tab = paragraph.Format.Tabs[tabCount - 1];
                int index = tabCount - 2;
                // Skips trailing left tabs at position 0 to reach the last real stop, e.g. tabs
                // [72 left, 0 left] give 72; if every tab is 0 left, the scan ends at index 0 with
                // position 0.
                while (tab.Justification == TabJustification.Left && tab.Position == 0.0f && index >= 0)
                {
                    tab = paragraph.Format.Tabs[index];
                    index--;
                }
                paragraph.LastTabPosition = tab.Position;
            }
            if (((DocumentItem)this.Owner).Identity() is EmptyRunMarker)
            {
                EmptyRunMarker marker = ((DocumentItem)this.Owner).Identity() as EmptyRunMarker;
                // The right edge is measured from the page's left edge, so it adds the left margin
                // to the client width.
                float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
                if (marker.dah() + this.jeu.mad().X >= section.PageSetup.ClientWidth)
                {
                    // Both sides are rounded to two decimals so that 540.004 and 540.0 count as
                    // equal.
                    if (Math.Round((double)marker.dab.daq(), 2) >= Math.Round((double)rightEdge, 2)
                        || ((int)marker.dab.dao() == 0 && marker.dab.daq() == 0.0f))
                    {
                        if (paragraph.LastTabPosition >= section.PageSetup.ClientWidth)
                            paragraph.IsItemsOutOfArea = true;
                    }
                }
            }
            // Once flagged, the item is beyond the tab when its X plus A_0 reaches the last tab,
            // e.g. 400 + 80 = 480 >= 468.
            if (paragraph.IsItemsOutOfArea)
            {
                RectangleF bounds = this.jeu.mad();
                if (bounds.X + A_0 >= paragraph.LastTabPosition)
                    result = true;
            }
        }
        return result;
    }

    private bool ExceedsLayoutArea(SizeF A_0)
    {
        bool result = false;
        DocumentObject target;
        // OLE objects are measured through their picture, so the picture checks below apply to
        // them.
        if (this.Owner is DocPicture)
            target = this.Owner as DocPicture;
        else if (this.Owner is DocOleObject)
            target = ((DocOleObject)this.Owner).OlePicture;
        else
            target = this.Owner as DocumentObject;

        // Text ranges and containers skip this block; they are handled by the single-character
        // checks further down.
        if (this.jfa().__nd4735e3a265e16eee03f5971() && !(this.Owner is TextRange) && !(this.Owner is ContainerItem)
            && this.jeu.lzu() != 0d && this.jeu.lzt() != 0d)
        {
            if (target is DocPicture && (((DocPicture)target).LayoutInCell || ((DocPicture)target).TextWrappingStyle == TextWrappingStyle.Inline))
            {
                DocPicture picture = (DocPicture)target;
                Paragraph paragraph = picture.OwnerParagraph;
                if (paragraph == null)
                {
                    DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is Paragraph))
                        owner = owner.Owner;
                    paragraph = owner as Paragraph;
                }
                // Vertical text swaps axes: height is compared with the rectangle's width, and
                // width with its height.
                if (A_0.Height > this.jeu.mad().Height && paragraph != null
                    && ((DocumentItem)paragraph).Identity().__nd4735e3a265e16eee03f5971()
                    && !this.jfa().verticalParagraphText)
                    result = true;
                else if (this.jfa().verticalParagraphText && A_0.Height > this.jeu.mad().Width)
                    result = true;

                if (A_0.Height <= this.jeu.mad().Height && A_0.Width > this.jeu.mad().Width
                    && !this.jfa().verticalParagraphText)
                    result = true;
                else if (this.jfa().verticalParagraphText && A_0.Height <= this.jeu.mad().Width
                    && A_0.Width > this.jeu.mad().Height)
                    result = true;

                // For an inline picture inside a table, a size that fits the rectangle's height
                // and the cell's LayoutWidth clears any earlier result, e.g. width 200 against
                // rectangle 150 and cell 220.
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    DocumentObject anchor = this.FindLayoutAnchor(target);
                    if (anchor is Table)
                    {
                        float cellWidth = target.Owner.Owner is TableCell ? ((TableCell)target.Owner.Owner).LayoutWidth : 0f;
                        if (A_0.Height <= this.jeu.mad().Height && A_0.Width > this.jeu.mad().Width && A_0.Width <= cellWidth)
                            result = false;
                    }
                }
            }
            else if (!(target is DocPicture))
                result = true;
        }

        TextRange textRange;
        if (this.Owner is TextRange)
            textRange = this.Owner as TextRange;
        else if (this.Owner is ContainerItem)
            textRange = ((ContainerItem)this.Owner).igg() as TextRange;
        else
            textRange = null;
        // After this point results are only ever set to true, so the table exemption above cannot
        // undo them.
        float width = this.jeu.mad().Width;
        if ((textRange != null && textRange.Text.Length == 1)
            || (this.Owner is ContainerItem && ((ContainerItem)this.Owner).ige() != null && ((ContainerItem)this.Owner).ige().Length == 1))
        {
            // textRange can be null for a container whose single-character text is not a
            // TextRange, so it is checked before use.
            if (textRange != null && textRange.OwnerParagraph != null)
            {
                if (textRange.OwnerParagraph.IsInCell)
                {
                    // In a cell, the width from jfc().cvq replaces the rectangle width.
                    width = this.jfc().cvq((DocumentObject)textRange);
                    if (A_0.Width > width)
                        result = true;
                }
                if (this.IsParagraphWiderThanArea((ParagraphBase)textRange))
                    result = true;
            }
        }

        if (this.Owner is Symbol && ((Symbol)this.Owner).OwnerParagraph.IsInCell)
        {
            width = this.jfc().cvq(this.Owner as DocumentObject);
            if (A_0.Width > width)
                result = true;
        }
        return result;
    }

    private bool IsParagraphWiderThanArea(ParagraphBase A_0)
    {
        float paragraphWidth = 0.0f;
        float availableWidth = 0.0f;
        if (A_0 != null && A_0.OwnerParagraph != null)
        {
            // Walks up to the nearest Section or Table, whichever comes first, to choose the width
            // source.
            DocumentObject current = A_0;
            while (!(current is Section) && !(current is Table) && current.Owner != null)
                current = current.Owner;
            if (current is Section)
                availableWidth = (this.LayoutContext as SectionLayouter).LastBounds.Width;
            if (current is Table)
                availableWidth = ((TableCell)A_0.OwnerParagraph.OwnerTextBody).LayoutWidth;
            ParagraphLayoutInfo info = ((DocumentItem)A_0.OwnerParagraph).Identity() as ParagraphLayoutInfo;
            // Split paragraphs add IndentOffset to their measured width.
            if (info.IsSplit())
                paragraphWidth = (float)info.__n6b86b273ff34fce19d6b804e().fyu() + info.IndentOffset;
            else
                paragraphWidth = (float)info.__n6b86b273ff34fce19d6b804e().fyu();
        }
        // If no Section or Table was found, availableWidth stays 0, so any positive width returns
        // true; a null argument gives 0 > 0, false.
        if (paragraphWidth > availableWidth)
        {
            return true;
        }
        return false;
    }
}
