/*
 * Helpers for laying out inline content on a line inside a table-cell layout. SplitWords breaks
 * text into words that keep their spaces. LayoutTabStops and AdjustTabPosition move the layout
 * rectangle for a tab according to its justification, and they set the tab's width from the
 * paragraph's indents, the section's columns and the cell width. HasNextTextItem and
 * HasMatchingText inspect the host's paragraph and text. LayoutCurrentItem uses these checks, in a
 * fixed order, to decide the result for the current item.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using TabJustification = WelriTec.Documents.TabJustification;

internal partial class CellFitLayout : TableLayoutBase
{
#region internal methods

    /// <summary>
    /// Splits on single spaces and attaches each space to the word before it, so joining the pieces
    /// gives back the input. Leading spaces go onto the first word. For example, "  a b  c" gives "
    /// a ", "b  " and "c". Empty or null input returns null, and text made only of spaces returns
    /// an empty array.
    /// </summary>
    private string[] SplitWords(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        char[] splitType = { ' ' };
        string[] splitedString = text.Split(splitType);
        List<string> splitResult = new List<string>();
        string temp = string.Empty;
        int i = 0, count = splitedString.Length;
        string s;
        while (i < count)
        {
            s = splitedString[i];
            if (string.IsNullOrEmpty(s))
            {
                // An empty piece stands for one extra space; until a word exists, the spaces are
                // held in temp.
                if (splitResult.Count > 0)
                {
                    splitResult[splitResult.Count - 1] += ' ';
                }
                else
                {
                    temp = string.Concat(temp, ' ');
                }
            }
            else
            {
                if (splitResult.Count > 0)
                {
                    // The separator between the previous word and this one is added to the
                    // previous word.
                    splitResult[splitResult.Count - 1] += ' ';
                    splitResult.Add(s);
                }
                else
                {
                    splitResult.Add(temp + s);
                }
            }
            i++;
        }
        Array.Clear(splitedString, 0, splitedString.Length);
        splitedString = null;
        return splitResult.ToArray();
    }

    private bool IsPunctuationNoApostrophe(char c)
    {
        // Straight and typographic apostrophes are not counted as punctuation, so a word such as
        // "don't" is not treated as containing punctuation.
        if (c == '\'' || c == '\u2019')
        {
            return false;
        }
        return char.IsPunctuation(c);
    }

    private void LayoutTabStops(ref RectangleF rect, ref SizeF adjustedSize)
    {
        // offset is how far rect.X lies past the point hcx() - hbn(). Centered tabs use half of
        // it.
        float currentPos = rect.X;
        float offset = rect.X - ((ctd as LayoutContext).hbm().hcx() - (ctd as LayoutContext).hbn());
        // For a centered tab, the rectangle's left edge moves to hcx() + offset/2, but never past
        // rect.Right. Width shrinks by the same amount, so the right edge stays where it was.
        if ((ctd as LayoutContext).hbm().hcv() == TabJustification.Centered && offset / 2f < (ctd as LayoutContext).hbn())
        {
            currentPos = (ctd as LayoutContext).hbm().hcx() + offset / 2f;
            if (rect.Right < (ctd as LayoutContext).hbm().hcx() + offset / 2f)
            {
                currentPos = rect.Right;
            }
            rect.Width -= currentPos - rect.X;
            rect.X = currentPos;
            cty(rect);
        }
        else if ((ctd as LayoutContext).hbm().hcv() == TabJustification.Right && rect.X < (ctd as LayoutContext).hbm().hcx())
        {
            currentPos = (ctd as LayoutContext).hbm().hcx();
            rect.Width -= currentPos - rect.X;
            rect.X = currentPos;
            cty(rect);
        }
        else if ((ctd as LayoutContext).hbm().hcv() == TabJustification.Decimal)
        {
            AdjustTabPosition(ref rect, ref currentPos, offset);
        }

        DocumentElement host = GetHost();
        LayoutContext2 tabContext = ((LayoutItem2)host).__n6b86b273ff34fce19d6b804e() as LayoutContext2;
        bool inCell = IsParagraphInCell();
        TextRange textRange;
        if (host is TextSegment)
        {
            textRange = (host as TextSegment).sbh() as TextRange;
        }
        else
        {
            textRange = host as TextRange;
        }
        Paragraph paragraph = textRange.OwnerParagraph;
        // For a run inside a cell, lg() is first set from the cell's layout info, so later tab
        // math is measured relative to it.
        if (inCell && host is TextRange)
        {
            TableCell cell = paragraph.Owner as TableCell;
            tabContext.lg((double)(cell.fp as CellLayoutInfo2).bkp());
        }

        Section section = FindOwnerSection(textRange);
        // In a multi-column section, each tab stop is shifted by the summed width and spacing of
        // the first hbo() columns. For example, two columns of width 200 with spacing 20 give a
        // shift of 440.
        if (section != null && section.Columns.Count > 1
            && ctw() is LayoutContext && (ctw() as LayoutContext).hbo() > 0)
        {
            int columnCount = (ctw() as LayoutContext).hbo();
            float columnsWidth = 0f;
            for (int i = 0; i < columnCount; i++)
            {
                columnsWidth += section.Columns[i].Width + section.Columns[i].Space;
            }
            int tabCount = tabContext.ky.Count;
            for (int i = 0; i < tabCount; i++)
            {
                // When the two tab lists differ in length, every stop is skipped, so indexing one
                // by the other stays in range.
                if (tabContext.lf().Count != tabContext.le().Count)
                {
                    continue;
                }
                LayoutContext2.TabStop tabStop = tabContext.le()[i];
                float tabPos;
                if (tabContext.lf()[i].Position != 0f)
                {
                    tabPos = tabContext.lf()[i].Position;
                }
                else
                {
                    // A zero Position falls back to DeletePosition divided by 20, so 720 becomes
                    // 36.
                    tabPos = tabContext.lf()[i].DeletePosition / 20f;
                }
                tabStop.hcw(tabPos + (float)tabContext.lg() + columnsWidth);
            }
        }

        float indent;
        // A hanging or zero first-line indent makes the left indent the stop to honour. A positive
        // first-line indent leaves no indent stop.
        if (paragraph.Format.FirstLineIndent <= 0f)
        {
            indent = paragraph.Format.LeftIndent;
        }
        else
        {
            indent = 0f;
        }
        float tabWidth = (float)tabContext.lg((double)currentPos, paragraph);
        // A tab that would cross the indent is cut to end exactly at it. For example, with lg() 0,
        // indent 36, position 10 and width 50, the width becomes 26.
        if (currentPos < indent + tabContext.lg()
            && tabWidth + currentPos > indent + tabContext.lg()
            && paragraph.Format.FirstLineIndent != 0f)
        {
            tabWidth = indent - (currentPos - (float)tabContext.lg());
        }
        // With no tab stops defined and the document flag off, a tab that ends short of the indent
        // is stretched to reach it.
        if (!textRange.Document.DOP.uay().unk()
            && tabContext.ky.Count == 0
            && indent != 0f
            && currentPos + tabWidth < indent + tabContext.lg())
        {
            tabWidth = indent - (currentPos - (float)tabContext.lg());
        }
        // In a cell, the width is capped to ctc.snh().Width unless lb is a left tab at position 0.
        if (inCell && tabWidth > ctc.snh().Width
            && (tabContext.lb.hcv() != TabJustification.Left || tabContext.lb.hcx() != 0f))
        {
            tabWidth = ctc.snh().Width;
        }

        adjustedSize.Width = tabWidth;
        // Centered, right and decimal tabs take no width of their own when no text run with a
        // layout context follows.
        if ((tabContext.lj() == TabJustification.Centered
            || tabContext.lj() == TabJustification.Right
            || tabContext.lj() == TabJustification.Decimal)
            && !HasNextTextItem())
        {
            adjustedSize.Width = 0f;
        }
        (ctd as LayoutContext).hbe(tabWidth);
        tabContext.lg(tabWidth);
        (ctd as LayoutContext).hbe(tabContext.lb);
    }

    private bool MatchesAnyPattern(string text)
    {
        // The patterns are rebuilt on every call. The method returns true on the first one that
        // matches and false if none match.
        Regex reg1 = new Regex(@"[^\s\p{S}]+([^\s\p{P}]*)[\s]" + ((char)11));
        if (reg1.IsMatch(text))
        {
            return true;
        }
        Regex reg2 = new Regex(@"[\s]" + ((char)11));
        Regex reg3 = new Regex("");
        if (reg2.IsMatch(text) || reg3.IsMatch(text))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Expects the host to be a TextRange. The search goes back to the nearest earlier TextRange
    /// whose layout item is a LayoutContext2, or to index 0 if there is none. The text measured
    /// from that point to the host is subtracted from offset. The rectangle moves only when that
    /// text is narrower than hbn().
    /// </summary>
    private void AdjustTabPosition(ref RectangleF rect, ref float position, float offset)
    {
        Paragraph paragraph = (GetHost() as TextRange).OwnerParagraph;
        int index = paragraph.ChildObjects.IndexOf(GetHost() as TextRange);
        int startIndex = 0;
        for (int i = index - 1; i >= 0; i--)
        {
            if (paragraph.ChildObjects[i] is TextRange
                && ((LayoutItem2)(paragraph.ChildObjects[i] as DocumentElement)).__n6b86b273ff34fce19d6b804e() is LayoutContext2)
            {
                startIndex = i;
                break;
            }
        }
        float textWidth = ctm().lhe(paragraph, startIndex, index);
        if (textWidth < (ctd as LayoutContext).hbn())
        {
            offset -= textWidth;
            position = (ctd as LayoutContext).hbm().hcx() + offset;
            rect.Width -= position - rect.X;
            rect.X = position;
            cty(rect);
        }
    }

    private bool HasNextTextItem()
    {
        bool found = false;
        Paragraph paragraph = null;
        TextRange current = null;
        if (GetHost() is TextRange)
        {
            paragraph = (GetHost() as TextRange).OwnerParagraph;
            current = GetHost() as TextRange;
        }
        else if (GetHost() is TextSegment && (GetHost() as TextSegment).sbh() is TextRange)
        {
            paragraph = ((GetHost() as TextSegment).sbh() as TextRange).OwnerParagraph;
            current = (GetHost() as TextSegment).sbh() as TextRange;
        }
        if (paragraph == null || current == null)
        {
            return false;
        }
        // The loop stops at Count - 1, so the paragraph's final item is never checked as a
        // successor. Only the first TextRange after the current run decides the result.
        for (int i = 0; i < paragraph.Items.Count - 1; i++)
        {
            if (found)
            {
                TextRange next = paragraph.Items[i] as TextRange;
                if (next != null)
                {
                    return ((LayoutItem2)next).__n6b86b273ff34fce19d6b804e() as LayoutContext2 != null;
                }
            }
            else if (paragraph.Items[i] == current)
            {
                found = true;
            }
        }
        return false;
    }

    /// <summary>
    /// canFitObject is computed before any early return. Text that HasMatchingText accepts returns
    /// true at once. A tab handled by TryLayoutTabStops returns false. Otherwise the result is
    /// false whenever either fit test succeeds. After that, text hosts return the inverse of
    /// IsTextFittingLine, and any other host returns true.
    /// </summary>
    internal bool LayoutCurrentItem(SizeF size)
    {
        bool canFitObject = CanFitObjectSize(size);
        if (HasMatchingText())
        {
            return true;
        }
        if (TryLayoutTabStops(size.Width))
        {
            return false;
        }
        bool fits;
        // Pictures and OLE objects are tested with IsFloatingObjectFitting, and every other host
        // with ctc.snc.
        if (GetHost() is DocPicture || GetHost() is DocOleObject)
        {
            fits = IsFloatingObjectFitting(size);
        }
        else
        {
            fits = ctc.snc(size);
        }
        if (fits || canFitObject)
        {
            return false;
        }
        bool textFits = false;
        if (GetHost() is TextRange || GetHost() is TextSegment)
        {
            textFits = IsTextFittingLine(size);
        }
        return !textFits;
    }

    private bool HasMatchingText()
    {
        // A TextRange host is tested on its Text. A TextSegment host is tested on its sbf()
        // string, and a null sbf() yields false.
        if (GetHost() is TextRange)
        {
            if ((GetHost() as TextRange).Text.Contains(""))
            {
                return true;
            }
            if ((GetHost() as TextRange).Text.Contains(""))
            {
                return true;
            }
        }
        if (!(GetHost() is TextSegment) || (GetHost() as TextSegment).sbf() == null)
        {
            return false;
        }
        if ((GetHost() as TextSegment).sbf().Contains(""))
        {
            return true;
        }
        return (GetHost() as TextSegment).sbf().Contains("");
    }
#endregion
}
