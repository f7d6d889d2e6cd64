/*
 * Measures a layout element by branching on the object its owp() call returns. Text ranges and
 * text fragments are measured through owl().eli with their text, then widened by the run's myz()
 * value times a character count when that value is nonzero. Any other element is treated as a
 * paragraph item and measured by its Document2 method with owl(). A null element gives an empty
 * size.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ColumnBalancer : LayoutBase2
{
    private SizeF MeasureElementSize(LayoutBase2 element)
    {
        if (element == null)
        {
            return new SizeF();
        }

        SizeF result = new SizeF();
        Paragraph paragraph = null;
        int key = 4;

        if (element.owp() is TextRange)
        {
            string text;
            // Text is preferred, and TextToSplit is used only when Text is empty.
            if (((TextRange)element.owp()).Text.Length > 0)
            {
                text = ((TextRange)element.owp()).Text;
            }
            else
            {
                text = ((TextRange)element.owp()).TextToSplit;
            }

            TextRange textRange = element.owp() as TextRange;
            // Ranges made from fields skip this step; other ranges take OwnerEmptyParagraph when
            // it is set, otherwise hg(), and call adne() on it before measuring.
            if (!textRange.IsFieldToTextRange)
            {
                if (textRange.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = textRange.hg();
                }
                paragraph.adne();
            }

            if (string.IsNullOrEmpty(text) && textRange.IsAddForBreak)
            {
                text = BookmarkStart.b("", key);
            }

            RunProperties runProperties = ((CharacterFormatWrapper)textRange.CharacterFormat).__n5feceb66ffc86f38d952786c() as RunProperties;
            result = owl().eli(textRange, text);
            if (runProperties.myz() != 0f)
            {
                // The count is Text.Length, not the measured text's length; for example, a myz()
                // of 0.5 with 10 characters adds 5 to the width.
                float extraWidth = ((TextRange)element.owp()).Text.Length * runProperties.myz();
                result = new SizeF(result.Width + extraWidth, result.Height);
            }
            return result;
        }

        if (element.owp() is TextFragment)
        {
            TextRange fragmentRange = ((TextFragment)element.owp()).mku() as TextRange;
            if (!fragmentRange.IsFieldToTextRange)
            {
                if (fragmentRange.OwnerEmptyParagraph != null)
                {
                    paragraph = fragmentRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = fragmentRange.hg();
                }
                paragraph.adne();
            }

            RunProperties fragmentProperties = ((CharacterFormatWrapper)fragmentRange.CharacterFormat).__n5feceb66ffc86f38d952786c() as RunProperties;
            result = owl().eli(fragmentRange, ((TextFragment)element.owp()).mkt());
            if (fragmentProperties.myz() != 0f)
            {
                // The count comes from the fragment's TextRange Text, while the measured string
                // comes from mkt().
                float fragmentWidth = (((TextFragment)element.owp()).mku() as TextRange).Text.Length * fragmentProperties.myz();
                result = new SizeF(result.Width + fragmentWidth, result.Height);
            }
            return result;
        }

        // The paragraph's adne() call runs before measuring, as in the text branches.
        paragraph = (element.owp() as ParagraphBase).hg();
        paragraph.adne();
        result = (element.owp() as Document2).__nd4735e3a265e16eee03f5971(owl());
        return result;
    }
}
