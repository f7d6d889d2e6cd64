/*
 * Measures the size of the element that layout.csr() returns. A TextRange or TextPiece is measured
 * as text through this.csn().nvg, and when its font metrics' vuc() value is nonzero, that value is
 * added once per character. Any other element is cast to ParagraphBase and IMeasurableShape and
 * measures itself with csn(). Before measuring, wgj() is called on the owning paragraph, except
 * for ranges that belong to a field.
 */
using System.Drawing;
using System.Drawing.Printing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

#pragma warning disable 1591

internal class DocumentLayouter2 : TableLayoutBase
{
    /// <summary>
    /// Returns an empty SizeF, with zero width and height, when layout is null; csr() is read again
    /// at each use rather than kept in a variable.
    /// </summary>
    private SizeF MeasureContent(TableLayoutBase layout)
    {
        SizeF sizeF = new SizeF();
        string text = string.Empty;
        TextRange textRange = null;
        FontMetrics fontMetrics = null;
        TextRange textRange2 = null;
        FontMetrics fontMetrics2 = null;
        Paragraph paragraph;
        if (layout == null)
        {
            return new SizeF();
        }
        paragraph = null;
        if (layout.csr() is TextRange)
        {
            // A range with empty Text falls back to TextToSplit for the string that is measured.
            if ((layout.csr() as TextRange).Text.Length > 0)
            {
                text = (layout.csr() as TextRange).Text;
            }
            else
            {
                text = (layout.csr() as TextRange).TextToSplit;
            }
            textRange = (layout.csr() as TextRange);
            if (textRange.IsFieldToTextRange)
            {
                paragraph = (textRange.FieldOwner as Paragraph);
            }
            else
            {
                // The owning paragraph is OwnerEmptyParagraph when set, otherwise the result of
                // fq().
                if (textRange.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = textRange.fq();
                }
                paragraph.wgj();
            }
            // An empty string on a range flagged IsAddForBreak is replaced by the
            // ColumnCollection.b result before measuring.
            if (string.IsNullOrEmpty(text) && textRange.IsAddForBreak)
            {
                text = ColumnCollection.b("", 17);
            }
            fontMetrics = (((CharacterStyle2)textRange.CharacterFormat).__n5feceb66ffc86f38d952786c() as FontMetrics);
            sizeF = this.csn().nvg(textRange, text);
            // A nonzero vuc() widens the result by vuc() times Text.Length, so 10 characters at
            // 0.5 add 5; the count comes from Text, so a range measured through TextToSplit gets
            // no extra width.
            if (fontMetrics.vuc() != 0f)
            {
                sizeF = new SizeF(sizeF.Width + ((layout.csr() as TextRange).Text.Length * fontMetrics.vuc()), sizeF.Height);
            }
            return sizeF;
        }
        if (layout.csr() is TextPiece)
        {
            textRange2 = (((layout.csr() as TextPiece).wvi() as TextRange));
            if (textRange2.IsFieldToTextRange)
            {
                paragraph = (textRange2.FieldOwner as Paragraph);
            }
            else
            {
                if (textRange2.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange2.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = textRange2.fq();
                }
                paragraph.wgj();
            }
            fontMetrics2 = (((CharacterStyle2)textRange2.CharacterFormat).__n5feceb66ffc86f38d952786c() as FontMetrics);
            // A piece measures its own wvg() string with the formatting of the TextRange from
            // wvi(), but the extra width counts every character of that range's Text.
            sizeF = this.csn().nvg(textRange2, (layout.csr() as TextPiece).wvg());
            if (fontMetrics2.vuc() != 0f)
            {
                sizeF = new SizeF(sizeF.Width + ((((layout.csr() as TextPiece).wvi() as TextRange).Text.Length) * fontMetrics2.vuc()), sizeF.Height);
            }
            return sizeF;
        }
        // Elements that are neither kind of text must be both ParagraphBase and IMeasurableShape;
        // otherwise these casts yield null.
        paragraph = (layout.csr() as ParagraphBase).fq();
        paragraph.wgj();
        sizeF = (layout.csr() as IMeasurableShape).MeasureShape(this.csn());
        return sizeF;
    }
}
