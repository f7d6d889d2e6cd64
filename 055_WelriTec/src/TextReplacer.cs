/*
 * Runs regex find-and-replace over the text of paragraphs and inline structured document tag
 * content, then keeps the StartPos and TextLength of their child items in line with the edited
 * text. It also collapses, retargets or pastes over arrays of text selections. ReplaceInParagraph
 * and ReplaceInSdtContent walk the matches in order and adjust the text range that holds each
 * match and the range after it. They then shift the positions of every later item by the length
 * change. After that they search nested bodies, inline tags and hyperlink fields through the Items
 * helpers, which call back into ReplaceInSdtContent for each nested tag. The document's
 * ReplaceFirst flag cuts each of these loops short after a hit.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class TextReplacer
{
    /// <summary>
    /// Thread-static, so each thread sees its own instance, and the field starts null on every
    /// thread until GetInstance runs there.
    /// </summary>
    [ThreadStatic]
    public static TextReplacer Current;

    /// <summary>
    /// Creates the calling thread's instance on first use and returns the same one afterwards; no
    /// locking is involved because the field is per thread.
    /// </summary>
    public static TextReplacer GetInstance()
    {
        if (Current == null)
        {
            Current = new TextReplacer();
        }

        return Current;
    }

    /// <summary>
    /// Returns the number of regex matches in the paragraph text plus the hits found in nested
    /// items. With ReplaceFirst set, only the first match is rewritten, but the count from the text
    /// is still the full match count.
    /// </summary>
    public int ReplaceInParagraph(Paragraph paragraph, Regex pattern, string replacement)
    {
        int result = 0;
        string text = paragraph.Text;
        MatchCollection matchCollection = pattern.Matches(text);
        if (matchCollection.Count > 0)
        {
            int offset = 0;
            int delta = 0;
            int length = replacement.Length;
            int start = 0;
            int matchLength = 0;
            foreach (Match item in matchCollection)
            {
                // Match indexes refer to the original text, so the running offset moves them into
                // the already edited text. For example, with matches of length 5 at 2 and 10 and a
                // replacement of length 3, delta is -2 and the second start becomes 8.
                start = item.Index + offset;
                matchLength = item.Length;
                delta = length - item.Length;
                paragraph.ᜀ(start, matchLength, replacement);
                TextRange range = null;
                // The returned index and range describe the item found for position start + 1, and
                // later steps use them as the item holding the match.
                int index = dt.ᜀ(paragraph, start + 1, out range);
                int rangeEnd = range.StartPos + range.TextLength;
                range.SafeText = false;
                // When the range ends beyond the match, the whole match lies inside it and only
                // its length changes. For example, with StartPos 0, length 20 and a 5-character
                // match at 5 replaced by 3 characters, rangeEnd 20 > 10 and the length becomes 18.
                if (rangeEnd > start + matchLength)
                {
                    range.TextLength += delta;
                }
                else
                {
                    // Here the match runs to or past the end of this range, so the following text
                    // range (if any) is trimmed to start where the match ended.
                    TextRange nextRange = null;
                    FindFollowingRange(paragraph, start + matchLength, index + 1, out nextRange);
                    int matchEnd = start + matchLength;
                    if (nextRange != null)
                    {
                        // The next range loses the part the match covered and is placed after the
                        // replacement. For example, StartPos 8, length 6, matchEnd 10 and delta +2
                        // give length 4 and StartPos 12. The index then advances so the shift
                        // below skips this range.
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        index++;
                    }

                    // The range now stretches to the end of the replacement. For example, StartPos
                    // 3, matchEnd 10 and delta +2 give length 9.
                    range.TextLength = matchEnd + delta - range.StartPos;
                }

                // Every item after the adjusted ones moves by the same delta, so later positions
                // keep matching the edited text.
                ShiftStartPositions(paragraph, index + 1, delta);
                offset += delta;
                if (range != null)
                {
                    range.ᜱ();
                }

                if (paragraph.Document.ReplaceFirst)
                {
                    break;
                }
            }
        }

        result = matchCollection.Count;
        // Nested items are searched unless ReplaceFirst is set and the paragraph text already had
        // a match.
        if (!paragraph.Document.ReplaceFirst || result <= 0)
        {
            result += ReplaceInParagraphItems(paragraph, pattern, replacement);
        }

        return result;
    }

    /// <summary>
    /// Searches each item's nested content. Items yielding bodies add each body's count, inline
    /// tags recurse through ReplaceInSdtContent, and a hyperlink field is rewritten only when the
    /// item two siblings after it is a text range whose text already equals the replacement.
    /// </summary>
    private static int ReplaceInParagraphItems(Paragraph paragraph, Regex pattern, string replacement)
    {
        int num = 0;
        foreach (ParagraphBase item in paragraph.Items)
        {
            if (paragraph.Document.ReplaceFirst && num > 0)
            {
                break;
            }

            List<Body> list = dt.ᜀ(item);
            if (list.Count > 0)
            {
                foreach (Body body in list)
                {
                    num += body.ᜀ(pattern, replacement);
                    // This break only leaves the body loop; the check at the top of the outer loop
                    // then stops the item loop.
                    if (paragraph.Document.ReplaceFirst && num > 0)
                    {
                        break;
                    }
                }

                continue;
            }

            DocumentObjectType objectType = item.DocumentObjectType;
            if (objectType == DocumentObjectType.StructureDocumentTagInline)
            {
                num += ReplaceInSdtContent((item as StructureDocumentTagInline).SDTContent, pattern, replacement);
                continue;
            }

            if (objectType != DocumentObjectType.Field)
            {
                continue;
            }

            Field field = item as Field;
            if (field.Type == FieldType.FieldHyperlink && field.NextSibling != null && field.NextSibling.NextSibling is TextRange && (field.NextSibling.NextSibling as TextRange).Text == replacement)
            {
                field.Code = pattern.Replace(field.Code, replacement);
                // The new FieldValue is computed from field.Value, not from FieldValue, and each
                // matching field adds exactly one to the count.
                field.FieldValue = pattern.Replace(field.Value, replacement);
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Works like ReplaceInParagraph on inline tag content, reading ReplaceFirst from the owner
    /// paragraph's document, and it makes no ᜱ call on the range.
    /// </summary>
    internal static int ReplaceInSdtContent(SDTInlineContent content, Regex pattern, string replacement)
    {
        Paragraph ownerParagraph = content.OwnerParagraph;
        string text = content.Text;
        MatchCollection matchCollection = pattern.Matches(text);
        int num = 0;
        if (matchCollection.Count > 0)
        {
            int offset = 0;
            int delta = 0;
            int length = replacement.Length;
            int start = 0;
            int matchLength = 0;
            foreach (Match item in matchCollection)
            {
                start = item.Index + offset;
                matchLength = item.Length;
                delta = length - item.Length;
                content.ᜀ(start, matchLength, replacement);
                TextRange range = null;
                int index = dt.ᜀ(content, start + 1, out range);
                int rangeEnd = range.StartPos + range.TextLength;
                range.SafeText = false;
                // Unlike the paragraph version, the replacement also stays inside the range when
                // its next sibling is not a text range, so non-text items are never treated as the
                // following range.
                if (rangeEnd > start + matchLength || (range.NextSibling != null && range.NextSibling.DocumentObjectType != DocumentObjectType.TextRange))
                {
                    range.TextLength += delta;
                }
                else
                {
                    TextRange nextRange = null;
                    FindFollowingRange(content, start + matchLength, index + 1, out nextRange);
                    int matchEnd = start + matchLength;
                    if (nextRange != null)
                    {
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        index++;
                    }

                    range.TextLength = matchEnd + delta - range.StartPos;
                }

                ShiftStartPositions(content, index + 1, delta);
                offset += delta;
                if (ownerParagraph.Document.ReplaceFirst)
                {
                    break;
                }
            }
        }

        num = matchCollection.Count;
        if (!ownerParagraph.Document.ReplaceFirst || num <= 0)
        {
            num += ReplaceInSdtItems(content, pattern, replacement);
        }

        return num;
    }

    /// <summary>
    /// Mirrors ReplaceInParagraphItems over the items of inline tag content, recursing into nested
    /// inline tags.
    /// </summary>
    private static int ReplaceInSdtItems(SDTInlineContent content, Regex pattern, string replacement)
    {
        int num = 0;
        Paragraph ownerParagraph = content.OwnerParagraph;
        foreach (ParagraphBase item in content.Items)
        {
            if (ownerParagraph.Document.ReplaceFirst && num > 0)
            {
                break;
            }

            List<Body> list = dt.ᜀ(item);
            if (list.Count > 0)
            {
                foreach (Body body in list)
                {
                    num += body.ᜀ(pattern, replacement);
                    if (ownerParagraph.Document.ReplaceFirst && num > 0)
                    {
                        break;
                    }
                }

                continue;
            }

            DocumentObjectType objectType = item.DocumentObjectType;
            if (objectType == DocumentObjectType.StructureDocumentTagInline)
            {
                num += ReplaceInSdtContent((item as StructureDocumentTagInline).SDTContent, pattern, replacement);
                continue;
            }

            if (objectType != DocumentObjectType.Field)
            {
                continue;
            }

            Field field = item as Field;
            if (field.Type == FieldType.FieldHyperlink && field.NextSibling != null && field.NextSibling.NextSibling is TextRange && (field.NextSibling.NextSibling as TextRange).Text == replacement)
            {
                field.Code = pattern.Replace(field.Code, replacement);
                field.FieldValue = pattern.Replace(field.Value, replacement);
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Null or empty input does nothing. Selections from the last down to index 1 each get ᜄ, and
    /// any owner paragraph left with no items is removed; only the first selection receives the
    /// text, through a single range.
    /// </summary>
    internal void SetSelectionsText(TextSelection[] selections, string text)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }

        for (int num = selections.Length - 1; num > 0; num--)
        {
            TextSelection textSelection = selections[num];
            textSelection.ᜄ();
            RemoveEmptyParagraph(textSelection);
        }

        TextSelection firstSelection = selections[0];
        TextRange asOneRange = firstSelection.GetAsOneRange();
        asOneRange.Text = text;
    }

    /// <summary>
    /// Walks selections from last to first. Later ones are treated as in SetSelectionsText, and the
    /// index that ᜄ returns for the first selection becomes the insert position for target. The
    /// target goes into the selection's inline tag content when it has one, otherwise into its
    /// paragraph, always with a null character format.
    /// </summary>
    internal void ApplySelectionsTo(TextSelection[] selections, TextSelection target)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }

        for (int num = selections.Length - 1; num >= 0; num--)
        {
            TextSelection textSelection = selections[num];
            int index = textSelection.ᜄ();
            if (num != 0)
            {
                RemoveEmptyParagraph(textSelection);
            }
            else
            {
                Paragraph ownerParagraph = textSelection.OwnerParagraph;
                CharacterFormat characterFormat = null;
                if (textSelection.OwnerSDTInlineContent != null)
                {
                    target.ᜀ(textSelection.OwnerSDTInlineContent, index, false, characterFormat);
                }
                else
                {
                    target.ᜀ(ownerParagraph, index, false, characterFormat);
                }
            }
        }
    }

    /// <summary>
    /// Same walk as ApplySelectionsTo, but the body part is pasted into the first selection's owner
    /// text body at the ស() value of its paragraph and the index from ᜄ.
    /// </summary>
    internal void PasteSelections(TextSelection[] selections, TextBodyPart bodyPart)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }

        for (int num = selections.Length - 1; num >= 0; num--)
        {
            TextSelection textSelection = selections[num];
            int index = textSelection.ᜄ();
            if (num != 0)
            {
                RemoveEmptyParagraph(textSelection);
            }
            else
            {
                Paragraph ownerParagraph = textSelection.OwnerParagraph;
                bodyPart.PasteAt(ownerParagraph.OwnerTextBody, ownerParagraph.ស(), index);
            }
        }
    }

    /// <summary>
    /// The paragraph is removed only when it has no items at all; a paragraph that still holds
    /// anything stays.
    /// </summary>
    private void RemoveEmptyParagraph(TextSelection selection)
    {
        Paragraph ownerParagraph = selection.OwnerParagraph;
        if (ownerParagraph.Items.Count == 0)
        {
            ownerParagraph.RemoveSelf();
        }
    }

    private void FindFollowingRange(Paragraph paragraph, int position, int startIndex, out TextRange textRange)
    {
        FindFollowingRange(paragraph.Items, position, startIndex, out textRange);
    }

    private static void FindFollowingRange(SDTInlineContent content, int position, int startIndex, out TextRange textRange)
    {
        FindFollowingRange(content.Items, position, startIndex, out textRange);
    }

    /// <summary>
    /// Scans from startIndex for the text range that reaches past position and returns it, calling
    /// ᜀ on the items it passes over. Bookmark starts and ends are passed over, while any other
    /// non-text item ends the search with null. A range ending exactly at position yields the item
    /// now at that index if it is a text range, else null.
    /// </summary>
    private static void FindFollowingRange(ParagraphItemCollection items, int position, int startIndex, out TextRange textRange)
    {
        int endPos = 0;
        bool endsAtPosition = false;
        textRange = null;
        int index = startIndex;
        while (index < items.Count)
        {
            textRange = items[index] as TextRange;
            if (textRange != null)
            {
                endPos = textRange.StartPos + textRange.TextLength;
                if (endPos > position)
                {
                    return;
                }

                if (endPos == position)
                {
                    endsAtPosition = true;
                }
            }
            else if (!(items[index] is BookmarkEnd) && !(items[index] is BookmarkStart))
            {
                return;
            }

            items.ᜀ(index);
            if (endsAtPosition)
            {
                textRange = index < items.Count ? items[index] as TextRange : null;
                return;
            }
        }
    }

    private void ShiftStartPositions(Paragraph paragraph, int startIndex, int delta)
    {
        ShiftStartPositions(paragraph.Items, startIndex, delta);
    }

    private static void ShiftStartPositions(SDTInlineContent content, int startIndex, int delta)
    {
        ShiftStartPositions(content.Items, startIndex, delta);
    }

    /// <summary>
    /// Adds delta to StartPos of every item from startIndex to the end; a startIndex at or past
    /// Count changes nothing.
    /// </summary>
    private static void ShiftStartPositions(ParagraphItemCollection items, int startIndex, int delta)
    {
        for (int i = startIndex; i < items.Count; i++)
        {
            ParagraphBase paragraphBase = items[i];
            paragraphBase.StartPos += delta;
        }
    }
}
