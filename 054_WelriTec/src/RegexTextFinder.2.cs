/*
 * Finds regular-expression matches in document content and returns them as text selections.
 * FindMatchesInParagraph searches one paragraph's own text, then the bodies nested in its items
 * and any inline structure tags, and stops once anything is found when firstOnly is set.
 * FindInBody and FindInBodyRange walk a body's paragraphs and tables and record each paragraph
 * they visit in an instance list. FindInParagraphs searches the joined text of that list, so a
 * match can span consecutive paragraphs, and MapMatchToParagraphs splits such a match back into
 * per-paragraph selections. The list lives on a per-thread instance from GetInstance and is
 * cleared only after a cross-paragraph match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class RegexTextFinder
    {
        // Fields
        [ThreadStatic]
        public static RegexTextFinder Instance = null;
        /// <summary>
        /// Holds paragraphs in the order FindInParagraphRange visited them; it is emptied only when
        /// FindInParagraphs succeeds, so text recorded by earlier calls still takes part in later
        /// searches.
        /// </summary>
        private List<Paragraph> paragraphs;

        // Methods
        public SelectionCollection FindMatchesInParagraph(Paragraph paragraph, Regex regex, bool firstOnly)
        {
            string text = paragraph.Text;
            MatchCollection matches = regex.Matches(text);
            SelectionCollection results = new SelectionCollection();
            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    int start = match.Index;
                    // The end is Index + Length, the same convention as the whole-paragraph
                    // selections (0, Text.Length); a match at index 3 of length 4 gives 3..7.
                    int end = match.Index + match.Length;
                    TextSelection selection = new TextSelection(paragraph, start, end) {htr = results};
                    results.Add(selection);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            RegexTextFinder.FindInNestedBodies(paragraph, regex, firstOnly, results);
            return results;
        }

        /// <summary>
        /// Walks the paragraph's items in order, searching the bodies BodyCollector.hbs lists for
        /// each item, or recursing into the content of an inline structure tag when no bodies are
        /// listed.
        /// </summary>
        private static void FindInNestedBodies(Paragraph paragraph, Regex regex, bool firstOnly, SelectionCollection results)
        {
            // With firstOnly, a direct match already in results means the nested search is
            // skipped.
            if (results.Count > 0 && firstOnly)
            {
                return;
            }
            foreach (ParagraphBase item in paragraph.Items)
            {
                // Checked again for each item because the previous item may have added a result;
                // the break below only leaves the loop over that item's bodies.
                if (firstOnly && results.Count > 0)
                {
                    return;
                }
                List<Body> bodies = BodyCollector.hbs(item);
                if (bodies.Count > 0)
                {
                    foreach (Body body in bodies)
                    {
                        // With firstOnly, the single selection from bgx is taken and the item's
                        // remaining bodies are skipped; otherwise every selection bgy returns is
                        // appended.
                        if (firstOnly)
                        {
                            TextSelection selection = body.bgx(regex);
                            if (selection != null)
                            {
                                results.Add(selection);
                                break;
                            }
                        }
                        else
                        {
                            SelectionCollection found = body.bgy(regex);
                            if (found != null && found.Count > 0)
                            {
                                results.AddRange(found);
                            }
                        }
                    }
                }
                else if (item is StructureDocumentTagInline)
                {
                    // FindMatchesInContent calls back into the content overload of this method, so
                    // tags nested inside tags are also searched.
                    SelectionCollection found = RegexTextFinder.FindMatchesInContent((item as StructureDocumentTagInline).SDTContent, regex, firstOnly);
                    if (found != null && found.Count > 0)
                    {
                        results.AddRange(found);
                    }
                }
                bodies.Clear();
                bodies = null;
            }
        }

        /// <summary>
        /// Same steps as FindMatchesInParagraph, but the selections are built against the tag's
        /// content instead of a paragraph.
        /// </summary>
        private static SelectionCollection FindMatchesInContent(SDTInlineContent content, Regex regex, bool firstOnly)
        {
            TextSelection selection;
            string text = content.Text;
            MatchCollection matches = regex.Matches(text);
            SelectionCollection results = new SelectionCollection();
            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    int start = match.Index;
                    int end = match.Index + match.Length;
                    selection = new TextSelection(content, start, end) {htr = results};
                    results.Add(selection);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            RegexTextFinder.FindInNestedBodies(content, regex, firstOnly, results);
            return results;
        }

        /// <summary>
        /// Mirrors the paragraph overload over content.Items; a change to one should be made to
        /// both.
        /// </summary>
        private static void FindInNestedBodies(SDTInlineContent content, Regex regex, bool firstOnly, SelectionCollection results)
        {
            if (results.Count > 0 && firstOnly)
            {
                return;
            }
            foreach (ParagraphBase item in content.Items)
            {
                if (firstOnly && results.Count > 0)
                {
                    return;
                }
                List<Body> bodies = BodyCollector.hbs(item);
                if (bodies.Count > 0)
                {
                    foreach (Body body in bodies)
                    {
                        if (firstOnly)
                        {
                            TextSelection selection = body.bgx(regex);
                            if (selection != null)
                            {
                                results.Add(selection);
                                break;
                            }
                        }
                        else
                        {
                            SelectionCollection found = body.bgy(regex);
                            if (found != null && found.Count > 0)
                            {
                                results.AddRange(found);
                            }
                        }
                    }
                }
                else if (item is StructureDocumentTagInline)
                {
                    SelectionCollection found = RegexTextFinder.FindMatchesInContent((item as StructureDocumentTagInline).SDTContent, regex, firstOnly);
                    if (found != null && found.Count > 0)
                    {
                        results.AddRange(found);
                    }
                }
                bodies.Clear();
                bodies = null;
            }
        }

        /// <summary>
        /// Returns null for a body with no items; otherwise searches from index 0 to Count - 1.
        /// </summary>
        public TextSelection[] FindInBody(Body body, Regex regex)
        {
            if (body.Items.Count == 0)
            {
                return null;
            }
            else
            {
                return this.FindInBodyRange(body, regex, 0, body.Items.Count - 1);
            }
        }

        /// <summary>
        /// Items are checked in order and the first non-null result is returned, so later items are
        /// not searched. Items that are neither paragraphs nor tables are skipped.
        /// </summary>
        public TextSelection[] FindInBodyRange(Body body, Regex regex, int startIndex, int endIndex)
        {
            int index;
            TextSelection[] selections = null;
            Paragraph paragraph = null;
            Table table = null;
            for (index = startIndex; index <= endIndex; index++)
            {
                if (body.Items[index] is Paragraph)
                {
                    paragraph = (Paragraph)body.Items[index];
                    // For a paragraph with no items, endIndex is -1 and the item loop does not
                    // run, but the paragraph is still recorded in the list.
                    selections = this.FindInParagraphRange(paragraph, regex, 0, paragraph.Items.Count - 1);
                    if (selections != null)
                    {
                        return selections;
                    }
                    // The joined text now ends with this paragraph, so a match that completes here
                    // is found at once, even one that began in earlier paragraphs.
                    selections = this.FindInParagraphs(regex);
                    if (selections != null)
                    {
                        return selections;
                    }
                    continue;
                }
                if (body.Items[index] is Table)
                {
                    table = (Table)body.Items[index];
                    selections = this.FindInTable(table, regex);
                    if (selections != null)
                    {
                        return selections;
                    }
                    continue;
                }
            }
            // Runs once more so that a range holding only tables or other items still searches the
            // paragraphs gathered so far.
            return this.FindInParagraphs(regex);
        }

        /// <summary>
        /// Records the paragraph once (Contains skips duplicates) before searching nested bodies,
        /// so its text precedes the text of nested paragraphs in the joined list. It collects
        /// results from every nested body of every item in the range, not just the first.
        /// </summary>
        internal TextSelection[] FindInParagraphRange(Paragraph paragraph, Regex regex, int startIndex, int endIndex)
        {
            ParagraphBase item;
            SelectionCollection results = null;
            int index = startIndex;
            if (!this.GetParagraphs().Contains(paragraph))
            {
                this.GetParagraphs().Add(paragraph);
            }
            while (index <= endIndex)
            {
                item = paragraph[index];
                List<Body> bodies = BodyCollector.hbs(item);
                if (bodies.Count > 0)
                {
                    foreach (Body body in bodies)
                    {
                        // The recursion records nested paragraphs in the same list and may clear
                        // it if it finds a match.
                        TextSelection[] found = this.FindInBody(body, regex);
                        if (found != null)
                        {
                            if (results == null)
                            {
                                results = new SelectionCollection();
                            }
                            results.AddRange(found);
                        }
                    }
                }
                bodies.Clear();
                bodies = null;
                index++;
            }
            // Returns null, not an empty array, when nothing was found.
            if (results == null || results.Count <= 0)
            {
                return null;
            }
            else
            {
                TextSelection[] selections = results.ToArray();
                return selections;
            }
        }

        /// <summary>
        /// Returns null when no paragraphs have been recorded. Only the first match in the joined
        /// text is used, because regex.Match is called once.
        /// </summary>
        internal TextSelection[] FindInParagraphs(Regex regex)
        {
            Paragraph paragraph;
            if (this.paragraphs == null || this.paragraphs.Count == 0)
            {
                return null;
            }
            else
            {
                string text = string.Empty;
                Match match = null;
                StringBuilder builder = new StringBuilder();
                int index = 0;
                int count = this.paragraphs.Count;
                while (index < count)
                {
                    paragraph = this.paragraphs[index];
                    // Paragraph texts are joined with no separator, so for "ab" and "cd" a pattern
                    // "bc" matches across the boundary.
                    builder.Append(paragraph.Text);
                    index++;
                }
                text = builder.ToString();
                match = regex.Match(text);
                if (match == null || !match.Success)
                {
                    return null;
                }
                int matchStart = match.Index;
                // For a match at index 1 of length 4, matchEnd is 5, one past the last matched
                // character.
                int matchEnd = matchStart + match.Length;
                SelectionCollection results;
                // When the match covers the whole joined text, every non-empty paragraph is
                // selected as a whole; an empty match selects the empty paragraphs.
                if (matchStart == 0 && matchEnd == text.Length)
                {
                    results = new SelectionCollection();
                    foreach (Paragraph item in this.paragraphs)
                    {
                        if (match.Length == item.Text.Length || item.Text.Length > 0)
                        {
                            results.Add(new TextSelection(item, 0, item.Text.Length));
                        }
                    }
                }
                else
                {
                    // A partial match is split into per-paragraph pieces.
                    results = this.MapMatchToParagraphs(this.paragraphs, match);
                }
                if (results == null || results.Count <= 0)
                {
                    return null;
                }
                // The list is cleared only after a successful match; after a failed search it
                // keeps growing as later paragraphs are recorded.
                this.paragraphs.Clear();
                return results.ToArray();
            }
        }

        /// <summary>
        /// Scans cells row by row and returns the first cell result; if no cell matches, selections
        /// is still null.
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
        /// Maps the match's offsets in the joined text back onto paragraphs. For paragraphs "ab",
        /// "cd" and "ef" with a match at index 1 of length 4, it yields (1,2) in the first
        /// paragraph, the whole of the second as (0,2), and (0,1) in the third.
        /// </summary>
        private SelectionCollection MapMatchToParagraphs(List<Paragraph> paragraphList, Match match)
        {
            int matchStart = match.Index;
            int matchEnd = matchStart + match.Length;
            string text = string.Empty;
            int paragraphEnd = 0;
            int paragraphStart = 0;
            SelectionCollection results = null;
            foreach (Paragraph paragraph in paragraphList)
            {
                int startOffset = -1;
                int endOffset = -1;
                // The paragraph's start and end are running offsets into the same joined text that
                // FindInParagraphs matched against.
                paragraphStart = text.Length;
                text += paragraph.Text;
                paragraphEnd = text.Length;
                // The bounds are inclusive, so a match starting exactly at a boundary qualifies
                // both the paragraph ending there and the next one. In the earlier paragraph
                // startOffset equals its length, so nothing is added there, and the next paragraph
                // starts results afresh.
                if (paragraphStart <= matchStart && matchStart <= paragraphEnd)
                {
                    results = new SelectionCollection();
                    startOffset = matchStart - paragraphStart;
                }
                if (paragraphStart <= matchEnd && matchEnd <= paragraphEnd)
                {
                    endOffset = matchEnd - paragraphStart;
                }
                // When the start and end fall in the same paragraph, a single selection is added
                // and the walk stops.
                if (startOffset != -1 && endOffset != -1)
                {
                    results.Add(new TextSelection(paragraph, startOffset, endOffset));
                    break;
                }
                if (startOffset == -1 && endOffset == -1)
                {
                    // A paragraph lying strictly inside the match is selected whole; empty
                    // paragraphs and those before the match add nothing.
                    if (paragraphStart > matchStart && paragraphEnd < matchEnd && paragraph.Text != string.Empty)
                    {
                        results.Add(new TextSelection(paragraph, 0, paragraph.Text.Length));
                    }
                    continue;
                }
                // The start paragraph contributes from startOffset to its end, and the walk goes
                // on to collect the rest of the match.
                if (startOffset != -1 && startOffset < paragraph.Text.Length)
                {
                    results.Add(new TextSelection(paragraph, startOffset, paragraph.Text.Length));
                    continue;
                }
                // Reached only by the paragraph that holds the end, whose piece runs from 0 to
                // endOffset and finishes the walk.
                if (endOffset != -1 && endOffset <= paragraph.Text.Length)
                {
                    results.Add(new TextSelection(paragraph, 0, endOffset));
                    break;
                }
            }
            return results;
        }

        public RegexTextFinder()
        {

        }

        /// <summary>
        /// Builds the finder on first use; because the field is per-thread, each thread gets its
        /// own finder and paragraph list.
        /// </summary>
        public static RegexTextFinder GetInstance()
        {
            if (Instance == null)
            {
                Instance = new RegexTextFinder();
            }
            return Instance;
        }

        /// <summary>
        /// Creates the list on first use, so FindInParagraphRange can record into it before any
        /// search has run.
        /// </summary>
        internal List<Paragraph> GetParagraphs()
        {
            if (this.paragraphs == null)
            {
                this.paragraphs = new List<Paragraph>();
            }
            return this.paragraphs;
        }
    }
