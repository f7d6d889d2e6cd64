/*
 * Pulls the tail of a split line back when the pending remainder in oxq starts with closing
 * punctuation, so that punctuation is not left to begin the next line on its own.
 * RemoveTrailingElement decides what to pull back from the children of GetHandler().oyh().
 * SplitTrailingWord and SplitTrailingText cut one element's text into a head that stays and a tail
 * that joins oxq. Each path that changes the line sets oxp to LayoutState.Splitted. The remaining
 * helpers walk document ownership and sibling chains to find tables, sections, paragraphs and
 * neighbouring text ranges.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

namespace WelriTec
{
    internal partial class BookmarkLayoutChecker : LayoutBase2
    {
        /// <summary>
        /// Acts only when the line has already split and the pending oxq is a FieldResult whose
        /// text starts with closing punctuation. The elements and words pulled back by the methods
        /// below then move into oxq.
        /// </summary>
        private void RemoveTrailingElement()
        {
            if (oxp != LayoutState.Splitted)
                return;
            if (oxq == null)
                return;
            if (string.IsNullOrEmpty((oxq as FieldResult).mmn()))
                return;
            if (!TextPunctuation.IsClosingPunctuation((oxq as FieldResult).mmn()[0]))
                return;

            // With no children in the line there is nothing to remove, so at most the current
            // context is split.
            if (GetHandler().oyh().Children().Count <= 0)
            {
                if (CurrentLayoutContext.Owner() is FieldResult)
                    SplitTrailingText(CurrentLayoutContext);
                return;
            }

            LayoutItem item;
            // If the current field's text is empty, the candidate is the child returned by ivg()
            // instead of the current context.
            if (string.IsNullOrEmpty((CurrentLayoutContext.Owner() as FieldResult).mmn()))
                item = GetHandler().oyh().Children().ivg();
            else
                item = CurrentLayoutContext;

            // Plain text items are split rather than moved. Other ColumnLayoutInfo owners return
            // here unchanged.
            if (item.Owner() is ColumnLayoutInfo)
            {
                if (item.Owner() is TextRange)
                    SplitTrailingWord(item);
                else if (item.Owner() is FieldResult)
                    SplitTrailingText(item);
                return;
            }

            // Bookmark markers have nothing to carry, so they are dropped one at a time. Each drop
            // recomputes the total width and lowers the value read by oze() by one. At least one
            // child is always kept.
            while ((item.Owner() is BookmarkEnd || item.Owner() is BookmarkStart) && GetHandler().oyh().Children().Count > 1)
            {
                GetHandler().oyh().Children().ivh(GetHandler().oyh().Children().Count - 1);
                GetHandler().oyh().ComputeTotalWidth();
                FloatingObjectLayouter handler = GetHandler();
                handler.ozf(handler.oze() - 1);
                item = GetHandler().oyh().Children().ivg();
            }

            // Pictures and text boxes count as inline only with TextWrappingStyle.Inline.
            bool isInline = false;
            if (item.Owner() is DocPicture)
                isInline = (item.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline;
            else if (item.Owner() is TextBox)
                isInline = (item.Owner() as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline;

            // Text items, and a line left with a single child, are split instead of moved, so the
            // line never ends up empty.
            if ((!isInline && item.Owner() is ColumnLayoutInfo) || GetHandler().oyh().Children().Count <= 1)
            {
                if (item.Owner() is TextRange)
                    SplitTrailingWord(item);
                else if (item.Owner() is FieldResult)
                    SplitTrailingText(item);
                return;
            }

            // The whole element moves to the next line: it becomes the new oxq, replacing the
            // earlier pending remainder.
            GetHandler().oyh().Children().ivh(GetHandler().oyh().Children().Count - 1);
            GetHandler().oyh().ComputeTotalWidth();
            FloatingObjectLayouter layouter = GetHandler();
            layouter.ozf(layouter.oze() - 1);
            oxq = item.Owner();
            oxp = LayoutState.Splitted;
        }

        private void SplitTrailingWord(LayoutItem item)
        {
            TextRange textRange = item.Owner() as TextRange;
            string text = textRange.Text;
            if (string.IsNullOrEmpty(text))
                return;

            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            ColumnLayoutInfo[] parts;
            // Spaced ASCII text splits before its last word. For example, "see the end" gives head
            // "see the " and tail "end".
            if (words.Length > 1 && textRange.CharacterCategory == CharacterCategory.Ascii)
            {
                parts = new ColumnLayoutInfo[]
                {
                    new FieldResult((DocumentNode2)textRange, text.Substring(0, text.LastIndexOf(words[words.Length - 1]))),
                    new FieldResult((DocumentNode2)textRange, words[words.Length - 1])
                };
            }
            else
            {
                // Otherwise the tail is the run of closing punctuation and digits at the end, plus
                // the character before it. For "abc12)", count climbs to 4, so the tail is "c12)"
                // and the head is "ab".
                int count = 1;
                while (count < text.Length
                    && (TextPunctuation.IsClosingPunctuation(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
                {
                    count++;
                }
                parts = new ColumnLayoutInfo[]
                {
                    new FieldResult((DocumentNode2)textRange, text.Substring(0, text.Length - count)),
                    new FieldResult((DocumentNode2)textRange, text.Substring(text.Length - count))
                };
            }

            RectangleF box = item.Box();
            // The head keeps the old box minus the width measured for the tail part.
            SizeF size = parts[1].__nd4735e3a265e16eee03f5971(oyg());
            float width = size.Width;
            // ivh and ivk are called on the last index to put the head item in place of the last
            // child and give it the narrowed box.
            GetHandler().oyh().Children().ivh(GetHandler().oyh().Children().Count - 1, new LayoutItem((DocumentElement2)parts[0]));
            GetHandler().oyh().Children().ivk(GetHandler().oyh().Children().Count - 1).Box(new RectangleF(box.X, box.Y, box.Width - width, box.Height));
            FloatingObjectLayouter handler = GetHandler();
            handler.ozf(handler.oze() - 1);
            // Unlike SplitTrailingText, the tail replaces oxq rather than being joined to it.
            oxq = parts[1];
            oxp = LayoutState.Splitted;
        }

        private void SplitTrailingText(LayoutItem item)
        {
            FieldResult field = item.Owner() as FieldResult;
            string text = field.mmn();
            if (string.IsNullOrEmpty(text))
                return;

            RectangleF box = item.Box();
            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string head;
            string tail;
            // The split rule matches SplitTrailingWord, with one difference: if the whole text is
            // digits or punctuation, count drops to 0 and nothing is split. For example, "12"
            // keeps head "12" and an empty tail.
            if (words.Length > 1 && (field.mmo() as TextRange).CharacterCategory == CharacterCategory.Ascii)
            {
                tail = words[words.Length - 1];
                head = text.Substring(0, text.LastIndexOf(tail));
            }
            else
            {
                int count = 1;
                while (count < text.Length
                    && (TextPunctuation.IsClosingPunctuation(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
                {
                    count++;
                }
                if (count == text.Length)
                    count = 0;
                head = text.Substring(0, text.Length - count);
                tail = text.Substring(text.Length - count);
            }

            // The field is cut to its head and measured again, and the box shrinks by the width
            // lost. The box width then equals the new measured width.
            field.mmn(head);
            float width = box.Width;
            SizeF size = field.__nd4735e3a265e16eee03f5971(oyg());
            float shrink = width - size.Width;
            item.Box(new RectangleF(box.X, box.Y, box.Width - shrink, box.Height));
            // The tail is put in front of the pending text, so for tail "end" and pending ")" the
            // new oxq holds "end)".
            oxq = new FieldResult(field.mmo(), string.Concat(tail, (oxq as FieldResult).mmn()));
            oxp = LayoutState.Splitted;
        }

        /// <summary>
        /// Returns true when the table, or any table reached by climbing through enclosing cells,
        /// is marked IsTextBox.
        /// </summary>
        private bool IsNestedTable(Table table)
        {
            bool result = false;
            if (table.IsTextBox)
                result = true;
            else if (table.IsInCell)
                result = IsNestedTable((table.Owner as TableCell).OwnerRow.OwnerTable);
            return result;
        }

        private Section FindOwnerSection(DocumentObject obj)
        {
            // The search starts at the owner, so a Section passed in is not returned itself. Null
            // means no Section encloses the object.
            DocumentObject owner = obj.Owner;
            while (owner != null)
            {
                if (owner is Section)
                    return owner as Section;
                owner = owner.Owner;
            }
            return null;
        }

        private Paragraph GetOwnerParagraph(LayoutElement element)
        {
            Paragraph paragraph = null;
            TextRange textRange = null;

            // Text ranges, including those wrapped by a FieldResult, resolve through
            // OwnerParagraph first and then OwnerEmptyParagraph. Other ParagraphBase elements use
            // their own OwnerParagraph.
            if (element is TextRange)
            {
                textRange = element as TextRange;
            }
            else if (element is FieldResult && (element as FieldResult).mmo() is TextRange)
            {
                textRange = (element as FieldResult).mmo() as TextRange;
            }
            else if (element is ParagraphBase)
            {
                paragraph = (element as ParagraphBase).OwnerParagraph;
            }

            if (textRange != null)
            {
                if (textRange.OwnerParagraph != null)
                    paragraph = textRange.OwnerParagraph;
                else if (textRange.OwnerEmptyParagraph != null)
                    paragraph = textRange.OwnerEmptyParagraph;
            }
            return paragraph;
        }

        /// <summary>
        /// Returns true only when the string is non-empty and every character is punctuation, so
        /// "a." gives false.
        /// </summary>
        private bool ContainsPunctuation(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (char ch in text)
            {
                if (!char.IsPunctuation(ch))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first sibling that is a TextRange, or before a Break or the end of the
        /// chain. In the last two cases the cast returns null.
        /// </summary>
        private TextRange GetNextTextRange(IDocumentObject obj)
        {
            while (obj != null
                && obj.NextSibling != null
                && obj.NextSibling.DocumentObjectType != DocumentObjectType.Break)
            {
                TextRange next = obj.NextSibling as TextRange;
                if (next != null && next.DocumentObjectType == DocumentObjectType.TextRange)
                    break;
                obj = obj.NextSibling;
            }
            if (obj == null)
                return null;
            return obj.NextSibling as TextRange;
        }

        /// <summary>
        /// Mirrors GetNextTextRange going backwards. Each sibling passed over adds one to skipped,
        /// which the caller must initialise.
        /// </summary>
        private TextRange GetPreviousTextRange(IDocumentObject obj, ref int skipped)
        {
            while (obj != null
                && obj.PreviousSibling != null
                && obj.PreviousSibling.DocumentObjectType != DocumentObjectType.Break)
            {
                TextRange previous = obj.PreviousSibling as TextRange;
                if (previous != null && previous.DocumentObjectType == DocumentObjectType.TextRange)
                    break;
                obj = obj.PreviousSibling;
                skipped++;
            }
            if (obj == null)
                return null;
            return obj.PreviousSibling as TextRange;
        }
    }
}
