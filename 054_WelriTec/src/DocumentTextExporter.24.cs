/*
 * Renders a document as text, into an internal string or a TextWriter, and also imports raw text
 * into a document as paragraphs and updates its paragraph, word and character counts. Export goes
 * through TranslateContent, which handles each section in turn: the resolved header, then the
 * body, then a section separator, then the resolved footer. WriteBody recurses through tables,
 * cells and text boxes down to text ranges. The _asPlainText flag picks the output target for
 * every write helper. _pageCount advances once per section and serves as the section index for
 * header and footer lookups, while list counters live in nested dictionaries that numbered
 * paragraphs reset.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Collections;
using Spire.CompoundFile.Doc;

internal class DocumentTextExporter
{
    #region Fields

    /// <summary>
    /// Output target when _asPlainText is false; only WriteDocument sets it.
    /// </summary>
    private System.IO.TextWriter _writer;
    /// <summary>
    /// Incremented once by WriteSection for each section, so starting from zero it equals the
    /// current section index before WriteSection and that index plus one after.
    /// </summary>
    private int _pageCount ;
    /// <summary>
    /// Picks, for every write helper, between appending to _strTranslation and writing to _writer.
    /// </summary>
    private bool _asPlainText = false;
    private Document _document;
    /// <summary>
    /// Accumulates output in string mode; nothing here clears it.
    /// </summary>
    private string _strTranslation = "";
    /// <summary>
    /// The one paragraph after which WriteBody adds a closing line break; InitialLastParagraph sets
    /// it.
    /// </summary>
    private WelriTec.Documents.Paragraph paragraph;
    /// <summary>
    /// Outer map keyed by list style name; each value is an inner map from level number to counter.
    /// </summary>
    private HybridDictionary _listCounters;
    #endregion

    #region Properties
        
    internal HybridDictionary GetListCounters()
    {
        // Created lazily, so the map does not exist until first requested.
        if (_listCounters == null)
            _listCounters = new HybridDictionary();
        return _listCounters;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Translates WelriTec document object into plain text.
    /// </summary>
    /// <param name="aDocument">Word document.</param>
    /// <returns>Plain text.</returns>
    public string ExportToString(Document aDocument)
    {

        _document = aDocument;
        // String mode is on only during this traversal, so a later WriteDocument call writes to
        // its writer again.
        _asPlainText = true;
        this.TranslateContent();
        _asPlainText = false;

        return _strTranslation;
    }

    /// <summary>
    /// Translates WelriTec document object into plain text.
    /// </summary>
    /// <param name="source">Destination for the translated document.</param>
    /// <param name="document">Source document.</param>

    public void WriteDocument(TextWriter source, IDocument document)
    {
        _writer = source;
        _document = document as Document;
        // Each helper writes straight to the writer as the traversal runs, with no string
        // accumulation.
        this.TranslateContent();
    }

    public void ImportStreamText(StreamReader source, IDocument dt)
    {
        string endtext = source.ReadToEnd();
        // The split is on every character of the separator string, so consecutive separators yield
        // empty pieces.
        string[] mark = endtext.Split(ClipboardData.b("", 4).ToCharArray());
        // Guarantees LastParagraph exists before text is appended: a paragraph is added to the
        // last section, or a minimal document is built when there is no section.
        if (dt.LastParagraph == null)
        {
            if (dt.LastSection != null)
                dt.LastSection.Body.AddParagraph();
            else
                dt.CreateMinialDocument();
        }
        for (int i = 0; i < mark.Length; i++)
        {
            string misstr;
            misstr = mark[i];
            misstr = misstr.Trim(ClipboardData.b("", 4).ToCharArray());
            // Pieces that trim to empty are skipped, so runs of separators add no paragraphs.
            if (misstr != "" && misstr != ClipboardData.b("", 4))
            {
                ((IParagraph)dt.LastParagraph).AppendText(misstr);
                // A new paragraph opens only when the next piece is non-empty; e.g. pieces "a","b"
                // give two paragraphs, while "a","" leaves "a" in the last one.
                if (i + 1 < mark.Length && mark[i + 1] != "")
                {
                    dt.LastSection.Body.AddParagraph();
                }
            }
        }
        // Statistics come from the raw text and all pieces, not from the paragraphs just added.
        Translate(endtext, mark, dt);
    }

    public void ImportTextReader(TextReader source, IDocument dt)
    {
        string endtext = source.ReadToEnd();
        // Same flow as ImportStreamText, but splitting and trimming use the separator from b("",
        // 10).
        string[] mark = endtext.Split(ClipboardData.b("", 10).ToCharArray());
        if (dt.LastParagraph == null)
        {
            if (dt.LastSection != null)
                dt.LastSection.Body.AddParagraph();
            else
                dt.CreateMinialDocument();
        }
        for (int i = 0; i < mark.Length; i++)
        {
            string misstr;
            misstr = mark[i];
            misstr = misstr.Trim(ClipboardData.b("", 10).ToCharArray());
            if (misstr != "" && misstr != ClipboardData.b("", 10))
            {
                ((IParagraph)dt.LastParagraph).AppendText(misstr);
                if (i + 1 < mark.Length && mark[i + 1] != "")
                {
                    dt.LastSection.Body.AddParagraph();
                }
            }
        }
        Translate(endtext, mark, dt);
    }

    private void Translate(string text, string[] lines, IDocument document)
    {
        // Every piece starts counted as a paragraph and blank ones are subtracted; e.g. pieces "x
        // y", "", "z" give a count of 2.
        int paragraphCount = lines.Length;
        int wordCount = 0;
        string[] array = lines;
        for (int j = 0; j < array.Length; j++)
        {
            string line = array[j];
            if (line == ClipboardData.b("", 18) || line == "")
            {
                paragraphCount--;
                continue;
            }
            // Only non-empty tokens count, so repeated separators inside a line add no words.
            string[] words = line.Split(ClipboardData.b("", 18).ToCharArray());
            foreach (string word in words)
            {
                if (word != "")
                    wordCount++;
            }
        }
        // Separator occurrences are removed first, so CharCount is the length of what remains.
        text = text.Replace(ClipboardData.b("", 18), "");
        text = text.Replace(ClipboardData.b("", 18), "");
        text = text.Replace(ClipboardData.b("", 18), "");
        // Overwrites the target document's built-in properties.
        document.BuiltinDocumentProperties.ParagraphCount = paragraphCount;
        document.BuiltinDocumentProperties.WordCount = wordCount;
        document.BuiltinDocumentProperties.CharCount = text.Length;
    }

    protected void PrepareDocument(Document doc)
    {
    }

    protected void WriteBody(IBody body)
    {
        // Children are visited in order; only tables and paragraphs produce output.
        int count = body.ChildObjects.Count - 1;
        BodyRegion elem = null;
        DocumentObjectType type;
        
        for (int i = 0; i <= count; i++)
        {
            elem = body.ChildObjects[i] as BodyRegion;
            type = elem.DocumentObjectType;

            if (type == DocumentObjectType.Table)
                this.WriteTable(elem as ITable);
            else if (type == DocumentObjectType.Paragraph)
            {
                // A reference comparison against the paragraph chosen by InitialLastParagraph, so
                // only that paragraph gets a trailing line break.
                if( elem as IParagraph == paragraph)
                    this.WriteParagraphItems(elem as IParagraph, true);
                else
                    this.WriteParagraphItems(elem as IParagraph, false);
            }
        }
    }

    protected void WriteParagraphItems(IParagraph para, bool IsLast)
    {
        // The list prefix is written before any item text.
        this.WriteParagraph(para);
        int count = para.Items.Count;

        for (int i = 0; i < count; ++i)
        {
            IParagraphBase nextItem = (IParagraphBase)para[i];
            // Only text ranges, line breaks and text boxes emit output; a text box recurses
            // through WriteBody, and other break types are ignored.
            switch (nextItem.DocumentObjectType)
            {
                case DocumentObjectType.TextRange:
                    this.WriteTextRange(nextItem as ITextRange);
                    break;
                
                case DocumentObjectType.Break:
                    if ((nextItem as Break).BreakType == BreakType.LineBreak)
                        this.WriteLineBreak();
                    break;
                case DocumentObjectType.TextBox:
                    this.WriteBody((nextItem as TextBox).Body);
                    break;
            }
        }
        if (IsLast)
        {
            this.WriteLineBreak();
        }
    }
    protected void WriteTable(ITable table)
    {
        // Cells are written row by row, each as a body, so nested tables recurse; no separator is
        // added between cells or rows here.
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                this.WriteBody((IBody)cell);
            }
        }
    }
    protected void WriteSection(ISection section, bool lastSection)
    {
        // String mode appends a separator after every section, the last included, while writer
        // mode writes a line only between sections.
        if (_asPlainText)
            _strTranslation += ClipboardData.b("", 4);
        else if (!lastSection)
            _writer.WriteLine();

        // This counter serves as the section index in the header and footer lookups.
        _pageCount++;
    }

    protected void WriteTextRange(ITextRange tr)
    {
        if (_asPlainText)
        {
            _strTranslation += tr.Text;
        }
        else
            _writer.Write(tr.Text);
    }
    protected void WriteParagraph(IParagraph par)
    {
        // A paragraph without a list style gets no prefix.
        if (par.ListFormat.CurrentListStyle == null)
            return;

        // A bulleted item gets only the separator and touches no counter state.
        if (par.ListFormat.CurrentListStyle.ListType == ListType.Bulleted)
        {
            if (_asPlainText)
                _strTranslation += ClipboardData.b("", 12);
            else
                _writer.Write(ClipboardData.b("", 12));
            return;
        }

        if (par.ListFormat.CurrentListStyle.ListType == ListType.NoList)
            return;

        // Restart numbering resets every recorded level of this style; a level-zero paragraph
        // resets only deeper levels that do not set NoRestartByHigher.
        if (par.ListFormat.IsRestartNumbering)
            ClearListPrivious(par.ListFormat, true);
        else if (par.ListFormat.ListLevelNumber == 0)
            ClearListPrivious(par.ListFormat, false);

        if (_asPlainText)
        {
            // The prefix is the result of the document's awj for this paragraph, list format and
            // current level, followed by the separator.
            _strTranslation += (_document.awj(par as Paragraph, par.ListFormat, par.ListFormat.CurrentListLevel) + ClipboardData.b("", 12));
        }
        else
            _writer.Write(_document.awj(par as Paragraph, par.ListFormat, par.ListFormat.CurrentListLevel) + ClipboardData.b("", 12));
    }
    protected void WriteLineBreak()
    {
        if (_asPlainText)
        {
            // String mode appends b("", 0), while writer mode uses the writer's own newline.
            _strTranslation += ClipboardData.b("", 0);
        }
        else
            _writer.WriteLine();
    }

    private void InitialLastParagraph()
    {
        // When the last section's primary footer has content, its last paragraph is chosen,
        // because footers are written after the body; otherwise the document's last paragraph is
        // chosen.
        if (_document.LastSection.HeadersFooters.Footer.ChildObjects.Count > 0)
        {
            paragraph = _document.LastSection.HeadersFooters.Footer.LastParagraph as Paragraph;
            return ;
        }

        paragraph = _document.LastParagraph;
    }
    private void TranslateContent()
    {
        // Holds the last index, and the loop below includes it.
        int sectionCount = _document.Sections.Count - 1;
        Section section = null;
        bool lastSection = false;
        // Chosen once before the traversal, so WriteBody can compare against it.
        InitialLastParagraph();
        for (int i = 0; i <= sectionCount; i++)
        {
            section = _document.Sections[i] as Section;

            if (i == sectionCount)
                lastSection = true;
            else
                lastSection = false;

            // The header lookup receives _pageCount before WriteSection increments it, and the
            // footer lookup receives it minus one afterward. Both therefore scan back from the
            // section before the current one; e.g. for section 2 both get 2 and start at index 1.
            this.WriteBody(GetCorrespondingHeaderFooter(section, _pageCount));
            this.WriteBody(section.Body);
            this.WriteSection(section, lastSection);
            this.WriteBody(GetCorrespondingFooter(section, _pageCount - 1));
        }
    }

    private IBody GetCorrespondingFooter(Section nextSection, int pageCount)
    {
        //Get footer's type of nextSection based on DifferntFirstPageHeader
        HeaderFooterType type;
        // Uses the first-page footer when the section has a distinct first page, and the odd
        // footer otherwise.
        if (nextSection.PageSetup.DifferentFirstPageHeaderFooter)
            type = HeaderFooterType.FooterFirstPage;
        else
            type = HeaderFooterType.FooterOdd;

        //Take the footer of the nearest previous section that is not linked to its predecessor
        if (nextSection.HeadersFooters[type].LinkToPrevious)
        {
            // pageCount is used as a section index, and the scan runs back as far as section 0.
            for (int i = pageCount - 1; i >= 0; i--)
            {
                Section currentSection = _document.Sections[i] as Section;
                HeaderFooter header = currentSection.HeadersFooters[type];

                if (type == header.Type)
                {
                    if (!header.LinkToPrevious)
                    {
                        // The found footer is stored into this section's collection, which changes
                        // the document, so later sections scanning back see it.
                        nextSection.HeadersFooters[type] = currentSection.HeadersFooters[type];
                        break;
                    }
                }
            }
        }

        // Returns the property that matches the type resolved above.
        if (nextSection.PageSetup.DifferentFirstPageHeaderFooter == true)
            return nextSection.HeadersFooters.FirstPageFooter;

        return nextSection.HeadersFooters.Footer;
    }

    private IBody GetCorrespondingHeaderFooter(Section nextSection, int pageCount)
    {
        //Get header's type of nextSection based on DifferntFirstPageHeader
        HeaderFooterType type;
        if(nextSection.PageSetup.DifferentFirstPageHeaderFooter)
            type=HeaderFooterType.HeaderFirstPage;
        else
            type = HeaderFooterType.HeaderOdd;
        

        //Take the header of the nearest previous section that is not linked to its predecessor
        if (nextSection.HeadersFooters[type].LinkToPrevious)
        {
            // Walks back through earlier sections in the same way as the footer lookup.
            for (int i = pageCount - 1; i >= 0; i--)
            {
                Section currentSection = _document.Sections[i] as Section;
                HeaderFooter header = currentSection.HeadersFooters[type];

                if (type == header.Type)
                {
                    if (!header.LinkToPrevious)
                    {
                        // Storing the found header changes this section's collection for the rest
                        // of the traversal.
                        nextSection.HeadersFooters[type] = currentSection.HeadersFooters[type];
                        break;
                    }
                }
            }
        }
        if (nextSection.PageSetup.DifferentFirstPageHeaderFooter == true)
            return nextSection.HeadersFooters.FirstPageHeader;

        return nextSection.HeadersFooters.Header;
    }

    /// <summary>
    /// Gets the counter value of the paragraph's list level and advances it.
    /// </summary>
    /// <param name="listFormat">List format of paragraph.</param>
    /// <returns>Counter value.</returns>
    private int GetListString(ListFormat listFormat)
    {
        HybridDictionary HybridDictionary;

        if (GetListCounters()[listFormat.CustomStyleName] == null)
        {
            HybridDictionary = new HybridDictionary();
            GetListCounters().Add(listFormat.CustomStyleName, HybridDictionary);
            var listLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
            HybridDictionary.Add(listFormat.ListLevelNumber, listLevel.StartAt + 1);

            return listLevel.StartAt - 1;
        }
        else
        {
            HybridDictionary = GetListCounters()[listFormat.CustomStyleName] as HybridDictionary;
        }

        if (HybridDictionary[listFormat.ListLevelNumber] == null)
        {
            var listLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
            HybridDictionary.Add(listFormat.ListLevelNumber, listLevel.StartAt + 1);
            return listLevel.StartAt - 1;
        }
        else
        {
            int value = (int)HybridDictionary[listFormat.ListLevelNumber];
            HybridDictionary[listFormat.ListLevelNumber] = value + 1;
            return value - 1;
        }
    }

    private void ClearListPrivious(ListFormat listFormat, bool IsLast)
    {
        HybridDictionary HybridDictionary;

        // Returns early so that no counter map is created when none exists.
        if (_listCounters == null)
            return;

        HybridDictionary = GetListCounters()[listFormat.CustomStyleName] as HybridDictionary;
        // A style that has never been counted needs no reset.
        if (HybridDictionary == null)
            return;

        ICollection keys = HybridDictionary.Keys;
        IEnumerator k = keys.GetEnumerator();
        var count = keys.Count;

        // Keys are copied first so that values can be reassigned without writing to the dictionary
        // while it is being enumerated.
        int[] numKey = new int[count];
        for (int i = 0; k.MoveNext(); i++)
        {
            numKey[i] = (int)k.Current;
        }
        for (int i = 0; i < numKey.Length; i++)
        {
            // When IsLast is false, level 0 keeps counting and levels flagged NoRestartByHigher
            // are skipped; when it is true, every recorded level is reset.
            if (!IsLast)
            {
                if (numKey[i] == 0)
                    continue;
                if (listFormat.CurrentListStyle.Levels[numKey[i]].NoRestartByHigher)
                {
                    continue;
                }
            }
            // The reset value is the level's StartAt; e.g. a level starting at 1 goes back to 1.
            HybridDictionary[numKey[i]] = listFormat.CurrentListStyle.Levels[numKey[i]].StartAt;
        }
    }


    #endregion
}
