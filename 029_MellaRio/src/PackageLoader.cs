/*
 * Reads a workbook package out of the archive held by the workbook and fills the workbook's model
 * from its parts. LoadPackage runs a fixed sequence: content types, a validity check, relationship
 * tables, workbook-level parts, per-sheet parts, pivot caches, and then clean-up passes over the
 * loaded sheets. Every step shares one RecordIndex, which builds up lookup tables and entries that
 * later steps query through GetLookup, GetEntries, Pairs and Items. Most part reads follow one
 * pattern: skip the part when the archive's fdp lookup returns -1, open an XmlTextReader through
 * OpenXmlReader, hand it to a dedicated reader, and close it. The static OpenWorkbook runs on its
 * own and re-reads one drawing's layout part with a fresh RecordIndex.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using StringDecoder = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

/// <summary>
/// Loading appends to workbook collections such as glw, glt and DefinedNames, so an instance is
/// meant for one LoadPackage call on a freshly created workbook.
/// </summary>
internal class PackageLoader
{
    private Workbook2 _workbook;
    /// <summary>
    /// Shared with every part reader this class creates, and the store for the relationship lookup
    /// that later steps read back.
    /// </summary>
    private RecordIndex _recordIndex;
    /// <summary>
    /// Taken from workbook.adae.gll.lgx when the loader is built, so that chain must already be set
    /// up when the constructor runs.
    /// </summary>
    private RecordTable6 _archive;
    /// <summary>
    /// Stays null until ReadRowPart finds its part; ReadSheets creates a default instance when it
    /// is still null, so ReadWorksheetXml always has an extension reader.
    /// </summary>
    private RowReader _rowReader;
    private ShapeCollection _shapes;

    /// <summary>
    /// Builds the RecordIndex from the same workbook, so everything the readers record lands in
    /// that workbook.
    /// </summary>
    internal PackageLoader(Workbook2 workbook)
    {
        _workbook = workbook;
        _recordIndex = new RecordIndex(workbook);
        _archive = workbook.adae.gll.lgx;
    }

    internal void LoadPackage()
    {
        // Runs first and has no presence check; whatever it records in the record index, such as
        // Description, is in place before the validation and relationship steps that read it.
        LoadContentTypes();

        // Throws CriteriaException with InvalidFile when neither the described part nor the
        // fallback is in the archive, which stops the load before any content is read.
        ValidateWorkbookPart();

        ReadRootRelations();

        // Stores the workbook relationship table with SetLookup. ReadExtraParts, ReadPagePart,
        // ReadChildNodes, ReadSheets and ReadPivotCaches all resolve targets through GetLookup, so
        // this step must stay ahead of them.
        ReadWorkbookRelations();

        ReadWorkbookContent();

        ReadExternalLinks();

        ReadWorkbookPart();

        ReadExtraParts();

        ReadPagePart();

        ReadSubjectPart();

        ReadRecordElementsPart();

        ReadSheetPart();

        ReadElementPart();

        ReadWorksheetViews();

        // Must run before ReadSheets, because each worksheet read hands _rowReader to its
        // WorksheetReader6 as the extension reader.
        ReadRowPart();

        ReadRecordPart();

        ReadChildNodes();

        CollectFilePairs();

        ReadSheets();

        // The following calls run only after every sheet has been read, so they see the complete
        // sheet set.
        _workbook.adae.ScanFiles();

        _workbook.Sheets().ExternalLinkList().LoadFrom(_workbook.Sheets().rgg());
        _workbook.Sheets().rft().ouo(true);

        ResetSheetCollections();

        // Pivot cache definitions are read before LinkPivotFields, which looks up each pivot
        // table's cache by slot and leaves a table unlinked when no entry is found.
        ReadPivotCaches();

        LinkPivotFields();

        // Runs last, after shapes, pictures and options exist for every sheet.
        RemoveUnusedPictures();
    }

    /// <summary>
    /// Works sheet by sheet. Shapes are walked from the end because RemoveShapeAt shifts later
    /// indices, and walking backwards means no shape is skipped. A shape is removed only when its
    /// Offset.Path parses to the expected root element and the name read from it is in
    /// Pictures.Backlog. Shapes of the linked kind also need a matching option, which is removed
    /// with the shape. A final pass then drops every disabled option, including on sheets whose
    /// Backlog is empty.
    /// </summary>
    private void RemoveUnusedPictures()
    {
        for (int sheetIndex = 0; sheetIndex < _workbook.Sheets().Count; sheetIndex++)
        {
            Worksheet2 sheet = _workbook.Sheets().rgm(sheetIndex);

            if (sheet.Pictures != null && sheet.Pictures.Backlog.Count > 0)
            {
                for (int shapeIndex = sheet.Sorting().Count - 1; shapeIndex >= 0; shapeIndex--)
                {
                    DrawingObject shape = sheet.Sorting().trj(shapeIndex);

                    // Shapes with no offset XML are kept; ParseXml is never called with a null or
                    // empty string.
                    if (shape.Offset == null || shape.Offset.Path == null || shape.Offset.Path.Length <= 0)
                        continue;

                    XmlDocument xmlDoc = XmlHelper2.ParseXml(shape.Offset.Path);
                    XmlElement root = xmlDoc.DocumentElement;

                    if (xmlDoc == null || root.LocalName != StringDecoder.b("", 8))
                        continue;

                    string id = null;
                    bool isLinked = false;
                    string name = null;
                    // Only the first matching element is read, and a shape with no such element,
                    // or with no id attribute on it, is kept.
                    XmlNodeList nodes = root.GetElementsByTagName(StringDecoder.b("", 8));

                    if (nodes != null && nodes.Count > 0)
                    {
                        XmlElement element = (XmlElement)nodes[0];
                        id = EnumTextConverter2.GetAttributeValue(element, StringDecoder.b("", 8));
                        string kind = EnumTextConverter2.GetAttributeValue(element, StringDecoder.b("", 8));

                        // Only one kind value marks the shape as linked; any other kind value, or
                        // a missing one, takes the unlinked branch.
                        if (kind == StringDecoder.b("", 8))
                            isLinked = true;
                    }

                    if (id == null)
                        continue;

                    if (isLinked)
                    {
                        // A linked shape is kept when the sheet has no options, because there is
                        // no option for it to be paired with.
                        if (sheet.Pictures.Options.Count == 0)
                            continue;

                        XmlNodeList targets = root.GetElementsByTagName(StringDecoder.b("", 8));

                        if (targets != null && targets.Count > 0)
                        {
                            name = EnumTextConverter2.GetAttributeValue((XmlElement)targets[0], StringDecoder.b("", 8));

                            // The name is unescaped before the Backlog lookup, so Backlog holds
                            // names in their unescaped form.
                            if (name != null)
                                name = CellTokenMapper.UnescapeName(name);
                        }

                        if (name == null || !sheet.Pictures.Backlog.Contains(name))
                            continue;

                        bool removed = false;

                        // Scans from the end and stops at the first key that matches id, so only
                        // the last matching option is removed. For example, with keys r1, r2, r1
                        // and id r1, index 2 is removed and index 0 stays. The shape is removed
                        // only when an option was found.
                        for (int optionIndex = sheet.Pictures.Options.Count - 1; optionIndex >= 0; optionIndex--)
                        {
                            Option option = (Option)sheet.Pictures.Options[optionIndex];

                            if (option.Key == id)
                            {
                                sheet.Pictures.Options.RemoveAt(optionIndex);
                                removed = true;
                                break;
                            }
                        }

                        if (removed)
                            sheet.Sorting().RemoveShapeAt(shapeIndex);
                    }
                    else
                    {
                        XmlNodeList targets = root.GetElementsByTagName(StringDecoder.b("", 8));

                        if (targets != null && targets.Count > 0)
                        {
                            name = EnumTextConverter2.GetAttributeValue((XmlElement)targets[0], StringDecoder.b("", 8));

                            if (name != null)
                                name = CellTokenMapper.UnescapeName(name);
                        }

                        if (name == null || !sheet.Pictures.Backlog.Contains(name))
                            continue;

                        sheet.Sorting().RemoveShapeAt(shapeIndex);
                    }
                }
            }

            if (sheet.Pictures != null)
            {
                // The decrement in RemoveAt makes the loop test the same index again after each
                // removal. For example, with IsEnabled values true, false, false, true: index 1 is
                // removed, i returns to 1 and now sees the old third option, removes it too, then
                // keeps the last one.
                for (int optionIndex = 0; optionIndex < sheet.Pictures.Options.Count; optionIndex++)
                {
                    Option option = (Option)sheet.Pictures.Options[optionIndex];

                    if (!option.IsEnabled)
                        sheet.Pictures.Options.RemoveAt(optionIndex--);
                }
            }
        }
    }

    /// <summary>
    /// Calls CommitAll on each sheet's jwh collection only when it is non-null and has at least one
    /// element; empty or absent collections are left untouched.
    /// </summary>
    private void ResetSheetCollections()
    {
        for (int i = 0; i < _workbook.Sheets().Count; i++)
        {
            Worksheet2 sheet = _workbook.Sheets().rgm(i);

            if (sheet.jwh() != null && sheet.jwh().Count > 0)
                sheet.jwh().CommitAll();
        }
    }

    /// <summary>
    /// Colors holds the pivot table list that ReadSheetXml creates, and each entry is a
    /// CellRangeScanner. Each scanner's cache is found by its Slot and stored in Data. Then the
    /// cache's fields in ajng are assigned by position to the scanner's fields, so field i of the
    /// table takes cache field i. A missing cache or missing field list skips the scanner, and that
    /// scanner's items are not linked either.
    /// </summary>
    private void LinkPivotFields()
    {
        for (int sheetIndex = 0; sheetIndex < _workbook.Sheets().Count; sheetIndex++)
        {
            Worksheet2 sheet = _workbook.Sheets().rgm(sheetIndex);

            if (sheet.Colors == null || sheet.Colors.Count <= 0)
                continue;

            for (int i = 0; i < sheet.Colors.Count; i++)
            {
                CellRangeScanner scanner = sheet.Colors.roc(i);
                scanner.Data = _recordIndex.Context.Sheets().PivotCaches().FindEntryById(scanner.Slot);

                if (scanner.Data == null || scanner.Data.ajng == null)
                    continue;

                for (int fieldIndex = 0; fieldIndex < scanner.Data.ajng.Count; fieldIndex++)
                {
                    // Assumes the scanner has at least as many fields as ajng holds; fields past
                    // the cache's count keep their previous sxCache.
                    scanner.Cells().anyq(fieldIndex).sxCache = (SheetRecord)scanner.Data.ajng[fieldIndex];
                }

                LinkPivotItems(scanner);
            }
        }
    }

    /// <summary>
    /// For each field that HasChecked, this finds the cache item formulas whose first token's Span
    /// equals the field's index and sets that token's Packed value from the field's axis: Column
    /// gives 2, Page gives 4 and Data gives 8. Any other axis leaves Packed unchanged. For example,
    /// a Page field with index 3 sets Packed to 4 on every item whose first token spans 3.
    /// </summary>
    private void LinkPivotItems(CellRangeScanner scanner)
    {
        for (int i = 0; i < scanner.Cells().anyp(); i++)
        {
            PivotField2 field = scanner.Cells().anyq(i);

            if (!field.HasChecked())
                continue;

            if (scanner.Data.Items == null)
                continue;

            EntryList2 entries = scanner.Data.Items;

            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                FormulaCell4 formula = entries[entryIndex];
                CellFormat6 cell = (CellFormat6)formula.Tokens.aluz[0];

                if (cell.Span() != field.index)
                    continue;

                if (field.kind == MellaRio.AxisTypes.Column)
                    cell.Packed = 2;
                else if (field.kind == MellaRio.AxisTypes.Page)
                    cell.Packed = 4;
                else if (field.kind == MellaRio.AxisTypes.Data)
                    cell.Packed = 8;

                // Runs for every matching entry, even when no axis matched. It resets the formula
                // from its own text and sheet index after the token edit.
                formula.SetFormula(formula.SheetIndex, formula.GetText());
            }
        }
    }

    /// <summary>
    /// Goes through every archive entry, skips those where fkd() is true and those with either
    /// excluded suffix, and keeps only entries whose folder equals one of four names or ends with a
    /// fifth. Each kept entry becomes a FilePair with folder and full name. The pair's Items are
    /// filled from the entry's relationship part when one exists, found through WrapLastSegment.
    /// Pairs are appended to glw, which ReadExtraParts also appends to.
    /// </summary>
    private void CollectFilePairs()
    {
        IEnumerator entries = _archive.GetEnumerator();

        while (entries.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)entries.Current;

            if (entry.fkd())
                continue;

            string fullName = entry.fjn();
            string folder = EnumTextConverter2.StripLastSegment(fullName);

            if (fullName.EndsWith(StringDecoder.b("", 4)))
                continue;

            if (fullName.EndsWith(StringDecoder.b("", 4)))
                continue;

            if (!folder.Equals(StringDecoder.b("", 4))
                && !folder.Equals(StringDecoder.b("", 4))
                && !folder.Equals(StringDecoder.b("", 4))
                && !folder.Equals(StringDecoder.b("", 4))
                && !folder.EndsWith(StringDecoder.b("", 4)))
                continue;

            FilePair pair = new FilePair();
            pair.Second = fullName;
            pair.First = folder;

            string relationPath = EnumTextConverter2.WrapLastSegment(fullName);

            // A pair with no relationship part is still added, with Items left at its default.
            if (_archive.fdp(relationPath, true) != -1)
            {
                XmlTextReader reader = OpenXmlReader(_archive, relationPath);
                pair.Items = XmlEntryReader.ReadList(reader);
                reader.Close();
            }

            _workbook.adae.glw.Add(pair);
        }
    }

    /// <summary>
    /// The root relationship part is optional. When it is present, glv is set to all entries
    /// selected by one key, and the same list is then passed to CollectEntries with the table, so
    /// both results end up in glv.
    /// </summary>
    private void ReadRootRelations()
    {
        string path = StringDecoder.b("", 2);

        if (_archive.fdp(path, true) == -1)
            return;

        XmlTextReader reader = OpenXmlReader(_archive, path);
        Hashtable table = XmlEntryReader.ReadTable(reader);
        reader.Close();

        _workbook.adae.glv = XmlEntryReader.FindAllEntries(table, StringDecoder.b("", 2));
        XmlEntryReader.CollectEntries(table, _workbook.adae.glv, StringDecoder.b("", 2));
    }

    /// <summary>
    /// A Description recorded in the record index overrides the default workbook path. The fallback
    /// path is always checked as a second chance.
    /// </summary>
    private void ValidateWorkbookPart()
    {
        string path = StringDecoder.b("", 1);
        string fallbackPath = StringDecoder.b("", 1);

        if (_recordIndex.Description != null)
            path = _recordIndex.Description;

        try
        {
            if (_archive.fdp(path, true) != -1)
                return;

            if (_archive.fdp(fallbackPath, true) != -1)
                return;

            throw new CriteriaException(StatusCode.InvalidFile, StringDecoder.b("", 1));
        }
        catch
        {
            // Every failure inside the try, including the explicit throw above and any exception
            // from the lookups, reaches the caller as the same InvalidFile error.
            throw new CriteriaException(StatusCode.InvalidFile, StringDecoder.b("", 1));
        }
    }

    /// <summary>
    /// When Description is set, this reads the same part as ReadWorkbookContent but calls
    /// ReadWorksheet instead of ReadSheetContent. The fallback is used only when OpenXmlReader
    /// returns null for the first path. If both return null, the null reaches ReadWorksheet and the
    /// Close call.
    /// </summary>
    private void ReadWorkbookPart()
    {
        string path = StringDecoder.b("", 6);
        string fallbackPath = StringDecoder.b("", 6);

        if (_recordIndex.Description != null)
            path = _recordIndex.Description;

        WorksheetReader worksheetReader = new WorksheetReader(_recordIndex, _archive);
        XmlTextReader reader = OpenXmlReader(_archive, path);

        if (reader == null)
            reader = OpenXmlReader(_archive, fallbackPath);

        worksheetReader.ReadWorksheet(reader);
        reader.Close();
    }

    /// <summary>
    /// Same path choice and fallback rule as ReadWorkbookPart, but the part is read with
    /// ReadSheetContent, and it runs before ReadExternalLinks and ReadWorkbookPart in LoadPackage.
    /// </summary>
    private void ReadWorkbookContent()
    {
        string path = StringDecoder.b("", 17);
        string fallbackPath = StringDecoder.b("", 17);

        if (_recordIndex.Description != null)
            path = _recordIndex.Description;

        WorksheetReader worksheetReader = new WorksheetReader(_recordIndex, _archive);
        XmlTextReader reader = OpenXmlReader(_archive, path);

        if (reader == null)
            reader = OpenXmlReader(_archive, fallbackPath);

        worksheetReader.ReadSheetContent(reader);
        reader.Close();
    }

    /// <summary>
    /// Goes through each ReportHeader in the record index's Pairs and reads the linked part with a
    /// CachedXmlReader. That reader gets the part's relationship table, or null when there is none.
    /// </summary>
    private void ReadExternalLinks()
    {
        ArrayList headers = _recordIndex.Pairs;

        if (headers.Count == 0)
            return;

        for (int i = 0; i < headers.Count; i++)
        {
            ReportHeader header = (ReportHeader)headers[i];

            // The stripped Caption is written back to the header, so anything reading it later
            // sees the shortened value. Exactly four characters are dropped whenever the prefix
            // matches.
            if (header.Caption.StartsWith(StringDecoder.b("", 0)))
                header.Caption = header.Caption.Substring(4);

            string path = StringDecoder.b("", 0) + header.Caption;
            // The relationship path is made from the caption's directory and file name with three
            // fixed pieces around them. For example, a caption of links/x.xml gives the directory
            // links and the file x.xml.
            string relationPath = string.Concat(new string[]
            {
                StringDecoder.b("", 0),
                Path.GetDirectoryName(header.Caption),
                StringDecoder.b("", 0),
                Path.GetFileName(header.Caption),
                StringDecoder.b("", 0)
            });
            Hashtable relations = null;

            if (_archive.fdp(relationPath, true) != -1)
            {
                XmlTextReader relationReader = OpenXmlReader(_archive, relationPath);
                relations = XmlEntryReader.ReadTable(relationReader);
                relationReader.Close();
            }

            // The link part itself is opened without a presence check, unlike its relationship
            // part.
            XmlTextReader reader = OpenXmlReader(_archive, path);
            CachedXmlReader linkReader = new CachedXmlReader(_recordIndex, relations);
            linkReader.ReadDocument(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Reads the part with no presence check, and SheetXmlParser2 stores what it reads in the
    /// shared record index.
    /// </summary>
    private void LoadContentTypes()
    {
        string path = StringDecoder.b("", 18);
        SheetXmlParser2 parser = new SheetXmlParser2(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);

        parser.ReadEntries(reader);
        reader.Close();
    }

    /// <summary>
    /// Reads the workbook relationship table and stores it as the record index lookup. When
    /// Description is set, the relationship path is rebuilt from the text after its last slash. For
    /// example, dir/book.xml gives book.xml between two fixed pieces. A Description with no slash
    /// is used whole. The default path is used again only when the first open returns null.
    /// </summary>
    private void ReadWorkbookRelations()
    {
        string path = StringDecoder.b("", 9);
        string fallbackPath = StringDecoder.b("", 9);

        if (_recordIndex.Description != null)
        {
            int index = _recordIndex.Description.LastIndexOf('/');
            string name = _recordIndex.Description;

            if (index != -1)
                name = name.Substring(index + 1);

            path = StringDecoder.b("", 9) + name + StringDecoder.b("", 9);
        }

        XmlTextReader reader = OpenXmlReader(_archive, path);

        if (reader == null)
            reader = OpenXmlReader(_archive, fallbackPath);

        Hashtable table = XmlEntryReader.ReadTable(reader);
        _recordIndex.SetLookup(table);
        reader.Close();

        // When the lookup has an entry for this key, glo is set to a fixed prefix plus that
        // entry's path. Otherwise glo is left as it was.
        FilePathInfo info = XmlEntryReader.FindEntry(table, StringDecoder.b("", 9));

        if (info != null)
            _workbook.adae.glo = StringDecoder.b("", 9) + info.Path;

        // Runs after SetLookup, so the names written come from a record index that already holds
        // the relationship table.
        _recordIndex.WriteNames(_workbook.adae.glu.DefinedNames);
    }

    /// <summary>
    /// glp ends up false when the lookup has no entry and true only when the part exists. glr is
    /// set before the presence check, so it holds the built path even when the part is missing, and
    /// then glp keeps its earlier value.
    /// </summary>
    private void ReadPagePart()
    {
        FilePathInfo info = XmlEntryReader.FindEntry(_recordIndex.GetLookup(), StringDecoder.b("", 15));

        if (info == null)
        {
            _workbook.adae.glp = false;
            return;
        }

        string path = StringDecoder.b("", 15) + Path.GetFileName(info.Path);
        _workbook.adae.glr = path;

        if (_archive.fdp(path, true) == -1)
            return;

        _workbook.adae.glp = true;

        // This part is loaded as a whole XmlDocument, and the stream is closed before PageReader
        // works on the document.
        ArchiveEntry entry = _archive.ffk(path);
        Stream stream = _archive.fer(entry);
        XmlDocument xmlDoc = XmlHelper2.LoadXmlStream(stream);
        stream.Close();

        PageReader pageReader = new PageReader(_recordIndex, path);
        pageReader.Load(xmlDoc);
    }

    /// <summary>
    /// Stores the part's root element, as raw outer XML text, in the workbook's Subject;
    /// MoveToContent first skips the declaration, whitespace and comments before it.
    /// </summary>
    private void ReadSubjectPart()
    {
        string path = StringDecoder.b("", 19);

        if (_archive.fdp(path, true) == -1)
            return;

        XmlTextReader reader = OpenXmlReader(_archive, path);
        reader.MoveToContent();
        _workbook.Subject = reader.ReadOuterXml();
        reader.Close();
    }

    /// <summary>
    /// An optional part; RecordXmlReader writes what it reads into the shared record index.
    /// </summary>
    private void ReadRecordPart()
    {
        string path = StringDecoder.b("", 1);

        if (_archive.fdp(path, true) == -1)
            return;

        RecordXmlReader recordReader = new RecordXmlReader(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        recordReader.ReadEntries(reader);
        reader.Close();
    }

    private void ReadRecordElementsPart()
    {
        string path = StringDecoder.b("", 15);

        if (_archive.fdp(path, true) == -1)
            return;

        WorksheetReader4 worksheetReader = new WorksheetReader4(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        worksheetReader.ReadRecordElements(reader);
        reader.Close();
    }

    private void ReadSheetPart()
    {
        string path = StringDecoder.b("", 7);

        if (_archive.fdp(path, true) == -1)
            return;

        SheetReader sheetReader = new SheetReader(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        sheetReader.ReadSheetContent(reader);
        reader.Close();
    }

    private void ReadElementPart()
    {
        string path = StringDecoder.b("", 6);

        if (_archive.fdp(path, true) == -1)
            return;

        ElementReader elementReader = new ElementReader(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        elementReader.ReadElements(reader);
        reader.Close();
    }

    /// <summary>
    /// The part is opened twice because an XmlTextReader reads forward only. The same
    /// WorksheetReader3 first reads the sheet views and then reads the worksheet from a fresh
    /// reader.
    /// </summary>
    private void ReadWorksheetViews()
    {
        string path = StringDecoder.b("", 0);

        if (_archive.fdp(path, true) == -1)
            return;

        WorksheetReader3 worksheetReader = new WorksheetReader3(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        worksheetReader.ReadSheetViews(reader);
        reader.Close();

        reader = OpenXmlReader(_archive, path);
        worksheetReader.ReadWorksheet(reader);
        reader.Close();
    }

    /// <summary>
    /// Keeps the RowReader in a field so that each later worksheet read can use it as its extension
    /// reader.
    /// </summary>
    private void ReadRowPart()
    {
        string path = StringDecoder.b("", 7);

        if (_archive.fdp(path, true) == -1)
            return;

        _rowReader = new RowReader(_recordIndex);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        _rowReader.ReadRows(reader);
        reader.Close();
    }

    /// <summary>
    /// Goes through the record index entries twice. The first pass reads every part of one kind
    /// with ReadChartsheetPart. The second reads worksheets, and legacy sheets only when
    /// IsLegacyMode is set. So all parts of the first kind are loaded before any worksheet. Entries
    /// with a null or empty Label are skipped in both passes.
    /// </summary>
    private void ReadSheets()
    {
        if (_rowReader == null)
            _rowReader = new RowReader(_recordIndex);

        Hashtable lookup = _recordIndex.GetLookup();
        IEnumerator items = _recordIndex.GetEntries().Values.GetEnumerator();

        while (items.MoveNext())
        {
            ItemIndex item = (ItemIndex)items.Current;

            if (item.Label == null || item.Label == "")
                continue;

            // The Hashtable indexer gives null for a label that is not in the lookup, and
            // info.Path would then throw a NullReferenceException.
            FilePathInfo info = (FilePathInfo)lookup[item.Label];
            string fileName = Path.GetFileName(info.Path);

            if (info.Path.IndexOf(StringDecoder.b("", 4)) != -1)
                ReadChartsheetPart(item, fileName);
        }

        items = _recordIndex.GetEntries().Values.GetEnumerator();

        while (items.MoveNext())
        {
            ItemIndex item = (ItemIndex)items.Current;

            if (item.Label == null || item.Label == "")
                continue;

            FilePathInfo info = (FilePathInfo)lookup[item.Label];
            string fileName = Path.GetFileName(info.Path);

            if (info.Path.IndexOf(StringDecoder.b("", 4)) != -1)
                ReadWorksheetPart(item, fileName);
            else if (info.Path.IndexOf(StringDecoder.b("", 4)) != -1 && EnumTextConverter2.IsLegacyMode)
                ReadLegacySheetPart(item, fileName);
        }
    }

    /// <summary>
    /// ReadSheetRelations fills the item's ItemsByName first, because ReadSheetPages and
    /// ReadSheetBodies both pick their parts out of that table.
    /// </summary>
    private void ReadChartsheetPart(ItemIndex item, string fileName)
    {
        ReadSheetRelations(item, ErrorKind.Chartsheet, fileName);
        ReadSheetPages(item);
        ReadSheetBodies(item);
    }

    /// <summary>
    /// Each entry of one relationship kind names a part by file name under a fixed folder. Missing
    /// parts are skipped, and each present part is loaded as an XmlDocument for its own
    /// PageInfoLoader.
    /// </summary>
    private void ReadSheetPages(ItemIndex item)
    {
        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, StringDecoder.b("", 15));

        for (int i = 0; i < entries.Count; i++)
        {
            FilePathInfo info = (FilePathInfo)entries[i];
            string path = StringDecoder.b("", 15) + Path.GetFileName(info.Path);

            if (_archive.fdp(path, true) == -1)
                continue;

            ArchiveEntry entry = _archive.ffk(path);
            Stream stream = _archive.fer(entry);
            XmlDocument xmlDoc = XmlHelper2.LoadXmlStream(stream);
            stream.Close();

            PageInfoLoader loader = new PageInfoLoader(item, path);
            loader.Parse(xmlDoc);
        }
    }

    /// <summary>
    /// CheckEncryption is called before each of the first five reads. Pivot definitions, the
    /// default sheet, the worksheet XML, the layout and the document part always run in that order.
    /// The pictures, data and formula parts run only when the item holds their Suffix, Directory or
    /// Aliases reference. ReadSheetImages always runs and checks Description itself.
    /// </summary>
    private void ReadWorksheetPart(ItemIndex item, string fileName)
    {
        _workbook.CheckEncryption();
        ReadSheetXml(item);
        _workbook.CheckEncryption();
        ReadDefaultSheet(item);
        _workbook.CheckEncryption();
        ReadWorksheetXml(item, fileName);
        // Always takes the shape collection of the first sheet in the workbook, whichever item is
        // being read.
        _shapes = _workbook.Sheets().rgm(0).Sorting();
        _workbook.CheckEncryption();
        ReadSheetLayout(item);
        _workbook.CheckEncryption();
        ReadSheetDocument(item);

        if (item.Suffix != null)
            ReadSheetPictures(item);

        if (item.Directory != null)
            ReadSheetData(item);

        ReadSheetImages(item);

        if (item.Aliases != null)
            ReadSheetFormulas(item);
    }

    /// <summary>
    /// When Description resolves to a target, its bytes become the active cell's PrinterData. Every
    /// BasePaths entry except the one whose Drive equals Description is then stored in
    /// Pictures.Properties under its Drive, so the part used as printer data is not stored twice.
    /// </summary>
    private void ReadSheetImages(ItemIndex item)
    {
        if (item.Description != null)
        {
            string target = item.GetTargetPath(item.Description);

            if (target != null)
            {
                string path = EnumTextConverter2.NormalizePath(target);
                ArchiveEntry entry = _archive.ffk(path);
                Stream stream = _archive.fer(entry);
                byte[] data = StreamHelper2.ReadStreamBytes(stream, false);
                item.Schema.ActiveCell().PrinterData = data;
            }
        }

        if (item.BasePaths.Count == 0)
            return;

        for (int i = 0; i < item.BasePaths.Count; i++)
        {
            FilePathInfo info = (FilePathInfo)item.BasePaths[i];

            if (info.Drive == item.Description)
                continue;

            string path = EnumTextConverter2.NormalizePath(info.Path);
            ArchiveEntry entry = _archive.ffk(path);
            Stream stream = _archive.fer(entry);
            byte[] data = StreamHelper2.ReadStreamBytes(stream, false);
            item.Schema.Pictures.Properties.Add(info.Drive, data);
        }
    }

    /// <summary>
    /// Reads each body part of one relationship kind with its own SheetReader2 and skips parts that
    /// OpenXmlReader cannot open. The body's relationship table is read after ReadSheetBody has run
    /// and is set on that reader's Region.Attributes. A body with no relationship part keeps its
    /// Region attributes unchanged.
    /// </summary>
    private void ReadSheetBodies(ItemIndex item)
    {
        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, StringDecoder.b("", 19));

        for (int i = 0; i < entries.Count; i++)
        {
            FilePathInfo info = (FilePathInfo)entries[i];
            string path = StringDecoder.b("", 19) + Path.GetFileName(info.Path);
            XmlTextReader reader = OpenXmlReader(_archive, path);

            if (reader == null)
                continue;

            SheetReader2 sheetReader = new SheetReader2(item);
            sheetReader.ReadSheetBody(reader);
            reader.Close();

            string relationPath = StringDecoder.b("", 19) + Path.GetFileName(info.Path) + StringDecoder.b("", 19);

            if (_archive.fdp(relationPath, false) == -1)
                continue;

            reader = OpenXmlReader(_archive, relationPath);
            sheetReader.Region.Attributes = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Each alias maps a key to a relationship reference. Unresolvable references are skipped. The
    /// target's bytes, sized by entry.fjb(), are decoded as UTF-16 little-endian through
    /// Encoding.Unicode, so 10 bytes give 5 characters. The text is stored with AddPair under the
    /// alias key.
    /// </summary>
    private void ReadSheetFormulas(ItemIndex item)
    {
        IDictionaryEnumerator aliases = item.Aliases.GetEnumerator();

        while (aliases.MoveNext())
        {
            string key = (string)aliases.Key;
            string value = (string)aliases.Value;
            string path = item.GetTargetPath(value);

            if (path == null)
                continue;

            path = EnumTextConverter2.NormalizePath(path);
            ArchiveEntry entry = _archive.ffk(path);
            Stream stream = _archive.fer(entry);
            byte[] data = new byte[(int)entry.fjb()];
            stream.Read(data, 0, (int)entry.fjb());
            string text = Encoding.Unicode.GetString(data);
            item.Schema.Formulas().AddPair(key, text);
        }
    }

    /// <summary>
    /// The part's bytes are read into a buffer sized by entry.fjb() and stored with SetData. The
    /// file name alone is recorded in glt; for example, a path ending in a.bin adds a.bin.
    /// </summary>
    private void ReadSheetData(ItemIndex item)
    {
        string path = EnumTextConverter2.NormalizePath(item.GetTargetPath(item.Directory));
        ArchiveEntry entry = _archive.ffk(path);
        Stream stream = _archive.fer(entry);
        byte[] data = new byte[(int)entry.fjb()];

        stream.Read(data, 0, (int)entry.fjb());
        item.Schema.SetData(data);
        _workbook.adae.glt.Add(Path.GetFileName(path));
    }

    /// <summary>
    /// Reads the picture settings list, then the relationship table that maps each setting's Label
    /// to an image part. A null settings list or a missing relationship part ends the method
    /// quietly. An empty table, or a Label not in the table, throws CriteriaException with
    /// PartNotFound. Settings with a null Label are skipped. Each image is added to the active cell
    /// under the setting's Name, styled with ApplyStyle, and its file name is recorded in glt.
    /// </summary>
    private void ReadSheetPictures(ItemIndex item)
    {
        string path = item.GetTargetPath(item.Suffix);

        if (path == null)
            return;

        path = EnumTextConverter2.NormalizePath(path);
        XmlTextReader reader = OpenXmlReader(_archive, path);
        EntryListReader listReader = new EntryListReader();
        ArrayList settings = listReader.ReadItems(reader);
        reader.Close();

        // Built from the target's file name before the null check on settings, so the relationship
        // path does not depend on whether any settings were read.
        string relationPath = StringDecoder.b("", 1) + Path.GetFileName(path) + StringDecoder.b("", 1);

        if (settings == null)
            return;

        if (_archive.fdp(relationPath, true) == -1)
            return;

        reader = OpenXmlReader(_archive, relationPath);
        Hashtable relations = XmlEntryReader.ReadTable(reader);
        reader.Close();

        if (relations == null || relations.Count == 0)
            throw new CriteriaException(StatusCode.PartNotFound, relationPath + StringDecoder.b("", 1));

        for (int i = 0; i < settings.Count; i++)
        {
            PageSettings setting = (PageSettings)settings[i];

            if (setting.Label == null)
                continue;

            if (!relations.ContainsKey(setting.Label))
                throw new CriteriaException(StatusCode.PartNotFound, relationPath + StringDecoder.b("", 1) + setting.Label);

            FilePathInfo info = (FilePathInfo)relations[setting.Label];
            string imagePath = EnumTextConverter2.NormalizePath(info.Path);
            ArchiveEntry entry = _archive.ffk(imagePath);
            Stream stream = _archive.fer(entry);
            byte[] data = new byte[(int)entry.fjb()];

            stream.Read(data, 0, (int)entry.fjb());

            PictureShape picture = item.Schema.ActiveCell().AddImage(setting.Name, data);
            setting.ApplyStyle(picture, _workbook.Sheets().rii());
            _workbook.adae.glt.Add(Path.GetFileName(imagePath));
        }
    }

    /// <summary>
    /// Follows the worksheet sequence with fewer steps: relationships, content, layout and
    /// document. Data is read only when Directory is set, and images only when Description is set,
    /// so BasePaths images are never read for a legacy sheet without a Description.
    /// </summary>
    private void ReadLegacySheetPart(ItemIndex item, string fileName)
    {
        ReadSheetRelations(item, ErrorKind.Legacy, fileName);
        _workbook.CheckEncryption();
        ReadSheetContent(item, fileName);
        _workbook.CheckEncryption();
        ReadSheetLayout(item);
        _workbook.CheckEncryption();
        ReadSheetDocument(item);

        if (item.Directory != null)
            ReadSheetData(item);

        if (item.Description != null)
            ReadSheetImages(item);
    }

    /// <summary>
    /// The worksheet part is opened without a presence check. The row reader is attached before
    /// ReadElements runs, and the path that was read is recorded as Pictures.Title.
    /// </summary>
    private void ReadWorksheetXml(ItemIndex item, string fileName)
    {
        string path = StringDecoder.b("", 1) + fileName;
        WorksheetReader6 worksheetReader = new WorksheetReader6(_recordIndex, item);
        XmlTextReader reader = OpenXmlReader(_archive, path);

        worksheetReader.SetExtensionReader(_rowReader);
        worksheetReader.ReadElements(reader);
        reader.Close();

        item.Schema.Pictures.Title = path;
    }

    /// <summary>
    /// The kind picks the prefix and suffix around the file name, and any kind other than
    /// Chartsheet or Legacy throws NotSupported. When the part is missing, the method returns
    /// before ItemsByName is set or LinkEntries is called.
    /// </summary>
    private void ReadSheetRelations(ItemIndex item, ErrorKind kind, string fileName)
    {
        string path = null;

        if (kind == ErrorKind.Chartsheet)
            path = StringDecoder.b("", 8) + fileName + StringDecoder.b("", 8);
        else if (kind == ErrorKind.Legacy)
            path = StringDecoder.b("", 8) + fileName + StringDecoder.b("", 8);
        else
            throw new CriteriaException(StatusCode.NotSupported, StringDecoder.b("", 8));

        if (_archive.fdp(path, true) == -1)
            return;

        XmlTextReader reader = OpenXmlReader(_archive, path);
        item.ItemsByName = XmlEntryReader.ReadTable(reader);
        reader.Close();

        item.LinkEntries(item.Schema.Pictures.Records);
    }

    /// <summary>
    /// Finds one entry in the workbook lookup and loads the matching part as an XmlDocument, which
    /// a ChildNodeCollector takes through SetDocument. A missing entry or missing part ends the
    /// method without reading anything.
    /// </summary>
    private void ReadChildNodes()
    {
        FilePathInfo info = XmlEntryReader.FindEntry(_recordIndex.GetLookup(), StringDecoder.b("", 1));

        if (info == null)
            return;

        string path = StringDecoder.b("", 1) + Path.GetFileName(info.Path);

        if (_archive.fdp(path, true) == -1)
            return;

        ArchiveEntry entry = _archive.ffk(path);
        Stream stream = _archive.fer(entry);
        XmlDocument xmlDoc = XmlHelper2.LoadXmlStream(stream);
        stream.Close();

        ChildNodeCollector collector = new ChildNodeCollector(_recordIndex, path);
        collector.SetDocument(xmlDoc);
    }

    private void ReadExtraParts()
    {
        // When ReadSections reports success, the defined-name and file-pair collection below is
        // skipped entirely.
        if (ReadSections())
            return;

        Hashtable lookup = _recordIndex.GetLookup();
        // Entries of this kind are appended to the same DefinedNames list that
        // ReadWorkbookRelations wrote through WriteNames.
        ArrayList entries = XmlEntryReader.FindAllEntries(lookup, StringDecoder.b("", 15));

        if (entries.Count != 0)
            _workbook.adae.glu.DefinedNames.AddRange(entries);

        // Same pair-building rules as CollectFilePairs, but limited to entries in a single folder.
        IEnumerator archiveEntries = _archive.GetEnumerator();

        while (archiveEntries.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)archiveEntries.Current;

            if (entry.fkd())
                continue;

            string fullName = entry.fjn();
            string folder = EnumTextConverter2.StripLastSegment(fullName);

            if (fullName.EndsWith(StringDecoder.b("", 15)))
                continue;

            if (fullName.EndsWith(StringDecoder.b("", 15)))
                continue;

            if (!folder.Equals(StringDecoder.b("", 15)))
                continue;

            FilePair pair = new FilePair();
            pair.Second = fullName;
            pair.First = folder;

            string relationPath = EnumTextConverter2.WrapLastSegment(fullName);

            if (_archive.fdp(relationPath, true) != -1)
            {
                XmlTextReader reader = OpenXmlReader(_archive, relationPath);
                pair.Items = XmlEntryReader.ReadList(reader);
                reader.Close();
            }

            _workbook.adae.glw.Add(pair);
        }
    }

    /// <summary>
    /// Only the outcome of the last section part that exists is returned, because each pass
    /// overwrites result. For example, with two parts where the first succeeds and both readers
    /// fail on the second, the method returns false. Parts missing from the archive leave result as
    /// it was. With no entries at all, it returns false.
    /// </summary>
    private bool ReadSections()
    {
        bool result = false;
        Hashtable lookup = _recordIndex.GetLookup();
        ArrayList entries = XmlEntryReader.FindAllEntries(lookup, StringDecoder.b("", 17));

        if (entries.Count == 0)
            return false;

        for (int i = 0; i < entries.Count; i++)
        {
            FilePathInfo info = (FilePathInfo)entries[i];
            string path = StringDecoder.b("", 17) + Path.GetFileName(info.Path);

            if (_archive.fdp(path, true) == -1)
                continue;

            XmlTextReader reader = OpenXmlReader(_archive, path);
            SectionReader sectionReader = new SectionReader(_recordIndex);
            result = sectionReader.ReadSection(reader, entries.Count);
            reader.Close();

            if (!result)
            {
                // The part is opened again because the first reader has already consumed the
                // forward-only stream, and SheetXmlReader3 is tried only when SectionReader did
                // not succeed.
                reader = OpenXmlReader(_archive, path);
                SheetXmlReader3 sheetReader = new SheetXmlReader3(_recordIndex);
                result = sheetReader.TryReadStart(reader);
                reader.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Every entry in the record index Items must name a target in the workbook lookup, and an
    /// unknown target throws PartNotFound. For each cache, the definition is read first, then the
    /// relationship table from ReadLookupTable is attached to CurrentDefinition, and only then does
    /// LoadRecords run.
    /// </summary>
    private void ReadPivotCaches()
    {
        Hashtable lookup = _recordIndex.GetLookup();
        ArrayList items = _recordIndex.Items;

        for (int i = 0; i < items.Count; i++)
        {
            LookupEntry lookupEntry = (LookupEntry)items[i];

            if (!lookup.ContainsKey(lookupEntry.Target))
                throw new CriteriaException(StatusCode.PartNotFound, StringDecoder.b("", 2) + lookupEntry.Target + StringDecoder.b("", 2));

            FilePathInfo info = (FilePathInfo)lookup[lookupEntry.Target];
            string fileName = Path.GetFileName(info.Path);
            PivotCacheDefinitionReader definitionReader = new PivotCacheDefinitionReader(_recordIndex, info.Path, lookupEntry.Name, _archive, fileName);
            Hashtable relations = ReadLookupTable(fileName);
            string path = StringDecoder.b("", 2) + fileName;
            XmlTextReader reader = OpenXmlReader(_archive, path);

            definitionReader.ReadCacheDefinition(reader);
            definitionReader.CurrentDefinition.Lookup = relations;
            definitionReader.LoadRecords();
        }
    }

    /// <summary>
    /// When the relationship part is missing, this returns whatever Aliases already holds, which
    /// can be the table read for an earlier cache, or its initial value.
    /// </summary>
    private Hashtable ReadLookupTable(string fileName)
    {
        string path = StringDecoder.b("", 16) + fileName + StringDecoder.b("", 16);

        if (_archive.fdp(path, true) != -1)
        {
            XmlTextReader reader = OpenXmlReader(_archive, path);
            Hashtable table = XmlEntryReader.ReadTable(reader);
            _recordIndex.Aliases = table;
            reader.Close();
        }

        return _recordIndex.Aliases;
    }

    /// <summary>
    /// An item with a null or empty ItemsByName keeps its current Colors. Otherwise Colors is
    /// replaced by a new PivotTableList before each pivot part is parsed into it. Parts that
    /// OpenXmlReader cannot open are skipped.
    /// </summary>
    private void ReadSheetXml(ItemIndex item)
    {
        if (item.ItemsByName == null)
            return;

        if (item.ItemsByName.Count == 0)
            return;

        item.Schema.Colors = new PivotTableList(item.Schema);

        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, StringDecoder.b("", 8));

        for (int i = 0; i < entries.Count; i++)
        {
            FilePathInfo info = (FilePathInfo)entries[i];
            string path = StringDecoder.b("", 8) + Path.GetFileName(info.Path);
            XmlTextReader reader = OpenXmlReader(_archive, path);

            if (reader == null)
                continue;

            SheetXmlReader sheetReader = new SheetXmlReader(_recordIndex, item, info.Path);
            sheetReader.ParseXml(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Prefix names the document part. The relationship path is built from the raw target's file
    /// name before NormalizePath replaces the path. The relationship table is optional, so a null
    /// table is passed to PartXmlLoader when it is missing. After loading, the processed values
    /// become Pictures.Extras and the normalized path is passed to gmb.
    /// </summary>
    private void ReadSheetDocument(ItemIndex item)
    {
        string path = item.GetTargetPath(item.Prefix);

        if (path == null)
            return;

        string relationPath = StringDecoder.b("", 4) + Path.GetFileName(path) + StringDecoder.b("", 4);
        path = EnumTextConverter2.NormalizePath(path);
        Hashtable relations = null;

        if (_archive.fdp(relationPath, true) != -1)
        {
            XmlTextReader reader = OpenXmlReader(_archive, relationPath);
            relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }

        PartXmlLoader loader = new PartXmlLoader(item, relations, _archive, path);
        loader.ReadDocumentElements();
        item.Schema.Pictures.Extras = loader.GetProcessedValues();
        _workbook.adae.gmb(path);
    }

    /// <summary>
    /// ResolveDefaultPath gives the path used as-is, with no NormalizePath step, and a null result
    /// skips the read.
    /// </summary>
    private void ReadDefaultSheet(ItemIndex item)
    {
        string path = item.ResolveDefaultPath();

        if (path == null)
            return;

        XmlTextReader reader = OpenXmlReader(_archive, path);
        WorksheetReader7 worksheetReader = new WorksheetReader7(_recordIndex, item);
        worksheetReader.ReadWorksheet(reader);
        reader.Close();
    }

    /// <summary>
    /// The legacy counterpart of ReadWorksheetXml: a fixed prefix plus the file name is read with
    /// WorksheetReader5, and that path is recorded as Pictures.Title.
    /// </summary>
    private void ReadSheetContent(ItemIndex item, string fileName)
    {
        string path = StringDecoder.b("", 10) + fileName;
        WorksheetReader5 worksheetReader = new WorksheetReader5(_recordIndex, item);
        XmlTextReader reader = OpenXmlReader(_archive, path);

        worksheetReader.ReadWorksheet(reader);
        reader.Close();

        item.Schema.Pictures.Title = path;
    }

    /// <summary>
    /// Extension names the layout part. Its optional relationship table and the layout document go
    /// to a CellStyleReader, which writes the sheet rows. The sorting's Relations are replaced only
    /// when the reader collected at least one item, and the normalized path is passed to gmb.
    /// </summary>
    private void ReadSheetLayout(ItemIndex item)
    {
        string path = item.GetTargetPath(item.Extension);

        if (path == null)
            return;

        string relationPath = StringDecoder.b("", 8) + Path.GetFileName(path) + StringDecoder.b("", 8);
        path = EnumTextConverter2.NormalizePath(path);
        Hashtable relations = null;

        if (_archive.fdp(relationPath, false) != -1)
        {
            XmlTextReader reader = OpenXmlReader(_archive, relationPath);
            relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }

        ArchiveEntry entry = _archive.ffk(path);
        Stream stream = _archive.fer(entry);
        XmlDocument xmlDoc = XmlHelper2.LoadXmlStreamPreserveWhitespace(stream);
        stream.Close();

        CellStyleReader styleReader = new CellStyleReader(item, xmlDoc, relations, _archive);
        styleReader.WriteSheetRows();

        if (styleReader.GetItems().Count > 0)
            item.Schema.CurrentSorting().Relations = styleReader.GetItems();

        _workbook.adae.gmb(path);
    }

    /// <summary>
    /// Returns null when the drawing's workbook has no adae or no gll. Otherwise it resets gll
    /// before using its archive, loads the drawing's layout part and optional relationship table,
    /// and builds a fresh RecordIndex and ItemIndex for the drawing's sheet. A new ShapeCollection
    /// is attached to the CellStyleReader before ConvertLayout, whose result is returned. It shares
    /// no state with any PackageLoader instance.
    /// </summary>
    internal static DrawingObject OpenWorkbook(DrawingObject drawing)
    {
        Workbook2 book = drawing.GetColumnInfo().rgl();

        if (book.adae == null)
            return null;

        if (book.adae.gll == null)
            return null;

        book.adae.gll.Reset();
        RecordTable6 archive = book.adae.gll.lgx;

        string path = drawing.Description;
        string relationPath = StringDecoder.b("", 5) + Path.GetFileName(path) + StringDecoder.b("", 5);
        path = EnumTextConverter2.NormalizePath(path);
        Hashtable relations = null;

        if (archive.fdp(relationPath, false) != -1)
        {
            XmlTextReader reader = OpenXmlReader(archive, relationPath);
            relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }

        ArchiveEntry entry = archive.ffk(path);
        Stream stream = archive.fer(entry);
        XmlDocument xmlDoc = XmlHelper2.LoadXmlStreamPreserveWhitespace(stream);
        stream.Close();

        Worksheet2 sheet = drawing.GetSheetLayout();
        RecordIndex recordIndex = new RecordIndex(book);
        ItemIndex item = new ItemIndex(recordIndex, sheet);
        CellStyleReader styleReader = new CellStyleReader(item, xmlDoc, relations, archive);
        ShapeCollection shapes = new ShapeCollection(sheet.Records(), sheet, new ChunkSet(sheet.Records(), NumberKind.None), sheet, -1);

        styleReader.shapes = shapes;

        return styleReader.ConvertLayout(drawing);
    }

    /// <summary>
    /// Every part read in this class goes through this method. Several callers treat a null result
    /// as a missing part and either skip it or try a fallback path.
    /// </summary>
    internal static XmlTextReader OpenXmlReader(RecordTable6 archive, string path)
    {
        return XmlElementSerializer.OpenXmlReader(archive, path);
    }
}
