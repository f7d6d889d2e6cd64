/*
 * Finds regular-expression matches in a document model and returns them as text selections.
 * FindMatches searches one paragraph's text, then the bodies that BodyCollector.ᜀ returns for each
 * item and any inline structured-document-tag content, and can stop at the first hit. FindInBody
 * and FindInBodyRange walk body items, searching tables cell by cell and paragraphs through
 * FindInParagraph, which records each visited paragraph in a list kept per instance.
 * FindInParagraphs then joins the recorded texts, runs one match over the joined string and maps
 * it back to per-paragraph selections through SelectAcrossParagraphs. The recorded list is cleared
 * only after a selection is produced.
 */
using System.Text.RegularExpressions;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

class TextFinder
    {
        /// <summary>
        /// Paragraphs recorded by FindInParagraph, in visiting order; FindInParagraphs and
        /// SelectAcrossParagraphs join their texts in this order, so the offsets of a joined match
        /// depend on it.
        /// </summary>
        List<Paragraph> paragraphs;

        /// <summary>
        /// Each thread gets its own instance, so threads do not share a recorded paragraph list;
        /// GetInstance creates the instance on its first use in a thread.
        /// </summary>
        [System.ThreadStatic()]
        public static TextFinder Instance;
        public static TextFinder GetInstance()
        {
            if (Instance == null)
            {
                Instance = new TextFinder();
            }
            return Instance;
        }

        /// <summary>
        /// Creates the list on first use so callers never get null.
        /// </summary>
        internal List<Paragraph> GetParagraphs()
        {
            if (paragraphs == null)
            {
                paragraphs = new List<Paragraph>();

            }
            return paragraphs;
        }

        //该方法主要用于获取段落中的匹配字数组
        public SelectionList FindMatches(Paragraph paragraph, Regex regex, bool firstOnly)
        {
            string str = paragraph.Text;

            MatchCollection matches = regex.Matches(str);

            SelectionList cs = new SelectionList();

            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    // Offsets are relative to paragraph.Text and the end is exclusive: a match at
                    // Index 3 with Length 2 gives the selection 3 to 5.
                    int start = match.Index;
                    int end = match.Index + match.Length;
                    TextSelection select = new TextSelection(paragraph, start, end);
                    select.ᜊ = cs;
                    cs.Add(select);
                    // With firstOnly only the first top-level match is kept, and the nested search
                    // below then returns at once because the list is no longer empty.
                    if (firstOnly)
                        break;
                }
            }
            // Nested matches are appended after the paragraph's own text matches, so direct hits
            // come first in the list.
            CollectNestedMatches(paragraph, regex, firstOnly, cs);
            return cs;

        }

        static void CollectNestedMatches(Paragraph paragraph, Regex regex, bool firstOnly, SelectionList selections)
        {
            // In first-only mode the search stops once anything has been found, checked before
            // starting and again before each further item.
            if (firstOnly && selections.Count > 0)
                return;
            foreach (ParagraphBase pb in paragraph.Items)
            {
                if (firstOnly && selections.Count > 0)
                    return;
                List<Body> list = BodyCollector.ᜀ(pb);
                // Items that yield bodies are searched through those bodies; an item is checked
                // for inline tag content only when it yields none.
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        // First-only mode takes the first body that returns a non-null selection
                        // and skips that item's remaining bodies; otherwise the selections of
                        // every body are merged.
                        if (firstOnly)
                        {
                            TextSelection gs = item.ᜀ(regex);
                            if (gs != null)
                            {
                                selections.Add(gs);
                                break;
                            }
                        }
                        else
                        {
                            SelectionList re = item.ᜁ(regex);
                            if (re != null && re.Count > 0)
                                selections.AddRange(re);
                        }
                    }
                }
                else if (pb is StructureDocumentTagInline)
                {
                    // Inline tag content is searched by the overload below under the same rules,
                    // and that overload can recurse into further nested tags.
                    SelectionList tr = FindMatches((pb as StructureDocumentTagInline).SDTContent, regex, firstOnly);
                    if (tr != null && tr.Count > 0)
                        selections.AddRange(tr);
                }
                list.Clear();
                list = null;
            }
        }

        /// <summary>
        /// Same steps as the paragraph FindMatches, but offsets refer to the tag content's Text and
        /// the selections are built on the content object.
        /// </summary>
        static SelectionList FindMatches(SDTInlineContent content, Regex regex, bool firstOnly)
        {
            string str = content.Text;

            MatchCollection matches = regex.Matches(str);

            SelectionList cs = new SelectionList();

            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    int start = match.Index;
                    int end = match.Index + match.Length;
                    TextSelection select = new TextSelection(content, start, end);
                    select.ᜊ = cs;
                    cs.Add(select);
                    if (firstOnly)
                        break;
                }
            }
            CollectNestedMatches(content, regex, firstOnly, cs);
            return cs;

        }

        /// <summary>
        /// Mirrors the paragraph version, walking the items of inline tag content instead.
        /// </summary>
        static void CollectNestedMatches(SDTInlineContent content, Regex regex, bool firstOnly, SelectionList selections)
        {
            if (firstOnly && selections.Count > 0)
                return;
            foreach (ParagraphBase pb in content.Items)
            {
                if (firstOnly && selections.Count > 0)
                    return;
                List<Body> list = BodyCollector.ᜀ(pb);
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (firstOnly)
                        {
                            TextSelection gs = item.ᜀ(regex);
                            if (gs != null)
                            {
                                selections.Add(gs);
                                break;
                            }
                        }
                        else
                        {
                            SelectionList re = item.ᜁ(regex);
                            if (re != null && re.Count > 0)
                                selections.AddRange(re);
                        }
                    }
                }
                else if (pb is StructureDocumentTagInline)
                {
                    SelectionList tr = FindMatches((pb as StructureDocumentTagInline).SDTContent, regex, firstOnly);
                    if (tr != null && tr.Count > 0)
                        selections.AddRange(tr);
                }
                list.Clear();
                list = null;
            }
        }

        //该方法主要用于获取跨段落的匹配字数组
        public TextSelection[] FindInBody(Body body, Regex regex)
        {
            // An empty body yields null rather than an empty array; otherwise every item from 0 to
            // Count-1 is searched.
            if (body.Items.Count == 0)
                return null;
            return FindInBodyRange(body, regex, 0, body.Items.Count - 1);
        }

        /// <summary>
        /// Walks items startIndex through endIndex inclusive and returns the first non-null result.
        /// A paragraph is first searched inside its nested bodies. If nothing is found there, a
        /// cross-paragraph match is tried over all recorded paragraphs, including this one. A table
        /// returns the first hit from its cells. If no item matches, one last cross-paragraph
        /// attempt is made.
        /// </summary>
        public TextSelection[] FindInBodyRange(Body body, Regex regex, int startIndex, int endIndex)
        {
            TextSelection[] ses = null;

            Paragraph para = null;
            Table table = null;
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (body.Items[i] is Paragraph)
                {
                    para = body.Items[i] as Paragraph;
                    // For a paragraph with no items, Count-1 is -1, so FindInParagraph only
                    // records the paragraph and searches nothing.
                    ses = FindInParagraph(para, regex, 0, para.Items.Count - 1);
                    if (ses != null) return ses;
                    ses = FindInParagraphs(regex);
                }
                else if (body.Items[i] is Table)
                {
                    table = body.Items[i] as Table;
                    ses = FindInTable(table, regex);
                }
                if (ses != null)
                    return ses;
            }

            return FindInParagraphs(regex);
        }

        /// <summary>
        /// Records the paragraph once for later joined-text matching. It then searches the bodies
        /// of items startIndex through endIndex with FindInBody, which recurses and records nested
        /// paragraphs in the same list. Results from all bodies are merged, and null means no body
        /// matched.
        /// </summary>
        internal TextSelection[] FindInParagraph(Paragraph paragraph, Regex regex, int startIndex, int endIndex)
        {
            if (!GetParagraphs().Contains(paragraph))
            {
                GetParagraphs().Add(paragraph);
            }
            SelectionList list = null;
            int index = startIndex;
            while (index <= endIndex)
            {
                ParagraphBase sp = paragraph[index];
                List<Body> bds = BodyCollector.ᜀ(sp);
                foreach (var body in bds)
                {
                    TextSelection[] sels = FindInBody(body, regex);
                    if (sels != null)
                    {
                        if (list == null)
                            list = new SelectionList();
                        list.AddRange(sels);
                    }
                }
                bds.Clear();
                bds = null;
                index++;
            }
            if (list != null && list.Count > 0)
                return list.ToArray();
            return null;
        }

        /// <summary>
        /// Looks only for the first match in the joined text of all recorded paragraphs. Texts are
        /// joined with no separator, so a match can span a boundary: texts "ab" and "cd" are
        /// matched as "abcd".
        /// </summary>
        internal TextSelection[] FindInParagraphs(Regex regex)
        {
            string txtcontent;

            Match result = null;

            StringBuilder sbans = new StringBuilder();
            int startMatchIndex = 0;
            int endMatchIndex = 0;
            SelectionList select = null;

            int start;
            int end;

            if (paragraphs == null || paragraphs.Count == 0)
                return null;

            txtcontent = string.Empty;
            start = 0;
            end = paragraphs.Count;
            // The regex runs only once, on the last pass, after every recorded text has been
            // appended.
            while (start < end)
            {
                Paragraph textParagraph = paragraphs[start];
                sbans.Append(textParagraph.Text);

                if (start == (end - 1))
                {
                    txtcontent = sbans.ToString();

                    result = regex.Match(txtcontent);
                }
                start++;
            }

            // No recorded paragraphs or no match gives null, and the recorded list is left as it
            // is.
            if (result == null || !result.Success)
                return null;

            startMatchIndex = result.Index;
            endMatchIndex = startMatchIndex + result.Length;
            // This branch handles a match that covers the whole joined text. Every paragraph with
            // text gets a full selection.
            if (startMatchIndex == 0 && endMatchIndex == txtcontent.Length)
            {
                select = new SelectionList();
                foreach (var spare in paragraphs)
                {
                    // When the joined text and the match are both empty, Length 0 equals each
                    // empty paragraph's length, so those paragraphs get 0-to-0 selections too.
                    if (result.Length == spare.Text.Length || spare.Text.Length > 0)
                        select.Add(new TextSelection(spare, 0, spare.Text.Length));
                }
            }
            else
            {
                select = SelectAcrossParagraphs(paragraphs, result);
            }

            if (select == null || select.Count <= 0)
                return null;
            // The recorded list is cleared only when selections are returned, so the next
            // successful search starts from new paragraphs.
            paragraphs.Clear();
            return select.ToArray();
        }

        /// <summary>
        /// Rows and cells are visited in order, and the first cell whose body yields selections is
        /// returned; later cells are not searched.
        /// </summary>
        internal TextSelection[] FindInTable(Table table, Regex regex)
        {
            foreach (TableRow row in table.Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    TextSelection[] sels = FindInBody(cell, regex);
                    if (sels != null)
                        return sels;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the joined text paragraph by paragraph to get each paragraph's offset range,
        /// then cuts the match into pieces. With texts "ab", "cd", "ef" and a match at 1 of length
        /// 4 (range 1 to 5), the first paragraph gives 1 to 2. The middle one lies fully inside and
        /// gives 0 to 2. The third holds the end 5, gives 0 to 1 and stops the loop.
        /// </summary>
        SelectionList SelectAcrossParagraphs(List<Paragraph> paragraphList, Match match)
        {
            int mstart = match.Index;
            int mend = mstart + match.Length;
            string empty = string.Empty;
            int startIndex = 0;
            int endIndex = 0;
            SelectionList selections = null;
            foreach (Paragraph paragraph in paragraphList)
            {
                int selStart = -1;
                int selEnd = -1;
                startIndex = empty.Length;
                empty += paragraph.Text;
                endIndex = empty.Length;
                // A non-empty match that starts exactly at a paragraph's end passes this test in
                // that paragraph and again in the next one. The next paragraph creates a new list
                // that replaces the first, which got no piece because selStart equalled its
                // length.
                if (startIndex <= mstart && mstart <= endIndex)
                {
                    selections = new SelectionList();
                    selStart = mstart - startIndex;
                }
                if (startIndex <= mend && mend <= endIndex)
                {
                    selEnd = mend - startIndex;
                }

                // When the start and end fall in the same paragraph, a single selection is made
                // and the walk ends.
                if (selStart != -1 && selEnd != -1)
                {
                    selections.Add(new TextSelection(paragraph, selStart, selEnd));
                    break;
                }
                if (selStart != -1)
                {
                    if (selStart < paragraph.Text.Length)
                    {
                        selections.Add(new TextSelection(paragraph, selStart, paragraph.Text.Length));
                    }
                }
                else if (selEnd != -1)
                {
                    if (selEnd <= paragraph.Text.Length)
                    {
                        selections.Add(new TextSelection(paragraph, 0, selEnd));
                        break;
                    }
                }
                else if (startIndex > mstart && endIndex < mend && paragraph.Text != string.Empty)
                {
                    selections.Add(new TextSelection(paragraph, 0, paragraph.Text.Length));
                }
            }
            // Returns null if no paragraph's range contains the match start.
            return selections;
        }
    }
