/*
 * Replaces regex matches inside a paragraph or inline structured-document-tag content, and removes
 * or overwrites the text of several selections. For each match the text is rewritten, the item
 * holding the match is located, items the match fully covers are dropped, the holder's length is
 * adjusted, and every later item's StartPos is moved by the change in length. Match indexes come
 * from the text as it was before any edit, so a running lengthDiff maps them onto the edited text.
 * A second pass handles text-box bodies, hyperlink fields and nested inline tags, which recurse
 * back into ReplaceInSdtContent. Document.ReplaceFirst stops each pass after the first
 * replacement.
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
    /// ThreadStatic gives each thread its own slot, so a thread that has not called GetInstance
    /// sees null here.
    /// </summary>
    [ThreadStatic]
    public static TextReplacer CurrentInstance;

    /// <summary>
    /// Creates the instance lazily, once per thread, and hands back the same object on later calls
    /// from that thread.
    /// </summary>
    public static TextReplacer GetInstance()
    {
        if (CurrentInstance == null)
        {
            CurrentInstance = new TextReplacer();
        }
        return CurrentInstance;
    }

    /// <summary>
    /// Returns the number of matches found in the paragraph text plus whatever the field and
    /// text-box pass reports.
    /// </summary>
    public int ReplaceInParagraph(Paragraph paragraph, Regex regex, string newValue)
    {
        int index = 0;
        int lengthDiff = 0;
        int diff = 0;
        int newValueLength = newValue.Length;
        int startPos = 0, length = 0;

        string paraText = paragraph.Text;
        var matches = regex.Matches(paraText);
        if (matches.Count > 0)
        {
            int curIndex = 0;
            TextRange textRange = null;
            ParagraphBase bodyItem;

            foreach (Match match in matches)
            {
                // Example: in "aa XX bb XX" with pattern XX and newValue "YYY", diff is +1. The
                // first match is at 3 and leaves lengthDiff at 1. The second match, found at 9,
                // becomes startPos 10, where it now sits in "aa YYY bb XX".
                startPos = match.Index + lengthDiff;
                length = match.Length;
                diff = newValueLength - match.Length;

                paragraph.ReplaceTextWithoutFormat(startPos, length, newValue);
                textRange = null;
                // curIndex is the position of the found item in the paragraph's items; the split
                // and shift below start just after it.
                curIndex = TextFinder.FindItemAt(paragraph, startPos + 1, out bodyItem);

                // A Break carries its own TextRange, and that range receives the length
                // bookkeeping.
                if (bodyItem is TextRange)
                    textRange = bodyItem as TextRange;
                else if (bodyItem is Break)
                    textRange = (bodyItem as Break).TextRange;

                int textRangeEndIndex = textRange.StartPos + textRange.TextLength;
                textRange.SafeText = false;

                // The match reaches or passes the end of the holding range, so the replaced text
                // also covered following items. Example: A starts at 0 with length 5, B starts at
                // 5 with length 5, and a match at 3 of length 4 is replaced by 2 characters (diff
                // -2). B ends at 10 ≥ 7, so B is kept, trimmed to length 3 and moved to start 5. A
                // becomes 7-2-0 = 5 long.
                if (textRangeEndIndex <= startPos + length)
                {
                    index = startPos + length;
                    ParagraphBase nextItem;
                    SplitTextRange(paragraph, index, curIndex + 1, out nextItem);
                    if (nextItem is TextRange)
                    {
                        TextRange textRange1 = (nextItem as TextRange);
                        textRange1.TextLength -= (index - textRange1.StartPos);
                        textRange1.StartPos = index + diff;
                        // Counting the trimmed item here keeps ShiftStartPositions from moving it
                        // again.
                        curIndex++;
                    }
                    textRange.TextLength = index + diff - textRange.StartPos;
                }
                else
                {
                    // The match lies inside one range, so only its length changes.
                    textRange.TextLength += diff;
                }

                ShiftStartPositions(paragraph, curIndex + 1, diff);
                lengthDiff += diff;

                // A Break that held the match is replaced in place by a TextRange. The new range
                // takes the Break's start, the new text's length and a copy of the Break's
                // character format. The swap goes through InnerList directly and then sets the
                // owner.
                if (bodyItem is Break)
                {
                    int pos = paragraph.ChildObjects.IndexOf(bodyItem);
                    TextRange textRange1 = new TextRange(textRange.Document);
                    textRange1.StartPos = bodyItem.StartPos;
                    textRange1.TextLength = newValue.Length;
                    textRange1.CharacterFormat.ApplyBase(bodyItem.CharacterFormat.CloneFormat());
                    paragraph.ChildObjects.InnerList.RemoveAt(pos);
                    paragraph.ChildObjects.InnerList.Insert(pos, textRange1);
                    textRange1.SetOwnerParagraph(paragraph);
                    textRange = textRange1;
                }
                else if (textRange != null
                    && textRange.DocumentObjectType == DocumentObjectType.TextRange
                    && textRange.Text == "")
                {
                    int pos = paragraph.ChildObjects.IndexOf(textRange);
                    Break lineBreak = new Break(textRange.Document);
                    lineBreak.StartPos = textRange.StartPos;
                    paragraph.ChildObjects.InnerList.RemoveAt(pos);
                    paragraph.ChildObjects.InnerList.Insert(pos, lineBreak);
                    lineBreak.SetOwnerParagraph(paragraph);
                }

                if (textRange != null)
                    textRange.Refresh();

                // In ReplaceFirst mode only the first match is replaced.
                if (paragraph.Document.ReplaceFirst)
                    break;
            }
        }

        int matchCount = matches.Count;
        // The field pass is skipped only when ReplaceFirst is on and the text pass already found a
        // match.
        if (!paragraph.Document.ReplaceFirst || matchCount <= 0)
            matchCount += ReplaceFiledText(paragraph, regex, newValue);

        return matchCount;
    }

    /// <summary>
    /// Walks the items in order. An item that has text-box bodies has them replaced through
    /// Body.ReplaceText and is then skipped by the switch. Hyperlink fields may have their code and
    /// value rewritten, and inline tags recurse. In ReplaceFirst mode the walk stops once count is
    /// positive.
    /// </summary>
    static int ReplaceFiledText(Paragraph paragraph, Regex regex, string newValue)
    {
        int count = 0;
        List<Body> textBodies;
        Field field;
        bool codeReplaced;
        foreach (ParagraphBase paraItem in paragraph.Items)
        {
            if (paragraph.Document.ReplaceFirst && count > 0)
                break;

            textBodies = TextFinder.GetTextBoxBodies(paraItem);
            if (textBodies.Count > 0)
            {
                foreach (Body body in textBodies)
                {
                    count += body.ReplaceText(regex, newValue);
                    if (paragraph.Document.ReplaceFirst && count > 0)
                        break;
                }
                continue;
            }

            switch (paraItem.DocumentObjectType)
            {
                case DocumentObjectType.Field:
                    field = paraItem as Field;
                    if (field.Type == FieldType.FieldHyperlink)
                    {
                        // Only a hyperlink whose item two siblings later is a TextRange whose text
                        // already equals newValue is updated.
                        if (field.NextSibling != null && field.NextSibling.NextSibling is TextRange && (field.NextSibling.NextSibling as TextRange).Text == newValue)
                        {
                            // codeReplaced keeps the count at one per field, whether code, value
                            // or both are rewritten.
                            codeReplaced = false;
                            if (!string.IsNullOrEmpty(field.Code))
                            {
                                field.Code = regex.Replace(field.Code, newValue);
                                count++;
                                codeReplaced = true;
                            }
                            if (!string.IsNullOrEmpty(field.Value))
                            {
                                field.FieldValue = regex.Replace(field.Value, newValue);
                                if (!codeReplaced)
                                    count++;
                            }
                        }
                    }

                    break;

                case DocumentObjectType.StructureDocumentTagInline:
                    count += ReplaceInSdtContent((paraItem as StructureDocumentTagInline).SDTContent, regex, newValue);
                    break;
            }
        }
        return count;
    }

    /// <summary>
    /// Same algorithm as ReplaceInParagraph, applied to tag content. Breaks and emptied ranges get
    /// no special handling here.
    /// </summary>
    internal static int ReplaceInSdtContent(SDTInlineContent sdtContent, Regex regex, string newValue)
    {
        int index = 0;
        int lengthDiff = 0;
        int diff = 0;
        int newValueLength = newValue.Length;
        int startPos = 0, length = 0;
        Paragraph ownerParagraph = sdtContent.OwnerParagraph;

        string paraText = sdtContent.Text;
        var matches = regex.Matches(paraText);
        if (matches.Count > 0)
        {
            int curIndex = 0;
            TextRange textRange = null;
            int textRangeEndIndex = 0;
            foreach (Match match in matches)
            {
                startPos = match.Index + lengthDiff;
                length = match.Length;
                diff = newValueLength - match.Length;
                sdtContent.ReplaceTextWithoutFormat(startPos, length, newValue);
                // Unlike the paragraph lookup, this returns the containing TextRange directly.
                curIndex = TextFinder.FindTextRangeInSdt(sdtContent, startPos + 1, out textRange);
                textRangeEndIndex = textRange.StartPos + textRange.TextLength;
                textRange.SafeText = false;
                // Following items are split away only when the holder is the last item or is
                // followed by another TextRange; otherwise the holder's length just absorbs diff.
                if (textRangeEndIndex <= startPos + length
                    && (textRange.NextSibling == null || textRange.NextSibling.DocumentObjectType == DocumentObjectType.TextRange))
                {
                    index = startPos + length;
                    ParagraphBase nextItem;
                    SplitTextRange(sdtContent, index, curIndex + 1, out nextItem);
                    if (nextItem is TextRange)
                    {
                        TextRange textRange1 = (nextItem as TextRange);
                        textRange1.TextLength -= (index - textRange1.StartPos);
                        textRange1.StartPos = index + diff;
                        curIndex++;
                    }
                    textRange.TextLength = index + diff - textRange.StartPos;
                }
                else
                {
                    textRange.TextLength += diff;
                }

                ShiftStartPositions(sdtContent, curIndex + 1, diff);
                lengthDiff += diff;

                if (ownerParagraph.Document.ReplaceFirst)
                    break;
            }
        }

        int matchCount = matches.Count;
        if (!ownerParagraph.Document.ReplaceFirst || matchCount <= 0)
            matchCount += ReplaceFiledText(sdtContent, regex, newValue);

        return matchCount;
    }

    /// <summary>
    /// Tag-content version of the field pass. Here a matching hyperlink has both code and value
    /// rewritten and counts once.
    /// </summary>
    static int ReplaceFiledText(SDTInlineContent sdtContent, Regex regex, string newValue)
    {
        int count = 0;
        Paragraph ownerParagraph = sdtContent.OwnerParagraph;
        List<Body> textBodies;
        Field field;

        foreach (ParagraphBase item in sdtContent.Items)
        {
            if (ownerParagraph.Document.ReplaceFirst && count > 0)
                break;

            textBodies = TextFinder.GetTextBoxBodies(item);
            if (textBodies.Count > 0)
            {
                foreach (Body body in textBodies)
                {
                    count += body.ReplaceText(regex, newValue);
                    if (ownerParagraph.Document.ReplaceFirst && count > 0)
                        break;
                }
                continue;
            }

            switch (item.DocumentObjectType)
            {
                case DocumentObjectType.Field:
                    field = item as Field;
                    if (field.Type == FieldType.FieldHyperlink)
                    {
                        if (field.NextSibling != null && field.NextSibling.NextSibling is TextRange && (field.NextSibling.NextSibling as TextRange).Text == newValue)
                        {
                            field.Code = regex.Replace(field.Code, newValue);
                            field.FieldValue = regex.Replace(field.Value, newValue);
                            count++;
                        }
                    }

                    break;

                case DocumentObjectType.StructureDocumentTagInline:
                    count += ReplaceInSdtContent((item as StructureDocumentTagInline).SDTContent, regex, newValue);
                    break;
            }
        }
        return count;
    }


    #region replace selection
    /// <summary>
    /// Clears the text of every selection except the first, walking from last to first so that
    /// earlier selections are handled after later ones. The first selection is then merged into one
    /// range and set to text. A paragraph left with no items is removed.
    /// </summary>
    internal void ReplaceTextInSelections(TextSelection[] selections, string text)
    {
        if (selections == null)
            return;
        if (selections.Length == 0)
        {
            return;
        }

        TextSelection selection;
        // i > 0 leaves the first selection for the final overwrite.
        for (int i = selections.Length - 1; i > 0; i--)
        {
            selection = selections[i];
            selection.RemoveText();
            RemoveSlection(selection);
        }

        selection = selections[0];
        var range = selection.GetAsOneRange();
        range.Text = text;
    }

    /// <summary>
    /// Removes the text of every selection, last to first, and drops paragraphs emptied by the
    /// non-first ones. textSelection is then inserted where the first selection's text began. The
    /// index comes from RemoveText, and the target is the first selection's tag content when it has
    /// one, else its paragraph.
    /// </summary>
    internal void ApplySelectionsAt(TextSelection[] selections, TextSelection textSelection)
    {
        if (selections == null)
            return;
        if (selections.Length == 0)
        {
            return;
        }

        TextSelection selection = null;
        int index = 0;
        Paragraph para = null;
        for (int i = selections.Length - 1; i >= 0; i--)
        {
            selection = selections[i];
            index = selection.RemoveText();

            if (i != 0)
            {
                RemoveSlection(selection);
            }
            else
            {
                para = selection.OwnerParagraph;
                if (selection.OwnerSDTInlineContent != null)
                    textSelection.InsertInto(selection.OwnerSDTInlineContent, index, false, null);
                else
                    textSelection.InsertInto(para, index, false, null);
            }
        }
    }

    /// <summary>
    /// Like ApplySelectionsAt, but it pastes a body part into the first selection's owner body. The
    /// paste uses that paragraph's index in the body and the character index returned by
    /// RemoveText.
    /// </summary>
    internal void PasteSelections(TextSelection[] selections, TextBodyPart textBody)
    {
        if (selections == null)
            return;
        if (selections.Length == 0)
        {
            return;
        }

        TextSelection selection = null;
        int index = 0;
        for (int i = selections.Length - 1; i >= 0; i--)
        {
            selection = selections[i];
            index = selection.RemoveText();

            if (i != 0)
            {
                RemoveSlection(selection);
            }
            else
            {
                Paragraph par = selection.OwnerParagraph;
                // The first selection is handled last in the loop, so its RemoveText index is
                // taken after all later selections are gone.
                textBody.PasteAt(par.OwnerTextBody, par.GetIndexInOwner(), index);
            }
        }
    }

    /// <summary>
    /// Removes the selection's paragraph only if no items remain in it after removal.
    /// </summary>
    void RemoveSlection(TextSelection selection)
    {
        var paragraph = selection.OwnerParagraph;
        if (paragraph.Items.Count == 0)
        {
            paragraph.RemoveSelf();
        }
    }

    void SplitTextRange(Paragraph para, int index, int itemIndex, out ParagraphBase textRange)
    {
        SplitTextRange(para.Items, index, itemIndex, out textRange);
    }

    static void SplitTextRange(SDTInlineContent sdtContent, int index, int itemIndex, out ParagraphBase textRange)
    {
        SplitTextRange(sdtContent.Items, index, itemIndex, out textRange);
    }

    /// <summary>
    /// Starting at itemIndex, removes each item that ends before index. A TextRange ends at
    /// StartPos + TextLength, and any other item counts as ending at its StartPos. The first item
    /// reaching index stops the loop and comes back through textRange. The result is null if
    /// itemIndex is already past the end.
    /// </summary>
    static void SplitTextRange(ParagraphItemCollection collection, int index, int itemIndex, out ParagraphBase textRange)
    {
        int curIndex = 0;
        textRange = null;
        for (int i = itemIndex; i < collection.Count; i++)
        {
            textRange = collection[i];
            curIndex = textRange.StartPos;
            if (textRange is TextRange)
            {
                var text = textRange as TextRange;
                curIndex = text.StartPos + text.TextLength;
            }

            if (curIndex >= index)
                break;

            collection.RemoveItemAt(i);
            // Steps back so the item that slid into slot i is checked next.
            i--;
        }
    }

    void ShiftStartPositions(Paragraph para, int itemIndex, int offset)
    {
        ShiftStartPositions(para.Items, itemIndex, offset);
    }

    static void ShiftStartPositions(SDTInlineContent sdtContent, int itemIndex, int offset)
    {
        ShiftStartPositions(sdtContent.Items, itemIndex, offset);
    }

    /// <summary>
    /// Adds offset, which is negative when the replacement is shorter, to the StartPos of every
    /// item from itemIndex to the end.
    /// </summary>
    static void ShiftStartPositions(ParagraphItemCollection collection, int itemIndex, int offset)
    {
        for (int i = itemIndex; i < collection.Count; i++)
        {
            collection[i].StartPos += offset;
        }
    }
    #endregion

}
