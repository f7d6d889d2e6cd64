/*
 * Decides whether an element of a given size is accepted at the current layout position while a
 * document is turned into PDF. For a picture or OLE object, IsURLTooLarge picks a rule set from
 * the section, table or frame paragraph that GetLayoutOwner finds above it. For text, CanFitText
 * tries the table-cell width test in FitsCellWidth, then ᜀ(asize), then measures the text again
 * without trailing whitespace. IsPastRightEdge compares a horizontal position from emc with a
 * right edge. All of these methods read the shared emb, emc and emh members, and CanFitText also
 * uses textPattern.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Text.RegularExpressions;

namespace Spire.Additions.DocToPDF
{
    internal partial class QuaviVoPar : sprℾ
    {
        /// <summary>
        /// Tested against the trimmed text in CanFitText: when the text does not match, the
        /// measured width is reduced by an amount taken from the owning paragraph before the final
        /// check.
        /// </summary>
        private Regex textPattern;

        /// <summary>
        /// Uses the OLE object's OlePicture when ᜆ() is a DocOleObject, or else ᜆ() as a
        /// DocPicture, and returns a result from the branch for its layout owner; an owner that is
        /// none of the three kinds gives false.
        /// </summary>
        private bool IsURLTooLarge(SizeF asize)
        {
            DocPicture p;
            if (ᜆ() is DocOleObject)
                p = (ᜆ() as DocOleObject).OlePicture;
            else
                p = ᜆ() as DocPicture;
            DocumentObject layoutOwner = GetLayoutOwner(p);

            if (p.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // Applies to floating pictures in front of or behind text, to pictures not
                // anchored to the paragraph vertically, and to pictures laid out in a table: they
                // give true at once, except top-and-bottom wrapping, which only compares heights.
                if (p.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || p.TextWrappingStyle == TextWrappingStyle.Behind
                    || p.VerticalOrigin != VerticalOrigin.Paragraph
                    || layoutOwner is Table)
                {
                    if (p.TextWrappingStyle != TextWrappingStyle.TopAndBottom)
                        return true;
                    return asize.Height <= emb.ᜆ().Height;
                }
            }

            // Inline content controls put the paragraph three owners up; when neither path finds
            // one, the owner chain is walked up to the first Paragraph.
            Paragraph hostParagraph = p.OwnerParagraph;
            if (p.Owner is SDTInlineContent)
                hostParagraph = p.Owner.Owner.Owner as Paragraph;
            if (hostParagraph == null)
            {
                DocumentObject owner = p.Owner;
                while (owner != null && !(owner is Paragraph))
                    owner = owner.Owner;
                hostParagraph = owner as Paragraph;
            }
            sprᨩ layout = ((e)hostParagraph).ᜀ() as sprᨩ;
            layout.__ne2b4ca2484e9486a5fed8934().ᜁ();
            layout.ᝁ().ᜁ();

            if (layoutOwner is Section)
            {
                Section section = layoutOwner as Section;
                float clientHeight = section.PageSetup.ClientHeight;
                float pageHeight = section.PageSetup.PageSize.Height;
                float pageWidth = section.PageSetup.PageSize.Width;
                float bodyHeight = (emc as bp).ᜍ().Height;
                float bodyWidth = (emc as bp).ᜍ().Width;

                // Usable width is the ᜍ() width minus four layout amounts when layout.ᜰ() holds,
                // emh().ᜀ(section) for multi-column sections, and ClientWidth otherwise.
                if (layout.ᜰ())
                    bodyWidth = (emc as bp).ᜍ().Width - (float)(layout.__ne2b4ca2484e9486a5fed8934().ᜃ() + layout.__ne2b4ca2484e9486a5fed8934().ᜂ() + layout.clf() + layout.ᜯ());
                else if (section.Columns.Count != 1)
                    bodyWidth = emh().ᜀ(section);
                else
                    bodyWidth = section.PageSetup.ClientWidth;

                if (emh().ᜬ().ᜑ().Count >= 2)
                    bodyHeight = emh().ᜬ().ᜂ();

                if (p.VerticalOrigin == VerticalOrigin.Paragraph && p.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    // A vertical offset beyond the client height counts as 0; for example,
                    // clientHeight 700 and VerticalPosition 750 with Y 100 and height 200 give a
                    // bottom of 300.0, rounded to one decimal.
                    float position = p.VerticalPosition > clientHeight ? 0f : p.VerticalPosition;
                    float bottom = (float)Math.Round(emb.ᜆ().Y + position + asize.Height, 1);
                    if (bottom <= emb.ᜆ().Bottom || bottom <= pageHeight)
                        return true;
                    // Reached only when the bottom is below both limits, so this is true just for
                    // a picture taller than the page.
                    return asize.Height > pageHeight && bottom > pageHeight;
                }

                if (asize.Height > emb.ᜆ().Height && asize.Height <= clientHeight)
                {
                    // Here the picture is taller than the bounds, so false is returned unless the
                    // bounds height equals the body height and the picture is also taller than the
                    // body.
                    if (asize.Height <= emb.ᜆ().Height || emb.ᜆ().Height != bodyHeight || asize.Height <= bodyHeight)
                        return false;
                }

                // Width rules are checked in order. Example: bounds width 400 at X 50, body 500,
                // page 600, width 480: 530 exceeds the body but stays under the page, so the check
                // two steps below gives true.
                if (asize.Width <= emb.ᜆ().Width)
                    return true;
                if (asize.Width > emb.ᜆ().Width && emb.ᜆ().X + asize.Width <= bodyWidth)
                    return true;
                if (asize.Width > pageWidth)
                    return true;
                if (asize.Width > bodyWidth && emb.ᜆ().X + asize.Width > pageWidth)
                    return true;
                if (asize.Width <= bodyWidth && emb.ᜆ().X + asize.Width < bodyWidth)
                    return true;
                if (asize.Width <= bodyWidth && emb.ᜆ().X + asize.Width < pageWidth)
                    return true;
                return asize.Width > bodyWidth && emb.ᜆ().X + asize.Width < pageWidth;
            }

            if (layoutOwner is Table)
            {
                Table table = layoutOwner as Table;
                // A cell is only found when the picture's owner sits directly in a TableCell.
                TableCell cell = p.Owner.Owner as TableCell;
                if (cell != null)
                {
                    float indent = 0f;
                    Paragraph ownerParagraph = p.Owner as Paragraph;
                    if (ownerParagraph != null)
                        indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent;
                    float cellWidth = cell.LayoutWidth;
                    float padding = cell.CellFormat.SamePaddingsAsTable
                        ? table.TableFormat.Paddings.PaddingWidth
                        : cell.CellFormat.Paddings.PaddingWidth;
                    // Height fits but width exceeds the bounds while staying inside the cell minus
                    // padding and indent; for example, cell 200, padding 10 and indent 20 allow
                    // widths up to 170.
                    if (asize.Height <= emb.ᜆ().Height && asize.Width > emb.ᜆ().Width && asize.Width <= cellWidth - (padding + indent))
                        return false;
                }

                float pageClientHeight = emh().ᜬ().dsj().ClientHeight;
                // Subtracts the ᜐ() heights of the first two ᜑ() entries, so at least two entries
                // must exist when emh().ᜋ() is false.
                if (!emh().ᜋ())
                    pageClientHeight = pageClientHeight - emh().ᜬ().ᜑ()[0].ᜐ().Height - emh().ᜬ().ᜑ()[1].ᜐ().Height;

                if (asize.Height <= emb.ᜆ().Height)
                    return true;
                // A nested table whose row has an exact height gives true whatever the picture's
                // height.
                if (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
                    return true;
                return asize.Height > pageClientHeight;
            }

            if (layoutOwner is Paragraph)
            {
                // Only frame paragraphs get past this check. Floating pictures and frames whose
                // width rule is not exact give true, as do widths up to emb.ᜁ(). A wider picture
                // gives false only when it is no wider than FrameWidthEx.
                ParagraphFormat format = (layoutOwner as Paragraph).Format;
                if (format == null || !format.IsFrame)
                    return false;
                if (p.TextWrappingStyle != TextWrappingStyle.Inline)
                    return true;
                if (format.FrameWidthRule != FrameSizeRule.Exact)
                    return true;
                if (!(asize.Width > emb.ᜁ()))
                    return true;
                if (asize.Width <= format.FrameWidthEx)
                    return false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks up the owner chain and returns the first Section, the first frame paragraph if the
        /// picture is inline, or the first Table if the picture is laid out in a cell or is inline.
        /// Failing all of these, it returns the topmost object.
        /// </summary>
        private DocumentObject GetLayoutOwner(DocumentObject obj)
        {
            DocumentObject current = obj;
            DocPicture picture = obj as DocPicture;
            for (; ; )
            {
                if (current is Section)
                    return current;
                if (current is Paragraph && (current as Paragraph).Format != null
                    && (current as Paragraph).Format.IsFrame && picture != null
                    && picture.TextWrappingStyle == TextWrappingStyle.Inline)
                    return current;
                if (current is Table && (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline))
                    return current;
                if (current.Owner == null)
                    return current;
                current = current.Owner;
            }
        }

        /// <summary>
        /// The text range comes from ᜆ() itself or from spr᭘.ᜂ(). Any other element, or a paragraph
        /// not placed directly in a TableCell, gives false.
        /// </summary>
        private bool FitsCellWidth(SizeF asize)
        {
            TextRange textRange = null;
            if (ᜆ() is TextRange)
                textRange = ᜆ() as TextRange;
            else if (ᜆ() is spr᭘ && (ᜆ() as spr᭘).ᜂ() is TextRange)
                textRange = (ᜆ() as spr᭘).ᜂ() as TextRange;

            if (textRange == null)
                return false;
            Paragraph paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
            if (paragraph == null || !(paragraph.Owner is TableCell))
                return false;

            TableCell cell = paragraph.Owner as TableCell;
            bool inTextBox = cell.OwnerRow != null
                && cell.OwnerRow.OwnerTable != null
                && cell.OwnerRow.OwnerTable.TextBoxFormat != null;
            // A table without TextBoxFormat must pass ᜀ(table) for the width comparison to be
            // reached.
            if (!inTextBox && !ᜀ(cell.OwnerRow.OwnerTable))
                return false;

            return sprἋ.ᜀ(asize.Width, emb.ᜆ().Width) <= 0;
        }

        /// <summary>
        /// Each test is tried in turn and the first one that succeeds ends the method.
        /// </summary>
        private bool CanFitText(SizeF asize)
        {
            if (FitsCellWidth(asize))
                return true;

            bool fits = ᜀ(asize);
            if (fits)
                return fits;

            TextRange textRange = null;
            string text = null;
            if (ᜆ() is TextRange)
            {
                textRange = ᜆ() as TextRange;
                text = textRange.Text;
            }
            else if (ᜆ() is spr᭘ && (ᜆ() as spr᭘).ᜂ() is TextRange)
            {
                textRange = (ᜆ() as spr᭘).ᜂ() as TextRange;
                text = (ᜆ() as spr᭘).ᜃ();
            }

            if (textRange == null || text == null)
                return fits;

            string trimmed = text.TrimEnd();
            SizeF measured = asize;
            // Trailing whitespace is dropped before measuring again, so "word  " is measured as
            // "word"; whitespace-only text keeps the original size.
            if (text != trimmed && !string.IsNullOrEmpty(trimmed))
                measured = emh().ᜀ(textRange, trimmed);

            if (!textPattern.IsMatch(trimmed))
            {
                e owner = textRange.OwnerParagraph;
                if (owner is Paragraph)
                    measured.Width = (float)(measured.Width - ((sprᵂ)owner.ᜀ()).ᜀ().ᜂ());
            }
            return ᜀ(measured);
        }

        /// <summary>
        /// Inside a table cell, when ᜇ() holds, the position is first compared with the cell's
        /// value plus emh().ᜃ(); if that comparison fails, the bounds' right edge is still checked.
        /// </summary>
        private bool IsPastRightEdge()
        {
            if (ᜇ())
            {
                TableCell cell = (ᜆ() as TextRange).OwnerParagraph.OwnerTextBody as TableCell;
                if ((emc as bp).ᜋ().ᜂ() >= (((DocumentBase)cell).ᜀ as spr᷎).uy() + emh().ᜃ(ᜆ() as DocumentObject))
                    return true;
            }
            return (emc as bp).ᜋ().ᜂ() >= emb.ᜆ().Right;
        }
    }
}
