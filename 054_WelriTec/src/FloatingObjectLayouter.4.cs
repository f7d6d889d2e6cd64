/*
 * Measures the size of the element a layout object wraps. A text range is measured on its Text, or
 * on TextToSplit when Text is empty. A field result is measured through the text range it yields
 * and its own string, and any other element measures itself. Before measuring, the owning
 * paragraph is resolved and adpb() is called on it, except for field-derived ranges. When the
 * format's nau() is non-zero, Width grows by that value times the text length.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;

internal class FloatingObjectLayouter : LayoutBase2
{
    private SizeF MeasureContent(LayoutBase2 A_0)
    {
        SizeF recLine = new SizeF();
        string str = null;
        TextRange txr = null;
        CharacterMetrics sprFormat = null;
        TextRange textRange = null;
        CharacterMetrics farFormat = null;
        Paragraph paragraph;

        Int32 num = 11;
        // A null layout object yields a 0 by 0 size instead of being measured.
        if (A_0 == null)
        {
            return new SizeF();
        }
        if (A_0.oyk() is TextRange)
        {
            if ((A_0.oyk() as TextRange).Text.Length > 0)
            {
                str = (A_0.oyk() as TextRange).Text;
            }
            else
            {
                str = (A_0.oyk() as TextRange).TextToSplit;
            }
            txr = A_0.oyk() as TextRange;

            // Field-derived ranges take their paragraph from FieldOwner and skip adpb(), while
            // other ranges use OwnerEmptyParagraph when set, else hd().
            if (txr.IsFieldToTextRange)
            {
                paragraph = txr.FieldOwner as Paragraph;
            }
            else
            {
                if (txr.OwnerEmptyParagraph != null)
                {
                    paragraph = txr.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = txr.hd();
                }
                paragraph.adpb();
            }

            // A break placeholder with no text is measured on a substitute string built with num
            // instead of an empty one.
            if (string.IsNullOrEmpty(str) && txr.IsAddForBreak)
            {
                str = BookmarkStart.b("", num);
            }

            // Get the attribute
            sprFormat = ((FormatAdapter)txr.CharacterFormat).__n5feceb66ffc86f38d952786c() as CharacterMetrics;
            recLine = oyg().emn(txr, str);
            if (sprFormat.nau() != 0f)
            {
                // Spacing counts characters of Text, not of str, so 5 characters with nau() of 0.5
                // add 2.5 to Width, and an empty Text adds nothing even when TextToSplit was
                // measured.
                float spacing = (A_0.oyk() as TextRange).Text.Length * sprFormat.nau();
                recLine = new SizeF(recLine.Width + spacing, recLine.Height);
            }
        }
        else if (A_0.oyk() is FieldResult)
        {
            // Get the range
            textRange = (A_0.oyk() as FieldResult).mmo() as TextRange;

            if (textRange.IsFieldToTextRange)
            {
                paragraph = textRange.FieldOwner as Paragraph;
            }
            else
            {
                if (textRange.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = textRange.hd();
                }
                paragraph.adpb();
            }

            // Get the attribute
            farFormat = ((FormatAdapter)textRange.CharacterFormat).__n5feceb66ffc86f38d952786c() as CharacterMetrics;
            // The field's own string from mmn() is measured, but the added spacing counts the
            // yielded range's Text length.
            recLine = oyg().emn(textRange, (A_0.oyk() as FieldResult).mmn());
            if (farFormat.nau() != 0f)
            {
                float spacing = ((A_0.oyk() as FieldResult).mmo() as TextRange).Text.Length * farFormat.nau();
                recLine = new SizeF(recLine.Width + spacing, recLine.Height);
            }
        }
        else
        {
            paragraph = (A_0.oyk() as ParagraphBase).hd();
            paragraph.adpb();
            // Other elements measure themselves with the same oyg() object used for text.
            recLine = (A_0.oyk() as LayoutElement).__nd4735e3a265e16eee03f5971(oyg());
        }
        return recLine;
    }
}
