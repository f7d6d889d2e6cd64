/*
 * Decides whether the current layout item, reached through ᜆ(), overflows the space it is being
 * placed into. IsPastLastTabStop compares text with the paragraph's last meaningful tab stop. It
 * computes that tab position and an out-of-area flag once and stores them on the paragraph, where
 * later calls reuse them. ExceedsAvailableSpace checks pictures, OLE objects, single characters
 * and symbols against the bounds from emb.ᜆ() and against cell widths. For single-character text
 * it also asks IsWiderThanContainer.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class sprᷯ : sprℾ
{
    #region Methods

    /// <summary>
    /// Returns true only when the item is a TextRange whose paragraph has tab stops and has been
    /// flagged IsItemsOutOfArea, and the item's left bound plus width reaches LastTabPosition. For
    /// example, X 400 plus width 50 against a last tab at 430 gives true.
    /// </summary>
    bool IsPastLastTabStop(float width)
    {
        TextRange textRange = ᜆ() as TextRange;
        if (textRange == null)
        {
            return false;
        }

        Paragraph paragraph;
        // The empty-paragraph owner takes precedence over the paragraph from xm().
        if (textRange.OwnerEmptyParagraph != null)
        {
            paragraph = textRange.OwnerEmptyParagraph;
        }
        else
        {
            paragraph = textRange.xm();
        }

        if (paragraph == null)
        {
            return false;
        }

        Section section = paragraph.kcg();
        int tabCount = paragraph.Format.Tabs.Count;
        if (tabCount <= 0)
        {
            return false;
        }

        if (!paragraph.ᜢ())
        {
            return false;
        }

        // Runs once per paragraph. The loop walks backward past left-justified tabs at position 0.
        // With tabs [A, B, C] where B and C are such tabs, it stops on A. If A is one too, A is
        // still used, because the loop ends once index drops below 0.
        if (!paragraph.HasCalculatedTabPosition)
        {
            paragraph.HasCalculatedTabPosition = true;
            Tab tab = paragraph.Format.Tabs[tabCount - 1];
            int index = tabCount - 2;
            while (tab.Justification == TabJustification.Left && tab.Position == 0f && index >= 0)
            {
                tab = paragraph.Format.Tabs[index];
                index--;
            }

            paragraph.LastTabPosition = tab.Position;
        }

        // The flag is set only when the item starts at or beyond the client width, the last tab
        // also lies at or beyond it, and the bqz check holds. Nothing here clears it again, so it
        // stays set for later items of the same paragraph.
        sprᦠ layoutInfo = ((e)ᜆ()).ᜀ() as sprᦠ;
        if (layoutInfo != null)
        {
            // Compared after rounding to two decimals, so a value of 521.996 counts as reaching a
            // pageRight of 522 (client width 450 plus left margin 72).
            float pageRight = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
            RectangleF itemBounds = emb.ᜆ();
            if (layoutInfo.ᜄ() + itemBounds.X >= section.PageSetup.ClientWidth)
            {
                if (Math.Round(layoutInfo.bqz.ᜂ(), 2) >= Math.Round(pageRight, 2)
                    || ((int)layoutInfo.bqz.ᜁ() == 0 && layoutInfo.bqz.ᜂ() == 0f))
                {
                    if (paragraph.LastTabPosition >= section.PageSetup.ClientWidth)
                    {
                        paragraph.IsItemsOutOfArea = true;
                    }
                }
            }
        }

        if (!paragraph.IsItemsOutOfArea)
        {
            return false;
        }

        RectangleF bounds = emb.ᜆ();
        return bounds.X + width >= paragraph.LastTabPosition;
    }

    /// <summary>
    /// Builds the result from several separate checks. The inline-picture container checks can
    /// reset it to false, but the single-character and symbol checks after them only ever set it to
    /// true.
    /// </summary>
    bool ExceedsAvailableSpace(SizeF size)
    {
        bool result = false;
        DocumentObject item;
        if (ᜆ() is DocPicture)
        {
            item = ᜆ() as DocPicture;
        }
        else if (ᜆ() is DocOleObject)
        {
            // An OLE object is measured through its picture.
            item = (ᜆ() as DocOleObject).OlePicture;
        }
        else
        {
            item = ᜆ() as DocumentObject;
        }

        // Any item here that is not a DocPicture counts as overflowing, including an OLE object
        // whose OlePicture is null.
        if (emf().ᜂ() && !(ᜆ() is TextRange) && !(ᜆ() is spr᭘) && emb.ᜍ() != 0d && emb.ᜁ() != 0d)
        {
            DocPicture picture = item as DocPicture;
            if (picture == null)
            {
                result = true;
            }
            else if (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                Paragraph paragraph = picture.OwnerParagraph;
                // Without a direct owner paragraph, the owner chain is walked up to the nearest
                // Paragraph, which may end as null.
                if (paragraph == null)
                {
                    DocumentObject owner = picture.Owner;
                    while (owner != null && !(owner is Paragraph))
                    {
                        owner = owner.Owner;
                    }

                    paragraph = owner as Paragraph;
                }

                RectangleF bounds = emb.ᜆ();
                // When emf().ᜊ() is true, the axes are swapped: height is compared with the bound
                // width, and width with the bound height.
                if (size.Height > bounds.Height && paragraph != null && ((e)paragraph).ᜀ().ᜂ() && !emf().ᜊ())
                {
                    result = true;
                }
                else if (emf().ᜊ() && size.Height > bounds.Width)
                {
                    result = true;
                }

                if (size.Height <= bounds.Height && size.Width > bounds.Width && !emf().ᜊ())
                {
                    result = true;
                }
                else if (emf().ᜊ() && size.Height <= bounds.Width && size.Width > bounds.Height)
                {
                    result = true;
                }

                // An inline picture that only overflows horizontally is accepted if it still fits
                // its container. For example, width 300 against a bound width of 250 in a 320-wide
                // cell gives false. If the item's owner's owner is not a TableCell, cellWidth
                // stays 0 and the result is not cleared.
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    DocumentObject container = ᜀ(item);
                    if (container is Table)
                    {
                        float cellWidth = 0f;
                        if (item.Owner.Owner is TableCell)
                        {
                            cellWidth = (item.Owner.Owner as TableCell).LayoutWidth;
                        }

                        if (size.Height <= bounds.Height && size.Width > bounds.Width && size.Width <= cellWidth)
                        {
                            result = false;
                        }
                    }
                    else if (container is Section)
                    {
                        float clientWidth = (container as Section).PageSetup.ClientWidth;
                        if (size.Height <= bounds.Height && size.Width > bounds.Width && size.Width <= clientWidth)
                        {
                            result = false;
                        }
                    }
                }
            }
        }

        TextRange textRange;
        if (ᜆ() is TextRange)
        {
            textRange = ᜆ() as TextRange;
        }
        else if (ᜆ() is spr᭘)
        {
            textRange = (ᜆ() as spr᭘).Source as TextRange;
        }
        else
        {
            textRange = null;
        }

        // Counts as single-character either through the TextRange's own text or through the spr᭘
        // item's GetText().
        bool isSingleCharacter = (textRange != null && textRange.Text.Length == 1)
            || (ᜆ() is spr᭘ && (ᜆ() as spr᭘).GetText() != null && (ᜆ() as spr᭘).GetText().Length == 1);

        float availableWidth;
        // The cell-width check uses emh().ᜃ(), and the container check uses IsWiderThanContainer.
        if (isSingleCharacter && textRange != null && textRange.OwnerParagraph != null)
        {
            if (textRange.OwnerParagraph.IsInCell)
            {
                availableWidth = emh().ᜃ((DocumentObject)textRange);
                if (size.Width > availableWidth)
                {
                    result = true;
                }
            }

            if (IsWiderThanContainer(textRange))
            {
                result = true;
            }
        }

        Symbol symbol = ᜆ() as Symbol;
        if (symbol != null && symbol.OwnerParagraph.IsInCell)
        {
            availableWidth = emh().ᜃ((DocumentObject)symbol);
            if (size.Width > availableWidth)
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Walks up the owners to the nearest Section or Table. A section uses the width of (emc as
    /// bp).ᜍ(), and a table uses the cell's LayoutWidth. The item width comes from the paragraph's
    /// layout info, with clf() added when ᜰ() is true. A null item or owner paragraph leaves both
    /// widths at 0, so the result is false.
    /// </summary>
    bool IsWiderThanContainer(ParagraphBase item)
    {
        float itemWidth = 0f;
        float containerWidth = 0f;
        if (item != null && item.OwnerParagraph != null)
        {
            DocumentObject container = item;
            while (!(container is Section) && !(container is Table) && container.Owner != null)
            {
                container = container.Owner;
            }

            if (container is Section)
            {
                RectangleF pageBounds = (emc as bp).ᜍ();
                containerWidth = pageBounds.Width;
            }

            if (container is Table)
            {
                containerWidth = (item.OwnerParagraph.OwnerTextBody as TableCell).LayoutWidth;
            }

            sprᨩ layoutInfo = ((e)item.OwnerParagraph).ᜀ() as sprᨩ;
            if (layoutInfo.ᜰ())
            {
                itemWidth = (float)layoutInfo.__ne2b4ca2484e9486a5fed8934().ᜃ() + layoutInfo.clf();
            }
            else
            {
                itemWidth = (float)layoutInfo.__ne2b4ca2484e9486a5fed8934().ᜃ();
            }
        }

        return itemWidth > containerWidth;
    }

    #endregion
}
