/*
 * Performs regex find-and-replace on a paragraph's flat text while keeping its child items'
 * StartPos and TextLength in step, and applies text or pasted content to an array of text
 * selections. ReplaceInParagraph and ReplaceInSdtContent locate each match and patch the item
 * holding it. They drop items that end inside the match and shift later items by the change in
 * length. Each then runs a field pass that recurses into nested bodies, inline structure tags and
 * hyperlink fields. The document's ReplaceFirst flag ends these loops after the first replacement.
 * The selection methods walk the array from the end and handle the first selection separately.
 */
using System;
using System.Collections.Generic;

internal class FieldReplacer {
    /// <summary>
    /// Because the field is ThreadStatic, each thread sees its own Instance, so GetInstance creates
    /// one replacer per thread on first use and returns that same object on later calls from the
    /// thread.
    /// </summary>
    [System.ThreadStatic]
    public static FieldReplacer Instance;

    public static FieldReplacer GetInstance() {
        if (Instance == null) {
            Instance = new FieldReplacer();
        }
        return Instance;
    }

    /// <summary>
    /// 替换当前段内的regex表达式，返回正则表达式匹配个数
    /// </summary>
    /// <param name="paragraph">被替换的段</param>
    /// <param name="regex">当前正则表达式</param>
    /// <param name="replacement">被替换的字符串</param>
    public int ReplaceInParagraph(WelriTec.Documents.Paragraph paragraph, System.Text.RegularExpressions.Regex regex, string replacement) {
        // The Items value is discarded; only the getter call happens, and it happens before Text
        // is read.
        _ = paragraph.Items;
        string text = paragraph.Text;
        System.Text.RegularExpressions.MatchCollection matches = regex.Matches(text);
        if (matches.Count > 0) {
            // Matches are found in the original text, so each match index is moved by the summed
            // length change of earlier replacements. With text "aXbXc", pattern "X" and
            // replacement "YY", delta is 1: the first match starts at 1, and the second, found at
            // 3, is edited at 4.
            int offset = 0;
            int replacementLength = replacement.Length;
            foreach (System.Text.RegularExpressions.Match match in matches) {
                int matchStart = match.Index + offset;
                int matchLength = match.Length;
                int delta = replacementLength - match.Length;
                // admy receives the shifted start, the match length and the replacement; the code
                // after it brings the child items' positions and lengths in line by delta.
                paragraph.admy(matchStart, matchLength, replacement);
                WelriTec.Fields.TextRange range = null;
                WelriTec.Fields.ParagraphBase item;
                // BodyCollector.eeh gets the position one past the match start; its return value
                // is used as the index of the item it yields through item. Only a TextRange or a
                // Break (through its TextRange) becomes the range to patch.
                int itemIndex = BodyCollector.eeh(paragraph, matchStart + 1, out item);
                if (item is WelriTec.Fields.TextRange) {
                    range = item as WelriTec.Fields.TextRange;
                } else if (item is WelriTec.Break) {
                    range = (item as WelriTec.Break).TextRange;
                }
                int rangeEnd = range.StartPos + range.TextLength;
                range.SafeText = false;
                // If the range ends after the match, the match ends inside it and only its length
                // changes. With StartPos 0, TextLength 5, a one-character match and replacement
                // "YY", TextLength becomes 6.
                if (rangeEnd > matchStart + matchLength) {
                    range.TextLength += delta;
                } else {
                    // The match runs past this range. Later items ending before the match end are
                    // dropped, the next text range loses the part of the match it held, and this
                    // range is set to end where the replacement ends. With range 0..3, match at 2
                    // of length 3, next range StartPos 3 and TextLength 4, and a one-character
                    // replacement (delta -2): next becomes length 2 at StartPos 3, and this range
                    // gets length 3.
                    WelriTec.Fields.ParagraphBase nextItem;
                    RemoveItemsBefore(paragraph, matchStart + matchLength, itemIndex + 1, out nextItem);
                    int matchEnd = matchStart + matchLength;
                    if (nextItem is WelriTec.Fields.TextRange) {
                        WelriTec.Fields.TextRange nextRange = nextItem as WelriTec.Fields.TextRange;
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        // The next range is already placed at its final position, so the index
                        // moves past it and the shift below does not move it a second time.
                        itemIndex++;
                    }
                    range.TextLength = matchEnd + delta - range.StartPos;
                }
                // Every item after the patched ones moves by delta so that its StartPos still
                // matches the edited text.
                ShiftStartPositions(paragraph, itemIndex + 1, delta);
                offset += delta;
                // When the located item was a Break, a new TextRange takes its slot in
                // ChildObjects.InnerList. It keeps the break's StartPos, has the replacement's
                // length and carries the break's character format, and the rest of the loop uses
                // it as the range.
                if (item is WelriTec.Break) {
                    int breakIndex = paragraph.ChildObjects.IndexOf(item);
                    WelriTec.Fields.TextRange newRange = new WelriTec.Fields.TextRange(range.Document);
                    newRange.StartPos = item.StartPos;
                    newRange.TextLength = replacement.Length;
                    newRange.CharacterFormat.ApplyBase(item.CharacterFormat.jdg());
                    paragraph.ChildObjects.InnerList.RemoveAt(breakIndex);
                    paragraph.ChildObjects.InnerList.Insert(breakIndex, newRange);
                    newRange.aou(paragraph);
                    range = newRange;
                } else if (range != null
                    && range.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange
                    && range.Text == WelriTec.BookmarkStart.b("", 13)) {
                    // A text range whose text equals the string from BookmarkStart.b is swapped,
                    // at the same index, for a new Break with the same StartPos.
                    int rangeIndex = paragraph.ChildObjects.IndexOf(range);
                    WelriTec.Break newBreak = new WelriTec.Break(range.Document);
                    newBreak.StartPos = range.StartPos;
                    paragraph.ChildObjects.InnerList.RemoveAt(rangeIndex);
                    paragraph.ChildObjects.InnerList.Insert(rangeIndex, newBreak);
                    newBreak.aou(paragraph);
                }
                if (range != null) {
                    range.ki();
                }
                // With ReplaceFirst, only the first match is edited, even though matches holds
                // them all.
                if (paragraph.Document.ReplaceFirst) {
                    break;
                }
            }
        }
        // The count starts at the number of text matches. Field and nested-body replacements are
        // added only when ReplaceFirst is off or the text had no match.
        int count = matches.Count;
        if (!paragraph.Document.ReplaceFirst || count <= 0) {
            count += ReplaceFieldsInParagraph(paragraph, regex, replacement);
        }
        return count;
    }

