/*
 * Finds regex matches in a document model and returns them as TextSelection sets. FindMatches
 * matches a paragraph's own text, then walks the bodies and inline structured-tag content nested
 * in its items; a flag makes it stop at the first hit. FindInBody walks body items and table cells
 * in order and registers each visited paragraph in a per-thread list. FindInParagraphs then runs
 * the regex over those paragraphs' text joined end to end, so a match may cross paragraph breaks,
 * and maps it back to per-paragraph selections. Nested bodies share that list, which is emptied
 * only after a joined search succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class TextMatcher
{
    /// <summary>
    /// Paragraphs gathered by FindInParagraphRange for the joined search. They stay in visit order
    /// so joined offsets line up with FindPattern's walk.
    /// </summary>
    private List<Paragraph> _pList;

    /// <summary>
    /// One instance per thread, so each thread keeps its own paragraph list.
    /// </summary>
    [ThreadStatic]
    public static TextMatcher instance;

    public static TextMatcher GetInstance()
    {
        return instance ?? (instance = new TextMatcher());
    }

    /// <summary>
    /// Creates the list lazily; FindInParagraphs reads the field directly and treats null as empty.
    /// </summary>
    internal List<Paragraph> GetParagraphs()
    {
        return _pList ?? (_pList = new List<Paragraph>());
    }

    /// <summary>
    /// Returns matches in the paragraph's own text first, then matches in nested content. When
    /// IsNewCopy is true, at most the first match found is kept.
    /// </summary>
    public TextSelectionList FindMatches(Paragraph Paragraph, Regex Regex, bool IsNewCopy)
    {
        string str = Paragraph.Text;
        var ms = Regex.Matches(str);
        var resultSets = new TextSelectionList();
        if (ms.Count > 0)
        {
            foreach (Match m in ms)
            {
                var selStart = m.Index;
                var selEnd = m.Index + m.Length;
                var sel = new TextSelection(Paragraph, selStart, selEnd);
                // Only these direct text matches get the list as their parent; nested results are
                // added as returned.
                sel.ParentTextSelection = resultSets;
                resultSets.Add(sel);
                if (IsNewCopy)
                    break;
            }
        }
        // Runs even when IsNewCopy already found a text match, but the callee returns at once in
        // that case.
        SearchPatternInItem(Paragraph, Regex, IsNewCopy, resultSets);
        return resultSets;
    }

    /// <summary>
    /// Overload for a paragraph. It searches each item's collected bodies, or, for an inline
    /// structured tag, recurses through FindPattern into its content.
    /// </summary>
    private static void SearchPatternInItem(Paragraph Paragraph, Regex Regex, bool IsNewCopy, TextSelectionList ResultList)
    {
        // In first-only mode, a hit already in the list ends the walk.
        if (ResultList.Count > 0 && IsNewCopy)
            return;
        foreach (ParagraphBase item in Paragraph.Items)
        {
            // Checked again per item because the previous item may have added a hit.
            if (IsNewCopy && ResultList.Count > 0)
                return;

            List<Body> bl = BodyCollector.GetBodies(item);
            if (bl.Count > 0)
            {
                foreach (Body body in bl)
                {
                    // First-only mode takes one selection from the first body that has one; the
                    // break leaves the body loop, and the check above ends the item loop.
                    if (IsNewCopy)
                    {
                        TextSelection selectFirst = body.FindFirstSelection(Regex);
                        if (selectFirst != null)
                        {
                            ResultList.Add(selectFirst);
                            break;
                        }
                    }
                    else
                    {
                        TextSelectionList selectByRegex = body.FindSelections(Regex);
                        if (selectByRegex != null && selectByRegex.Count > 0)
                            ResultList.AddRange(selectByRegex);
                    }
                }
            }
            else if (item is StructureDocumentTagInline)
            {
                // Inline tag content can hold further tags, so FindPattern and the overload below
                // recurse into each other.
                var a = (item as StructureDocumentTagInline).SDTContent;
                var selectByPattern = FindPattern(a, Regex, IsNewCopy);
                if (selectByPattern != null && selectByPattern.Count > 0)
                    ResultList.AddRange(selectByPattern);
            }
            // The body list is cleared after use on every item.
            bl.Clear();
        }
    }

    /// <summary>
    /// Mirrors FindMatches for inline tag content: direct text matches first, then nested items.
    /// </summary>
    private static TextSelectionList FindPattern(SDTInlineContent SDTContent, Regex Regex, bool IsNewCopy)
    {
        string str = SDTContent.Text;
        var ms = Regex.Matches(str);
        var resultSets = new TextSelectionList();
        if (ms.Count > 0)
        {
            foreach (Match m in ms)
            {
                var selStart = m.Index;
                var selEnd = m.Index + m.Length;
                var sel = new TextSelection(SDTContent, selStart, selEnd);
                sel.ParentTextSelection = resultSets;
                resultSets.Add(sel);
                if (IsNewCopy)
                    break;
            }
        }
        SearchPatternInItem(SDTContent, Regex, IsNewCopy, resultSets);
        return resultSets;
    }

    /// <summary>
    /// Same walk as the paragraph overload, over the tag content's items.
    /// </summary>
    private static void SearchPatternInItem(SDTInlineContent SDTContent, Regex Regex, bool IsNewCopy, TextSelectionList ResultList)
    {
        if (ResultList.Count > 0 && IsNewCopy)
            return;
        foreach (ParagraphBase item in SDTContent.Items)
        {
            if (IsNewCopy && ResultList.Count > 0)
                return;

            List<Body> bl = BodyCollector.GetBodies(item);
            if (bl.Count > 0)
            {
                foreach (Body body in bl)
                {
                    if (IsNewCopy)
                    {
                        TextSelection selectFirst = body.FindFirstSelection(Regex);
                        if (selectFirst != null)
                        {
                            ResultList.Add(selectFirst);
                            break;
                        }
                    }
                    else
                    {
                        TextSelectionList selectByNormal = body.FindSelections(Regex);
                        if (selectByNormal != null && selectByNormal.Count > 0)
                            ResultList.AddRange(selectByNormal);
                    }
                }
            }
            else if (item is StructureDocumentTagInline)
            {
                var a = (item as StructureDocumentTagInline).SDTContent;
                var selectBySpecial = FindPattern(a, Regex, IsNewCopy);
                if (selectBySpecial != null && selectBySpecial.Count > 0)
                    ResultList.AddRange(selectBySpecial);
            }
            bl.Clear();
        }
    }

    /// <summary>
    /// An empty body yields null instead of searching an empty range.
    /// </summary>
    public TextSelection[] FindInBody(Body CurrentBody, Regex Regex)
    {
        if (CurrentBody.Items.Count == 0)
            return null;
        return FindInBodyRange(CurrentBody, Regex, 0, CurrentBody.Items.Count - 1);
    }

    /// <summary>
    /// Scans items StartIndex to EndIndex inclusive and returns the first non-null result. Types
    /// other than paragraph and table are skipped, and the null check below returns early.
    /// </summary>
    public TextSelection[] FindInBodyRange(Body CurrentBody, Regex Regex, int StartIndex, int EndIndex)
    {
        TextSelection[] selectionList = null;
        Paragraph para = null;
        Table table = null;
        for (int index = StartIndex; index <= EndIndex; index++)
        {
            if (CurrentBody.Items[index] is Paragraph)
            {
                para = CurrentBody.Items[index] as Paragraph;
                // Searches only bodies nested in the paragraph's items. The paragraph's own text
                // is reached through the joined search, because this call registers the paragraph.
                selectionList = FindInParagraphRange(para, Regex, 0, para.Items.Count - 1);
                // If nothing nested matched, the regex is tried over all paragraphs registered so
                // far, including earlier ones, so a match can span them.
                if (selectionList == null)
                    selectionList = FindInParagraphs(Regex);
            }
            else if (CurrentBody.Items[index] is Table)
            {
                table = CurrentBody.Items[index] as Table;
                selectionList = FindInTable(table, Regex);
            }

            if (selectionList != null)
                return selectionList;
        }
        // A last joined search after the range, for example when it ended on a table or held no
        // items.
        return FindInParagraphs(Regex);
    }

    /// <summary>
    /// Registers Para even when it has no items. Then EndIndex is -1, the loop never runs, and null
    /// is returned.
    /// </summary>
    internal TextSelection[] FindInParagraphRange(Paragraph Para, Regex Regex, int StartIndex, int EndIndex)
    {
        if (!GetParagraphs().Contains(Para))
            GetParagraphs().Add(Para);

        TextSelectionList resultList = null;
        int start = StartIndex;

        // Each item's nested bodies go back through FindInBody. Unlike FindInBodyRange, results
        // from every body are collected rather than only the first.
        while (start <= EndIndex)
        {
            ParagraphBase item = Para[start];
            List<Body> bodies = BodyCollector.GetBodies(item);
            if (bodies.Count > 0)
            {
                foreach (var body in bodies)
                {
                    TextSelection[] bodySelection = FindInBody(body, Regex);
                    if (bodySelection == null)
                        continue;
                    if (resultList == null)
                        resultList = new TextSelectionList();
                    resultList.AddRange(bodySelection);
                }
            }
            bodies.Clear();
            start++;
        }

        if (resultList != null && resultList.Count > 0)
            return resultList.ToArray();
        return null;
    }

    /// <summary>
    /// Joins texts with no separator. For "ab" and "cd" the regex sees "abcd", so "bc" matches at
    /// index 1 with length 2.
    /// </summary>
    internal TextSelection[] FindInParagraphs(Regex Regex)
    {
        if (_pList == null || _pList.Count == 0)
            return null;

        StringBuilder des = new StringBuilder();
        int start = 0, end = _pList.Count;

        while (start < end)
        {
            Paragraph para0 = _pList[start];
            des.Append(para0.Text);
            start++;
        }

        string txt = des.ToString();
        Match resultMatch = Regex.Match(txt);
        // Only the first match of the joined text is used.
        if (resultMatch == null || !resultMatch.Success)
            return null;

        int startIndex = resultMatch.Index;
        int endIndex = startIndex + resultMatch.Length;
        TextSelectionList resultSets;
        // When the match covers all joined text, every non-empty paragraph is selected in full
        // (all paragraphs when the match itself is empty).
        if (startIndex == 0 && endIndex == txt.Length)
        {
            resultSets = new TextSelectionList();
            foreach (Paragraph para in _pList)
            {
                if (resultMatch.Length == para.Text.Length || para.Text.Length > 0)
                    resultSets.Add(new TextSelection(para, 0, para.Text.Length));
            }
        }
        else
        {
            // A partial match is mapped back to paragraphs by offset.
            resultSets = FindPattern(_pList, resultMatch);
        }

        if (resultSets == null || resultSets.Count <= 0)
            return null;
        // The list is cleared only on success; after a miss the paragraphs stay for the next
        // attempt, which joins more text.
        _pList.Clear();
        return resultSets.ToArray();
    }

    /// <summary>
    /// Visits cells row by row and returns the first cell whose body search is non-null.
    /// </summary>
    internal TextSelection[] FindInTable(Table Table, Regex Regex)
    {
        TextSelection[] selectionList = null;
        foreach (TableRow row in Table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                selectionList = FindInBody(cell, Regex);
                if (selectionList != null)
                    return selectionList;
            }
        }
        return selectionList;
    }

    /// <summary>
    /// Rebuilds the joined text paragraph by paragraph. It turns the match's start and end offsets
    /// into slices, using each paragraph's span from patternParaS to patternParaE.
    /// </summary>
    private TextSelectionList FindPattern(List<Paragraph> paras, Match Match)
    {
        var selectionStart = Match.Index;
        var selectionEnd = Match.Index + Match.Length;
        var patternStr = string.Empty;
        var patternParaS = 0;
        var patternParaE = 0;
        TextSelectionList result = null;

        foreach (Paragraph para in paras)
        {
            var indexS = -1;
            var indexE = -1;
            patternParaS = patternStr.Length;
            patternStr += para.Text;
            patternParaE = patternStr.Length;

            // Both bounds are inclusive, so a start lying on a boundary also matches the next
            // paragraph. That paragraph recreates the list and takes the slice from index 0.
            if (patternParaS <= selectionStart && selectionStart <= patternParaE)
            {
                result = new TextSelectionList();
                indexS = selectionStart - patternParaS;
            }

            // The end is taken only when it falls within the paragraph's range, so indexE never
            // exceeds Text.Length.
            if (patternParaS <= selectionEnd && selectionEnd <= patternParaE)
                indexE = selectionEnd - patternParaS;

            // Neither end is here. A non-empty paragraph lying strictly inside the match is
            // selected in full; one before the start is skipped.
            if (indexS == -1 && indexE == -1)
            {
                if (patternParaS > selectionStart && patternParaE < selectionEnd && para.Text != string.Empty)
                    result.Add(new TextSelection(para, 0, para.Text.Length));
                continue;
            }

            // Match begins and ends here. With "ab","cd" and "bc", neither paragraph holds both
            // ends.
            if (indexS != -1 && indexE != -1)
            {
                result.Add(new TextSelection(para, indexS, indexE));
                break;
            }

            // Start only: "ab" gives (1, 2) and the walk continues.
            if (indexS != -1 && indexS < para.Text.Length)
            {
                result.Add(new TextSelection(para, indexS, para.Text.Length));
                continue;
            }

            // End only: "cd" has span 2..4, so end 3 gives indexE 1, selection (0, 1), and the
            // walk stops.
            if (indexE != -1 && indexE <= para.Text.Length)
            {
                result.Add(new TextSelection(para, 0, indexE));
                break;
            }
        }
        return result;
    }
}
