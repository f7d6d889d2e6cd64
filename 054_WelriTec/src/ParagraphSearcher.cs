/*
 * Searches document content with a regular expression and returns the hits as TextSelection
 * objects. MatchParagraph collects all matches, or only the first, in one paragraph's own text,
 * then in bodies nested in its items and in inline structured document tags, recursing through
 * nested tags. FindMatches walks a body's paragraphs and tables in order and returns the first
 * non-null result, reaching nested bodies and table cells through mutual recursion. Each paragraph
 * it visits is also cached, and the cached texts are joined so that one match can span several
 * paragraphs, which BuildSelections then maps back to per-paragraph ranges.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

internal class ParagraphSearcher
{
    /// <summary>
    /// Paragraphs recorded by FindParagraphMatches, in visit order; FindInCachedParagraphs joins
    /// their texts and empties the list only when it returns selections, so unmatched paragraphs
    /// remain for later calls on the same instance.
    /// </summary>
    private List<Paragraph> paragraphs;
    /// <summary>
    /// Marked ThreadStatic, so each thread holds its own instance and paragraph list; the field is
    /// null on a thread until GetSharedInstance fills it there.
    /// </summary>
    [ThreadStatic]
    public static ParagraphSearcher SharedInstance = null;

    /// <summary>
    /// Lazily creates this thread's instance; later calls on the same thread return the same
    /// object, including any paragraphs it has cached.
    /// </summary>
    public static ParagraphSearcher GetSharedInstance()
    {
        if (SharedInstance == null)
        {
            SharedInstance = new ParagraphSearcher();
        }
        return SharedInstance;
    }

    /// <summary>
    /// Creates the list on demand so FindParagraphMatches can add to it directly;
    /// FindInCachedParagraphs reads the field itself and treats null as empty.
    /// </summary>
    internal List<Paragraph> GetParagraphs()
    {
        if (this.paragraphs == null)
        {
            this.paragraphs = new List<Paragraph>();
        }
        return this.paragraphs;
    }

    /// <summary>
    /// Returns an empty list, not null, when nothing matches; with firstOnly at most one hit is
    /// added here. Hits in the paragraph's own text come first, followed by those in nested bodies
    /// and inline tags.
    /// </summary>
    public SelectionList MatchParagraph(Paragraph paragraph, Regex regex, bool firstOnly)
    {
        string text = paragraph.Text;
        MatchCollection mcs = regex.Matches(text);
        SelectionList firstLastSelections = new SelectionList();
        if (mcs.Count > 0)
        {
            foreach (Match match in mcs)
            {
                int index = match.Index;
                int endIndex = match.Index + match.Length;
                TextSelection addItem = new TextSelection(paragraph, index, endIndex);
                // Each selection is linked to the result list it is added to.
                addItem.firstLastSelections = firstLastSelections;
                firstLastSelections.Add(addItem);
                if (firstOnly)
                {
                    break;
                }
            }
        }
        // With firstOnly and a hit already found above, this returns at once without searching the
        // items.
        SearchInlineItems(paragraph, regex, firstOnly, firstLastSelections);
        return firstLastSelections;
    }

    /// <summary>
    /// Items that contain bodies are searched body by body through FindFirstMatch or
    /// FindAllMatches; inline tags without bodies recurse through MatchInlineContent. In firstOnly
    /// mode the first hit ends the body loop and the check at the top of the next item returns.
    /// </summary>
    private static void SearchInlineItems(Paragraph paragraph, Regex regex, bool firstOnly, SelectionList results)
    {
        if ((results.Count <= 0) || !firstOnly)
        {
            foreach (ParagraphBase item in paragraph.Items)
            {
                // Stops before further items once an earlier item supplied the first-only hit.
                if (firstOnly && (results.Count > 0))
                {
                    return;
                }
                List<Body> list = TextSearch.CollectBodies(item);
                if (list.Count > 0)
                {
                    foreach (Body current in list)
                    {
                        if (firstOnly)
                        {
                            TextSelection selection = current.FindFirstMatch(regex);
                            if (selection != null)
                            {
                                results.Add(selection);
                                // Remaining bodies of this item are skipped after the first hit.
                                break;
                            }
                        }
                        else
                        {
                            SelectionList found = current.FindAllMatches(regex);
                            if ((found != null) && (found.Count > 0))
                            {
                                results.AddRange(found);
                            }
                        }
                    }
                }
                else if (item is StructureDocumentTagInline)
                {
                    // Only reached when the item holds no bodies; the tag's content is searched
                    // like a paragraph, which may recurse into tags nested inside it.
                    SelectionList range = MatchInlineContent(((StructureDocumentTagInline)item).SDTContent, regex, firstOnly);
                    if ((range != null) && (range.Count > 0))
                    {
                        results.AddRange(range);
                    }
                }
                list.Clear();
            }
        }
    }

    /// <summary>
    /// Mirrors MatchParagraph for the content of an inline structured document tag: own-text hits
    /// first, then nested items through the second SearchInlineItems overload, which calls back
    /// here for deeper tags.
    /// </summary>
    private static SelectionList MatchInlineContent(SDTInlineContent content, Regex regex, bool firstOnly)
    {
        string text = content.Text;
        MatchCollection mcs = regex.Matches(text);
        SelectionList firstLastSelections = new SelectionList();
        if (mcs.Count > 0)
        {
            foreach (Match match in mcs)
            {
                int index = match.Index;
                int endIndex = match.Index + match.Length;
                TextSelection addItem = new TextSelection(content, index, endIndex);
                addItem.firstLastSelections = firstLastSelections;
                firstLastSelections.Add(addItem);
                if (firstOnly)
                {
                    break;
                }
            }
        }
        SearchInlineItems(content, regex, firstOnly, firstLastSelections);
        return firstLastSelections;
    }

    /// <summary>
    /// Same traversal as the Paragraph overload, applied to the items of inline tag content.
    /// </summary>
    private static void SearchInlineItems(SDTInlineContent content, Regex regex, bool firstOnly, SelectionList results)
    {
        if ((results.Count <= 0) || !firstOnly)
        {
            foreach (ParagraphBase item in content.Items)
            {
                if (firstOnly && (results.Count > 0))
                {
                    return;
                }
                List<Body> list = TextSearch.CollectBodies(item);
                if (list.Count > 0)
                {
                    foreach (Body current in list)
                    {
                        if (firstOnly)
                        {
                            TextSelection selection = current.FindFirstMatch(regex);
                            if (selection != null)
                            {
                                results.Add(selection);
                                break;
                            }
                        }
                        else
                        {
                            SelectionList found = current.FindAllMatches(regex);
                            if ((found != null) && (found.Count > 0))
                            {
                                results.AddRange(found);
                            }
                        }
                    }
                }
                else if (item is StructureDocumentTagInline)
                {
                    SelectionList range = MatchInlineContent(((StructureDocumentTagInline)item).SDTContent, regex, firstOnly);
                    if ((range != null) && (range.Count > 0))
                    {
                        results.AddRange(range);
                    }
                }
                list.Clear();
            }
        }
    }

    /// <summary>
    /// Returns null for a body without items and skips the cached-paragraph search in that case;
    /// otherwise searches items 0 to Count - 1.
    /// </summary>
    public TextSelection[] FindMatches(Body body, Regex regex)
    {
        if (body.Items.Count == 0)
        {
            return null;
        }
        return this.FindMatchesInRange(body, regex, 0, body.Items.Count - 1);
    }

    /// <summary>
    /// Returns as soon as any step yields a result, so the answer is the first hit in document
    /// order, not all hits. For a paragraph, its nested bodies are searched first, then the joined
    /// text of every paragraph cached so far, letting a match span this paragraph and earlier ones.
    /// Items that are neither paragraphs nor tables are skipped.
    /// </summary>
    public TextSelection[] FindMatchesInRange(Body body, Regex regex, int startIndex, int endIndex)
    {
        TextSelection[] ti = null;
        Paragraph paragraph = null;
        Table table = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            if ((body.Items[i] is Paragraph))
            {
                paragraph = (Paragraph)body.Items[i];
                ti = this.FindParagraphMatches(paragraph, regex, 0, paragraph.Items.Count - 1);
                if (ti != null)
                {
                    return ti;
                }
                ti = this.FindInCachedParagraphs(regex);
                if (ti != null)
                {
                    return ti;
                }
            }
            else if ((body.Items[i] is Table))
            {
                table = (Table)body.Items[i];
                ti = this.FindTableMatches(table, regex);
                if (ti != null)
                {
                    return ti;
                }
            }
        }
        // A final joined search covers paragraphs cached by nested calls; null when it also fails.
        return this.FindInCachedParagraphs(regex);
    }

    /// <summary>
    /// Records the paragraph once, then searches only bodies nested in items startIndex..endIndex
    /// and merges every result; the paragraph's own text is left to FindInCachedParagraphs. Returns
    /// null rather than an empty array when nothing is found.
    /// </summary>
    internal TextSelection[] FindParagraphMatches(Paragraph paragraph, Regex regex, int startIndex, int endIndex)
    {
        if (!this.GetParagraphs().Contains(paragraph))
        {
            this.GetParagraphs().Add(paragraph);
        }
        SelectionList re = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            ParagraphBase ite = paragraph[i];
            List<Body> list = TextSearch.CollectBodies(ite);
            if (list.Count > 0)
            {
                foreach (Body current in list)
                {
                    // FindMatches leads back into FindMatchesInRange, so paragraphs inside the
                    // nested body join this same cache.
                    TextSelection[] found = this.FindMatches(current, regex);
                    if (found != null)
                    {
                        if (re == null)
                        {
                            re = new SelectionList();
                        }
                        re.AddRange(found);
                    }
                }
            }
            list.Clear();
        }
        if ((re == null) || (re.Count <= 0))
        {
            return null;
        }
        return re.ToArray();
    }

    /// <summary>
    /// Joins cached texts with no separator and takes the first regex match, so a match can cross
    /// paragraph borders. Returns null for an empty cache, no match, or no selections.
    /// </summary>
    internal TextSelection[] FindInCachedParagraphs(Regex regex)
    {
        if ((this.paragraphs == null) || (this.paragraphs.Count == 0))
        {
            return null;
        }
        string text = string.Empty;
        Match match = null;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < this.paragraphs.Count; i++)
        {
            builder.Append(this.paragraphs[i].Text);
        }
        text = builder.ToString();
        match = regex.Match(text);
        if (!match.Success)
        {
            return null;
        }
        int matchStart = match.Index;
        int matchEnd = matchStart + match.Length;
        SelectionList selections;
        // When the match covers the whole joined text, every non-empty listed paragraph is
        // selected in full.
        if ((matchStart == 0) && (matchEnd == text.Length))
        {
            selections = new SelectionList();
            foreach (Paragraph cached in this.paragraphs)
            {
                if (cached.Text.Length > 0)
                {
                    selections.Add(new TextSelection(cached, 0, cached.Text.Length));
                }
            }
        }
        else
        {
            selections = this.BuildSelections(this.paragraphs, match);
        }
        if ((selections == null) || (selections.Count <= 0))
        {
            return null;
        }
        // Because clearing happens only here, paragraphs without a match keep being joined into
        // later searches on this instance.
        this.paragraphs.Clear();
        return selections.ToArray();
    }

    /// <summary>
    /// Returns the first non-null result over the cells in the order Rows and Cells yield them, or
    /// null when no cell matches.
    /// </summary>
    internal TextSelection[] FindTableMatches(Table table, Regex regex)
    {
        TextSelection[] array = null;
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                // Each cell is searched as a body, which also adds its paragraphs to the cache.
                array = this.FindMatches(cell, regex);
                if (array != null)
                {
                    return array;
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Rebuilds the joined text to give each paragraph its span [paragraphStart, paragraphEnd].
    /// Example: texts "abc", "def", "gh" with match "cdefg" (index 2, end 7) give (first, 2, 3),
    /// the whole second paragraph (0, 3), then (third, 0, 1).
    /// </summary>
    private SelectionList BuildSelections(List<Paragraph> paragraphList, Match match)
    {
        SelectionList ses = null;
        int matchStart = match.Index;
        int matchEnd = matchStart + match.Length;
        string combined = string.Empty;
        int paragraphEnd = 0;
        int paragraphStart = 0;
        foreach (Paragraph current in paragraphList)
        {
            int start = -1;
            int end = -1;
            paragraphStart = combined.Length;
            combined = combined + current.Text;
            paragraphEnd = combined.Length;
            // Bounds are closed, so a match starting at a border also sets start in the earlier
            // paragraph; there start equals its length, nothing is added, and the next paragraph
            // sets start 0 and replaces the list. Example: match at 3 in "abc"+"def" yields only
            // (second, 0, 3).
            if ((paragraphStart <= matchStart) && (matchStart <= paragraphEnd))
            {
                ses = new SelectionList();
                start = matchStart - paragraphStart;
            }
            if ((paragraphStart <= matchEnd) && (matchEnd <= paragraphEnd))
            {
                end = matchEnd - paragraphStart;
            }
            if ((start == -1) && (end == -1))
            {
                // Paragraphs wholly inside the match are taken in full, empty ones skipped;
                // paragraphs before the start fail paragraphStart > matchStart, so ses is not
                // touched while still null.
                if ((paragraphStart > matchStart) && (paragraphEnd < matchEnd) && (current.Text != string.Empty))
                {
                    ses.Add(new TextSelection(current, 0, current.Text.Length));
                }
                continue;
            }
            // The match begins and ends in this paragraph.
            if ((start != -1) && (end != -1))
            {
                ses.Add(new TextSelection(current, start, end));
                return ses;
            }
            if ((start != -1) && (start < current.Text.Length))
            {
                ses.Add(new TextSelection(current, start, current.Text.Length));
                continue;
            }
            // Last paragraph of the match ends the walk.
            if ((end != -1) && (end <= current.Text.Length))
            {
                ses.Add(new TextSelection(current, 0, end));
                return ses;
            }
        }
        // Null when no paragraph contained the match start.
        return ses;
    }
}