    /// <summary>
    /// Walks the paragraph's items and sums replacements from nested bodies, inline structure tags
    /// and hyperlink fields. Under ReplaceFirst it stops once the count is above zero.
    /// </summary>
    private static int ReplaceFieldsInParagraph(WelriTec.Documents.Paragraph paragraph, System.Text.RegularExpressions.Regex regex, string replacement) {
        int count = 0;
        foreach (WelriTec.Fields.ParagraphBase item in paragraph.Items) {
            if (paragraph.Document.ReplaceFirst && count > 0) {
                break;
            }
            // When BodyCollector.eeh returns bodies for an item, only their atw counts are taken
            // for that item, and the type checks below are skipped.
            System.Collections.Generic.List<WelriTec.Body> bodies = BodyCollector.eeh(item);
            if (bodies.Count > 0) {
                foreach (WelriTec.Body body in bodies) {
                    count += body.atw(regex, replacement);
                    if (paragraph.Document.ReplaceFirst && count > 0) {
                        break;
                    }
                }
                continue;
            }
            WelriTec.Documents.DocumentObjectType type = item.DocumentObjectType;
            if (type == WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline) {
                count += ReplaceInSdtContent((item as WelriTec.Documents.StructureDocumentTagInline).SDTContent, regex, replacement);
            } else if (type == WelriTec.Documents.DocumentObjectType.Field) {
                WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
                // A hyperlink field is rewritten only when the TextRange two siblings after it
                // already reads exactly the replacement. The regex is then applied to its Code and
                // Value.
                if (field.Type == WelriTec.FieldType.FieldHyperlink
                    && field.NextSibling != null
                    && field.NextSibling.NextSibling is WelriTec.Fields.TextRange
                    && (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text == replacement) {
                    // The flag makes a hyperlink whose code and value both change count once, not
                    // twice.
                    bool codeReplaced = false;
                    if (!string.IsNullOrEmpty(field.Code)) {
                        field.Code = regex.Replace(field.Code, replacement);
                        count++;
                        codeReplaced = true;
                    }
                    if (!string.IsNullOrEmpty(field.Value)) {
                        field.FieldValue = regex.Replace(field.Value, replacement);
                        if (!codeReplaced) {
                            count++;
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same text pass as ReplaceInParagraph, run on inline structure-tag content, with no Break
    /// handling. ReplaceFirst is read from the document of the content's owner paragraph.
    /// </summary>
    internal static int ReplaceInSdtContent(WelriTec.Documents.SDTInlineContent content, System.Text.RegularExpressions.Regex regex, string replacement) {
        WelriTec.Documents.Paragraph paragraph = content.OwnerParagraph;
        _ = content.Items;
        string text = content.Text;
        System.Text.RegularExpressions.MatchCollection matches = regex.Matches(text);
        if (matches.Count > 0) {
            int offset = 0;
            int replacementLength = replacement.Length;
            foreach (System.Text.RegularExpressions.Match match in matches) {
                int matchStart = match.Index + offset;
                int matchLength = match.Length;
                int delta = replacementLength - match.Length;
                content.aiyq(matchStart, matchLength, replacement);
                WelriTec.Fields.TextRange range;
                int itemIndex = BodyCollector.eeh(content, matchStart + 1, out range);
                int rangeEnd = range.StartPos + range.TextLength;
                range.SafeText = false;
                // The range's length is also adjusted in place when its next sibling is not a
                // TextRange, so items of other kinds are not taken out by the removal branch.
                if (rangeEnd > matchStart + matchLength
                    || (range.NextSibling != null && range.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange)) {
                    range.TextLength += delta;
                } else {
                    WelriTec.Fields.ParagraphBase nextItem;
                    RemoveItemsBefore(content, matchStart + matchLength, itemIndex + 1, out nextItem);
                    int matchEnd = matchStart + matchLength;
                    if (nextItem is WelriTec.Fields.TextRange) {
                        WelriTec.Fields.TextRange nextRange = nextItem as WelriTec.Fields.TextRange;
                        nextRange.TextLength -= matchEnd - nextRange.StartPos;
                        nextRange.StartPos = matchEnd + delta;
                        itemIndex++;
                    }
                    range.TextLength = matchEnd + delta - range.StartPos;
                }
                ShiftStartPositions(content, itemIndex + 1, delta);
                offset += delta;
                if (paragraph.Document.ReplaceFirst) {
                    break;
                }
            }
        }
        // Counting follows ReplaceInParagraph: text matches first, then field results only when
        // ReplaceFirst is off or nothing matched.
        int count = matches.Count;
        if (!paragraph.Document.ReplaceFirst || count <= 0) {
            count += ReplaceFieldsInSdtContent(content, regex, replacement);
        }
        return count;
    }

    /// <summary>
    /// Field pass for structure-tag content. A matching hyperlink has both Code and Value run
    /// through the regex and adds one to the count.
    /// </summary>
    private static int ReplaceFieldsInSdtContent(WelriTec.Documents.SDTInlineContent content, System.Text.RegularExpressions.Regex regex, string replacement) {
        int count = 0;
        WelriTec.Documents.Paragraph paragraph = content.OwnerParagraph;
        foreach (WelriTec.Fields.ParagraphBase item in content.Items) {
            if (paragraph.Document.ReplaceFirst && count > 0) {
                break;
            }
            System.Collections.Generic.List<WelriTec.Body> bodies = BodyCollector.eeh(item);
            if (bodies.Count > 0) {
                foreach (WelriTec.Body body in bodies) {
                    count += body.atw(regex, replacement);
                    if (paragraph.Document.ReplaceFirst && count > 0) {
                        break;
                    }
                }
                continue;
            }
            WelriTec.Documents.DocumentObjectType type = item.DocumentObjectType;
            if (type == WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline) {
                count += ReplaceInSdtContent((item as WelriTec.Documents.StructureDocumentTagInline).SDTContent, regex, replacement);
            } else if (type == WelriTec.Documents.DocumentObjectType.Field) {
                WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
                if (field.Type == WelriTec.FieldType.FieldHyperlink
                    && field.NextSibling.NextSibling is WelriTec.Fields.TextRange
                    && (field.NextSibling.NextSibling as WelriTec.Fields.TextRange).Text == replacement) {
                    field.Code = regex.Replace(field.Code, replacement);
                    field.FieldValue = regex.Replace(field.Value, replacement);
                    count++;
                }
            }
        }
        return count;
    }

    // 输入的selections应该经过排序
    internal void SetSelectionsText(WelriTec.Documents.TextSelection[] selections, string text) {
        // A null or empty array does nothing. The loop walks backward from the last selection and
        // stops before index 0, calling dsu on each one and removing its paragraph if it is left
        // with no items. The first selection is then made into one range whose text becomes text.
        if (selections == null || selections.Length == 0) {
            return;
        }
        for (int i = selections.Length - 1; i > 0; i--) {
            WelriTec.Documents.TextSelection selection = selections[i];
            selection.dsu();
            RemoveEmptyParagraph(selection);
        }
        WelriTec.Fields.TextRange range = selections[0].GetAsOneRange();
        range.Text = text;
    }

    internal void CopySelectionsTo(WelriTec.Documents.TextSelection[] selections, WelriTec.Documents.TextSelection target) {
        if (selections == null || selections.Length == 0) {
            return;
        }
        // Unlike SetSelectionsText, this loop reaches index 0. That last step, the first
        // selection, hands its position from dsu to target.dsw.
        for (int i = selections.Length - 1; i >= 0; i--) {
            WelriTec.Documents.TextSelection selection = selections[i];
            int position = selection.dsu();
            if (i != 0) {
                RemoveEmptyParagraph(selection);
            } else {
                WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
                // dsw receives the selection's inline structure-tag content when it has one,
                // otherwise the owning paragraph.
                if (selection.OwnerSDTInlineContent == null) {
                    target.dsw(paragraph, position, false, null);
                } else {
                    target.dsw(selection.OwnerSDTInlineContent, position, false, null);
                }
            }
        }
    }

    // selections必须按照起始pos排序从小到大
    internal void PasteSelections(WelriTec.Documents.TextSelection[] selections, WelriTec.Documents.TextBodyPart bodyPart) {
        if (selections == null || selections.Length == 0) {
            return;
        }
        // Walks from the last selection to the first; only the first selection's position is used,
        // to paste bodyPart into the owning paragraph's text body.
        for (int i = selections.Length - 1; i >= 0; i--) {
            WelriTec.Documents.TextSelection selection = selections[i];
            int position = selection.dsu();
            if (i != 0) {
                RemoveEmptyParagraph(selection);
            } else {
                WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
                bodyPart.PasteAt(paragraph.OwnerTextBody, paragraph.apm(), position);
            }
        }
    }

    /// <summary>
    /// A paragraph is removed only when it has no items left; a paragraph with any item stays.
    /// </summary>
    private void RemoveEmptyParagraph(WelriTec.Documents.TextSelection selection) {
        WelriTec.Documents.Paragraph paragraph = selection.OwnerParagraph;
        if (paragraph.Items.Count == 0) {
            paragraph.RemoveSelf();
        }
    }

    private void RemoveItemsBefore(WelriTec.Documents.Paragraph paragraph, int position, int startIndex, out WelriTec.Fields.ParagraphBase item) {
        RemoveItemsBefore(paragraph.Items, position, startIndex, out item);
    }

    private static void RemoveItemsBefore(WelriTec.Documents.SDTInlineContent content, int position, int startIndex, out WelriTec.Fields.ParagraphBase item) {
        RemoveItemsBefore(content.Items, position, startIndex, out item);
    }

    /// <summary>
    /// Index never advances: each pass re-reads items[index] after items.cko(index). The loop stops
    /// at the first item whose end reaches position, and item is left as that item, as null, or as
    /// the last item read once the loop runs out.
    /// </summary>
    private static void RemoveItemsBefore(WelriTec.Collections.ParagraphItemCollection items, int position, int startIndex, out WelriTec.Fields.ParagraphBase item) {
        item = null;
        int index = startIndex;
        while (index < items.Count) {
            item = items[index];
            // Non-text items are measured by StartPos alone; text ranges by StartPos plus
            // TextLength.
            int end = item.StartPos;
            if (item is WelriTec.Fields.TextRange) {
                WelriTec.Fields.TextRange range = item as WelriTec.Fields.TextRange;
                end = range.StartPos + range.TextLength;
            }
            if (end >= position) {
                return;
            }
            items.cko(index);
        }
    }

    private void ShiftStartPositions(WelriTec.Documents.Paragraph paragraph, int startIndex, int delta) {
        ShiftStartPositions(paragraph.Items, startIndex, delta);
    }

    private static void ShiftStartPositions(WelriTec.Documents.SDTInlineContent content, int startIndex, int delta) {
        ShiftStartPositions(content.Items, startIndex, delta);
    }

    /// <summary>
    /// Count is read once, so the loop covers the items present at the call. A negative delta moves
    /// items toward the start.
    /// </summary>
    private static void ShiftStartPositions(WelriTec.Collections.ParagraphItemCollection items, int startIndex, int delta) {
        int count = items.Count;
        for (int i = startIndex; i < count; i++) {
            WelriTec.Fields.ParagraphBase item = items[i];
            item.StartPos += delta;
        }
    }
}
