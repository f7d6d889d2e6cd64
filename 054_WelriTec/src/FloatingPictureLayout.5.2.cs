/*
 * Splits text into words for wrapping, checks punctuation and patterns, sizes tab runs and decides
 * whether an element is kept against a given size. ApplyTabAlignment first moves the run's
 * rectangle to suit the justification of the context's current tab stop, using ShiftToTabStop for
 * decimal stops. It then works out the tab width from the owner's LayoutBreak, the paragraph
 * indents and section columns, and writes that width to the size, the context and the LayoutBreak.
 * HasFollowingTextRun decides whether centered, right and decimal tabs keep a visible width.
 * ShouldKeepElement runs ContainsTabText and several fit checks in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : TableLayoutBase
{
    /// <summary>
    /// Returns null for null or empty text; otherwise each word keeps its trailing spaces and
    /// leading spaces go before the first word, so "  a b  c" gives ["  a ", "b  ", "c"]; text of
    /// spaces only gives an empty array.
    /// </summary>
    private string[] WrapWords(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        string[] array = text.Split(new char[1]
        {
            ' '
        });
        List<string> list = new List<string>();
        string text2 = string.Empty;
        int num = array.Length;
        for (int i = 0; i < num; i++)
        {
            string text3 = array[i];
            // Each extra space between words shows up as an empty entry after Split and adds one
            // space back.
            if (string.IsNullOrEmpty(text3))
            {
                if (list.Count == 0)
                {
                    text2 += ' ';
                }
                else
                {
                    list[list.Count - 1] = list[list.Count - 1] + ' ';
                }
            }
            else if (list.Count > 0)
            {
                // The single separator before this word goes on the end of the previous word.
                list[list.Count - 1] = list[list.Count - 1] + ' ';
                list.Add(text3);
            }
            else
            {
                list.Add(text2 + text3);
            }
        }
        Array.Clear(array, 0, array.Length);
        array = null;
        return list.ToArray();
    }

    /// <summary>
    /// Apostrophe and right single quotation mark return false like letters, so only other
    /// punctuation counts.
    /// </summary>
    private bool IsWordPunctuation(char ch)
    {
        if (!char.IsPunctuation(ch))
        {
            return false;
        }
        if (ch == '\'')
        {
            return false;
        }
        if (ch == '\u2019')
        {
            return false;
        }
        return true;
    }

    private void ApplyTabAlignment(ref RectangleF rect, ref SizeF size)
    {
        LayoutContext context = LayoutServices as LayoutContext;
        float newPos = rect.X;
        // With rect.X 100, ilm() 120 and iiy() 30, extraWidth is 100 - 90 = 10, and a centered
        // stop moves X to 125.
        float extraWidth = rect.X - (context.iix().ilm() - context.iiy());
        if (context.iix().ilk() == WelriTec.Documents.TabJustification.Centered
            && FloatComparer.aayf(newPos, context.iix().ilm(), 0.5f) != 0
            && extraWidth / 2f < context.iiy())
        {
            newPos = context.iix().ilm() + extraWidth / 2f;
            // Clamps the shift to the rectangle's right edge, so Width can fall to zero but not
            // below it.
            if (rect.Right < context.iix().ilm() + extraWidth / 2f)
            {
                newPos = rect.Right;
            }
            rect.Width -= newPos - rect.X;
            rect.X = newPos;
            csz(rect);
        }
        else if (context.iix().ilk() == WelriTec.Documents.TabJustification.Right && rect.X < context.iix().ilm())
        {
            newPos = context.iix().ilm();
            rect.Width -= newPos - rect.X;
            rect.X = newPos;
            csz(rect);
        }
        else if (context.iix().ilk() == WelriTec.Documents.TabJustification.Decimal)
        {
            // ShiftToTabStop may change newPos by reference, and the later tab-width steps use the
            // new value.
            ShiftToTabStop(ref rect, ref newPos, extraWidth);
        }

        IMeasurableShape owner = Owner;
        // Owner must be a TextRange or a TextPiece whose wvi() is a TextRange, because textRange
        // is used at fq() without a null check.
        LayoutBreak tabStops = ((LayoutItem)owner).__n6b86b273ff34fce19d6b804e() as LayoutBreak;
        float indent = 0f;
        bool nestedInCell = IsNestedInCell();
        TextRange textRange;
        if (owner is TextPiece)
        {
            textRange = (owner as TextPiece).wvi() as TextRange;
        }
        else
        {
            textRange = owner as TextRange;
        }
        Paragraph paragraph = textRange.fq();
        if (nestedInCell && owner is TextRange)
        {
            TableCell cell = paragraph.Owner as TableCell;
            tabStops.mi((double)(cell.ft as CellFormat3).jvr());
        }

        Section section = textRange.amu();
        // For multi-column sections, the widths and spaces of the first iiz() columns add up to an
        // offset; two columns of width 200 and space 20 give 440, which is added to every stop's
        // attributes.
        if (section != null && section.Columns.Count > 1 && csx() is LayoutContext && (csx() as LayoutContext).iiz() > 0)
        {
            int columnCount = (csx() as LayoutContext).iiz();
            float columnOffset = 0f;
            for (int i = 0; i < columnCount; i++)
            {
                columnOffset += section.Columns[i].Width + section.Columns[i].Space;
            }
            int tabCount = tabStops.ma.Count;
            for (int j = 0; j < tabCount; j++)
            {
                // If the two lists differ in length, every pass is skipped and no stop is moved.
                if (tabStops.mh().Count != tabStops.mg().Count)
                {
                    continue;
                }
                LayoutBreak.LayoutAttributes attributes = tabStops.mg()[j];
                float position;
                if (tabStops.mh()[j].Position != 0f)
                {
                    position = tabStops.mh()[j].Position;
                }
                else
                {
                    position = tabStops.mh()[j].DeletePosition / 20f;
                }
                attributes.ill(position + (float)tabStops.mi() + columnOffset);
            }
        }

        // Only a zero or negative first-line indent takes LeftIndent as the indent; a positive one
        // leaves it at zero.
        if (paragraph.Format.FirstLineIndent <= 0f)
        {
            indent = paragraph.Format.LeftIndent;
        }
        else
        {
            indent = 0f;
        }
        float tabWidth = (float)tabStops.mi((double)newPos, paragraph);
        // A tab that would cross the indent is cut to end on it; with indent 36, mi() 0, newPos 20
        // and width 30, the width becomes 16.
        if (newPos < indent + tabStops.mi()
            && tabWidth + newPos > indent + tabStops.mi()
            && paragraph.Format.FirstLineIndent != 0f)
        {
            tabWidth = indent - (newPos - (float)tabStops.mi());
        }
        // With the setting off, no stops and an indent, a short tab is stretched to reach it; with
        // newPos 10, width 12 and indent 36, the width becomes 26.
        if (!textRange.Document.Settings.drl().dui()
            && tabStops.ma.Count == 0
            && indent != 0f
            && newPos + tabWidth < indent + tabStops.mi())
        {
            tabWidth = indent - (newPos - (float)tabStops.mi());
        }
        // In a nested cell the width is capped at xne().Width, unless md is a Left stop at
        // position 0.
        if (nestedInCell && tabWidth > PageGeometry.xne().Width
            && (tabStops.md.ilk() != WelriTec.Documents.TabJustification.Left || tabStops.md.ilm() != 0f))
        {
            tabWidth = PageGeometry.xne().Width;
        }

        size.Width = tabWidth;
        WelriTec.Documents.TabJustification justification = tabStops.ml();
        if (justification == WelriTec.Documents.TabJustification.Centered
            || justification == WelriTec.Documents.TabJustification.Right
            || justification == WelriTec.Documents.TabJustification.Decimal)
        {
            // The run shows zero width when no qualifying run follows, yet the full tabWidth still
            // goes to the context and the LayoutBreak below.
            if (!HasFollowingTextRun())
            {
                size.Width = 0f;
            }
        }
        context.iip(tabWidth);
        tabStops.mi(tabWidth);
        // Once the tab end reaches md.ilm(), within comparer tolerance, md is passed to the
        // context.
        if (FloatComparer.aayf((double)(newPos + tabWidth), (double)tabStops.md.ilm()) >= 0)
        {
            context.iip(tabStops.md);
        }
    }

    /// <summary>
    /// Returns true if text matches any of three expressions, each built from ColumnCollection.b on
    /// every call, and stops at the first match.
    /// </summary>
    private bool MatchesPattern(string text)
    {
        Regex regex = new Regex(ColumnCollection.b("", 1));
        if (regex.IsMatch(text))
        {
            return true;
        }
        Regex regex2 = new Regex(ColumnCollection.b("", 1));
        Regex regex3 = new Regex(ColumnCollection.b("", 1));
        if (regex2.IsMatch(text))
        {
            return true;
        }
        return regex3.IsMatch(text);
    }

    /// <summary>
    /// Searches back from the owner for the nearest earlier TextRange whose layout item is a
    /// LayoutBreak, using index 0 if there is none, and measures the text from there to the owner.
    /// When that width is below iiy(), it is taken from extraWidth; with extraWidth 10, width 4 and
    /// ilm() 120, the rectangle moves to 126.
    /// </summary>
    private void ShiftToTabStop(ref RectangleF rect, ref float newPos, float extraWidth)
    {
        Paragraph ownerParagraph = (Owner as TextRange).OwnerParagraph;
        int index = ownerParagraph.ChildObjects.IndexOf(Owner as TextRange);
        int startIndex = 0;
        for (int i = index - 1; i >= 0; i--)
        {
            if (ownerParagraph.ChildObjects[i] is TextRange
                && ((LayoutItem)(ownerParagraph.ChildObjects[i] as IMeasurableShape)).__n6b86b273ff34fce19d6b804e() is LayoutBreak)
            {
                startIndex = i;
                break;
            }
        }
        float textWidth = csn().nvg(ownerParagraph, startIndex, index);
        LayoutContext context = LayoutServices as LayoutContext;
        if (textWidth < context.iiy())
        {
            extraWidth -= textWidth;
            newPos = context.iix().ilm() + extraWidth;
            rect.Width -= newPos - rect.X;
            rect.X = newPos;
            csz(rect);
        }
    }

    /// <summary>
    /// Finds the owner's TextRange in paragraph.Items by reference, then returns whether the next
    /// TextRange after it has a LayoutBreak layout item; other item types are passed over. The loop
    /// stops before the last item, so that item is never tested.
    /// </summary>
    private bool HasFollowingTextRun()
    {
        bool found = false;
        Paragraph paragraph = null;
        TextRange textRange = null;
        if (Owner is TextRange)
        {
            paragraph = (Owner as TextRange).OwnerParagraph;
            textRange = Owner as TextRange;
        }
        else if (Owner is TextPiece && (Owner as TextPiece).wvi() is TextRange)
        {
            paragraph = ((Owner as TextPiece).wvi() as TextRange).OwnerParagraph;
            textRange = (Owner as TextPiece).wvi() as TextRange;
        }
        if (paragraph == null || textRange == null)
        {
            return false;
        }
        for (int i = 0; i < paragraph.Items.Count - 1; i++)
        {
            ParagraphBase item = paragraph.Items[i];
            if (!found)
            {
                if ((object)item == (object)textRange)
                {
                    found = true;
                }
                continue;
            }
            TextRange nextRange = paragraph.Items[i] as TextRange;
            if (nextRange != null)
            {
                return ((LayoutItem)nextRange).__n6b86b273ff34fce19d6b804e() as LayoutBreak != null;
            }
        }
        return false;
    }

    /// <summary>
    /// Order matters: matching text returns true at once, room for tab stops returns false, and
    /// then either fit check returns false. Text owners next try FitsRemainingSpace, and bookmarks
    /// with the prefix name return false. Anything left returns true.
    /// </summary>
    internal bool ShouldKeepElement(SizeF rect)
    {
        bool fitsBounds = FitsWithinBounds(rect);
        if (ContainsTabText())
        {
            return true;
        }
        if (CanPlaceTabStops(rect.Width))
        {
            return false;
        }
        bool fits;
        // Pictures and OLE objects are measured with CanFitWithinBounds; every other owner uses
        // PageGeometry.xmt.
        if (Owner is DocPicture || Owner is DocOleObject)
        {
            fits = CanFitWithinBounds(rect);
        }
        else
        {
            fits = PageGeometry.xmt(rect);
        }
        if (fits || fitsBounds)
        {
            return false;
        }
        bool fitsRemaining = false;
        if (Owner is TextRange || Owner is TextPiece)
        {
            fitsRemaining = FitsRemainingSpace(rect);
        }
        if (fitsRemaining)
        {
            return false;
        }
        if (Owner is BookmarkStart && (Owner as BookmarkStart).Name.StartsWith(ColumnCollection.b("", 19)))
        {
            return false;
        }
        if (Owner is BookmarkEnd && (Owner as BookmarkEnd).Name.StartsWith(ColumnCollection.b("", 19)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks for the ColumnCollection.b string in TextRange.Text or TextPiece.wvg(); a null wvg()
    /// or any other owner type gives false.
    /// </summary>
    private bool ContainsTabText()
    {
        if (Owner is TextRange)
        {
            if ((Owner as TextRange).Text.Contains(ColumnCollection.b("", 3)))
            {
                return true;
            }
            if ((Owner as TextRange).Text.Contains(ColumnCollection.b("", 3)))
            {
                return true;
            }
        }
        if (!(Owner is TextPiece))
        {
            return false;
        }
        if ((Owner as TextPiece).wvg() == null)
        {
            return false;
        }
        if ((Owner as TextPiece).wvg().Contains(ColumnCollection.b("", 3)))
        {
            return true;
        }
        return (Owner as TextPiece).wvg().Contains(ColumnCollection.b("", 3));
    }
}
