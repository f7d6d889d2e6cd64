using System.IO;
using System.Collections;
using System.Collections.Specialized;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal class TextExtractor
{
    TextWriter writer;
    int sectionIndex;
    bool writeToString;
    Document document;
    Paragraph lastParagraph;
    HybridDictionary listCounters;
    string text = "";

    internal HybridDictionary GetListCounters()
    {
        if (listCounters == null)
            listCounters = new HybridDictionary();
        return listCounters;
    }

    public TextExtractor() { }

    public string ExtractText(Document document)
    {
        this.document = document;
        writeToString = true;
        WriteSections();
        writeToString = false;
        return text;
    }

    public void WriteDocument(TextWriter writer, WelriTec.Interface.IDocument document)
    {
        this.writer = writer;
        this.document = document as Document;
        WriteSections();
    }

    public void ImportTextFromStreamReader(StreamReader reader, WelriTec.Interface.IDocument document)
    {
        string content = reader.ReadToEnd();
        string[] lines = content.Split(ColumnCollection.b(922, 16).ToCharArray());
        if (document.LastParagraph == null)
        {
            if (document.LastSection != null)
                document.LastSection.Body.AddParagraph();
            else
                document.CreateMinialDocument();
        }
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            line = line.Trim(ColumnCollection.b(922, 16).ToCharArray());

            if (line != ColumnCollection.b(917, 16))
            {
                if (line != string.Empty)
                {
                    ((WelriTec.Interface.IParagraph)document.LastParagraph).AppendText(line);
                    if (i + 1 < lines.Length && lines[i + 1] != string.Empty)
                    {
                        document.LastSection.Body.AddParagraph();
                    }
                }
            }
        }
        UpdateStatistics(content, lines, document);
    }

    public void ImportTextFromTextReader(TextReader reader, WelriTec.Interface.IDocument document)
    {
        string content = reader.ReadToEnd();
        string[] lines = content.Split(ColumnCollection.b(818, 7).ToCharArray());
        if (document.LastParagraph == null)
        {
            if (document.LastSection != null)
                document.LastSection.Body.AddParagraph();
            else
                document.CreateMinialDocument();
        }
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            line = line.Trim(ColumnCollection.b(818, 7).ToCharArray());

            if (line != ColumnCollection.b(810, 7))
            {
                if (line != string.Empty)
                {
                    ((WelriTec.Interface.IParagraph)document.LastParagraph).AppendText(line);
                    if (i + 1 < lines.Length && lines[i + 1] != string.Empty)
                    {
                        document.LastSection.Body.AddParagraph();
                    }
                }
            }
        }
        UpdateStatistics(content, lines, document);
    }

    void UpdateStatistics(string content, string[] paragraphs, WelriTec.Interface.IDocument document)
    {
        int paragraphCount = paragraphs.Length;
        int wordCount = 0;
        foreach (string paragraph in paragraphs)
        {
            if (paragraph == ColumnCollection.b("", 15) || paragraph == string.Empty)
            {
                paragraphCount--;
                continue;
            }
            string[] words = paragraph.Split(ColumnCollection.b(146, 15).ToCharArray());
            foreach (string word in words)
            {
                if (word != string.Empty)
                    wordCount++;
            }
        }
        content = content.Replace(ColumnCollection.b(144, 15), string.Empty);
        content = content.Replace(ColumnCollection.b(163, 15), string.Empty);
        content = content.Replace(ColumnCollection.b(926, 15), string.Empty);
        document.BuiltinDocumentProperties.ParagraphCount = paragraphCount;
        document.BuiltinDocumentProperties.WordCount = wordCount;
        document.BuiltinDocumentProperties.CharCount = content.Length;
    }

    protected void Initialize(Document document) { }

    protected void WriteBody(WelriTec.Interface.IBody body)
    {
        WelriTec.Interface.IBodyRegion region = null;
        for (int i = 0; i <= body.ChildObjects.Count - 1; i++)
        {
            region = body.ChildObjects[i] as WelriTec.Interface.IBodyRegion;

            if (region.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
            {
                WriteTable(region as WelriTec.Interface.ITable);
                continue;
            }
            switch (region.DocumentObjectType)
            {
                case WelriTec.Documents.DocumentObjectType.Paragraph:
                    bool isLast = (region as WelriTec.Documents.Paragraph) == lastParagraph;
                    WriteParagraphBlock(region as WelriTec.Interface.IParagraph, isLast);
                    break;
                case WelriTec.Documents.DocumentObjectType.StructureDocumentTag:
                    WriteBody((WelriTec.Interface.IBody)((WelriTec.Documents.StructureDocumentTag)region).SDTContent);
                    break;
            }
        }
    }

    protected void WriteParagraphBlock(WelriTec.Interface.IParagraph paragraph, bool isLast)
    {
        WriteParagraph(paragraph);
        WriteParagraphItems(paragraph.Items);

        if (!isLast)
            WriteLine();
    }

    protected void WriteParagraphItems(WelriTec.Collections.ParagraphItemCollection items)
    {
        WelriTec.Interface.IParagraphBase item;
        for (int i = 0; i < items.Count; i++)
        {
            item = items[i];
            switch (item.DocumentObjectType)
            {
                case WelriTec.Documents.DocumentObjectType.Break:
                    if (((WelriTec.Break)item).BreakType == WelriTec.Documents.BreakType.LineBreak)
                    {
                        WriteLine();
                        continue;
                    }
                    break;
                case WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline:
                    WriteParagraphItems(((WelriTec.Documents.StructureDocumentTagInline)item).SDTContent.Items);
                    break;
                case WelriTec.Documents.DocumentObjectType.TextRange:
                    WriteTextRange(item as WelriTec.Interface.ITextRange);
                    break;
                case WelriTec.Documents.DocumentObjectType.TextBox:
                    WriteBody((WelriTec.Interface.IBody)((WelriTec.Fields.TextBox)item).Body);
                    break;
                case WelriTec.Documents.DocumentObjectType.Symbol:
                    WriteSymbol(item as WelriTec.Fields.Symbol);
                    break;
            }
        }
    }

    protected void WriteTable(WelriTec.Interface.ITable table)
    {
        foreach (WelriTec.TableRow row in table.Rows)
        {
            foreach (WelriTec.TableCell cell in row.Cells)
                WriteBody(cell);
        }
    }

    protected void WriteSection(WelriTec.Interface.ISection section, bool isLast)
    {
        if (writeToString)
        {
            text += ColumnCollection.b(297, 3);
        }
        else
        {
            if (!isLast)
                writer.WriteLine("");
        }
        sectionIndex++;
    }

    protected void WriteTextRange(WelriTec.Interface.ITextRange textRange)
    {
        if (writeToString)
        {
            text += textRange.Text;
            return;
        }
        writer.Write(textRange.Text);
    }

    protected void WriteSymbol(WelriTec.Fields.Symbol symbol)
    {
        if (writeToString)
        {
            text += (char)symbol.CharacterCode;
            return;
        }
        writer.Write((char)symbol.CharacterCode);
    }

    protected void WriteParagraph(WelriTec.Interface.IParagraph paragraph)
    {
        if (paragraph.ListFormat.CurrentListStyle != null)
        {
            if (paragraph.ListFormat.CurrentListStyle.ListType == WelriTec.Documents.ListType.Bulleted)
            {
                if (writeToString)
                {
                    text += ColumnCollection.b(297, 3);
                    return;
                }
                writer.Write(ColumnCollection.b(297, 3));
                return;
            }
            else if (paragraph.ListFormat.CurrentListStyle.ListType == WelriTec.Documents.ListType.NoList)
            {
                return;
            }
            if (paragraph.ListFormat.IsRestartNumbering)
            {
                ResetListNumbering(paragraph.ListFormat, true);
            }
            else if (paragraph.ListFormat.ListLevelNumber == 0)
            {
                ResetListNumbering(paragraph.ListFormat, false);
            }
            if (writeToString)
            {
                text += ((WelriTec.Documents.Paragraph)paragraph).ListText + ColumnCollection.b(297, 3);
                return;
            }
            writer.Write(((WelriTec.Documents.Paragraph)paragraph).ListText + ColumnCollection.b(297, 3));
            return;
        }
    }

    protected void WriteLine()
    {
        if (writeToString)
        {
            text += ColumnCollection.b(846, 3);
            return;
        }
        writer.WriteLine("");
    }

    private void FindLastParagraph()
    {
        if (document.LastSection.HeadersFooters.Footer.ChildObjects.Count > 0)
            lastParagraph = document.LastSection.HeadersFooters.Footer.LastParagraph as Paragraph;
        else
            lastParagraph = document.LastParagraph;
    }

    void WriteSections()
    {
        Section section = null;
        int lastIndex = document.Sections.Count - 1;
        bool isLast = false;

        FindLastParagraph();

        for (int i = 0; i <= lastIndex; i++)
        {
            section = document.Sections[i];
            isLast = i == lastIndex;
            WriteBody(GetHeader(section, sectionIndex));
            WriteBody(section.Body);
            WriteSection(section, isLast);
            WriteBody(GetFooter(section, sectionIndex - 1));
        }
    }

    private IBody GetHeader(Section section, int index)
    {
        HeaderFooterType type;
        Section previous;
        HeaderFooter headerFooter;

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
            type = HeaderFooterType.HeaderFirstPage;
        else
            type = HeaderFooterType.HeaderOdd;
        if (section.HeadersFooters[type].LinkToPrevious && index > 0)
        {
            int i = index - 1;
            while (i >= 0)
            {
                previous = document.Sections[i];
                headerFooter = previous.HeadersFooters[type];
                if (type == headerFooter.Type)
                {
                    if (headerFooter.LinkToPrevious)
                    {
                        i--;
                        continue;
                    }
                    section.HeadersFooters[type] = previous.HeadersFooters[type];
                    break;
                }
            }
        }
        if (section.PageSetup.DifferentFirstPageHeaderFooter == false)
            return section.HeadersFooters.Header;
        else
            return section.HeadersFooters.FirstPageHeader;
    }

    private IBody GetFooter(Section section, int index)
    {
        HeaderFooterType type;
        Section previous;
        HeaderFooter headerFooter;

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
            type = HeaderFooterType.FooterFirstPage;
        else
            type = HeaderFooterType.FooterOdd;
        if (section.HeadersFooters[type].LinkToPrevious && index > 0)
        {
            int i = index - 1;
            while (i >= 0)
            {
                previous = document.Sections[i];
                headerFooter = previous.HeadersFooters[type];
                if (type == headerFooter.Type)
                {
                    if (headerFooter.LinkToPrevious)
                    {
                        i--;
                        continue;
                    }
                    section.HeadersFooters[type] = previous.HeadersFooters[type];
                    break;
                }
            }
        }
        if (section.PageSetup.DifferentFirstPageHeaderFooter == false)
            return section.HeadersFooters.Footer;
        else
            return section.HeadersFooters.FirstPageFooter;
    }

    private void ResetListNumbering(WelriTec.Formatting.ListFormat listFormat, bool restartAll)
    {
        if (listCounters == null)
            return;
        HybridDictionary counters = GetListCounters()[listFormat.CustomStyleName] as HybridDictionary;
        if (counters != null)
        {
            ICollection keys = counters.Keys;
            IEnumerator enumerator = keys.GetEnumerator();
            int count = keys.Count; int[] levels = new int[count];

            for (int s = 0; s < count;
                 s++) { enumerator.MoveNext();
                    levels[s] = (int)enumerator.Current;
                }
            for (int i = 0; i < levels.Length; i++)
            {
                if (!restartAll)
                {
                    if (levels[i] == 0)
                        continue;
                    else if (listFormat.CurrentListStyle.Levels[levels[i]].NoRestartByHigher)
                        continue;
                }
                counters[levels[i]] = listFormat.CurrentListStyle.Levels[levels[i]].StartAt;
            }
        }
        else
            return;
    }
}
