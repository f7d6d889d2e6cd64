/*
 * Converts a document to plain text, either into an accumulated string or through a TextWriter,
 * and reads plain text back into a document. Export walks each section in order: header, body, a
 * section separator, then footer. It recurses through paragraphs, tables, content controls, text
 * boxes and shapes. Every output helper checks the string-mode flag to decide whether to append to
 * the result string or write to the writer. List paragraphs are prefixed with their list text and
 * a separator character, and numbering counters are kept per list style name. Import splits the
 * text on one separator character, appends the non-empty pieces to paragraphs, and then sets
 * paragraph, word and character counts.
 */
using System;
using System.Collections.Generic;

using WelriTec;


using System.Collections;
using System.Collections.Specialized ;
using System.IO;

using WelriTec.Fields;

using WelriTec.Documents;

using WelriTec.Interface;
using WelriTec.Collections;

internal class DocumentTextExporter
{
    /// <summary>
    /// Destination used when not in string mode; ExportToWriter sets it, and ExportToString leaves
    /// it untouched.
    /// </summary>
    private System.IO.TextWriter outputWriter;
    /// <summary>
    /// Incremented once per exported section, so it serves as the current section's index when the
    /// header and footer are looked up.
    /// </summary>
    private int _sectionCounter = 0;
    /// <summary>
    /// True only while ExportToString runs; WriteNewLine, ExportSection, ExportTextRange,
    /// ExportSymbol and ExportParagraph all branch on it.
    /// </summary>
    private bool m_returnAsString ;
    private Document _document;
    private WelriTec.Documents.Paragraph _lastParagraph;
    /// <summary>
    /// Maps a list style name to an inner dictionary of list level number to running counter;
    /// created lazily by GetListCounters.
    /// </summary>
    private HybridDictionary _listCounters = null;

    /// <summary>
    /// Creates the dictionary on first use, so callers never see null; ResetListLevels reads the
    /// field directly to tell whether any counter exists yet.
    /// </summary>
    internal HybridDictionary GetListCounters()
        {
            return _listCounters ?? (_listCounters = new HybridDictionary());
        }

    /// <summary>
    /// Accumulates text in string mode through repeated concatenation.
    /// </summary>
    private String _result = "";

    public DocumentTextExporter()
    {
    }

    /// <summary>
    /// Sets string mode around the export and clears it afterwards, so later writer exports are not
    /// diverted into the result string.
    /// </summary>
    public string ExportToString(Document document)
    {
        _document = document;
        m_returnAsString = true;
        ExportDocument();
        m_returnAsString = false;
        return _result;
    }

    /// <summary>
    /// Stores the writer and document without touching the string-mode flag, so all output goes to
    /// the writer. If the interface object is not a Document, the as-cast leaves the document null.
    /// </summary>
    public void ExportToWriter(System.IO.TextWriter reader, WelriTec.Interface.IDocument iDoc)
    {
        outputWriter = reader;
        _document = iDoc as Document;
        ExportDocument();

    }

    /// <summary>
    /// Same algorithm as ImportFromTextReader, but the pieces are separated by the character with
    /// code 81 instead of a space.
    /// </summary>
    public void ImportFromStreamReader(StreamReader reader, WelriTec.Interface.IDocument iDoc)
    {
        char SPLIT_STR = (char)81;
        String temp = reader.ReadToEnd();
        String[] textString = temp.Split(SPLIT_STR);

        // Makes sure there is a last paragraph to append to: a new paragraph in the existing last
        // section, or a minimal document if there is no section.
        if (iDoc.LastParagraph == null)
        {
            if (iDoc.LastSection != null)
            {
                iDoc.LastSection.Body.AddParagraph();
            }
            else
            {
                iDoc.CreateMinialDocument();
            }
        }

        // Each trimmed non-empty piece is appended to the current last paragraph. A new paragraph
        // is started only when the next raw piece is non-empty.
        for (int i = 0; i < textString.Length; ++i)
        {
            String s = textString[i];
            s = s.Trim(SPLIT_STR);
            if (s != "" && s != SPLIT_STR.ToString())
            {
                iDoc.LastParagraph.AppendText(s);

                if (i + 1 < textString.Length && textString[i + 1] != string.Empty)
                {
                    iDoc.LastSection.Body.AddParagraph();
                }
            }
        }

        // Counts are computed from the whole raw text and the unfiltered split array, not from the
        // paragraphs that were created.
        Adddocproperties(temp, textString, iDoc);


    }

