/*
 * Finds regular-expression matches in the document model and returns them as TextSelection
 * objects. FindInParagraph matches a paragraph's own text and then searches bodies and inline
 * structured-tag content nested in its items, and stopAtFirst cuts the search short once anything
 * is found. FindInBody and FindInBodyRange walk a body's tables and paragraphs. Every paragraph
 * they visit is recorded in a per-instance list, and FindInDocument matches against those
 * paragraphs' joined text and maps the hit back onto single paragraphs. That list lives on the
 * thread-static instance from GetInstance and is cleared only when FindInDocument returns a
 * result, so on a failed search recorded paragraphs carry over to later calls on the same thread.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

internal class RegexTextFinder
{
    /// <summary>
    /// Each thread sees its own value, so GetInstance lazily creates one finder per thread.
    /// </summary>
    [ThreadStatic]
    public static RegexTextFinder Instance;
    /// <summary>
    /// Paragraphs recorded by FindInParagraphRange and joined by FindInDocument; created on first
    /// use by GetParagraphs.
    /// </summary>
    private List<Paragraph> paragraphs;

    public RegexTextFinder()
    {
    }

    public static RegexTextFinder GetInstance()
    {
        if (Instance == null)
        {
            Instance = new RegexTextFinder();
        }
        return Instance;
    }

    internal List<Paragraph> GetParagraphs()
    {
        if (paragraphs == null)
        {
            paragraphs = new List<Paragraph>();
        }
        return paragraphs;
    }

    /// <summary>
    /// Returns every match in the paragraph's text, or only the first when stopAtFirst is set,
    /// followed by matches from content nested in its items.
    /// </summary>
    public TextSelectionList FindInParagraph(Paragraph paragraph, Regex regex, bool stopAtFirst)
    {
        string text = paragraph.Text;
        MatchCollection matchs = regex.Matches(text);
        TextSelectionList selections = new TextSelectionList();
        if (matchs.Count > 0)
        {
            foreach (Match match in matchs)
            {
                int startPos = match.Index;
                // The end is exclusive: a match of "ab" in "xaby" has Index 1 and Length 2, giving
                // the selection 1 to 3.
                int endPos = match.Index + match.Length;
                TextSelection item = new TextSelection(paragraph, startPos, endPos);
                item.dsp = selections;
                selections.Add(item);
                if (stopAtFirst)
                {
                    break;
                }
            }
        }
        // Runs after the direct matches so they keep their order ahead of nested ones.
        FindInNestedBodies(paragraph, regex, stopAtFirst, selections);
        return selections;
    }

    /// <summary>
    /// Appends matches from bodies and inline structured tags inside the paragraph's items to
    /// results.
    /// </summary>
    private static void FindInNestedBodies(Paragraph paragraph, Regex regex, bool stopAtFirst, TextSelectionList results)
    {
        // In first-match mode a direct hit already satisfies the search, so nested content is
        // skipped.
        if (stopAtFirst && results.Count > 0)
        {
            return;
        }
        foreach (ParagraphBase current in paragraph.Items)
        {
            if (stopAtFirst && results.Count > 0)
            {
                return;
            }
            List<Body> bodies = BodyCollector.eeh(current);
            if (bodies.Count > 0)
            {
                foreach (Body body in bodies)
                {
                    // In first-match mode the single result from atv is taken and the remaining
                    // bodies of this item are skipped; the count check at the top of the outer
                    // loop then ends the search.
                    if (stopAtFirst)
                    {
                        TextSelection item = body.atv(regex);
                        if (item != null)
                        {
                            results.Add(item);
                            break;
                        }
                    }
                    else
                    {
                        TextSelectionList found = body.atw(regex);
                        if (found != null && found.Count > 0)
                        {
                            results.AddRange(found);
                        }
                    }
                }
            }
            else if (current is StructureDocumentTagInline)
            {
                // Items with no bodies may be inline structured tags, whose content is searched
                // recursively through FindInInlineContent.
                TextSelectionList nested = FindInInlineContent(((StructureDocumentTagInline) current).SDTContent, regex, stopAtFirst);
                if (nested != null && nested.Count > 0)
                {
                    results.AddRange(nested);
                }
            }
            bodies.Clear();
            bodies = null;
        }
    }

    /// <summary>
    /// Does the same as FindInParagraph for the content of an inline structured tag, so tags nested
    /// in tags are also searched.
    /// </summary>
    private static TextSelectionList FindInInlineContent(SDTInlineContent content, Regex regex, bool stopAtFirst)
    {
        string text = content.Text;
        MatchCollection matchs = regex.Matches(text);
        TextSelectionList selections = new TextSelectionList();
        if (matchs.Count > 0)
        {
            foreach (Match match in matchs)
            {
                int startPos = match.Index;
                int endPos = match.Index + match.Length;
                TextSelection item = new TextSelection(content, startPos, endPos);
                item.dsp = selections;
                selections.Add(item);
                if (stopAtFirst)
                {
                    break;
                }
            }
        }
        FindInNestedBodies(content, regex, stopAtFirst, selections);
        return selections;
    }

    /// <summary>
    /// Does the same as the Paragraph overload, applied to the items of inline structured-tag
    /// content.
    /// </summary>
    private static void FindInNestedBodies(SDTInlineContent content, Regex regex, bool stopAtFirst, TextSelectionList results)
    {
        if (stopAtFirst && results.Count > 0)
        {
            return;
        }
        foreach (ParagraphBase current in content.Items)
        {
            if (stopAtFirst && results.Count > 0)
            {
                return;
            }
            List<Body> bodies = BodyCollector.eeh(current);
            if (bodies.Count > 0)
            {
                foreach (Body body in bodies)
                {
                    if (stopAtFirst)
                    {
                        TextSelection item = body.atv(regex);
                        if (item != null)
                        {
                            results.Add(item);
                            break;
                        }
                    }
                    else
                    {
                        TextSelectionList found = body.atw(regex);
                        if (found != null && found.Count > 0)
                        {
                            results.AddRange(found);
                        }
                    }
                }
            }
            else if (current is StructureDocumentTagInline)
            {
                TextSelectionList nested = FindInInlineContent(((StructureDocumentTagInline) current).SDTContent, regex, stopAtFirst);
                if (nested != null && nested.Count > 0)
                {
                    results.AddRange(nested);
                }
            }
            bodies.Clear();
            bodies = null;
        }
    }

    /// <summary>
    /// Returns null for a body with no items, because the inclusive range 0 to Count - 1 would
    /// otherwise be 0 to -1.
    /// </summary>
    public TextSelection[] FindInBody(Body body, Regex regex)
    {
        if (body.Items.Count == 0)
        {
            return null;
        }
        return this.FindInBodyRange(body, regex, 0, body.Items.Count - 1);
    }

    /// <summary>
    /// Searches the items from startIndex to endIndex inclusive and returns the first non-null
    /// result, so later items are not searched after a hit.
    /// </summary>
    public TextSelection[] FindInBodyRange(Body body, Regex regex, int startIndex, int endIndex)
    {
        TextSelection[] textSelectionArray = null;
        Paragraph paragraph = null;
        Table table = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            if (body.Items[i] is Table)
            {
                table = body.Items[i] as Table;
                // A table is searched cell by cell; if it has no match, the loop moves on to the
                // next item.
                textSelectionArray = this.FindInTable(table, regex);
                if (textSelectionArray != null)
                {
                    return textSelectionArray;
                }
                continue;
            }
            if (body.Items[i] is Paragraph)
            {
                paragraph = body.Items[i] as Paragraph;
                // Searches bodies nested in the paragraph's items, and as a side effect records
                // the paragraph for the joined-text search.
                textSelectionArray = this.FindInParagraphRange(paragraph, regex, 0, paragraph.Items.Count - 1);
                if (textSelectionArray != null)
                {
                    return textSelectionArray;
                }
                // Matches across every paragraph recorded so far, so a match can span consecutive
                // paragraphs.
                textSelectionArray = this.FindInDocument(regex);
                if (textSelectionArray != null)
                {
                    return textSelectionArray;
                }
            }
        }
        // Runs the joined-text search once more when no item produced a result.
        return this.FindInDocument(regex);
    }

    /// <summary>
    /// Collects matches from every body nested in the items at positions startIndex to endIndex
    /// inclusive; returns null when none are found.
    /// </summary>
    internal TextSelection[] FindInParagraphRange(Paragraph paragraph, Regex regex, int startIndex, int endIndex)
    {
        // The paragraph is recorded even when the range is empty, so a later FindInDocument still
        // includes its text.
        if (!this.GetParagraphs().Contains(paragraph))
        {
            this.GetParagraphs().Add(paragraph);
        }
        TextSelectionList selections = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            ParagraphBase item = paragraph[i];
            List<Body> bodies = BodyCollector.eeh(item);
            if (bodies.Count > 0)
            {
                foreach (Body body in bodies)
                {
                    TextSelection[] selectionArray = this.FindInBody(body, regex);
                    if (selectionArray != null)
                    {
                        if (selections == null)
                        {
                            selections = new TextSelectionList();
                        }
                        selections.AddRange(selectionArray);
                    }
                }
            }
            bodies.Clear();
            bodies = null;
        }
        if (selections != null && selections.Count > 0)
        {
            return selections.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Joins the recorded paragraphs' text in list order, with no separator, and converts the first
    /// regex match into selections.
    /// </summary>
    internal TextSelection[] FindInDocument(Regex regex)
    {
        if (paragraphs == null || paragraphs.Count == 0)
        {
            return null;
        }
        string input = string.Empty;
        Paragraph p = null;
        Match match = null;
        StringBuilder builder = new StringBuilder();
        int length = paragraphs.Count;
        for (int index = 0; index < length; index++)
        {
            p = paragraphs[index];
            builder.Append(p.Text);
            // Only the first match is taken, and only once the last paragraph's text has been
            // appended, so match positions count from the start of the joined text.
            if (index == length - 1)
            {
                input = builder.ToString();
                match = regex.Match(input);
            }
        }
        if (match == null || !match.Success)
        {
            return null;
        }
        int start = match.Index;
        int end = start + match.Length;
        TextSelectionList onlyRuns;
        // When the match covers the entire joined text, every non-empty paragraph is selected
        // whole (every paragraph when the match is empty).
        if (start == 0 && end == input.Length)
        {
            onlyRuns = new TextSelectionList();
            foreach (Paragraph current in paragraphs)
            {
                // With paragraphs "ab", "" and "cd", a match of "abcd" selects "ab" and "cd" each
                // from 0 to 2 and skips the empty one.
                if (match.Length == 0 || current.Text.Length > 0)
                {
                    TextSelection item = new TextSelection(current, 0, current.Text.Length);
                    onlyRuns.Add(item);
                }
            }
        }
        else
        {
            // Maps a partial match onto the paragraphs it overlaps.
            onlyRuns = this.SelectMatchInParagraphs(paragraphs, match);
        }
        if (onlyRuns == null || onlyRuns.Count <= 0)
        {
            return null;
        }
        // Clearing happens only on success, so the next search starts from an empty list.
        paragraphs.Clear();
        return onlyRuns.ToArray();
    }

    /// <summary>
    /// Searches cells row by row and left to right, and returns the first cell's non-null result;
    /// returns null when no cell matches.
    /// </summary>
    internal TextSelection[] FindInTable(Table table, Regex regex)
    {
        TextSelection[] selections = null;
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                selections = this.FindInBody(cell, regex);
                if (selections != null)
                {
                    return selections;
                }
            }
        }
        return selections;
    }

    /// <summary>
    /// Walks the paragraphs while tracking where each one starts and ends in the joined text, and
    /// selects the part of each that the match covers.
    /// </summary>
    private TextSelectionList SelectMatchInParagraphs(List<Paragraph> paragraphList, Match match)
    {
        int index = match.Index;
        int matchEnd = index + match.Length;
        string str = string.Empty;
        int length = 0;
        int textStart = 0;
        TextSelectionList selections = null;
        foreach (Paragraph current in paragraphList)
        {
            int from = -1;
            int to = -1;
            textStart = str.Length;
            str = str + current.Text;
            length = str.Length;
            // A new list is started wherever the match start falls inside or at either end of a
            // paragraph's text. For "ab" and "cd" with a match at 2 of length 1, the list made at
            // the end of "ab" is replaced in "cd", which gets 0 to 1.
            if (textStart <= index && index <= length)
            {
                selections = new TextSelectionList();
                from = index - textStart;
            }
            // A match is treated as ending here only when it ends within this paragraph's text.
            if (textStart <= matchEnd && matchEnd <= length)
            {
                to = matchEnd - textStart;
            }
            // When the match both starts and ends in this paragraph, the selection is from..to and
            // nothing more is needed.
            if (from != -1 || to != -1)
            {
                if (from != -1 && to != -1)
                {
                    selections.Add(new TextSelection(current, from, to));
                    break;
                }
                if (from != -1 && from < current.Text.Length)
                {
                    selections.Add(new TextSelection(current, from, current.Text.Length));
                }
                else if (to != -1 && to <= current.Text.Length)
                {
                    selections.Add(new TextSelection(current, 0, to));
                    break;
                }
            }
            else if (textStart > index && length < matchEnd && current.Text != string.Empty)
            {
                // Paragraphs lying wholly between the start and the end are selected whole. For
                // "ab", "cde" and "fg" with a match at 1 of length 5, the selections are 1 to 2, 0
                // to 3 and 0 to 1.
                selections.Add(new TextSelection(current, 0, current.Text.Length));
            }
        }
        return selections;
    }
}
