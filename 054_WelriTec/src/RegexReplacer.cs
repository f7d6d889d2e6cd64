/*
 * Performs regular-expression replacement inside paragraph text and inline structured-document-tag
 * content, and replaces, retypes or pastes over sets of text selections. For each match the text
 * is rewritten first, then the run holding the match is resized, runs the match fully covers are
 * removed, and every later item's StartPos is shifted by the difference between replacement and
 * match length. A running offset maps match indices, taken from the unedited text, onto the edited
 * text. After the text pass, nested bodies, nested tag content and hyperlink fields of the same
 * container are searched too. When the document's ReplaceFirst flag is set, each pass stops after
 * its first hit.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
internal class RegexReplacer
{
    /// <summary>
    /// Thread-static, so each thread lazily gets its own instance through get_Instance; read
    /// directly, the field is null on a thread until get_Instance has run there.
    /// </summary>
    [ThreadStatic] public static RegexReplacer Instance;
    public static RegexReplacer get_Instance()
    {
        if (Instance == null) Instance = new RegexReplacer();
        return Instance;
    }
    public int ReplaceInParagraph(WelriTec.Documents.Paragraph paragraph, Regex regex, string replacement)
    {
        ParagraphItemCollection items = paragraph.Items;
        // Matches are found once on this snapshot of the text, so the positions of later matches
        // must be corrected by the offset below as earlier replacements change the length.
        string text = paragraph.Text;
        MatchCollection matches = regex.Matches(text);
        if (matches.Count > 0)
        {
            int offset = 0;
            int replacementLength = replacement.Length;
            foreach (Match match in matches)
            {
                // Example: replacing a 3-character match at index 5 with 5 characters gives delta
                // 2, so a second match found at index 10 is edited at 12.
                int matchStart = match.Index + offset;
                int matchLength = match.Length;
                int delta = replacementLength - match.Length;
                paragraph.adly(matchStart, matchLength, replacement);
                TextRange textRange = null;
                ParagraphBase item;
                // The item is looked up at position matchStart + 1; it may be a text range or a
                // break, and in the break case the break's own text range is the one resized.
                int itemIndex = ParagraphUtil.eds(paragraph, matchStart + 1, out item);
                if (item is TextRange)
                {
                    textRange = (TextRange)item;
                }
                else if (item is Break)
                {
                    textRange = ((Break)item).TextRange;
                }
                int rangeEnd = textRange.StartPos + textRange.TextLength;
                textRange.SafeText = false;
                // The match runs at least to the end of this range, so it spills into later items.
                // Example: range at 0 with length 6, match at 4 with length 5 (end 9), replacement
                // of 2 (delta -3): a next range at 6 with length 10 becomes length 7 at StartPos
                // 6, and this range becomes length 6, wholly holding the replacement.
                if (rangeEnd <= matchStart + matchLength)
                {
                    ParagraphBase nextItem;
                    this.RemoveCoveredItems(paragraph, matchStart + matchLength, itemIndex + 1, out nextItem);
                    int matchEnd = matchStart + matchLength;
                    if (nextItem is TextRange)
                    {
                        TextRange nextRange = (TextRange)nextItem;
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        // The next range has just been given its final StartPos, so the index is
                        // advanced to keep the shift below from moving it a second time.
                        itemIndex++;
                    }
                    textRange.TextLength = matchEnd + delta - textRange.StartPos;
                }
                else
                {
                    // The match ends inside this range, so only its length changes by delta.
                    textRange.TextLength += delta;
                }
                this.ShiftStartPositions(paragraph, itemIndex + 1, delta);
                offset += delta;
                // A match that started in a break leaves the break replaced, in the same child
                // slot, by a new text range that takes the break's StartPos, the replacement's
                // length and the break's character format.
                if (item is Break)
                {
                    int breakIndex = paragraph.ChildObjects.IndexOf(item);
                    TextRange newRange = new TextRange(textRange.Document);
                    newRange.StartPos = item.StartPos;
                    newRange.TextLength = replacement.Length;
                    newRange.CharacterFormat.ApplyBase(item.CharacterFormat.jct());
                    paragraph.ChildObjects.InnerList.RemoveAt(breakIndex);
                    paragraph.ChildObjects.InnerList.Insert(breakIndex, newRange);
                    newRange.aok(paragraph);
                    textRange = newRange;
                }
                else if (textRange != null
                    && textRange.DocumentObjectType == DocumentObjectType.TextRange
                    && textRange.Text == BookmarkStart.b("" , 1))
                {
                    int rangeIndex = paragraph.ChildObjects.IndexOf(textRange);
                    Break lineBreak = new Break(textRange.Document);
                    lineBreak.StartPos = textRange.StartPos;
                    paragraph.ChildObjects.InnerList.RemoveAt(rangeIndex);
                    paragraph.ChildObjects.InnerList.Insert(rangeIndex, lineBreak);
                    lineBreak.aok(paragraph);
                }
                if (textRange != null)
                {
                    textRange.kh();
                }
                if (paragraph.Document.ReplaceFirst)
                {
                    break;
                }
            }
        }
        // The result is the number of matches found in the text, plus any from the field pass,
        // which runs unless ReplaceFirst is set and a text match was already found.
        int count = matches.Count;
        if (!paragraph.Document.ReplaceFirst || count <= 0)
        {
            count += ReplaceInParagraphFields(paragraph, regex, replacement);
        }
        return count;
    }
    /// <summary>
    /// Walks the paragraph's items, passing nested bodies to their own replacement and inline tags
    /// to ReplaceInSdtContent, and stops early under ReplaceFirst once anything is counted.
    /// </summary>
    private static int ReplaceInParagraphFields(WelriTec.Documents.Paragraph paragraph, Regex regex, string replacement)
    {
        int count = 0;
        foreach (ParagraphBase item in paragraph.Items)
        {
            if (paragraph.Document.ReplaceFirst && count > 0)
            {
                break;
            }
            List<Body> bodies = ParagraphUtil.eds(item);
            if (bodies.Count > 0)
            {
                foreach (Body body in bodies)
                {
                    count += body.ato(regex, replacement);
                    if (paragraph.Document.ReplaceFirst && count > 0)
                    {
                        break;
                    }
                }
                continue;
            }
            DocumentObjectType type = item.DocumentObjectType;
            if (type == DocumentObjectType.StructureDocumentTagInline)
            {
                count += ReplaceInSdtContent(((StructureDocumentTagInline)item).SDTContent, regex, replacement);
                continue;
            }
            if (type != DocumentObjectType.Field)
            {
                continue;
            }
            Field field = (Field)item;
            if (field.Type != FieldType.FieldHyperlink || field.NextSibling == null)
            {
                continue;
            }
            // A hyperlink field is only touched when the text range two siblings after it already
            // reads exactly the replacement, so its code and value are then rewritten with the
            // same regex.
            TextRange displayRange = field.NextSibling.NextSibling as TextRange;
            if (displayRange == null || displayRange.Text != replacement)
            {
                continue;
            }
            bool counted = false;
            if (!string.IsNullOrEmpty(field.Code))
            {
                field.Code = regex.Replace(field.Code, replacement);
                count++;
                counted = true;
            }
            if (string.IsNullOrEmpty(field.Value))
            {
                continue;
            }
            field.FieldValue = regex.Replace(field.Value, replacement);
            // A field whose code and value both change still counts once.
            if (!counted)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Mirrors ReplaceInParagraph for inline tag content, without the break handling; ReplaceFirst
    /// is read from the owning paragraph's document.
    /// </summary>
    internal static int ReplaceInSdtContent(SDTInlineContent content, Regex regex, string replacement)
    {
        WelriTec.Documents.Paragraph ownerParagraph = content.OwnerParagraph;
        ParagraphItemCollection items = content.Items;
        string text = content.Text;
        MatchCollection matches = regex.Matches(text);
        if (matches.Count > 0)
        {
            int offset = 0;
            int replacementLength = replacement.Length;
            foreach (Match match in matches)
            {
                int matchStart = match.Index + offset;
                int matchLength = match.Length;
                int delta = replacementLength - match.Length;
                content.aixs(matchStart, matchLength, replacement);
                TextRange textRange;
                int itemIndex = ParagraphUtil.eds(content, matchStart + 1, out textRange);
                int rangeEnd = textRange.StartPos + textRange.TextLength;
                textRange.SafeText = false;
                // Unlike the paragraph version, covered items are only removed when the range's
                // next sibling is absent or a text range; otherwise the range just grows or
                // shrinks by delta.
                if (rangeEnd <= matchStart + matchLength
                    && (textRange.NextSibling == null
                        || textRange.NextSibling.DocumentObjectType == DocumentObjectType.TextRange))
                {
                    ParagraphBase nextItem;
                    RemoveCoveredItems(content, matchStart + matchLength, itemIndex + 1, out nextItem);
                    int matchEnd = matchStart + matchLength;
                    if (nextItem is TextRange)
                    {
                        TextRange nextRange = (TextRange)nextItem;
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        itemIndex++;
                    }
                    textRange.TextLength = matchEnd + delta - textRange.StartPos;
                }
                else
                {
                    textRange.TextLength += delta;
                }
                ShiftStartPositions(content, itemIndex + 1, delta);
                offset += delta;
                if (ownerParagraph.Document.ReplaceFirst)
                {
                    break;
                }
            }
        }
        int count = matches.Count;
        if (!ownerParagraph.Document.ReplaceFirst || count <= 0)
        {
            count += ReplaceInSdtContentFields(content, regex, replacement);
        }
        return count;
    }
    /// <summary>
    /// Same search as ReplaceInParagraphFields, but a matching hyperlink's code and value are both
    /// rewritten and counted once without checking whether they are empty.
    /// </summary>
    private static int ReplaceInSdtContentFields(SDTInlineContent content, Regex regex, string replacement)
    {
        int count = 0;
        WelriTec.Documents.Paragraph ownerParagraph = content.OwnerParagraph;
        foreach (ParagraphBase item in content.Items)
        {
            if (ownerParagraph.Document.ReplaceFirst && count > 0)
            {
                break;
            }
            List<Body> bodies = ParagraphUtil.eds(item);
            if (bodies.Count > 0)
            {
                foreach (Body body in bodies)
                {
                    count += body.ato(regex, replacement);
                    if (ownerParagraph.Document.ReplaceFirst && count > 0)
                    {
                        break;
                    }
                }
                continue;
            }
            DocumentObjectType type = item.DocumentObjectType;
            if (type == DocumentObjectType.StructureDocumentTagInline)
            {
                count += ReplaceInSdtContent(((StructureDocumentTagInline)item).SDTContent, regex, replacement);
                continue;
            }
            if (type != DocumentObjectType.Field)
            {
                continue;
            }
            Field field = (Field)item;
            if (field.Type != FieldType.FieldHyperlink)
            {
                continue;
            }
            TextRange displayRange = field.NextSibling.NextSibling as TextRange;
            if (displayRange == null || displayRange.Text != replacement)
            {
                continue;
            }
            field.Code = regex.Replace(field.Code, replacement);
            field.FieldValue = regex.Replace(field.Value, replacement);
            count++;
        }
        return count;
    }
    /// <summary>
    /// Every selection except the first is processed from last to first and its paragraph removed
    /// if left with no items; the first is then merged into one range that receives the text.
    /// </summary>
    internal void SetSelectionsText(WelriTec.Documents.TextSelection[] selections, string text)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }
        for (int i = selections.Length - 1; i > 0; i--)
        {
            TextSelection selection = selections[i];
            selection.dsf();
            this.RemoveEmptyParagraph(selection);
        }
        TextRange range = selections[0].GetAsOneRange();
        range.Text = text;
    }
    /// <summary>
    /// Runs from the last selection to the first; the index returned by dsf on the first selection
    /// is where the replacement goes, into the tag content if the selection lies in one, else into
    /// the paragraph.
    /// </summary>
    internal void ReplaceSelections(WelriTec.Documents.TextSelection[] selections, TextSelection replacement)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }
        for (int i = selections.Length - 1; i >= 0; i--)
        {
            TextSelection selection = selections[i];
            int index = selection.dsf();
            if (i != 0)
            {
                this.RemoveEmptyParagraph(selection);
                continue;
            }
            WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
            if (selection.OwnerSDTInlineContent != null)
            {
                replacement.dsh(selection.OwnerSDTInlineContent, index, false, null);
            }
            else
            {
                replacement.dsh(paragraph, index, false, null);
            }
        }
    }
    /// <summary>
    /// Same backward walk as ReplaceSelections, but the first selection's index is used to paste
    /// the body part into the paragraph's owning text body.
    /// </summary>
    internal void PasteSelections(WelriTec.Documents.TextSelection[] selections, WelriTec.Documents.TextBodyPart bodyPart)
    {
        if (selections == null || selections.Length == 0)
        {
            return;
        }
        for (int i = selections.Length - 1; i >= 0; i--)
        {
            TextSelection selection = selections[i];
            int index = selection.dsf();
            if (i != 0)
            {
                this.RemoveEmptyParagraph(selection);
                continue;
            }
            WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
            bodyPart.PasteAt(paragraph.OwnerTextBody, paragraph.apa(), index);
        }
    }
    private void RemoveEmptyParagraph(WelriTec.Documents.TextSelection selection)
    {
        WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
        if (paragraph.Items.Count == 0)
        {
            paragraph.RemoveSelf();
        }
    }
    private void RemoveCoveredItems(WelriTec.Documents.Paragraph paragraph, int position, int startIndex, out ParagraphBase item)
    {
        RemoveCoveredItems(paragraph.Items, position, startIndex, out item);
    }
    private static void RemoveCoveredItems(SDTInlineContent content, int position, int startIndex, out ParagraphBase item)
    {
        RemoveCoveredItems(content.Items, position, startIndex, out item);
    }
    /// <summary>
    /// Starting at startIndex, an item's end is its StartPos, or StartPos + TextLength for a text
    /// range. The first item ending at or past position stops the walk and is returned in item.
    /// Otherwise ckb is called at the same index, which is never advanced. If startIndex is past
    /// the end, item stays null.
    /// </summary>
    private static void RemoveCoveredItems(ParagraphItemCollection items, int position, int startIndex, out ParagraphBase item)
    {
        int endPos = 0;
        item = null;
        int index = startIndex;
        while (index < items.Count)
        {
            item = items[index];
            endPos = item.StartPos;
            if (item is TextRange)
            {
                TextRange range = (TextRange)item;
                endPos = range.StartPos + range.TextLength;
            }
            if (endPos >= position)
            {
                return;
            }
            items.ckb(index);
        }
    }
    private void ShiftStartPositions(WelriTec.Documents.Paragraph paragraph, int fromIndex, int delta)
    {
        ShiftStartPositions(paragraph.Items, fromIndex, delta);
    }
    private static void ShiftStartPositions(SDTInlineContent content, int fromIndex, int delta)
    {
        ShiftStartPositions(content.Items, fromIndex, delta);
    }
    /// <summary>
    /// Adds delta to the StartPos of every item from fromIndex to the end; the count is read once
    /// before the loop.
    /// </summary>
    private static void ShiftStartPositions(ParagraphItemCollection items, int fromIndex, int delta)
    {
        int index = fromIndex;
        int count = items.Count;
        while (index < count)
        {
            ParagraphBase item = items[index];
            item.StartPos += delta;
            index++;
        }
    }
}