    public void ImportFromTextReader(TextReader reader, WelriTec.Interface.IDocument iDoc)
    {
        // With a space separator, "a b  c" splits into "a", "b", "", "c". Then "a" fills one
        // paragraph, "b" starts the next, the empty piece adds no paragraph, and "c" is appended
        // to the paragraph holding "b".
        char SPLIT_STR = ' ';
        String temp = reader.ReadToEnd();
        String[] textString = temp.Split(SPLIT_STR);
        if (iDoc.LastParagraph == null)
        {
            if (iDoc.LastSection != null)
            {
                iDoc.LastSection.Body.AddParagraph();
            }
            else
            {
                iDoc.CreateMinialDocument();
            }
        }
        for (int i = 0; i < textString.Length; ++i)
        {
            String s = textString[i];
            s = s.Trim(SPLIT_STR);
            if (s != "" && s != SPLIT_STR.ToString())
            {
                iDoc.LastParagraph.AppendText(s);

                if (i + 1 < textString.Length && textString[i + 1] != string.Empty)
                {
                    iDoc.LastSection.Body.AddParagraph();
                }
            }
        }
        Adddocproperties(temp, textString, iDoc);
    }

    /// <summary>
    /// Paragraph count is the number of pieces minus the empty or single-space ones. Word count is
    /// the number of non-empty space-separated tokens within each remaining piece. Character count
    /// is the raw text length after removing spaces, CR and LF. For "a b  c" split on spaces, the
    /// result is 3, 3 and 3.
    /// </summary>
    private void Adddocproperties(string temp, string[] arr, WelriTec.Interface.IDocument doc)
    {
        int num = arr.Length;
        int words = 0;
        foreach (string str in arr)
        {
            if (str == " " || str == string.Empty)
            {
                num--;
                continue;
            }

            // Pieces from the stream import can still contain spaces, so each piece is split again
            // to count words.
            string[] wordArr = str.Split(new char[] { ' ' });

            foreach (string wr in wordArr)
            {
                if (wr != string.Empty)
                {
                    words += 1;
                }
            }

        }
        // Only spaces and line-break characters are removed; tabs and other whitespace still count
        // as characters.
        temp = temp.Replace(" ", string.Empty);
        temp = temp.Replace("\r", string.Empty);
        temp = temp.Replace("\n", string.Empty);
        doc.BuiltinDocumentProperties.ParagraphCount = num;
        doc.BuiltinDocumentProperties.WordCount = words;
        doc.BuiltinDocumentProperties.CharCount = temp.Length;
    }

    protected void PrepareDocument(Document document)
    {
    }

    /// <summary>
    /// Visits the body's children in order. Paragraphs, tables and block content controls are
    /// exported; other child types produce nothing.
    /// </summary>
    protected void ExportBody(WelriTec.Interface.IBody body)
    {
        int lastBodyRegionIndex = body.ChildObjects.Count - 1;
        BodyRegion bodyRegion = null;

        for (int i = 0; i <= lastBodyRegionIndex; i++)
        {
            bodyRegion = body.ChildObjects[i] as BodyRegion;

            DocumentObjectType oneType = bodyRegion.DocumentObjectType;
            switch (oneType)
            {
                case DocumentObjectType.Paragraph:
                    // Reference comparison with the paragraph chosen by FindLastParagraph; only
                    // that paragraph is exported without a trailing newline.
                    bool isLastBodyRegionInContainer = (bodyRegion as WelriTec.Documents.Paragraph) == _lastParagraph;

                    ExportParagraphBlock(bodyRegion as WelriTec.Interface.IParagraph, isLastBodyRegionInContainer);
                    break;

                case DocumentObjectType.Table:
                    ExportTable(bodyRegion as WelriTec.Interface.ITable);
                    break;

                // Block content controls are exported by recursing into their content as another
                // body.
                case DocumentObjectType.StructureDocumentTag:
                    ExportBody((WelriTec.Interface.IBody)(bodyRegion as WelriTec.Documents.StructureDocumentTag).SDTContent);
                    break;
            }
        }
    }

    /// <summary>
    /// List prefix first, then inline content, then a newline unless this is the document's final
    /// exported paragraph.
    /// </summary>
    protected void ExportParagraphBlock(WelriTec.Interface.IParagraph paragraph, Boolean lastParagraphInSection)
    {
        ExportParagraph(paragraph);
        ExportParagraphItems(paragraph.Items);
        if (!lastParagraphInSection)
        {
            WriteNewLine();
        }
    }

