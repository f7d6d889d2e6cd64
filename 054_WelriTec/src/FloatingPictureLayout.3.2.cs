/*
 * Moves trailing content off a line that has just been split, when the text left over for the next
 * piece starts with closing punctuation, so that the punctuation follows some carried word, digits
 * or element instead of opening the remainder. RebalanceLastElement picks the last box on the
 * current line and hands text to SplitTrailingText, which replaces a whole text range's box, or to
 * CarryOverTrailingText, which trims an existing piece in place. All of them share State,
 * Remainder, Rule.CurrentBox and Rule.ElementIndex. The remaining helpers walk the document tree
 * for owner sections, text box nesting and neighbouring text ranges.
 */
using System;
using System.Drawing;
using Spire.Layouting;

internal partial class FloatingPictureLayout : TableLayoutBase
{
    #region Handle the reminds

    private void RebalanceLastElement()
    {
        // Acts only right after a split, and only when the remainder is a text piece whose first
        // character is closing punctuation.
        if (State != global::LayoutState.Splitted || Remainder == null)
        {
            return;
        }

        string remainderText = (Remainder as TextPiece).Text;
        if (string.IsNullOrEmpty(remainderText) || !PunctuationRules.IsClosingPunctuation(remainderText[0]))
        {
            return;
        }

        LayoutBox3 lastEle;
        // An empty line leaves only the pending box as a candidate, and only if it is a text
        // piece.
        if (Rule.CurrentBox.Children.Count <= 0)
        {
            if (PendingBox.Container is TextPiece)
            {
                CarryOverTrailingText(PendingBox);
            }
            return;
        }

        // A pending box with empty text contributes nothing, so the last laid-out child is used
        // instead.
        if (string.IsNullOrEmpty((PendingBox.Container as TextPiece).Text))
        {
            lastEle = Rule.CurrentBox.Children.GetLast();
        }
        else
        {
            lastEle = PendingBox;
        }

        if (lastEle.Container is ITextSource)
        {
            if (lastEle.Container is WelriTec.Fields.TextRange)
            {
                SplitTrailingText(lastEle);
            }
            else if (lastEle.Container is TextPiece)
            {
                CarryOverTrailingText(lastEle);
            }
            return;
        }

        // Bookmark markers have no width to carry; each is popped, the line width refitted and
        // ElementIndex stepped back so it is laid out again, stopping early if the line empties.
        while (lastEle.Container is WelriTec.BookmarkEnd || lastEle.Container is WelriTec.BookmarkStart)
        {
            Rule.CurrentBox.Children.RemoveAt(Rule.CurrentBox.Children.Count - 1);
            Rule.CurrentBox.FitWidthToChildren();
            Rule.ElementIndex--;
            if (Rule.CurrentBox.Children.Count <= 0)
            {
                return;
            }
            lastEle = Rule.CurrentBox.Children.GetLast();
        }

        bool isInline = (lastEle.Container is WelriTec.Fields.DocPicture && (lastEle.Container as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            || (lastEle.Container is WelriTec.Fields.TextBox && (lastEle.Container as WelriTec.Fields.TextBox).Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline);

        // After bookmarks are skipped, the new last box may be text, so it goes through the same
        // split or carry-over paths as above.
        if (!isInline && lastEle.Container is ITextSource)
        {
            if (lastEle.Container is WelriTec.Fields.TextRange)
            {
                SplitTrailingText(lastEle);
            }
            else if (lastEle.Container is TextPiece)
            {
                CarryOverTrailingText(lastEle);
            }
            return;
        }

        // An inline picture or text box, or any other non-text element, moves whole to the next
        // line and becomes the remainder reference.
        Rule.CurrentBox.Children.RemoveAt(Rule.CurrentBox.Children.Count - 1);
        Rule.CurrentBox.FitWidthToChildren();
        Rule.ElementIndex--;
        Remainder = lastEle.Container;
        State = global::LayoutState.Splitted;
    }

    private void SplitTrailingText(LayoutBox3 box)
    {
        WelriTec.Fields.TextRange range = box.Container as WelriTec.Fields.TextRange;
        string text = range.Text;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Ansi text with two or more words carries its last word. For "see the end" the head is
        // "see the " and the tail is "end".
        string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        ITextSource[] parts;
        if (words.Length > 1 && range.CharacterCategory == WelriTec.CharFormatCharacterCategory.Ansi)
        {
            string lastWord = words[words.Length - 1];
            parts = new ITextSource[2]
            {
                new TextPiece((ITextShape)range, text.Substring(0, text.LastIndexOf(lastWord))),
                new TextPiece((ITextShape)range, lastWord)
            };
        }
        else
        {
            // Otherwise, count grows over trailing closing punctuation and digits, and the tail
            // also takes the first character that stops the loop. For "abc12" count ends at 3,
            // giving head "ab" and tail "c12".
            int count = 1;
            while (count < text.Length
                && (PunctuationRules.IsClosingPunctuation(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
            {
                count++;
            }
            parts = new ITextSource[2]
            {
                new TextPiece((ITextShape)range, text.Substring(0, text.Length - count)),
                new TextPiece((ITextShape)range, text.Substring(text.Length - count))
            };
        }

        // The head keeps the box origin, and its width is reduced by the measured width of the
        // tail.
        RectangleF rectangleF = box.Bounds;
        float width = parts[1].Measure(Measurer).Width;
        Rule.CurrentBox.Children[Rule.CurrentBox.Children.Count - 1] = new LayoutBox3((LayoutItem)parts[0]);
        Rule.CurrentBox.Children[Rule.CurrentBox.Children.Count - 1].Bounds = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - width, rectangleF.Height);
        // The replaced box is laid out again. Its tail replaces the previous Remainder instead of
        // being joined to it.
        Rule.ElementIndex--;
        Remainder = parts[1];
        State = global::LayoutState.Splitted;
    }

    private void CarryOverTrailingText(LayoutBox3 box)
    {
        TextPiece piece = box.Container as TextPiece;
        string text = piece.Text;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        RectangleF rectangleF = box.Bounds;
        string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string carried;
        if (words.Length > 1 && (piece.Source as WelriTec.Fields.TextRange).CharacterCategory == WelriTec.CharFormatCharacterCategory.Ansi)
        {
            string lastWord = words[words.Length - 1];
            piece.Text = text.Substring(0, text.LastIndexOf(lastWord));
            carried = lastWord;
        }
        else
        {
            int count = 1;
            while (count < text.Length
                && (PunctuationRules.IsClosingPunctuation(text[text.Length - count]) || char.IsDigit(text[text.Length - count])))
            {
                count++;
            }
            // If the scan reaches the first character (for example "12" or a single character),
            // nothing is carried and the piece keeps its whole text.
            if (count == text.Length)
            {
                count = 0;
            }
            piece.Text = text.Substring(0, text.Length - count);
            carried = text.Substring(text.Length - count);
        }

        // num is the old width minus the trimmed width, so the new box width equals the measured
        // width of the trimmed text.
        float num = rectangleF.Width - piece.Measure(Measurer).Width;
        box.Bounds = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - num, rectangleF.Height);
        // The carried text is prepended to the existing remainder text. ElementIndex is not
        // changed because the trimmed piece stays on the line.
        Remainder = new TextPiece(piece.Source, string.Concat(carried, (Remainder as TextPiece).Text));
        State = global::LayoutState.Splitted;
    }

    /// <summary>
    /// Walks up through the tables that own cells until it finds a text box table or a table that
    /// is not inside a cell.
    /// </summary>
    private bool IsNestedInTextBox(WelriTec.Table table)
    {
        if (table.IsTextBox)
        {
            return true;
        }
        if (table.IsInCell)
        {
            return IsNestedInTextBox((table.Owner as WelriTec.TableCell).OwnerRow.OwnerTable);
        }
        return false;
    }

    #endregion

    #region Handle the remind splited

    /// <summary>
    /// The search starts at the parent, so a Section passed in is not returned for itself. Null
    /// means no ancestor is a Section.
    /// </summary>
    private WelriTec.Section GetOwnerSection(WelriTec.DocumentObject documentObject)
    {
        WelriTec.DocumentObject owner = documentObject.Owner;
        while (owner != null)
        {
            if (owner is WelriTec.Section)
            {
                return owner as WelriTec.Section;
            }
            owner = owner.Owner;
        }
        return null;
    }

    /// <summary>
    /// Returns true only for non-empty text in which every character is punctuation. Null, empty or
    /// any other character gives false.
    /// </summary>
    private bool ContainsNonPunctuation(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsPunctuation(text[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Skips siblings until the end, a Break or a plain text range. An end or a Break gives null.
    /// </summary>
    private WelriTec.Fields.TextRange FindNextTextRange(WelriTec.Interface.IDocumentObject documentObject)
    {
        while (documentObject != null)
        {
            WelriTec.Interface.IDocumentObject next = documentObject.NextSibling;
            if (next == null
                || next.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break
                || (next is WelriTec.Fields.TextRange && (next as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange))
            {
                return next as WelriTec.Fields.TextRange;
            }
            documentObject = next;
        }
        return null;
    }

    /// <summary>
    /// steps is added to, not reset, and counts only the siblings skipped, not the one returned.
    /// </summary>
    private WelriTec.Fields.TextRange FindPreviousTextRange(WelriTec.Interface.IDocumentObject documentObject, ref int steps)
    {
        while (documentObject != null)
        {
            WelriTec.Interface.IDocumentObject previous = documentObject.PreviousSibling;
            if (previous == null
                || previous.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break
                || (previous is WelriTec.Fields.TextRange && (previous as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange))
            {
                return previous as WelriTec.Fields.TextRange;
            }
            documentObject = previous;
            steps++;
        }
        return null;
    }

    #endregion
}
