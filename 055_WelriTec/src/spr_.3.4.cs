/*
 * Decides whether a measured size fits the current layout area (ekc.ᜆ()) for the item returned by
 * ᜅ(), which may be a picture, an OLE object or a text range. For pictures, ᜃ finds the nearest
 * layout container through ᜀ(DocumentObject), then compares the size with bounds taken from that
 * container: section page and column sizes, table cell width or available height, or frame status.
 * For text, ᜁ(SizeF) tries the cell check ᜂ, then ᜀ(SizeF), then retries ᜀ(SizeF) with the text
 * re-measured without trailing whitespace. ᜁ() compares a horizontal position from ekd with a
 * right-hand limit.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
internal partial class sprᷞ : sprℬ
{
    /// <summary>
    /// Pattern tested in ᜁ(SizeF) against the trimmed text; when it does not match, a
    /// paragraph-derived amount is subtracted from the width before the final check.
    /// </summary>
    private Regex hsw;
    /// <summary>
    /// Returns true when a picture of size A_0 is accepted at the current position; an OLE object
    /// is judged by its OlePicture.
    /// </summary>
    private bool ᜃ(SizeF A_0)
    {
        DocPicture picture;
        if (ᜅ() is DocOleObject)
        {
            picture = (ᜅ() as DocOleObject).OlePicture;
        }
        else
        {
            picture = ᜅ() as DocPicture;
        }
        DocumentObject container = ᜀ((DocumentObject)picture);
        // Floating pictures (in front of or behind text, anchored other than to the paragraph, or
        // inside a table) skip the page checks below; only TopAndBottom wrapping must fit the
        // current area height, and any other wrapping here is accepted.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline
            && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind
                || picture.VerticalOrigin != VerticalOrigin.Paragraph
                || container is Table))
        {
            if (picture.TextWrappingStyle != TextWrappingStyle.TopAndBottom)
            {
                return true;
            }
            return A_0.Height <= ekc.ᜆ().Height;
        }
        float pageHeight = 0f;
        float pageWidth = 0f;
        float areaHeight = 0f;
        float areaWidth = 0f;
        Paragraph paragraph = picture.OwnerParagraph;
        // A picture inside inline content controls is three owners below its paragraph.
        if (picture.Owner is SDTInlineContent)
        {
            paragraph = picture.Owner.Owner.Owner as Paragraph;
        }
        // Otherwise the owner chain is walked up to the first Paragraph.
        if (paragraph == null)
        {
            DocumentObject owner = picture.Owner;
            while (owner != null && !(owner is Paragraph))
            {
                owner = owner.Owner;
            }
            paragraph = owner as Paragraph;
        }
        bs layoutParagraph = ((e)paragraph).ᜀ() as bs;
        layoutParagraph.__ne2b4ca2484e9486a5fed8934().ᜁ();
        layoutParagraph.ᝁ().ᜁ();
        if (container is Section)
        {
            Section section = container as Section;
            float clientHeight = section.PageSetup.ClientHeight;
            pageHeight = section.PageSetup.PageSize.Height;
            pageWidth = section.PageSetup.PageSize.Width;
            areaHeight = (ekd as sprΈ).ᜍ().Height;
            areaWidth = (ekd as sprΈ).ᜍ().Width;
            // When ᜰ() is true, the usable width is the area width less four paragraph-derived
            // amounts, instead of the column width or the section's ClientWidth.
            if (layoutParagraph.ᜰ())
            {
                areaWidth = (ekd as sprΈ).ᜍ().Width - (float)(layoutParagraph.__ne2b4ca2484e9486a5fed8934().ᜃ() + layoutParagraph.__ne2b4ca2484e9486a5fed8934().ᜂ() + layoutParagraph.cks() + layoutParagraph.ᜯ());
            }
            else if (section.Columns.Count != 1)
            {
                areaWidth = eki().ᜀ(section);
            }
            else
            {
                areaWidth = section.PageSetup.ClientWidth;
            }
            // With two or more entries in ᜌ(), the height limit comes from ᜑ() rather than the
            // area.
            if (eki().ᜡ().ᜌ().Count >= 2)
            {
                areaHeight = eki().ᜡ().ᜑ();
            }
            if (picture.VerticalOrigin == VerticalOrigin.Paragraph && picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // A vertical offset larger than the client height is treated as 0. Example: client
                // height 700 and position 750 give 0, so with Y 100 and height 200 the bottom is
                // 300.0, rounded to one decimal.
                float verticalPosition = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                float bottom = (float)Math.Round((double)(ekc.ᜆ().Y + verticalPosition + A_0.Height), 1);
                // The picture fits if its bottom is within the current area or the page height, or
                // if it is taller than the whole page and so can never fit.
                if (bottom <= ekc.ᜆ().Bottom || bottom <= pageHeight || A_0.Height > pageHeight)
                {
                    return true;
                }
                return false;
            }
            // A picture taller than the area but no taller than the client height is rejected,
            // unless the area is already the full height and the picture exceeds it.
            if (A_0.Height > ekc.ᜆ().Height && A_0.Height <= clientHeight)
            {
                if (ekc.ᜆ().Height != areaHeight || !(A_0.Height > areaHeight))
                {
                    return false;
                }
            }
            // Width checks, tried in order. Example: X 500, width 200, area width 150, usable
            // width 468, page width 612: every test fails and 700 < 612 is false.
            if (A_0.Width <= ekc.ᜆ().Width)
            {
                return true;
            }
            if (ekc.ᜆ().X + A_0.Width <= areaWidth)
            {
                return true;
            }
            if (A_0.Width > pageWidth)
            {
                return true;
            }
            if (A_0.Width > areaWidth && ekc.ᜆ().X + A_0.Width > pageWidth)
            {
                return true;
            }
            return ekc.ᜆ().X + A_0.Width < pageWidth;
        }
        if (container is Table)
        {
            Table table = container as Table;
            // The cell is looked up two owners above the picture, which is normally its paragraph.
            TableCell cell = picture.Owner.Owner as TableCell;
            if (cell != null)
            {
                float indent = 0f;
                Paragraph ownerParagraph = picture.Owner as Paragraph;
                if (ownerParagraph != null)
                {
                    indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent;
                }
                float cellWidth = cell.LayoutWidth;
                float padding = cell.CellFormat.SamePaddingsAsTable ? table.TableFormat.Paddings.PaddingWidth : cell.CellFormat.Paddings.PaddingWidth;
                // A picture that fits the area height but is wider than the area, while still
                // fitting the cell width less padding and indent, is rejected so it moves on.
                if (A_0.Height <= ekc.ᜆ().Height && A_0.Width > ekc.ᜆ().Width && A_0.Width <= cellWidth - (padding + indent))
                {
                    return false;
                }
            }
            float availableHeight = eki().ᜡ().ᜋ().ClientHeight;
            // When ᜊ() is false, the heights of the first two entries of ᜌ() are taken from the
            // client height; this reads indexes 0 and 1.
            if (!eki().ᜊ())
            {
                float firstHeight = eki().ᜡ().ᜌ()[0].ᜏ().Height;
                float secondHeight = eki().ᜡ().ᜌ()[1].ᜏ().Height;
                availableHeight = availableHeight - firstHeight - secondHeight;
            }
            if (A_0.Height <= ekc.ᜆ().Height)
            {
                return true;
            }
            // Inside a nested table whose row has an exact height the picture is accepted, because
            // the row cannot grow.
            if (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
            {
                return true;
            }
            // A picture taller than the area is accepted only if it is taller than the available
            // height as well.
            return A_0.Height > availableHeight;
        }
        if (container is Paragraph)
        {
            Paragraph frame = container as Paragraph;
            // A paragraph container is reached only as a frame for an inline picture, so here the
            // result is true when its format is a frame.
            return frame.Format != null && frame.Format.IsFrame;
        }
        return false;
    }
    /// <summary>
    /// Walks up the owner chain and returns the first of: a frame paragraph holding an inline
    /// picture, a table when the picture lays out in cell or is inline, an object with no owner, or
    /// the enclosing Section.
    /// </summary>
    private DocumentObject ᜀ(DocumentObject A_0)
    {
        DocumentObject current = A_0;
        DocPicture picture = A_0 as DocPicture;
        while (!(current is Section))
        {
            Paragraph paragraph = current as Paragraph;
            if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame
                && picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return current;
            }
            if (current is Table && (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline))
            {
                return current;
            }
            if (current.Owner == null)
            {
                return current;
            }
            current = current.Owner;
        }
        return current;
    }
    /// <summary>
    /// Accepts a text range, directly or as the Source of a spr᭑, only when it sits in a cell of a
    /// table that has a TextBoxFormat and sprỸ.ᜀ of its width and the area width is not above zero.
    /// </summary>
    private bool ᜂ(SizeF A_0)
    {
        TextRange textRange = null;
        if (ᜅ() is TextRange)
        {
            textRange = ᜅ() as TextRange;
        }
        else if (ᜅ() is spr᭑ && (ᜅ() as spr᭑).Source is TextRange)
        {
            textRange = (ᜅ() as spr᭑).Source as TextRange;
        }
        if (textRange == null)
        {
            return false;
        }
        Paragraph paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
        if (paragraph == null || !(paragraph.Owner is TableCell))
        {
            return false;
        }
        TableCell cell = paragraph.Owner as TableCell;
        if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null || cell.OwnerRow.OwnerTable.TextBoxFormat == null)
        {
            return false;
        }
        return sprỸ.ᜀ((double)A_0.Width, (double)ekc.ᜆ().Width) <= 0;
    }
    private bool ᜁ(SizeF A_0)
    {
        if (ᜂ(A_0))
        {
            return true;
        }
        // A failed base check falls through to a retry with the trimmed text size.
        bool c = ᜀ(A_0);
        if (c)
        {
            return c;
        }
        TextRange textRange = null;
        string text = null;
        if (ᜅ() is TextRange)
        {
            textRange = ᜅ() as TextRange;
            text = textRange.Text;
        }
        else if (ᜅ() is spr᭑ && (ᜅ() as spr᭑).Source is TextRange)
        {
            textRange = (ᜅ() as spr᭑).Source as TextRange;
            text = (ᜅ() as spr᭑).GetText();
        }
        if (textRange == null || text == null)
        {
            return c;
        }
        string originVal = text.TrimEnd();
        SizeF size = A_0;
        // Re-measures only when trailing whitespace was present and something remains. Example:
        // "abc  " is measured as "abc"; an all-space text keeps A_0.
        if (text != originVal && !string.IsNullOrEmpty(originVal))
        {
            size = eki().ᜀ(textRange, originVal);
        }
        if (!hsw.IsMatch(originVal))
        {
            e ownerParagraph = textRange.OwnerParagraph;
            if (ownerParagraph is Paragraph)
            {
                size.Width = (float)(size.Width - ((aw)ownerParagraph.ᜀ()).ᜀ().ᜂ());
            }
        }
        return ᜀ(size);
    }
    /// <summary>
    /// Reads the horizontal position from ekd's ᜋ(). When ᜆ() is true and the position reaches the
    /// cell's un() value plus ᜃ for the item, the result is true; otherwise it is compared with the
    /// current area's right edge.
    /// </summary>
    bool ᜁ()
    {
        if (ᜆ() && (ekd as sprΈ).ᜋ().ᜂ() >= (((WelriTec.DocumentObject)(object)((ᜅ() as TextRange).OwnerParagraph.OwnerTextBody as TableCell)).ᜀ as sprᶾ).un() + eki().ᜃ(ᜅ() as DocumentObject))
        {
            return true;
        }
        return (ekd as sprΈ).ᜋ().ᜂ() >= ekc.ᜆ().Right;
    }
}
