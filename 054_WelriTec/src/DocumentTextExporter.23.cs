/*
 * Turns a document model into plain text, either streamed to a TextWriter or built up in a string,
 * and also reads plain text back into a document as paragraphs. WriteDocument handles each section
 * in turn: its header, then its body, then a section separator, then its footer. WriteBody passes
 * paragraphs and tables on; tables and text boxes lead back into WriteBody for their nested
 * bodies. The entry point sets the writeToString flag, and every writer method checks it to choose
 * between the writer and the text field. FindLastParagraph must run before any output so the final
 * paragraph gets no trailing break.
 */
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class DocumentTextExporter
{
    /// <summary>
    /// Used only when writeToString is false, which is how Export leaves it.
    /// </summary>
    private TextWriter writer;
    /// <summary>
    /// Counts the sections written so far and is never reset, so header and footer lookups depend
    /// on it continuing from earlier calls.
    /// </summary>
    private int sectionIndex;
    private bool writeToString;
    private Document document;
    /// <summary>
    /// Compared by reference in WriteBody to drop the line break after the last paragraph written.
    /// </summary>
    private Paragraph lastParagraph;
    /// <summary>
    /// Maps a list style name to a dictionary of level number to counter; within this class, only
    /// GetListCache creates it.
    /// </summary>
    private HybridDictionary listCache;

    internal HybridDictionary GetListCache()
    {
        if (listCache == null)
            listCache = new HybridDictionary();
        return listCache;
    }

    private string text = "";

    public DocumentTextExporter()
    {
    }

    /// <summary>
    /// The text field is appended to and not cleared here, so output from each call is added after
    /// what earlier calls produced.
    /// </summary>
    public string ExtractText(Document source)
    {
        document = source;
        writeToString = true;
        WriteDocument();
        writeToString = false;
        return text;
    }

    public void Export(TextWriter output, IDocument source)
    {
        writer = output;
        document = source as Document;
        WriteDocument();
    }

    /// <summary>
    /// Splits on '\n' and trims '\r' from each line, so both LF and CRLF input work. A new
    /// paragraph is added only when the next raw line is non-empty. For "a\nb\n\nc", a gets its own
    /// paragraph, and c is appended to the paragraph holding b.
    /// </summary>
    public void ImportText(StreamReader reader, IDocument target)
    {
        string content = reader.ReadToEnd();
        string[] lines = content.Split("\n".ToCharArray());
        // Makes sure a last paragraph exists, because every line is appended to
        // target.LastParagraph.
        if (target.LastParagraph == null)
        {
            if (target.LastSection == null)
                target.CreateMinialDocument();
            else
                target.LastSection.Body.AddParagraph();
        }
        int index = 0;
        int count = lines.Length;
        for (; index < count; index++)
        {
            string line = lines[index];
            line = line.Trim("\r".ToCharArray());
            if (line != "")
            {
                ((IParagraph)target.LastParagraph).AppendText(line);

                if (index + 1 < count)
                {
                    if (lines[index + 1] != string.Empty)
                    {
                        target.LastSection.Body.AddParagraph();
                    }
                }
            }
        }
        UpdateStatistics(content, lines, target);
    }

    /// <summary>
    /// Same algorithm as the StreamReader overload, for any TextReader.
    /// </summary>
    public void ImportText(TextReader reader, IDocument target)
    {
        string content = reader.ReadToEnd();
        string[] lines = content.Split("\n".ToCharArray());
        if (target.LastParagraph == null)
        {
            if (target.LastSection == null)
                target.CreateMinialDocument();
            else
                target.LastSection.Body.AddParagraph();
        }
        int index = 0;
        int count = lines.Length;
        for (; index < count; index++)
        {
            string line = lines[index];
            line = line.Trim("\r".ToCharArray());
            if (line != "")
            {
                ((IParagraph)target.LastParagraph).AppendText(line);

                if (index + 1 < count)
                {
                    if (lines[index + 1] != string.Empty)
                    {
                        target.LastSection.Body.AddParagraph();
                    }
                }
            }
        }
        UpdateStatistics(content, lines, target);
    }

    /// <summary>
    /// Paragraphs are the line count minus lines that are exactly empty; a lone "\r" still counts.
    /// Words are non-empty runs between single spaces. For "ab cd\n\nef": 3 lines minus 1 empty
    /// gives 2 paragraphs, 3 words, and 7 characters once newlines are removed.
    /// </summary>
    private void UpdateStatistics(string content, string[] lines, IDocument target)
    {
        int paragraphCount = lines.Length;
        int wordCount = 0;
        foreach (string line in lines)
        {
            if (line == "")
            {
                paragraphCount--;
                continue;
            }

            string[] words = line.Split(" ".ToCharArray());
            foreach (string word in words)
            {
                if (word != string.Empty)
                    wordCount++;
            }
        }
        // Characters are counted after removing every '\n' and '\r', so line endings do not add to
        // CharCount.
        content = content.Replace("\n", string.Empty);
        content = content.Replace("\r", string.Empty);
        content = content.Replace("\r\n", string.Empty);
        target.BuiltinDocumentProperties.ParagraphCount = paragraphCount;
        target.BuiltinDocumentProperties.WordCount = wordCount;
        target.BuiltinDocumentProperties.CharCount = content.Length;
    }

    protected void PrepareDocument(Document source)
    {
    }

    /// <summary>
    /// Only paragraphs and tables produce output; other child object types are skipped.
    /// </summary>
    protected void WriteBody(IBody body)
    {
        int lastIndex = body.ChildObjects.Count - 1;
        BodyRegion region = null;
        int index = 0;
        for (; index <= lastIndex; index++)
        {
            region = body.ChildObjects[index] as BodyRegion;
            DocumentObjectType type = region.DocumentObjectType;
            if (DocumentObjectType.Paragraph == type)
            {
                bool isLastParagraph = (region as Paragraph) == lastParagraph;
                WriteParagraph(region as IParagraph, isLastParagraph);
            }
            else if (DocumentObjectType.Table == type)
            {
                WriteTable(region as ITable);
            }
        }
    }

    /// <summary>
    /// The list prefix is written before the items. Only LineBreak breaks produce output, and text
    /// boxes are written inline through WriteBody.
    /// </summary>
    protected void WriteParagraph(IParagraph paragraph, bool isLastParagraph)
    {
        WriteParagraph(paragraph);
        int index = 0;
        int count = paragraph.Items.Count;
        for (; index < count; index++)
        {
            IParagraphBase item = paragraph[index];
            DocumentObjectType type = item.DocumentObjectType;
            if (type == DocumentObjectType.TextRange)
            {
                WriteTextRange(item as ITextRange);
            }
            else if (type == DocumentObjectType.TextBox)
            {
                WriteBody((item as TextBox).Body);
            }
            else if (type == DocumentObjectType.Break)
            {
                if ((item as Break).BreakType != BreakType.LineBreak)
                    continue;
                WriteLineBreak();
            }
        }

        // Each paragraph is followed by a break except the one FindLastParagraph chose.
        if (!isLastParagraph)
            WriteLineBreak();
    }

    protected void WriteTable(ITable table)
    {
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                WriteBody(cell);
            }
        }
    }

    /// <summary>
    /// In writer mode, a newline goes between sections but not after the last one. In string mode,
    /// "\n" is added after every section. The increment must come after the header lookup and
    /// before the footer lookup; see WriteDocument.
    /// </summary>
    protected void WriteSection(ISection section, bool isLastSection)
    {
        if (!writeToString)
        {
            if (!isLastSection)
                writer.WriteLine("");
        }
        else
        {
            text += "\n";
        }

        ++sectionIndex;
    }

    protected void WriteTextRange(ITextRange textRange)
    {
        if (writeToString)
        {
            text += textRange.Text;
        }
        else
        {
            writer.Write(textRange.Text);
        }
    }

    /// <summary>
    /// Plain paragraphs get nothing. Bulleted paragraphs get only a newline, with no bullet symbol.
    /// Numbered paragraphs get the string from document.awo for the current level, then a newline.
    /// </summary>
    protected void WriteParagraph(IParagraph paragraph)
    {
        if (paragraph.ListFormat.CurrentListStyle == null)
            return;

        if (paragraph.ListFormat.CurrentListStyle.ListType == ListType.Bulleted)
        {
            if (!writeToString)
                writer.Write("\n");
            else
                text += "\n";
            return;
        }

        if (paragraph.ListFormat.CurrentListStyle.ListType == ListType.NoList)
            return;

        // An explicit restart resets all cached levels. A paragraph at level 0 resets only the
        // deeper levels.
        if (paragraph.ListFormat.IsRestartNumbering)
        {
            ResetListNumbering(paragraph.ListFormat, true);
        }
        else if (paragraph.ListFormat.ListLevelNumber == 0)
        {
            ResetListNumbering(paragraph.ListFormat, false);
        }

        if (!writeToString)
        {
            writer.Write(document.awo(paragraph as Paragraph, paragraph.ListFormat, paragraph.ListFormat.CurrentListLevel) + "\n");
        }
        else
        {
            text = text + document.awo(paragraph as Paragraph, paragraph.ListFormat, paragraph.ListFormat.CurrentListLevel) + "\n";
        }
    }

    /// <summary>
    /// In string mode, a line break becomes a tab, so the string separates paragraphs with tabs and
    /// sections with "\n".
    /// </summary>
    protected void WriteLineBreak()
    {
        if (!writeToString)
        {
            writer.WriteLine("");
        }
        else
        {
            text += "\t";
        }
    }

    /// <summary>
    /// Footers are written after the body, so when the last section has a footer, its last
    /// paragraph is the final one output.
    /// </summary>
    private void FindLastParagraph()
    {
        if (document.LastSection.HeadersFooters.Footer.ChildObjects.Count > 0)
        {
            lastParagraph = document.LastSection.HeadersFooters.Footer.LastParagraph as Paragraph;
        }
        else
        {
            lastParagraph = document.LastParagraph;
        }
    }

    private void WriteDocument()
    {
        int lastIndex = document.Sections.Count - 1;
        Section section = null;
        bool isLastSection = false;
        FindLastParagraph();
        int index = 0;
        for (; index <= lastIndex; index++)
        {
            section = document.Sections[index];
            isLastSection = index == lastIndex;
            // The header is fetched with sectionIndex before WriteSection increments it, and the
            // footer with sectionIndex - 1 after. On the first run, both see 0 for section 0.
            WriteBody(GetHeader(section, sectionIndex));
            WriteBody(section.Body);
            WriteSection(section, isLastSection);
            WriteBody(GetFooter(section, sectionIndex - 1));
        }
    }

    /// <summary>
    /// When this footer links to the previous one, the code searches backward for the nearest
    /// earlier section whose footer of the same type is not linked. It copies that footer into this
    /// section, which changes the document. Then it returns the first-page footer or the main
    /// footer.
    /// </summary>
    private IBody GetFooter(Section section, int index)
    {
        HeaderFooterType type = section.PageSetup.DifferentFirstPageHeaderFooter
            ? HeaderFooterType.FooterFirstPage
            : HeaderFooterType.FooterOdd;

        if (section.HeadersFooters[type].LinkToPrevious && index > 0)
        {
            for (int previousIndex = index - 1; previousIndex >= 0; previousIndex--)
            {
                Section previous = document.Sections[previousIndex];
                HeaderFooter footer = previous.HeadersFooters[type];
                if (type == footer.Type && !footer.LinkToPrevious)
                {
                    section.HeadersFooters[type] = previous.HeadersFooters[type];
                    break;
                }
            }
        }

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
            return section.HeadersFooters.FirstPageFooter;
        return section.HeadersFooters.Footer;
    }

    /// <summary>
    /// Mirrors GetFooter for headers, including the change to the document when the header is
    /// linked to the previous one.
    /// </summary>
    private IBody GetHeader(Section section, int index)
    {
        HeaderFooterType type = section.PageSetup.DifferentFirstPageHeaderFooter
            ? HeaderFooterType.HeaderFirstPage
            : HeaderFooterType.HeaderOdd;

        if (section.HeadersFooters[type].LinkToPrevious && index > 0)
        {
            for (int previousIndex = index - 1; previousIndex >= 0; previousIndex--)
            {
                Section previous = document.Sections[previousIndex];
                HeaderFooter header = previous.HeadersFooters[type];
                if (type == header.Type && !header.LinkToPrevious)
                {
                    section.HeadersFooters[type] = previous.HeadersFooters[type];
                    break;
                }
            }
        }

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
            return section.HeadersFooters.FirstPageHeader;
        return section.HeadersFooters.Header;
    }

    private void ResetListNumbering(ListFormat listFormat, bool restartAll)
    {
        // If the cache was never created through GetListCache, there are no counters to reset.
        if (listCache == null)
        {
            return;
        }

        HybridDictionary levelCounters = GetListCache()[listFormat.CustomStyleName] as HybridDictionary;
        if (levelCounters != null)
        {
            // The keys are copied into an array first, because assigning values while enumerating
            // the dictionary's keys would invalidate the enumerator.
            ICollection keys = levelCounters.Keys;
            IEnumerator enumerator = keys.GetEnumerator();
            int count = keys.Count;
            int[] levels = new int[count];
            int position = 0;
            while (enumerator.MoveNext())
            {
                levels[position] = (int)enumerator.Current;
                position++;
            }

            for (int index = 0; index < count; index++)
            {
                // In a partial reset, level 0 keeps its counter, as does any level marked
                // NoRestartByHigher. Every other level goes back to its StartAt value.
                if (!restartAll)
                {
                    if (levels[index] == 0)
                        continue;
                    if (listFormat.CurrentListStyle.Levels[levels[index]].NoRestartByHigher)
                        continue;
                }

                levelCounters[levels[index]] = listFormat.CurrentListStyle.Levels[levels[index]].StartAt;
            }
        }
    }
}
