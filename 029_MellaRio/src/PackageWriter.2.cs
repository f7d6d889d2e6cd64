/*
 * Saves a workbook as a zip-style package by writing one part after another into an ArchiveWriter
 * over the caller's stream. Content comes from the Workbook3 book, from a Workbook4 model built
 * from it, and, when the book's ActiveSheet holds a loaded archive, from entries copied out of
 * that archive. WritePackage is the only entry point. InitializeWriting sets up the shared fields,
 * then a fixed sequence of step methods each opens an XmlTextWriter for one part name through
 * XmlReaderFactory.aods, writes and flushes. Sheet parts are written per SheetPartWriter in
 * Package.zim, and nested export parts recurse through WriteExportParts and WriteExporter.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PackageWriter
{
    #region Fields

    /// <summary>
    /// The workbook being saved. Its acym() object is called before and after writing, and it also
    /// supplies the external references and the stream read by WriteMacroProject.
    /// </summary>
    Workbook3 Book;
    /// <summary>
    /// Destination stream, handed to the ArchiveWriter that InitializeWriting creates.
    /// </summary>
    Stream Source;
    /// <summary>
    /// Output archive. It is created in InitializeWriting, so every write step depends on that call
    /// having run first.
    /// </summary>
    ArchiveWriter Archive;
    /// <summary>
    /// Model built from Book, SourceArchive, IsMacroEnabled and Format. Most writers read from it,
    /// and it is also updated during writing through zjz and zkh.
    /// </summary>
    Workbook4 Package;
    /// <summary>
    /// True only for the Xltm and Xlsm formats. It gates WriteMacroProject and is passed into
    /// Package.
    /// </summary>
    bool IsMacroEnabled;
    /// <summary>
    /// Archive read from ActiveSheet.gix. It stays null when there is none, and then every copy
    /// helper returns without writing anything.
    /// </summary>
    PackageArchive SourceArchive;
    /// <summary>
    /// Passed unchanged to each worksheet writer.
    /// </summary>
    OptionsWrapper Options;
    /// <summary>
    /// Created in WritePackage just before WriteSheets. Each worksheet writer is given it, and
    /// WriteStylesheet serializes it only after every sheet has been written.
    /// </summary>
    StylesheetWriter Stylesheet;
    /// <summary>
    /// The Xlsx default is always replaced by the constructor's format argument.
    /// </summary>
    RecordContext Format = RecordContext.Xlsx;

    #endregion Fields

    #region Constructor

    /// <summary>
    /// Only stores the inputs and derives IsMacroEnabled from the format. No parts are written
    /// until WritePackage is called.
    /// </summary>
    internal PackageWriter(Workbook3 book, Stream source, RecordContext format, OptionsWrapper options)
    {
        Book = book;
        Source = source;
        Format = format;
        if (format == RecordContext.Xltm || format == RecordContext.Xlsm)
            IsMacroEnabled = true;
        // Always passes Xlsx, whatever format was requested. The requested format lives on only in
        // Format and IsMacroEnabled.
        Book.FileVersion2(RecordContext.Xlsx);
        Options = options;
    }

    #endregion Constructor

    #region Methods

    #region Public

    /// <summary>
    /// Runs the whole save. InitializeWriting must come first. CopySourceParts runs before the
    /// generated parts, so copied entries are added to the archive first. Stylesheet is built after
    /// WritePivotCaches and before WriteSheets. Archive.auqn is called once, after the last part.
    /// If any step throws, the finally block still calls gix.lef on the source holder, but auqn and
    /// the closing amdi call are skipped.
    /// </summary>
    internal void WritePackage()
    {
        // amdh here and amdi at the end bracket the write. amdi runs only when every step has
        // succeeded.
        Book.acym().rcy().amdh();
        InitializeWriting();
        try
        {
            CopySourceParts();
            WriteRootRelationships();
            WriteRawTitle();
            WriteDocumentProperties();
            WriteSummary();
            WriteConnections();
            WriteCustomDataParts();
            WriteColors();
            WriteAppProperties();
            WriteExternalLinks();
            WriteSheetIndex();
            WriteWorkbookPart();
            WriteDocProps();
            WriteSharedList();
            WritePivotCaches();
            // Stylesheet gets Package.zin, the same object each SheetXmlWriter8 receives, so both
            // work from one shared value.
            Stylesheet = new StylesheetWriter(Book, Package.zin);
            WriteSheets();
            WriteStylesheet();
            WriteCustomPart();
            WriteMacroProject();
            WriteExtensions();
            // Reached only when every earlier step succeeded.
            Archive.auqn();
            Book.acym().rcy().amdi();
        }
        finally
        {
            // Runs on success and on failure, under the same condition on which InitializeWriting
            // called gix.leg.
            if (Book.ActiveSheet != null && Book.ActiveSheet.gix != null)
                Book.ActiveSheet.gix.lef();
        }
    }

    #endregion Public

    #region Private

    #region Write Steps

    /// <summary>
    /// Prepares the shared state in order: rdu on the book's acym object, then the source archive
    /// if there is one, then Package, and finally Archive. When Package.zim is empty it throws
    /// RecordException with InvalidData before any ArchiveWriter exists, so nothing is written to
    /// Source.
    /// </summary>
    void InitializeWriting()
    {
        Book.acym().rdu();
        if (Book.ActiveSheet != null && Book.ActiveSheet.gix != null)
        {
            Book.ActiveSheet.gix.leg();
            // lee is read only after leg has been called. SourceArchive stays null when
            // ActiveSheet or its gix is null.
            SourceArchive = Book.ActiveSheet.gix.lee;
        }
        Package = new Workbook4(Book, SourceArchive, IsMacroEnabled, Format);
        // zim is the list WriteSheets walks. A package with no entries there is rejected at this
        // point.
        if (Package.zim.Count == 0)
            throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", 18));
        Archive = new ArchiveWriter(Source);
        // Two aups overloads set the compression level and the flags before any entry is added.
        Archive.aups(CompressionLevel2.Normal);
        Archive.aups(ArchiveFlag.None);
    }

    /// <summary>
    /// Writes the string from Package.zik.Title() verbatim with WriteRaw, which adds no escaping
    /// and no declaration, so the string must already be the complete part content. A null or empty
    /// title writes nothing.
    /// </summary>
    void WriteRawTitle()
    {
        if (Package.zik.Title() == null || Package.zik.Title().Length <= 0)
            return;
        string partName = RecordTableEnumerator.b("", 16);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        writer.WriteRaw(Package.zik.Title());
        writer.Flush();
    }

    /// <summary>
    /// Writes only when Book.CanExport() is true and the format is macro-enabled. When the source
    /// holder names an entry in gja, that entry is copied from the source archive instead.
    /// Otherwise the stream from rdh is read whole into one buffer and stored as a new entry,
    /// time-stamped now.
    /// </summary>
    void WriteMacroProject()
    {
        if (!Book.CanExport() || !IsMacroEnabled)
            return;
        if (Book.ActiveSheet != null && Book.ActiveSheet.gja != null)
        {
            CopyMacroProject();
            return;
        }
        Stream project = Book.acym().rdh();
        int length = (int)project.Length;
        byte[] data = new byte[length];
        project.Read(data, 0, length);
        // The stream is closed before the archive entry is opened.
        project.Close();
        string partName = RecordTableEnumerator.b("", 9);
        ZipEntry entry = Archive.aupw(partName);
        // Stamped with local DateTime.Now, like every raw entry this class writes.
        entry.fgm(DateTime.Now);
        Archive.Write(data, 0, data.Length);
        Archive.Flush();
    }

    /// <summary>
    /// For each SheetProperties in gjg.njl, copies the entry named from the file name of Subject,
    /// and its companion entry, from the source archive under the same names. When a companion
    /// entry exists in the source, it is also parsed as a record table, and each FileLocation path
    /// found there is copied too. Null values in that table are skipped.
    /// </summary>
    void CopyExternalLinkParts()
    {
        if (Book.ActiveSheet == null)
            return;
        ArrayList links = Book.ActiveSheet.gjg.njl;
        for (int i = 0; i < links.Count; i++)
        {
            SheetProperties link = (SheetProperties)links[i];
            string fileName = Path.GetFileName(link.Subject);
            string partName = RecordTableEnumerator.b("", 5) + fileName;
            CopyEntry(partName, partName, false);
            string relsName = RecordTableEnumerator.b("", 5) + fileName + RecordTableEnumerator.b("", 5);
            CopyEntry(relsName, relsName, false);
            // The copies above do nothing without a source archive. This check ends the whole loop
            // in that case, before the source is read.
            if (SourceArchive == null)
                return;
            // fbb returning -1 means the entry is absent. Such a link keeps only the copies
            // already made.
            if (SourceArchive.fbb(relsName, true) == -1)
                continue;
            XmlTextReader reader = WorkbookLoader.OpenXmlReader(SourceArchive, relsName);
            Hashtable targets = RecordXmlReader.ReadRecordTable(reader);
            reader.Close();
            // A null or empty table is skipped and not treated as an error.
            if (targets == null || targets.Count <= 0)
                continue;
            foreach (object value in targets.Values)
            {
                FileLocation location = (FileLocation)value;
                if (location == null)
                    continue;
                string path = RecordTableEnumerator.b("", 5) + location.path;
                CopyEntry(path, path, false);
            }
        }
    }

    /// <summary>
    /// First copies external link parts when gjg.njl has any. Then it walks Package.zir, where each
    /// key is an ArrayTable and each value its SheetProperties. It builds three part names, from
    /// Keywords when set and otherwise from apfr. The definition part is always written. Relations
    /// come from table.Lookup when present, and otherwise are a single relationship to an
    /// apfr-based target. The records part is written only when ItemStoreData is set.
    /// </summary>
    void WritePivotCaches()
    {
        if (Book.ActiveSheet != null)
        {
            ArrayList links = Book.ActiveSheet.gjg.njl;
            if (links.Count > 0)
                CopyExternalLinkParts();
        }
        Hashtable caches = Package.zir;
        if (caches == null)
            return;
        IDictionaryEnumerator enumerator = caches.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArrayTable table = (ArrayTable)enumerator.Key;
            // Tables flagged Copied produce no parts in this method.
            if (table.Copied)
                continue;
            SheetProperties properties = (SheetProperties)enumerator.Value;
            string definitionName, relsName, recordsName;
            if (properties.Keywords != null)
            {
                string baseName = "";
                // When Keywords contains the separator, only the text before it becomes baseName.
                // Otherwise the whole Keywords value is used.
                int separator = properties.Keywords.IndexOf(RecordTableEnumerator.b("", 15));
                if (separator != -1)
                {
                    baseName = properties.Keywords.Substring(0, separator);
                    definitionName = RecordTableEnumerator.b("", 15) + baseName + RecordTableEnumerator.b("", 15);
                    relsName = RecordTableEnumerator.b("", 15) + baseName + RecordTableEnumerator.b("", 15);
                    // Substring(20) drops the first 20 characters, so baseName must be at least 20
                    // characters long or an ArgumentOutOfRangeException is thrown. The same holds
                    // for Keywords in the else branch.
                    recordsName = RecordTableEnumerator.b("", 15) + baseName.Substring(20) + RecordTableEnumerator.b("", 15);
                }
                else
                {
                    definitionName = RecordTableEnumerator.b("", 15) + properties.Keywords;
                    relsName = RecordTableEnumerator.b("", 15) + properties.Keywords + RecordTableEnumerator.b("", 15);
                    recordsName = RecordTableEnumerator.b("", 15) + properties.Keywords.Substring(20);
                }
            }
            else
            {
                definitionName = string.Concat(RecordTableEnumerator.b("", 15), properties.apfr, RecordTableEnumerator.b("", 15));
                relsName = string.Concat(RecordTableEnumerator.b("", 15), properties.apfr, RecordTableEnumerator.b("", 15));
                recordsName = string.Concat(RecordTableEnumerator.b("", 15), properties.apfr, RecordTableEnumerator.b("", 15));
            }

            PivotCacheWriter cacheWriter = new PivotCacheWriter(table);
            XmlTextWriter writer = XmlReaderFactory.aods(definitionName, Archive);
            cacheWriter.WriteDocument(writer);
            writer.Flush();

            if (table.Lookup != null && table.Lookup.Count > 0)
            {
                ArrayList relations = new ArrayList();
                foreach (string key in table.Lookup.Keys)
                {
                    FileLocation location = (FileLocation)table.Lookup[key];
                    // Each lookup path is rewritten in place, with the text from the first
                    // separator onward replaced by Package.zja. This changes the FileLocation
                    // objects held in table.Lookup themselves.
                    int position = location.path.IndexOf(RecordTableEnumerator.b("", 15));
                    if (position != -1)
                        location.path = location.path.Substring(0, position) + Package.zja;
                    relations.Add(table.Lookup[key]);
                }
                int slash = definitionName.LastIndexOf(RecordTableEnumerator.b("", 15));
                // definitionName is reused and rebuilt from its last segment after the final
                // separator, so the relations part name follows the definition's file name.
                definitionName = RecordTableEnumerator.b("", 15) + definitionName.Substring(slash + 1) + RecordTableEnumerator.b("", 15);
                writer = XmlReaderFactory.aods(definitionName, Archive);
                XmlListWriter.ssx(writer, relations);
                writer.Flush();
            }
            else
            {
                string target = string.Concat(RecordTableEnumerator.b("", 15), properties.apfr, RecordTableEnumerator.b("", 15));
                WriteRelationship(relsName, RecordTableEnumerator.b("", 15), target, null);
            }

            // The records part needs ItemStoreData; without it only the definition and its
            // relations exist.
            if (table.ItemStoreData != null)
            {
                TableWriter tableWriter = new TableWriter(table);
                writer = XmlReaderFactory.aods(recordsName, Archive);
                tableWriter.ixh(writer);
                writer.Flush();
            }
        }
    }

    /// <summary>
    /// Writes a list-style part holding exactly one FileLocation. Its first constructor argument is
    /// a fixed string, and type, target and targetMode come from the caller. targetMode may be
    /// null.
    /// </summary>
    void WriteRelationship(string partName, string type, string target, string targetMode)
    {
        ArrayList relations = new ArrayList();
        FileLocation location = new FileLocation(RecordTableEnumerator.b("", 10), type, target, targetMode);
        relations.Add(location);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssx(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Numbers qualifying references from 1 in linkIndex. A reference qualifies only if it has a
    /// non-blank WorkbookName and a Dde, External or Ole kind, so skipped references leave no gaps.
    /// Example: references that are External, Dde with a blank name, and Ole get links 1 and 2.
    /// Every qualifying link gets its main part from ValueWriter. External and Ole links also get a
    /// one-entry relationship part when their target is non-empty.
    /// </summary>
    void WriteExternalLinks()
    {
        RangeList references = Book.acym().rds();
        // References are fetched before this check, so rds runs even when zkt() is false and
        // nothing is written.
        if (!Package.zkt())
            return;
        int linkIndex = 0;
        for (int index = 0; index < references.Count; index++)
        {
            ExternalReference2 reference = references[index];
            string workbookName = reference.WorkbookName;
            if (workbookName == null || workbookName.Trim().Length == 0)
                continue;
            if (reference.Kind() != CellValueKind3.Dde && reference.Kind() != CellValueKind3.External && reference.Kind() != CellValueKind3.Ole)
                continue;

            linkIndex++;
            string partName = string.Concat(RecordTableEnumerator.b("", 2), linkIndex, RecordTableEnumerator.b("", 2));
            string relsName = string.Concat(RecordTableEnumerator.b("", 2), linkIndex, RecordTableEnumerator.b("", 2));

            if (reference.Kind() == CellValueKind3.External || reference.Kind() == CellValueKind3.Ole)
            {
                string target;
                string type = RecordTableEnumerator.b("", 2);
                if (reference.Kind() != CellValueKind3.Ole)
                {
                    // External links target SheetName. Ole links instead take the address returned
                    // by ParseAddress and replace the type string.
                    target = reference.SheetName;
                }
                else
                {
                    string sheetName, address;
                    reference.ParseAddress(out sheetName, out address);
                    target = address;
                    type = RecordTableEnumerator.b("", 2);
                }
                // Replace runs before the emptiness test, so target must be non-null here. Only an
                // empty result skips the relationship part.
                target = target.Replace(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
                if (target != null && target != "")
                    WriteRelationship(relsName, type, target, RecordTableEnumerator.b("", 2));
            }

            XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
            ValueWriter valueWriter = new ValueWriter(Package, reference);
            valueWriter.aksq(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes the sheets in Package.zim in list order. When the book's properties are marked
    /// compressed, that sheet's source aeat is called right after its parts are written, one sheet
    /// at a time.
    /// </summary>
    void WriteSheets()
    {
        for (int index = 0; index < Package.zim.Count; index++)
        {
            SheetPartWriter part = (SheetPartWriter)Package.zim[index];
            WriteSheet(part);
            if (Book.DocumentProperties().IsCompressed)
                part.Source.jsq().aeat();
        }
    }

    /// <summary>
    /// Serializes the Package.zio list with XmlListWriter.ssx. WriteCustomDataParts, which runs
    /// earlier, also inspects this list through zkg.
    /// </summary>
    void WriteSharedList()
    {
        string partName = RecordTableEnumerator.b("", 9);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssx(writer, Package.zio);
        writer.Flush();
    }

    /// <summary>
    /// Writes the workbook part from Package. When a source holder exists, it then copies the
    /// relationships of the source entry, named from the file name of gjd, to a fixed target name,
    /// going through ActiveSheet.gjl.
    /// </summary>
    void WriteWorkbookPart()
    {
        string partName = RecordTableEnumerator.b("", 12);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        SpreadsheetXmlWriter workbookWriter = new SpreadsheetXmlWriter(Package);
        workbookWriter.WriteTo(writer);
        writer.Flush();
        if (Book.ActiveSheet != null)
        {
            string source = RecordTableEnumerator.b("", 12) + Path.GetFileName(Book.ActiveSheet.gjd) + RecordTableEnumerator.b("", 12);
            string target = RecordTableEnumerator.b("", 12);
            CopyRelationships(source, target);
        }
    }

    /// <summary>
    /// Writes nothing when Book.acya is null.
    /// </summary>
    void WriteDocProps()
    {
        if (Book.acya == null)
            return;
        string partName = RecordTableEnumerator.b("", 3);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        DocPropsWriter propsWriter = new DocPropsWriter(Package);
        propsWriter.afel(writer);
        writer.Flush();
    }

    /// <summary>
    /// Unconditional. CustomWriter takes all its content from Package.
    /// </summary>
    void WriteCustomPart()
    {
        string partName = RecordTableEnumerator.b("", 13);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        CustomWriter customWriter = new CustomWriter(Package);
        customWriter.wjo(writer);
        writer.Flush();
    }

    /// <summary>
    /// Must follow WriteSheets. Stylesheet is only assigned in WritePackage, and the worksheet
    /// writers use it first.
    /// </summary>
    void WriteStylesheet()
    {
        string partName = RecordTableEnumerator.b("", 15);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        Stylesheet.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Unconditional. Its content comes entirely from SheetXmlWriter6 over Package.
    /// </summary>
    void WriteSheetIndex()
    {
        string partName = RecordTableEnumerator.b("", 10);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        SheetXmlWriter6 indexWriter = new SheetXmlWriter6(Package);
        indexWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// AppPropertiesWriter writes straight to the archive through aksn and picks its own part name,
    /// unlike the steps that open an XmlTextWriter here.
    /// </summary>
    void WriteAppProperties()
    {
        AppPropertiesWriter appWriter = new AppPropertiesWriter(Package);
        appWriter.aksn(Archive);
    }

    /// <summary>
    /// Written only when Package.zks() returns true.
    /// </summary>
    void WriteConnections()
    {
        if (!Package.zks())
            return;
        string partName = RecordTableEnumerator.b("", 17);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        DataConnectionWriter connectionWriter = new DataConnectionWriter(Package);
        connectionWriter.nmr(writer);
        writer.Flush();
    }

    /// <summary>
    /// Unconditional. SummaryWriter builds the content from Package.
    /// </summary>
    void WriteSummary()
    {
        string partName = RecordTableEnumerator.b("", 17);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        SummaryWriter summaryWriter = new SummaryWriter(Package);
        summaryWriter.WriteStatistics(writer);
        writer.Flush();
    }

    /// <summary>
    /// Unconditional. The part content comes from Package through DocumentPropertiesWriter.
    /// </summary>
    void WriteDocumentProperties()
    {
        string partName = RecordTableEnumerator.b("", 11);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(Package);
        propertiesWriter.WriteDocumentProperties(writer);
        writer.Flush();
    }

    /// <summary>
    /// ssw receives the whole Package rather than a prepared list, unlike the other relationship
    /// writes in this class.
    /// </summary>
    void WriteRootRelationships()
    {
        string partName = RecordTableEnumerator.b("", 10);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssw(Package, writer);
        writer.Flush();
    }

    /// <summary>
    /// Unconditional and written after the macro project, so it is among the last parts added
    /// before auqn.
    /// </summary>
    void WriteExtensions()
    {
        XmlTextWriter writer = XmlReaderFactory.aods(RecordTableEnumerator.b("", 3), Archive);
        ExtensionWriter extensionWriter = new ExtensionWriter(Package);
        extensionWriter.aslw(writer);
        writer.Flush();
    }

    /// <summary>
    /// The color table is read through Package.zik, not Book. A null or empty table writes nothing.
    /// </summary>
    void WriteColors()
    {
        ColorTable colors = Package.zik.acym().rfi();
        if (colors == null || colors.Count == 0)
            return;
        string partName = RecordTableEnumerator.b("", 15);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        WorksheetXmlWriter2 colorWriter = new WorksheetXmlWriter2(Package);
        colorWriter.WriteDocument(writer);
        writer.Flush();
    }

    #endregion Write Steps

    #region Custom Data Parts

    /// <summary>
    /// Returns without writing when any ValueGroup2 in the source holder has an amuz containing the
    /// marker, because CopyValueGroups copies those groups as entries. Otherwise it writes only
    /// when the custom data store has entries or zkg finds the marker in Package.zio. It then
    /// writes a StyleWriter part, a settings part, a SheetXmlWriter4 part, three hand-built item
    /// parts and three one-record location parts, all under fixed names.
    /// </summary>
    void WriteCustomDataParts()
    {
        OptionalPart sourcePart = Book.ActiveSheet;
        if (sourcePart != null)
        {
            foreach (ValueGroup2 group in sourcePart.gji)
            {
                // return leaves the whole method on the first match, not just this loop.
                if (group.amuz.IndexOf(RecordTableEnumerator.b("", 13)) != -1)
                    return;
            }
        }

        bool hasPart = Package.zkg(Package.zio, RecordTableEnumerator.b("", 13));
        CustomDataStore customData = Package.zik.CustomData();
        if (customData.Count == 0 && !hasPart)
            return;

        string partName = RecordTableEnumerator.b("", 13);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        StyleWriter styleWriter = new StyleWriter(Package);
        styleWriter.ixk(writer);
        writer.Flush();

        // Settings is written between the StyleWriter and SheetXmlWriter4 parts, which fixes its
        // position among the archive entries.
        WriteSettingsPart();

        partName = RecordTableEnumerator.b("", 13);
        writer = XmlReaderFactory.aods(partName, Archive);
        SheetXmlWriter4 sheetWriter = new SheetXmlWriter4(Package);
        sheetWriter.WriteSheetXml(writer);
        writer.Flush();

        WriteItemsPart();
        WriteSingleItemPart();
        WriteExtendedItemsPart();

        // Each call writes a list part holding one FileLocation built from the four strings.
        WriteLocationPart(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        WriteLocationPart(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        WriteLocationPart(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
    }

    /// <summary>
    /// Builds one FileLocation with the parameterless constructor, fills only prefix, suffix and
    /// path, and writes it as a single-item list.
    /// </summary>
    void WriteLocationPart(string partName, string prefix, string suffix, string path)
    {
        ArrayList locations = new ArrayList();
        FileLocation location = new FileLocation();
        location.prefix = prefix;
        location.suffix = suffix;
        location.path = path;
        locations.Add(location);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssx(writer, locations);
        writer.Flush();
    }

    /// <summary>
    /// Emits an empty element with one attribute. The element name is written with a null
    /// namespace.
    /// </summary>
    void WriteAttributeElement(XmlTextWriter writer, string name, string attribute, string value)
    {
        writer.WriteStartElement(name, null);
        writer.WriteAttributeString(attribute, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds a small document by hand: a declaration with standalone set to yes, one root element
    /// with a single attribute written through the (localName, ns, value) overload, and three
    /// text-only children.
    /// </summary>
    void WriteSettingsPart()
    {
        string partName = RecordTableEnumerator.b("", 14);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Hand-built document: a root with two attributes, one inner element, and eight
    /// single-attribute elements inside it.
    /// </summary>
    void WriteItemsPart()
    {
        string partName = RecordTableEnumerator.b("", 7);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), null);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        // Closes only the inner element. WriteEndDocument then closes the still-open root, because
        // it ends every open element.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same shape as WriteItemsPart, but with one attribute element inside the inner element.
    /// </summary>
    void WriteSingleItemPart()
    {
        string partName = RecordTableEnumerator.b("", 1);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
        writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same shape as WriteItemsPart, with eleven attribute elements inside the inner element.
    /// </summary>
    void WriteExtendedItemsPart()
    {
        string partName = RecordTableEnumerator.b("", 5);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
        writer.WriteStartElement(RecordTableEnumerator.b("", 5), null);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    #endregion Custom Data Parts

    #region Sheet Parts

    /// <summary>
    /// Writes the sheet's main part according to jsw(): worksheet or chartsheet. Any other kind
    /// gets no main part but still goes through every dependent step below, in this fixed order.
    /// </summary>
    void WriteSheet(SheetPartWriter part)
    {
        if (part.Source.jsw() == ChartFlag.Worksheet)
            WriteWorksheet(part);
        else if (part.Source.jsw() == ChartFlag.Chartsheet)
            WriteChartsheet(part);

        WriteSheetRelationships(part);
        WriteFormulas(part);
        WriteStringTable(part);
        WriteDrawings(part);
        // Export parts come from the string table's Parts, and nested exporters recurse through
        // WriteExporter.
        WriteExportParts(part.StringTable.Parts);
        WritePictures(part);
        WriteLinkedCells(part);
        WriteSharedEntries(part);
        WriteEmbeddedImages(part);
        WriteBinaryParts(part);
        WritePartMap(part);
        WriteCellContexts(part);
        WriteViews(part);
    }

    /// <summary>
    /// The part name embeds part.Variant formatted invariantly, so the numbering does not depend on
    /// the current culture.
    /// </summary>
    void WriteWorksheet(SheetPartWriter part)
    {
        string partName = RecordTableEnumerator.b("", 19) + CellTokenMapper.ToInvariantString(part.Variant) + RecordTableEnumerator.b("", 19);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        SheetXmlWriter8 sheetWriter = new SheetXmlWriter8(part, Package.zin, Options);
        // Every worksheet writer gets the same Stylesheet instance.
        sheetWriter.extensions = Stylesheet;
        sheetWriter.WriteWorksheetXml(writer);
        writer.Flush();
    }

    void WriteChartsheet(SheetPartWriter part)
    {
        string partName = RecordTableEnumerator.b("", 6) + CellTokenMapper.ToInvariantString(part.Variant) + RecordTableEnumerator.b("", 6);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        PageSetupWriter2 chartWriter = new PageSetupWriter2(part);
        chartWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Skipped when aexe is null or empty. The name is rebuilt when the source is a chartsheet.
    /// </summary>
    void WriteSheetRelationships(SheetPartWriter part)
    {
        if (part.aexe == null || part.aexe.Count == 0)
            return;
        string partName = RecordTableEnumerator.b("", 0) + CellTokenMapper.ToInvariantString(part.Variant) + RecordTableEnumerator.b("", 0);
        if (part.Source.jsw() == ChartFlag.Chartsheet)
            partName = RecordTableEnumerator.b("", 0) + CellTokenMapper.ToInvariantString(part.Variant) + RecordTableEnumerator.b("", 0);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssx(writer, part.aexe);
        writer.Flush();
    }

    /// <summary>
    /// Only parts reporting HasExternalLinks get this part. Its name is a fixed prefix followed by
    /// SheetFileName.
    /// </summary>
    void WriteFormulas(SheetPartWriter part)
    {
        if (!part.HasExternalLinks())
            return;
        string partName = RecordTableEnumerator.b("", 5) + part.SheetFileName;
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        FormulaWriter formulaWriter = new FormulaWriter(part);
        formulaWriter.nmv(writer);
        writer.Flush();
    }

    /// <summary>
    /// A null StringTable.PartName skips everything, yet the names are built from PartKey. Images
    /// are written before the relations list, which is skipped when Entries is null or empty.
    /// </summary>
    void WriteStringTable(SheetPartWriter part)
    {
        if (part.StringTable.PartName == null)
            return;
        string partName = RecordTableEnumerator.b("", 7) + part.StringTable.PartKey;
        string relsName = RecordTableEnumerator.b("", 7) + part.StringTable.PartKey + RecordTableEnumerator.b("", 7);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        WorkbookPartWriter tableWriter = new WorkbookPartWriter(part.StringTable);
        tableWriter.WriteDocument(writer);
        writer.Flush();
        WriteExporterImages(part.StringTable);
        if (part.StringTable.Entries == null || part.StringTable.Entries.Count <= 0)
            return;
        writer = XmlReaderFactory.aods(relsName, Archive);
        XmlListWriter.ssx(writer, part.StringTable.Entries);
        writer.Flush();
    }

    /// <summary>
    /// Skipped when Drawings.ownerName is null. SheetXmlWriter7 streams the content directly to the
    /// archive. Relations are written only when definedNames has entries. Each picture entry is
    /// then stored raw, and its extension is passed to Package.zjz.
    /// </summary>
    void WriteDrawings(SheetPartWriter part)
    {
        WorkbookNames drawings = part.Drawings;
        if (drawings.ownerName == null)
            return;
        string partName = RecordTableEnumerator.b("", 5) + drawings.sourcePath;
        SheetXmlWriter7 drawingWriter = new SheetXmlWriter7(part);
        drawingWriter.WriteContent(Archive, partName);
        string relsName = RecordTableEnumerator.b("", 5) + drawings.sourcePath + RecordTableEnumerator.b("", 5);
        if (drawings.definedNames.Count > 0)
        {
            XmlTextWriter writer = XmlReaderFactory.aods(relsName, Archive);
            XmlListWriter.ssx(writer, drawings.definedNames);
            writer.Flush();
        }
        int count = drawings.pictureEntries.Count;
        if (count == 0)
            return;
        for (int i = 0; i < count; i++)
        {
            ImageEntry image = (ImageEntry)drawings.pictureEntries[i];
            WriteImage(image);
            Package.zjz(image.Extension);
        }
    }

    /// <summary>
    /// Both the StylesWriter part and its relations list need definedNames to be non-null and
    /// non-empty. The part name is built from sourcePath.
    /// </summary>
    void WritePictures(SheetPartWriter part)
    {
        WorkbookNames pictures = part.Pictures;
        if (pictures == null || pictures.definedNames == null || pictures.definedNames.Count == 0)
            return;
        string partName = RecordTableEnumerator.b("", 10) + pictures.sourcePath;
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        StylesWriter picturesWriter = new StylesWriter(part);
        picturesWriter.aiot(writer);
        writer.Flush();
        if (pictures.definedNames == null || pictures.definedNames.Count <= 0)
            return;
        string relsName = RecordTableEnumerator.b("", 10) + pictures.sourcePath + RecordTableEnumerator.b("", 10);
        writer = XmlReaderFactory.aods(relsName, Archive);
        XmlListWriter.ssx(writer, pictures.definedNames);
        writer.Flush();
    }

    /// <summary>
    /// For each sheet in the source's jqx, takes its number from Package.zis and its
    /// SheetProperties from Package.zir by enb. It then writes a LinkedCell part and a one-entry
    /// relationship to an apfr-based target.
    /// </summary>
    void WriteLinkedCells(SheetPartWriter part)
    {
        ColumnSet2 sheets = part.Source.jqx;
        if (sheets == null || sheets.Count == 0)
            return;
        for (int index = 0; index < sheets.Count; index++)
        {
            Worksheet3 sheet = sheets[index];
            // Every sheet in jqx must have an entry in zis. Unboxing a missing (null) value to int
            // throws NullReferenceException.
            int number = (int)Package.zis[sheet];
            string partName = string.Concat(RecordTableEnumerator.b("", 5), number, RecordTableEnumerator.b("", 5));
            string relsName = string.Concat(RecordTableEnumerator.b("", 5), number, RecordTableEnumerator.b("", 5));
            // A sheet with a null enb ends the whole loop, so later sheets are not written.
            if (sheet.enb == null)
                return;
            SheetProperties properties = (SheetProperties)Package.zir[sheet.enb];
            XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
            LinkedCell linkedCell = new LinkedCell(sheet, properties.Title);
            linkedCell.afdq(writer);
            writer.Flush();
            string target = string.Concat(RecordTableEnumerator.b("", 5), properties.apfr, RecordTableEnumerator.b("", 5));
            WriteRelationship(relsName, RecordTableEnumerator.b("", 5), target, null);
        }
    }

    /// <summary>
    /// Stores the raw bytes from each entry's aeyp unless ahic() is true. The name is a fixed
    /// prefix followed by aeys.
    /// </summary>
    void WriteSharedEntries(SheetPartWriter part)
    {
        int count = part.SharedEntries.Count;
        if (count == 0)
            return;
        for (int index = 0; index < count; index++)
        {
            CellContext3 entry = (CellContext3)part.SharedEntries[index];
            if (entry.aeyp.ahic())
                continue;
            byte[] data = entry.aeyp.ahio();
            string partName = RecordTableEnumerator.b("", 11) + entry.aeys;
            ZipEntry archiveEntry = Archive.aupw(partName);
            archiveEntry.fgm(DateTime.Now);
            Archive.Write(data, 0, data.Length);
            Archive.Flush();
        }
    }

    /// <summary>
    /// Runs only with a source holder and a non-null jrn. It looks at each relation in aexe whose
    /// suffix equals the marker and looks up its path in jrn.avqi. A hit makes an ImageStore2 write
    /// the entry, and the companion entry is copied from the source under the same name.
    /// </summary>
    void WriteEmbeddedImages(SheetPartWriter part)
    {
        if (Book.ActiveSheet == null)
            return;
        if (part.Source.jrn == null)
            return;
        int count = part.aexe.Count;
        for (int index = 0; index < count; index++)
        {
            FileLocation location = (FileLocation)part.aexe[index];
            if (!(location.suffix == RecordTableEnumerator.b("", 16)))
                continue;
            object value = part.Source.jrn.avqi[location.path];
            if (value == null)
                continue;
            CellEntry4 entry = (CellEntry4)value;
            ImageStore2 store = new ImageStore2(part, entry.nit);
            string partName = RecordTableEnumerator.b("", 16) + Path.GetFileName(location.path);
            store.asls(Archive, partName);
            string relsName = RecordTableEnumerator.b("", 16) + Path.GetFileName(location.path) + RecordTableEnumerator.b("", 16);
            CopyEntry(relsName, relsName);
        }
    }

    /// <summary>
    /// Stores each BinaryPart's data as-is, named by a fixed prefix followed by fileName.
    /// </summary>
    void WriteBinaryParts(SheetPartWriter part)
    {
        int count = part.aexs.Count;
        if (count == 0)
            return;
        for (int index = 0; index < count; index++)
        {
            BinaryPart binary = (BinaryPart)part.aexs[index];
            string partName = RecordTableEnumerator.b("", 4) + binary.fileName;
            ZipEntry entry = Archive.aupw(partName);
            entry.fgm(DateTime.Now);
            Archive.Write(binary.data, 0, binary.data.Length);
            Archive.Flush();
        }
    }

    /// <summary>
    /// Each PartMap key is used unchanged as the full entry name, and its value must be a byte
    /// array.
    /// </summary>
    void WritePartMap(SheetPartWriter part)
    {
        if (part.PartMap == null || part.PartMap.Count == 0)
            return;
        foreach (string partName in part.PartMap.Keys)
        {
            ZipEntry entry = Archive.aupw(partName);
            entry.fgm(DateTime.Now);
            byte[] data = (byte[])part.PartMap[partName];
            Archive.Write(data, 0, data.Length);
            Archive.Flush();
        }
    }

    /// <summary>
    /// Each aext value is a relation id looked up in aexe. The part name drops the first two
    /// characters of that relation's path, so the id must be present and the path at least two
    /// characters long, or the lookup result or Substring throws. After writing, Package.zkh is
    /// told about the part. Relations, when the context has any, go to a name built from the part's
    /// last segment.
    /// </summary>
    void WriteCellContexts(SheetPartWriter part)
    {
        if (part.aext.Count == 0)
            return;
        IDictionaryEnumerator enumerator = part.aext.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellContext context = (CellContext)enumerator.Key;
            string id = (string)enumerator.Value;
            FileLocation location = RecordXmlReader.FindRecordInList(part.aexe, id);
            string partName = RecordTableEnumerator.b("", 5) + location.path.Substring(2);
            XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
            SheetXmlWriter5 contextWriter = new SheetXmlWriter5(part, context);
            contextWriter.WriteRoot(writer);
            writer.Flush();
            Package.zkh(RecordTableEnumerator.b("", 5) + partName, RecordTableEnumerator.b("", 5));

            if (context.Relations == null || context.Relations.Count <= 0)
                continue;
            ArrayList relations = new ArrayList();
            foreach (string key in context.Relations.Keys)
                relations.Add(context.Relations[key]);
            int slash = partName.LastIndexOf(RecordTableEnumerator.b("", 5));
            partName = RecordTableEnumerator.b("", 5) + partName.Substring(slash + 1) + RecordTableEnumerator.b("", 5);
            writer = XmlReaderFactory.aods(partName, Archive);
            XmlListWriter.ssx(writer, relations);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes one part per view in jsr(). The view's Title serves as the complete entry name, and
    /// views without a Title are skipped.
    /// </summary>
    void WriteViews(SheetPartWriter part)
    {
        SheetContext sheet = part.Source;
        ShapeCollection2 views = sheet.jsr();
        if (views.Count == 0)
            return;
        for (int index = 0; index < views.Count; index++)
        {
            ViewOptions view = views[index];
            string partName = view.Title;
            if (partName == null)
                continue;
            XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
            XmlPartWriter partWriter = new XmlPartWriter(Package, view);
            partWriter.WritePart(writer);
            writer.Flush();
        }
    }

    #endregion Sheet Parts

    #region Export Parts

    /// <summary>
    /// For each ExportPart, writes the part named by its Index, then its images, its entries list
    /// when non-empty, and its exporter when present. WriteExporter calls back into this method for
    /// the exporter's own Parts, so nesting depth follows the data.
    /// </summary>
    void WriteExportParts(ArrayList parts)
    {
        for (int index = 0; index < parts.Count; index++)
        {
            ExportPart part = (ExportPart)parts[index];
            string partName = RecordTableEnumerator.b("", 10) + CellTokenMapper.ToInvariantString(part.Index) + RecordTableEnumerator.b("", 10);
            XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
            SheetXmlWriter2 partWriter = new SheetXmlWriter2(part);
            partWriter.WriteDocument(writer);
            writer.Flush();
            WriteExportImages(part);
            if (part.Entries.Count != 0)
                WriteExportEntries(part);
            if (part.Exporter != null)
                WriteExporter(part);
        }
    }

    /// <summary>
    /// Stores each image raw and passes its extension to Package.zjz.
    /// </summary>
    void WriteExportImages(ExportPart part)
    {
        int count = part.Images.Count;
        if (count == 0)
            return;
        for (int index = 0; index < count; index++)
        {
            ImageEntry image = (ImageEntry)part.Images[index];
            WriteImage(image);
            Package.zjz(image.Extension);
        }
    }

    /// <summary>
    /// Same as WriteExportImages, but over a SheetExporter's Images.
    /// </summary>
    void WriteExporterImages(SheetExporter exporter)
    {
        int count = exporter.Images.Count;
        if (count == 0)
            return;
        for (int index = 0; index < count; index++)
        {
            ImageEntry image = (ImageEntry)exporter.Images[index];
            WriteImage(image);
            Package.zjz(image.Extension);
        }
    }

    /// <summary>
    /// The name is a fixed prefix followed only by image.Extension, so nothing else from the image
    /// goes into it.
    /// </summary>
    void WriteImage(ImageEntry image)
    {
        string partName = RecordTableEnumerator.b("", 17) + image.Extension;
        ZipEntry entry = Archive.aupw(partName);
        entry.fgm(DateTime.Now);
        Archive.Write(image.Data, 0, image.Data.Length);
        Archive.Flush();
    }

    /// <summary>
    /// Named with the same Index as the parent export part.
    /// </summary>
    void WriteExportEntries(ExportPart part)
    {
        int index = part.Index;
        string partName = RecordTableEnumerator.b("", 6) + CellTokenMapper.ToInvariantString(index) + RecordTableEnumerator.b("", 6);
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        XmlListWriter.ssx(writer, part.Entries);
        writer.Flush();
    }

    /// <summary>
    /// Writes the exporter part named by PartKey, then its relations when Entries is non-empty. It
    /// then calls Package.zkh for the part and recurses into WriteExportParts when the exporter has
    /// nested parts.
    /// </summary>
    void WriteExporter(ExportPart part)
    {
        string partName = RecordTableEnumerator.b("", 13) + part.Exporter.PartKey;
        XmlTextWriter writer = XmlReaderFactory.aods(partName, Archive);
        WorkbookPartWriter exporterWriter = new WorkbookPartWriter(part.Exporter);
        exporterWriter.WriteDocument(writer);
        writer.Flush();
        ArrayList entries = part.Exporter.Entries;
        if (entries != null && entries.Count > 0)
        {
            string relsName = RecordTableEnumerator.b("", 13) + part.Exporter.PartKey + RecordTableEnumerator.b("", 13);
            writer = XmlReaderFactory.aods(relsName, Archive);
            XmlListWriter.ssx(writer, entries);
            writer.Flush();
        }
        Package.zkh(RecordTableEnumerator.b("", 13) + partName, RecordTableEnumerator.b("", 13));
        if (part.Exporter.Parts.Count == 0)
            return;
        WriteExportParts(part.Exporter.Parts);
    }

    #endregion Export Parts

    #region Copy From Source

    /// <summary>
    /// Does nothing without a source holder. It copies fixed groups of entries by prefix, two of
    /// them only when xht() or ContainsName() is true, then one entry by exact name, then a further
    /// prefix group, the prefixed entries and the value groups.
    /// </summary>
    void CopySourceParts()
    {
        if (Book.ActiveSheet == null)
            return;
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        if (Book.BookModel().xht())
            CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        if (Book.ContainsName())
            CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyEntry(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        CopyEntries(RecordTableEnumerator.b("", 15));
        CopyPrefixedEntries();
        CopyValueGroups();
    }

    /// <summary>
    /// Copies every source entry whose name starts with the prefix, unless gjo reports its file
    /// name. These go straight through CopyEntryData, so the handling in CopyRelationships does not
    /// apply to them.
    /// </summary>
    void CopyPrefixedEntries()
    {
        if (SourceArchive == null)
            return;
        string prefix = RecordTableEnumerator.b("", 3);
        IEnumerator entries = SourceArchive.GetEnumerator();
        while (entries.MoveNext())
        {
            ZipEntry entry = (ZipEntry)entries.Current;
            if (!entry.fgz().StartsWith(prefix))
                continue;
            // gjo is asked with the file name only, not the full entry path.
            if (Book.ActiveSheet.gjo(Path.GetFileName(entry.fgz())))
                continue;
            CopyEntryData(entry, entry.fgz());
        }
    }

    /// <summary>
    /// Copies the gja entry to a fixed name, then a companion entry derived from its file name.
    /// When gjp returns a descriptor, it also copies the scopeName entry with one leading slash
    /// removed, so "/a/b" becomes "a/b".
    /// </summary>
    void CopyMacroProject()
    {
        string projectName = Book.ActiveSheet.gja;
        CopyEntry(projectName, RecordTableEnumerator.b("", 18));
        CopyEntry(RecordTableEnumerator.b("", 18) + Path.GetFileName(projectName) + RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        NameDescriptor descriptor = Book.ActiveSheet.gjp(RecordTableEnumerator.b("", 18));
        if (descriptor == null)
            return;
        string name = descriptor.scopeName;
        // scopeName must be non-empty. An empty string makes name[0] throw
        // IndexOutOfRangeException.
        if (name[0] == '/')
            name = name.Substring(1);
        CopyEntry(name, name);
    }

    /// <summary>
    /// For each ValueGroup2, copies entry amuz to amva, then copies the relationships whose names
    /// akqm derives from each of them.
    /// </summary>
    void CopyValueGroups()
    {
        if (Book.ActiveSheet == null)
            return;
        if (Book.ActiveSheet.gji.Count == 0)
            return;
        ArrayList groups = Book.ActiveSheet.gji;
        for (int index = 0; index < groups.Count; index++)
        {
            ValueGroup2 group = (ValueGroup2)groups[index];
            CopyEntry(group.amuz, group.amva);
            string sourceRels = CellTokenMapper.akqm(group.amuz);
            string targetRels = CellTokenMapper.akqm(group.amva);
            CopyRelationships(sourceRels, targetRels);
        }
    }

    /// <summary>
    /// Returns quietly when there is no source archive or fbb reports the entry absent. Otherwise
    /// it reads the source list, passes it to ActiveSheet.gjl, and writes that same list object to
    /// target. ActiveSheet is non-null whenever SourceArchive is set, because both come from it in
    /// InitializeWriting.
    /// </summary>
    void CopyRelationships(string source, string target)
    {
        if (SourceArchive == null)
            return;
        if (SourceArchive.fbb(source, true) == -1)
            return;
        XmlTextReader reader = WorkbookLoader.OpenXmlReader(SourceArchive, source);
        ArrayList relations = RecordXmlReader.ReadRecordList(reader);
        reader.Close();
        Book.ActiveSheet.gjl((ICollection)relations);
        XmlTextWriter writer = XmlReaderFactory.aods(target, Archive);
        XmlListWriter.ssx(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Prefix copy: each matching entry keeps its own name.
    /// </summary>
    void CopyEntries(string prefix)
    {
        CopyEntry(prefix, prefix, true);
    }

    void CopyEntry(string name, string target)
    {
        CopyEntry(name, target, false);
    }

    void CopyEntry(string name, string target, bool byPrefix)
    {
        CopyEntry(name, target, byPrefix, null);
    }

    /// <summary>
    /// Central copy loop over every source entry. With byPrefix it matches names starting with
    /// name. Otherwise it matches the exact name. Entries whose name contains exclude, or for which
    /// fhp() is true, are skipped. Targets ending with the marker are read and rewritten through
    /// CopyRelationships, and everything else is streamed byte for byte.
    /// </summary>
    void CopyEntry(string name, string target, bool byPrefix, string exclude)
    {
        if (SourceArchive == null)
            return;
        IEnumerator entries = SourceArchive.GetEnumerator();
        while (entries.MoveNext())
        {
            ZipEntry entry = (ZipEntry)entries.Current;
            if (byPrefix)
            {
                if (!entry.fgz().StartsWith(name))
                    continue;
            }
            else if (entry.fgz() != name)
                continue;

            if (exclude != null && entry.fgz().IndexOf(exclude) != -1)
                continue;
            // In prefix mode the caller's target is replaced by each matching entry's own name.
            if (byPrefix)
                target = entry.fgz();
            if (entry.fhp())
                continue;

            if (target.EndsWith(RecordTableEnumerator.b("", 3)))
                CopyRelationships(entry.fgz(), target);
            else
                CopyEntryData(entry, target);
        }
    }

    /// <summary>
    /// Creates the target entry, time-stamped now, and copies the source stream into it in
    /// 1024-byte chunks. The last pass hands Archive.Write a zero count before the loop ends.
    /// </summary>
    void CopyEntryData(ZipEntry entry, string target)
    {
        ZipEntry targetEntry = Archive.aupw(target);
        targetEntry.fgm(DateTime.Now);
        byte[] buffer = new byte[1024];
        int read = 0;
        Stream input = SourceArchive.fcd(entry);
        do
        {
            read = input.Read(buffer, 0, buffer.Length);
            Archive.Write(buffer, 0, read);
        }
        while (read > 0);
        Archive.Flush();
    }

    #endregion Copy From Source

    #endregion Private

    #endregion Methods
}
