/*
 * Decides whether the current layout host (a text range, field result, picture, OLE object, symbol
 * or bookmark marker) still fits on the page, with CanFitInPage as the single entry point. It runs
 * a fixed series of checks, and the first one that fails rejects the element; a host whose text
 * holds a particular decoded marker is accepted before the later checks run. The tab-wrap check
 * keeps per-paragraph state in the paragraph's BoxMetrics: the last effective tab position and a
 * line-overflow flag. Because of that flag, one text range can affect the result for later ranges
 * in the same paragraph.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class BookmarkLayoutChecker : LayoutBase2
{
    /// <summary>
    /// IsPictureOversized runs before the early accept, so its result is computed even when
    /// HasMatchingBookmark then returns true and it is ignored. The order of the later checks is
    /// tab wrap, then general overflow, then text overflow, then bookmark names.
    /// </summary>
    internal bool CanFitInPage(SizeF size)
    {
        bool oversized = IsPictureOversized(size);
        if (HasMatchingBookmark())
            return true;
        if (NeedsTabWrap(size.Width))
            return false;

        bool rejected;
        // Pictures and OLE objects go through the floating-object fit. Every other host is checked
        // only against PageMetrics overflow.
        if (GetHost() is DocPicture || GetHost() is DocOleObject)
            rejected = TryFitFloatingObject(size);
        else
            rejected = PageMetrics.IsOverflowing(size);
        if (rejected || oversized)
            return false;

        bool textOversized = false;
        if (GetHost() is TextRange || GetHost() is FieldResult)
            textOversized = IsTextOversized(size);
        if (textOversized)
            return false;

        BookmarkStart bookmarkStart = GetHost() as BookmarkStart;
        // Bookmark starts and ends whose names begin with the same decoded prefix never fit, even
        // after passing every size check.
        if (bookmarkStart != null && bookmarkStart.Name.StartsWith(BookmarkStart.DecodeString("", 10)))
            return false;
        BookmarkEnd bookmarkEnd = GetHost() as BookmarkEnd;
        if (bookmarkEnd != null && bookmarkEnd.Name.StartsWith(BookmarkStart.DecodeString("", 10)))
            return false;
        return true;
    }

    /// <summary>
    /// Checks a text range's own text, or else a field result's text, for a decoded marker. It
    /// returns false for any other host and for a field result whose text is null.
    /// </summary>
    private bool HasMatchingBookmark()
    {
        TextRange textRange = GetHost() as TextRange;
        if (textRange != null && textRange.Text.Contains(BookmarkStart.DecodeString("", 11)))
            return true;
        FieldResult fieldResult = GetHost() as FieldResult;
        if (fieldResult == null)
            return false;
        string resultText = fieldResult.GetText();
        if (resultText == null)
            return false;
        return resultText.Contains(BookmarkStart.DecodeString("", 11));
    }

    /// <summary>
    /// Reports whether a text range must wrap because of tab layout. It returns false for non-text
    /// hosts, for paragraphs without tabs and for paragraphs where tab layout is disabled.
    /// </summary>
    private bool NeedsTabWrap(float width)
    {
        TextRange textRange = GetHost() as TextRange;
        if (textRange == null)
            return false;
        Paragraph paragraph = textRange.OwnerEmptyParagraph != null ? textRange.OwnerEmptyParagraph : textRange.GetLayoutParagraph();
        if (paragraph == null)
            return false;

        Section section = paragraph.GetSection();
        BoxMetrics metrics = ((DocumentElement2)paragraph).Bounds() as BoxMetrics;
        int tabCount = paragraph.Format.TabsEx.Count;
        if (tabCount <= 0 || !paragraph.IsTabLayoutEnabled())
            return false;

        // The last effective tab is worked out once per paragraph, and the flag is set so later
        // text ranges reuse it.
        if (!metrics.IsTabProcessed())
        {
            metrics.SetTabProcessed(true);
            Tab tab = paragraph.Format.TabsEx[tabCount - 1];
            int index = tabCount - 2;
            // Walks back over trailing left-aligned tabs at position 0. For tabs [Left@72, Left@0,
            // Left@0], it steps from index 2 to index 0 and stores 72. If every tab is Left@0, the
            // loop stops at index 0 and stores 0.
            while (tab.Justification == TabJustification.Left && tab.Position == 0f && index >= 0)
            {
                tab = paragraph.Format.TabsEx[index];
                index--;
            }
            metrics.SetLastTabPosition(tab.Position);
        }

        TabLayout tabLayout = ((DocumentElement2)GetHost()).Bounds() as TabLayout;
        if (tabLayout != null)
        {
            // This is the page's right edge measured from the page's left side. For example, a
            // client width of 468 plus a left margin of 72 gives 540.
            float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            float margin = tabLayout.Margin();
            RectangleF clientArea = PageMetrics.GetClientArea();
            if (margin + clientArea.X >= section.PageSetup.ClientWidth)
            {
                // Both values are rounded to two decimals so that tiny float differences don't
                // decide the comparison. A left-aligned active stop at position 0 is treated the
                // same as a stop at or past the right edge.
                if (Math.Round((double)tabLayout.ActiveStop.GetPosition(), 2) >= Math.Round((double)rightEdge, 2)
                    || ((int)tabLayout.ActiveStop.GetAlignment() == 0 && tabLayout.ActiveStop.GetPosition() == 0f))
                {
                    if (metrics.GetRightEdge() >= section.PageSetup.ClientWidth)
                        metrics.SetLineOverflow(true);
                }
            }
        }

        // The flag stays on the paragraph metrics once set. After that, any range on the line
        // wraps when its start X plus its width reaches the metrics' right edge.
        if (!metrics.IsLineOverflow())
            return false;
        RectangleF area = PageMetrics.GetClientArea();
        return area.X + width >= metrics.GetRightEdge();
    }

    /// <summary>
    /// Only applies the picture rules when the layout context is locked, the host is not text and
    /// both available dimensions are non-zero. In that case any target that isn't a DocPicture
    /// counts as oversized.
    /// </summary>
    private bool IsPictureOversized(SizeF size)
    {
        bool oversized = false;
        DocumentObject target;
        if (GetHost() is DocPicture)
            target = GetHost() as DocPicture;
        else if (GetHost() is DocOleObject)
            target = (GetHost() as DocOleObject).OlePicture;
        else
            target = GetHost() as DocumentObject;

        // For an OLE object, the target is its embedded picture, so the picture rules below apply
        // to it.
        if (GetLayoutContext().IsLocked() && !(GetHost() is TextRange) && !(GetHost() is FieldResult)
            && PageMetrics.GetAvailableHeight() != 0d && PageMetrics.GetAvailableWidth() != 0d)
        {
            DocPicture picture = target as DocPicture;
            if (picture != null && (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline))
            {
                Paragraph paragraph = picture.OwnerParagraph;
                if (paragraph == null)
                {
                    DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is Paragraph))
                        owner = owner.Owner;
                    paragraph = owner as Paragraph;
                }

                // Away from the page start, height is compared with the client height. At the page
                // start, height is compared with the client width, and in the next check width is
                // compared with the client height.
                if (size.Height > PageMetrics.GetClientArea().Height && paragraph != null
                    && ((DocumentElement2)paragraph).Bounds().IsLocked() && !GetLayoutContext().IsAtPageStart())
                    oversized = true;
                else if (GetLayoutContext().IsAtPageStart() && size.Height > PageMetrics.GetClientArea().Width)
                    oversized = true;

                if (size.Height <= PageMetrics.GetClientArea().Height && size.Width > PageMetrics.GetClientArea().Width
                    && !GetLayoutContext().IsAtPageStart())
                    oversized = true;
                else if (GetLayoutContext().IsAtPageStart() && size.Height <= PageMetrics.GetClientArea().Width
                    && size.Width > PageMetrics.GetClientArea().Height)
                    oversized = true;

                // An inline picture that is only too wide is accepted again if it fits the width
                // of the enclosing cell or of the section's client area. A missing cell gives a
                // width of 0, so in that case the picture is never accepted again.
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    DocumentObject container = GetNextTextRange(target);
                    if (container is Table)
                    {
                        TableCell cell = target.Owner.Owner as TableCell;
                        float cellWidth = cell != null ? cell.LayoutWidth : 0f;
                        if (size.Height <= PageMetrics.GetClientArea().Height && size.Width > PageMetrics.GetClientArea().Width
                            && size.Width <= cellWidth)
                            oversized = false;
                    }
                    else if (container is Section)
                    {
                        float clientWidth = (container as Section).PageSetup.ClientWidth;
                        if (size.Height <= PageMetrics.GetClientArea().Height && size.Width > PageMetrics.GetClientArea().Width
                            && size.Width <= clientWidth)
                            oversized = false;
                    }
                }
            }
            else if (picture == null)
            {
                oversized = true;
            }
        }

        TextRange textRange;
        if (GetHost() is TextRange)
            textRange = GetHost() as TextRange;
        else if (GetHost() is FieldResult)
            textRange = (GetHost() as FieldResult).GetTextRange() as TextRange;
        else
            textRange = null;

        // Single-character text is checked against the cell width and against tab-wrap overflow.
        // For a field result, the length of the result text is used when its text range isn't a
        // single character.
        bool singleCharacter = textRange != null && textRange.Text.Length == 1;
        if (!singleCharacter && GetHost() is FieldResult)
        {
            string resultText = (GetHost() as FieldResult).GetText();
            singleCharacter = resultText != null && resultText.Length == 1;
        }
        if (singleCharacter && textRange.OwnerParagraph != null)
        {
            if (textRange.OwnerParagraph.IsInCell && size.Width > GetCellMeasurer().GetCellWidth(textRange))
                oversized = true;
            if (NeedsTabWrap(textRange))
                oversized = true;
        }

        // A symbol inside a table cell is oversized when it is wider than the measured cell width.
        Symbol symbol = GetHost() as Symbol;
        if (symbol != null && symbol.GetLayoutParagraph().IsInCell
            && size.Width > GetCellMeasurer().GetCellWidth(symbol))
            oversized = true;
        return oversized;
    }

    /// <summary>
    /// Compares the owning paragraph's line width, plus any trailing tab width, with the space
    /// available. That space is the page content width when the nearest Section or Table ancestor
    /// is a section, or the cell's layout width inside a table. With a null item, both widths are 0
    /// and the result is false.
    /// </summary>
    private bool NeedsTabWrap(ParagraphBase paragraphItem)
    {
        float contentWidth = 0f;
        float availableWidth = 0f;
        if (paragraphItem != null && paragraphItem.OwnerParagraph != null)
        {
            DocumentObject container = paragraphItem;
            while (!(container is Section) && !(container is Table) && container.Owner != null)
                container = container.Owner;

            if (container is Section)
            {
                RectangleF bounds = (LayoutArea as LayoutPage).ContentBounds2();
                availableWidth = bounds.Width;
            }
            else if (container is Table)
            {
                DocumentObject cellCandidate = paragraphItem;
                while (!(cellCandidate is TableCell) && cellCandidate.Owner != null)
                    cellCandidate = cellCandidate.Owner;
                if (cellCandidate is TableCell)
                    availableWidth = (cellCandidate as TableCell).LayoutWidth;
            }

            BoxMetrics metrics = ((DocumentElement2)paragraphItem.OwnerParagraph).Bounds() as BoxMetrics;
            if (metrics.HasTrailingTab())
                contentWidth = (float)metrics.GetLineMetrics().GetWidth() + metrics.GetTrailingTabWidth();
            else
                contentWidth = (float)metrics.GetLineMetrics().GetWidth();
        }
        return contentWidth > availableWidth;
    }
}