    protected void ExportParagraphItems(ParagraphItemCollection items)
    {
        for (int i = 0, itemCount = items.Count; i < itemCount; i++)
        {
            ExportParagraphItem(items[i]);
        }
    }

    /// <summary>
    /// Handles inline items by type. Container-like items (text boxes, shapes, groups, inline
    /// content controls) recurse back into ExportBody or this method; anything not listed is
    /// skipped.
    /// </summary>
    private void ExportParagraphItem(IParagraphBase paper)
    {
        IParagraphBase pb = paper;

        switch (pb.DocumentObjectType)
        {
            case DocumentObjectType.TextBox:
                {
                    WelriTec.Fields.TextBox textBox = pb as WelriTec.Fields.TextBox;
                    ExportBody((WelriTec.Interface.IBody)textBox.Body);
                    break;
                }

            // Only line breaks become newlines; page, column and other break types add no text.
            case DocumentObjectType.Break:
                {
                    if ((pb as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
                    {
                        WriteNewLine();
                    }
                    break;
                }

            case DocumentObjectType.Symbol:
                {
                    ExportSymbol(pb as WelriTec.Fields.Symbol);
                    break;
                }

            // A shape with an internal text box exports that body and ignores its children.
            // Otherwise a grouped shape exports each child that is a paragraph item.
            case DocumentObjectType.Shape:
                {
                    WelriTec.Fields.ShapeObject shape = pb as WelriTec.Fields.ShapeObject;
                    if (shape.HasInternalTextbox)
                    {
                        ExportBody((WelriTec.Interface.IBody)shape.InternerTextbox.Body);
                    }
                    else if (shape.IsGroup)
                    {
                        foreach (DocumentObject item in shape.ChildObjects)
                        {
                            if (item is ParagraphBase)
                            {
                                ExportParagraphItem(item as ParagraphBase);
                            }
                        }
                    }
                    break;
                }
            case DocumentObjectType.ShapeGroup:
                {
                    var group = pb as WelriTec.Fields.ShapeGroup;
                    foreach (DocumentObject item in group.ChildObjects)
                    {
                        if (item is ParagraphBase)
                        {
                            ExportParagraphItem(item as ParagraphBase);
                        }
                    }
                    break;
                }

            case DocumentObjectType.TextRange:
                {
                    ExportTextRange(pb as WelriTec.Interface.ITextRange);
                    break;
                }

            case DocumentObjectType.StructureDocumentTagInline:
                {
                    ExportParagraphItems((pb as WelriTec.Documents.StructureDocumentTagInline).SDTContent.Items);
                    break;
                }

            default:
                break;
        }
    }

    /// <summary>
    /// Cells are exported row by row and left to right, each as a body, with no separator added
    /// between cells or rows.
    /// </summary>
    protected void ExportTable(WelriTec.Interface.ITable table)
    {
        foreach (TableRow row in table.Rows)
            foreach (TableCell cell in row.Cells)
                ExportBody(cell as WelriTec.Interface.IBody);
    }

    /// <summary>
    /// In writer mode a blank line separates sections but is left out after the last one. In string
    /// mode a newline is appended for every section. The counter increment must come before the
    /// footer lookup in ExportDocument.
    /// </summary>
    protected void ExportSection(WelriTec.Interface.ISection section, bool lastSectionInDocument)
    {
        if ((m_returnAsString) == false)
        {
            if (!lastSectionInDocument)
            {
                outputWriter.WriteLine("");
            }
        }
        else
        {
            _result += Environment.NewLine;
        }
        _sectionCounter++;
    }

    /// <summary>
    /// Writes the run text exactly as stored, with no formatting.
    /// </summary>
    protected void ExportTextRange(WelriTec.Interface.ITextRange range)
    {
        if (m_returnAsString)
        {
            _result += range.Text;
        }
        else
        {
            outputWriter.Write(range.Text);
        }
    }

    /// <summary>
    /// The symbol's character code is cast straight to a single char.
    /// </summary>
    protected void ExportSymbol(WelriTec.Fields.Symbol breakObject)
    {
        if (m_returnAsString)
        {
            _result += (char)(breakObject.CharacterCode);
        }
        else
        {
            outputWriter.Write((char)(breakObject.CharacterCode));
        }
    }

    /// <summary>
    /// Writes a list prefix for list paragraphs and nothing for other paragraphs, which return at
    /// one of the early exits.
    /// </summary>
    protected void ExportParagraph(WelriTec.Interface.IParagraph paragraph)
    {
        char PARAGRAPH_SPLIT = (char)81;
        WelriTec.Documents.Paragraph pg = paragraph as WelriTec.Documents.Paragraph;
        WelriTec.Formatting.ListFormat format = pg.GetListFormatForApplyStyle();
        if (format.CurrentListStyle == null)
        {
            return;
        }

        // Bulleted lists and bullet-pattern levels get only the separator character, without any
        // bullet text.
        if ((format.CurrentListStyle.ListType == WelriTec.Documents.ListType.Bulleted)
            || ((format.CurrentListLevel != null) && (format.CurrentListLevel.PatternType == WelriTec.Documents.ListPatternType.Bullet)))
        {
            if (m_returnAsString)
            {
                _result += PARAGRAPH_SPLIT;
            }
            else
            {
                outputWriter.Write(PARAGRAPH_SPLIT);
            }
            return;
        }

        if (format.CurrentListStyle.ListType == WelriTec.Documents.ListType.NoList)
        {
            return;
        }

        // Counters for the style are restarted fully when numbering restarts. At level zero,
        // deeper levels are reset except those marked NoRestartByHigher.
        if (format.IsRestartNumbering)
        {
            ResetListLevels(format, true);
        }
        else if (format.ListLevelNumber == 0)
        {
            ResetListLevels(format, false);
        }

        // The paragraph's own ListText supplies the number; the counters kept here are not used to
        // build it.
        if (this.m_returnAsString)
        {
            _result = _result + pg.ListText + PARAGRAPH_SPLIT;
        }
        else
        {
            outputWriter.Write(pg.ListText + PARAGRAPH_SPLIT);
        }
    }

    protected void WriteNewLine()
    {
        if (m_returnAsString == false)
        {
            outputWriter.WriteLine("");
        }
        else
        {
            _result += Environment.NewLine;
        }
    }

    /// <summary>
    /// The final exported paragraph is the primary footer's last paragraph when that footer has
    /// content, because the footer is exported after the body. Otherwise it is the document's last
    /// paragraph.
    /// </summary>
    private void FindLastParagraph()
    {
        if (_document.LastSection.HeadersFooters.Footer.ChildObjects.Count > 0)
            _lastParagraph = _document.LastSection.HeadersFooters.Footer.LastParagraph as WelriTec.Documents.Paragraph;
        else
            _lastParagraph = _document.LastParagraph;
    }

    /// <summary>
    /// Per section, the order is header, body, separator, footer. The header uses the counter
    /// before ExportSection increments it, and the footer uses counter minus one, so both lookups
    /// get the same section index.
    /// </summary>
    private void ExportDocument()
    {
        Section lastSection = null;

        int lastSectionIndex = _document.Sections.Count - 1;
        bool isLastSection = false;

        FindLastParagraph();

        for (int i = 0; i <= lastSectionIndex; i++)
        {
            lastSection = _document.Sections[i];

            isLastSection = i == lastSectionIndex;

            ExportBody(GetHeaderBody(lastSection, _sectionCounter));

            ExportBody((WelriTec.Interface.IBody)lastSection.Body);

            ExportSection(lastSection, isLastSection);

            ExportBody(GetFooterBody(lastSection, _sectionCounter - 1));

        }

    }

    /// <summary>
    /// Chooses the first-page footer when the section uses a different first page, otherwise the
    /// odd (primary) footer, and resolves the link-to-previous chain for that footer type.
    /// </summary>
    private WelriTec.Interface.IBody GetFooterBody(Section section, int sectionIndex)
    {
        HeaderFooterType oneType = section.PageSetup.DifferentFirstPageHeaderFooter
            ? HeaderFooterType.FooterFirstPage
            : HeaderFooterType.FooterOdd;

        WelriTec.Interface.IBody oneBody = oneType == HeaderFooterType.FooterFirstPage
            ? section.HeadersFooters.FirstPageFooter
            : section.HeadersFooters.Footer;

        //If the current footer does not link to previous, its own content is used
        if (!section.HeadersFooters[oneType].LinkToPrevious)
        {
            return oneBody;
        }

        //Otherwise take the footer of the nearest earlier section that does not link to previous
        for (int i = sectionIndex - 1; i >= 0; i--)
        {
            Section beforeSection = _document.Sections[i];
            HeaderFooter oneHeaderFooter = beforeSection.HeadersFooters[oneType];

            if (!oneHeaderFooter.LinkToPrevious)
            {
                return oneHeaderFooter;
            }
        }

        // Reached when every earlier section also links to previous, or when the section index is
        // 0; the section's own footer is used.
        return oneBody;
    }

    /// <summary>
    /// Mirrors GetFooterBody for headers. For example, with section index 2 and a linked header,
    /// sections 1 and then 0 are checked, and the first one with an unlinked header of the same
    /// type is returned.
    /// </summary>
    private WelriTec.Interface.IBody GetHeaderBody(Section section, int sectionIndex)
    {
        HeaderFooterType oneType = section.PageSetup.DifferentFirstPageHeaderFooter
            ? HeaderFooterType.HeaderFirstPage
            : HeaderFooterType.HeaderOdd;

        WelriTec.Interface.IBody oneBody = oneType == HeaderFooterType.HeaderFirstPage
            ? section.HeadersFooters.FirstPageHeader
            : section.HeadersFooters.Header;

        //If the current header does not link to previous, its own content is used
        if (!section.HeadersFooters[oneType].LinkToPrevious)
        {
            return oneBody;
        }

        //Otherwise take the header of the nearest earlier section that does not link to previous
        for (int i = sectionIndex - 1; i >= 0; i--)
        {
            Section beforeSection = _document.Sections[i];
            HeaderFooter oneHeaderFooter = beforeSection.HeadersFooters[oneType];

            if (!oneHeaderFooter.LinkToPrevious)
            {
                return oneHeaderFooter;
            }
        }

        return oneBody;
    }

    /// <summary>
    /// The stored value runs two ahead of the returned number. With StartAt 1, the first call
    /// stores 2 and returns 0, the next stores 3 and returns 1, and so on.
    /// </summary>
    private int GetNextListNumber(WelriTec.Formatting.ListFormat listFormat)
    {

        //build listoverride
        HybridDictionary overrideLevels = GetListCounters()[listFormat.CustomStyleName] as HybridDictionary;

        // An existing counter for this level is advanced; a missing level falls through and is
        // seeded below.
        if (overrideLevels != null)
        {
            object index = overrideLevels[listFormat.ListLevelNumber];
            if (index != null)
            {
                int currentTotalValue = (int)index;
                overrideLevels[listFormat.ListLevelNumber] = currentTotalValue + 1;
                return currentTotalValue - 1;
            }
        }
        else
        {
            // First use of this style name creates its level dictionary and seeds the level from
            // the list level's StartAt.
            overrideLevels = new HybridDictionary();
            GetListCounters().Add(listFormat.CustomStyleName, overrideLevels);
            ListLevel listLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
            overrideLevels.Add(listFormat.ListLevelNumber, listLevel.StartAt + 1);
            return listLevel.StartAt - 1;
        }

        ListLevel level = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
        overrideLevels.Add(listFormat.ListLevelNumber, level.StartAt + 1);
        return level.StartAt - 1;
    }




    /// <summary>
    /// Only changes counters that already exist; it returns when no counters exist at all or none
    /// exist for this style name.
    /// </summary>
    private void ResetListLevels(WelriTec.Formatting.ListFormat listFormatInfo, bool restartFlag)
    {
        #region Initial
        if (_listCounters == null)
        {
            return;
        }

        HybridDictionary overrideLevels = GetListCounters()[listFormatInfo.CustomStyleName] as HybridDictionary;
        if (overrideLevels == null)
        {
            return;
        }


        #endregion

        #region Restart
        // Keys are copied into an array first so the dictionary can be assigned to while looping
        // over them.
        ICollection keys = overrideLevels.Keys;
        IEnumerator iterator = keys.GetEnumerator();
        int count = keys.Count;
        int[] ilevelKeys = new int[count];
        for (int i = 0; iterator.MoveNext(); i++)
        {
            ilevelKeys[i] = (int)iterator.Current;
        }
        int j = 0;

        for (; j < count; j++)
        {
            // A partial reset keeps level 0 and any level marked NoRestartByHigher; a full restart
            // resets every level.
            if (!restartFlag)
            {
                if (ilevelKeys[j] == 0)
                {
                    continue;
                }

                if ((listFormatInfo.CurrentListStyle.Levels[ilevelKeys[j]].NoRestartByHigher))
                {
                    continue;
                }
            }

            // The counter is set back to StartAt, so the next GetNextListNumber call returns
            // StartAt minus one.
            overrideLevels[ilevelKeys[j]] = listFormatInfo.CurrentListStyle.Levels[ilevelKeys[j]].StartAt;
        }

        #endregion


    }



}
