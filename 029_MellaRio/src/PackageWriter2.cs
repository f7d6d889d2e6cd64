/*
 * Writes a workbook out as a compressed archive package. Prepare builds a PackageWriter5 that
 * holds the parts, relation lists and lookup maps, and opens an ArchiveWriter over the caller's
 * stream. WritePackage then emits every entry in a fixed order through that one shared archive.
 * When the workbook has a Source with export options, entries from the source record table are
 * copied across first, either byte for byte or as relation lists that are re-read and merged into
 * the Source collection. Per-sheet output is driven by WriteSheets, which walks m_package.Parts in
 * order and writes each part's sheet XML with its drawings, images, relations and embedded data.
 * Each step adds an entry, streams its bytes and flushes before the next step starts.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageWriter2
{
    /// <summary>
    /// The workbook being exported. The constructor sets its LoadStage, and its Source, when
    /// present, supplies the entries that the copy steps pull across.
    /// </summary>
    private Workbook2 m_workbook;
    /// <summary>
    /// The caller's output stream, wrapped by the ArchiveWriter in Prepare. This class never closes
    /// it.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Created in Prepare and shared by every write step. WritePackage calls Finish on it once all
    /// entries are written.
    /// </summary>
    private ArchiveWriter m_archive;
    /// <summary>
    /// Built in Prepare from the workbook and the source records. It supplies the parts, relations,
    /// links and range maps that nearly every write step reads.
    /// </summary>
    private PackageWriter5 m_package;
    /// <summary>
    /// True only when the constructor receives one of the two later Session values it tests. It is
    /// passed to PackageWriter5 and gates WriteEmbeddedStorage.
    /// </summary>
    private bool m_isLaterVersion;
    /// <summary>
    /// The source package's entries, set in Prepare only when Source and its ExportOptions are both
    /// present. While it is null, every CopyParts and CopyRelations call returns without writing
    /// anything.
    /// </summary>
    private RecordTable6 m_sourceRecords;
    /// <summary>
    /// Handed unchanged to each SheetXmlWriter9 in WriteWorksheet.
    /// </summary>
    private ExportSettingsWrapper m_settings;
    /// <summary>
    /// Needs m_package.Relations, so WritePackage creates it after Prepare and just before
    /// WriteSheets. WriteWorksheet gives it to each sheet writer, and WriteWorkbook uses it
    /// afterwards.
    /// </summary>
    private WorksheetXmlWriter2 m_workbookWriter;
    /// <summary>
    /// The initializer is always replaced by the constructor's version argument.
    /// </summary>
    private Session m_version = Session.Excel2007;

    /// <summary>
    /// Only stores its arguments and flags; nothing is written until WritePackage.
    /// </summary>
    internal PackageWriter2(Workbook2 workbook, Stream stream, Session version, ExportSettingsWrapper settings)
    {
        m_workbook = workbook;
        m_stream = stream;
        m_version = version;
        if (version == Session.Excel2013 || version == Session.Excel2010)
        {
            m_isLaterVersion = true;
        }
        // The workbook's LoadStage is set to Session.Excel2007 whatever version was requested.
        m_workbook.LoadStage = Session.Excel2007;
        m_settings = settings;
    }

    /// <summary>
    /// Runs the whole export. The sheets collection is flushed, Prepare builds the package model
    /// and archive, and then the steps run in a fixed order. Source copies come first, then
    /// package-level parts, then pivot caches and links, then per-sheet parts, and finally the
    /// workbook, sheet list, embedded storage and properties. Prepare sits outside the try, so if
    /// it throws (for example when there are no parts), the release in finally does not run.
    /// </summary>
    internal void WritePackage()
    {
        m_workbook.Sheets().rfp().Flush();
        Prepare();
        try
        {
            // Source entries are copied before any generated entry. WriteCustomXmlParts later
            // checks the source children to decide whether to skip its own output.
            CopySourceParts();
            WriteEntries();
            WriteSubjectPart();
            WriteWorksheetXml();
            WriteDocumentProperties();
            WriteWorksheetIndex();
            WriteCustomXmlParts();
            WriteElements();
            WriteImageParts();
            WriteHyperlinks();
            WriteContent();
            WriteMainPart();
            WriteShapeData();
            WriteLinks();
            WritePivotCaches();
            // Created here because it takes m_package.Relations, and it must exist before
            // WriteSheets, since every worksheet writer receives it.
            m_workbookWriter = new WorksheetXmlWriter2(m_workbook, m_package.Relations);
            WriteSheets();
            WriteWorkbook();
            WriteSheetList();
            WriteEmbeddedStorage();
            WriteProperties();
            // Finish runs only after the last entry. The sheets collection is reset only on
            // success, because an exception skips both lines.
            m_archive.Finish();
            m_workbook.Sheets().rfp().Reset();
        }
        finally
        {
            // Runs on success and on failure from any step inside the try, so the export options
            // acquired in Prepare are always released once writing has begun.
            if (m_workbook.Source != null && m_workbook.Source.ExportOptions != null)
            {
                m_workbook.Source.ExportOptions.Release();
            }
        }
    }

    /// <summary>
    /// Writes the package workbook's Subject text as the whole entry. WriteRaw emits it without XML
    /// escaping, so the text must already be well-formed markup. A null or empty Subject adds no
    /// entry.
    /// </summary>
    private void WriteSubjectPart()
    {
        if (m_package.Workbook.Subject == null || m_package.Workbook.Subject.Length <= 0)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 5);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        writer.WriteRaw(m_package.Workbook.Subject);
        writer.Flush();
    }

    /// <summary>
    /// Adds the compound storage entry. This happens only when the workbook uses compound storage
    /// and the version is one of the later ones.
    /// </summary>
    private void WriteEmbeddedStorage()
    {
        if (!m_workbook.UsesCompoundStorage())
        {
            return;
        }
        if (!m_isLaterVersion)
        {
            return;
        }
        // When the source names an active path, the existing part and its relations are copied
        // from the source instead of being regenerated from the sheets' storage stream.
        if (m_workbook.Source != null && m_workbook.Source.ActivePath != null)
        {
            CopyActivePart();
            return;
        }
        // The whole storage stream is read into a buffer of its own length and closed before the
        // archive entry is created. The length is cast to int, so the stream must fit in an
        // int-sized array.
        Stream storage = m_workbook.Sheets().GetStorageStream();
        int length = (int)storage.Length;
        byte[] data = new byte[length];
        storage.Read(data, 0, length);
        storage.Close();
        string name = RecordTableEnumerator.b("", 16);
        ArchiveEntry entry = m_archive.AddEntry(name);
        entry.SetLastModified(DateTime.Now);
        m_archive.Write(data, 0, data.Length);
        m_archive.Flush();
    }

    /// <summary>
    /// For each cell link in the source, copies the part named after the link's file name and that
    /// part's relations entry, using exact name matching. It then reads that relations entry back
    /// from the source and copies every target it lists.
    /// </summary>
    private void CopyExternalLinkParts()
    {
        if (m_workbook.Source == null)
        {
            return;
        }
        // Each item's Value is reduced to its file name by Path.GetFileName, so any directory part
        // of the stored value is dropped before the archive name is built.
        ArrayList items = m_workbook.Source.Notifier.CellLinks;
        for (int i = 0; i < items.Count; i++)
        {
            LookupEntry item = (LookupEntry)items[i];
            string fileName = Path.GetFileName(item.Value);
            string partName = RecordTableEnumerator.b("", 5) + fileName;
            CopyParts(partName, partName, false);
            string relationsName = RecordTableEnumerator.b("", 5) + fileName + RecordTableEnumerator.b("", 5);
            CopyParts(relationsName, relationsName, false);
            // Without source records nothing could be copied or read, so the loop ends at the
            // first link instead of testing each one.
            if (m_sourceRecords == null)
            {
                return;
            }
            // IndexOf with true locates the relations entry in the source. Links without one still
            // had their main part copied above and move on to the next link.
            if (m_sourceRecords.IndexOf(relationsName, true) == -1)
            {
                continue;
            }
            // The relations table is parsed and the reader closed before any target is copied, so
            // the source entry is not held open during the nested copies.
            XmlTextReader reader = PackageLoader.OpenXmlReader(m_sourceRecords, relationsName);
            Hashtable relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
            if (relations == null || relations.Count <= 0)
            {
                continue;
            }
            // Each non-null FilePathInfo value contributes one exact-name copy of its Path.
            foreach (FilePathInfo info in relations.Values)
            {
                if (info == null)
                {
                    continue;
                }
                string target = RecordTableEnumerator.b("", 5) + info.Path;
                CopyParts(target, target, false);
            }
        }
    }

    /// <summary>
    /// Copies external link parts when the source has cell links, then writes every pivot cache in
    /// m_package.RangeMap whose Copied flag is false. Keys are PivotCache2 objects and values are
    /// LookupEntry objects. Each cache gets a definition part, a relations part and, when it has
    /// item data, a records part.
    /// </summary>
    private void WritePivotCaches()
    {
        if (m_workbook.Source != null)
        {
            ArrayList items = m_workbook.Source.Notifier.CellLinks;
            if (items.Count > 0)
            {
                CopyExternalLinkParts();
            }
        }
        Hashtable caches = m_package.RangeMap;
        if (caches == null)
        {
            return;
        }
        IDictionaryEnumerator enumerator = caches.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PivotCache2 cache = (PivotCache2)enumerator.Key;
            if (cache.Copied)
            {
                continue;
            }
            LookupEntry entry = (LookupEntry)enumerator.Value;
            string definitionPath;
            string relationsPath;
            string recordsPath;
            // The three paths come from one of three sources. If entry.Value holds the marker,
            // only the text before the marker is used. If it does not, the whole Value is used. If
            // Value is null, entry.Name is used.
            if (entry.Value != null)
            {
                string baseName = "";
                int index = entry.Value.IndexOf(RecordTableEnumerator.b("", 17));
                if (index != -1)
                {
                    baseName = entry.Value.Substring(0, index);
                    definitionPath = RecordTableEnumerator.b("", 17) + baseName + RecordTableEnumerator.b("", 17);
                    relationsPath = RecordTableEnumerator.b("", 17) + baseName + RecordTableEnumerator.b("", 17);
                    // Substring(20) drops the first 20 characters of the base name. A 25-character
                    // base name keeps its last 5. A base name shorter than 20 characters makes
                    // Substring throw ArgumentOutOfRangeException.
                    recordsPath = RecordTableEnumerator.b("", 17) + baseName.Substring(20) + RecordTableEnumerator.b("", 17);
                }
                else
                {
                    definitionPath = RecordTableEnumerator.b("", 17) + entry.Value;
                    relationsPath = RecordTableEnumerator.b("", 17) + entry.Value + RecordTableEnumerator.b("", 17);
                    // Same 20-character cut, applied to the whole Value because no marker was
                    // found.
                    recordsPath = RecordTableEnumerator.b("", 17) + entry.Value.Substring(20);
                }
            }
            else
            {
                definitionPath = RecordTableEnumerator.b("", 17) + entry.Name + RecordTableEnumerator.b("", 17);
                relationsPath = RecordTableEnumerator.b("", 17) + entry.Name + RecordTableEnumerator.b("", 17);
                recordsPath = RecordTableEnumerator.b("", 17) + entry.Name + RecordTableEnumerator.b("", 17);
            }
            // The definition part is always written. What follows depends on whether the cache has
            // its own lookup relations.
            PivotCacheWriter cacheWriter = new PivotCacheWriter(cache);
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(definitionPath, m_archive);
            cacheWriter.WriteDocument(writer);
            writer.Flush();
            // Each lookup FilePathInfo is changed in place: its Path is cut at the first marker
            // and m_package.Suffix is appended. The cache's own objects therefore carry the new
            // paths after this call. A Path without the marker is kept unchanged.
            if (cache.Lookup != null && cache.Lookup.Count > 0)
            {
                ArrayList relations = new ArrayList();
                foreach (string key in cache.Lookup.Keys)
                {
                    FilePathInfo info = (FilePathInfo)cache.Lookup[key];
                    int position = info.Path.IndexOf(RecordTableEnumerator.b("", 17));
                    if (position != -1)
                    {
                        info.Path = info.Path.Substring(0, position) + m_package.Suffix;
                    }
                    relations.Add(cache.Lookup[key]);
                }
                // The relations path is rebuilt from the last segment of the definition path. If
                // the marker is absent, LastIndexOf returns -1 and Substring(0) keeps the whole
                // path. The relationsPath computed above is used only in the else branch.
                int slash = definitionPath.LastIndexOf(RecordTableEnumerator.b("", 17));
                definitionPath = RecordTableEnumerator.b("", 17) + definitionPath.Substring(slash + 1) + RecordTableEnumerator.b("", 17);
                writer = XmlHelper.CreatePackageXmlWriter(definitionPath, m_archive);
                RecordTableXmlWriter.WriteRecordList(writer, relations);
                writer.Flush();
            }
            else
            {
                // A cache without lookup entries gets a single relation pointing at a target built
                // from entry.Name, with a null mode.
                string target = RecordTableEnumerator.b("", 17) + entry.Name + RecordTableEnumerator.b("", 17);
                WriteRelation(relationsPath, RecordTableEnumerator.b("", 17), target, null);
            }
            // The records part is written only for caches carrying ItemStoreData. Caches without
            // it get just the definition and relations.
            if (cache.ItemStoreData != null)
            {
                RowSetXmlWriter rowWriter = new RowSetXmlWriter(cache);
                writer = XmlHelper.CreatePackageXmlWriter(recordsPath, m_archive);
                rowWriter.WriteRows(writer);
                writer.Flush();
            }
        }
    }

    /// <summary>
    /// Writes a relations part containing exactly one FilePathInfo. The id is the same for every
    /// call, and type, target and mode come from the caller. A null mode is passed straight to the
    /// FilePathInfo constructor.
    /// </summary>
    private void WriteRelation(string path, string type, string target, string mode)
    {
        ArrayList relations = new ArrayList();
        FilePathInfo info = new FilePathInfo(RecordTableEnumerator.b("", 18), type, target, mode);
        relations.Add(info);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes one part per eligible hyperlink, plus a relations part for URL and file links.
    /// Nothing is written when the package reports no non-empty content, even if links exist.
    /// </summary>
    private void WriteHyperlinks()
    {
        NameCollection links = m_workbook.Sheets().Hyperlinks();
        if (!m_package.HasNonEmptyContent())
        {
            return;
        }
        // Counts only links that pass both filters, so part numbers run from 1 without gaps. Take
        // links of kinds Url, some other kind, and File. The second is skipped, and the first and
        // third become parts 1 and 2.
        int number = 0;
        for (int i = 0; i < links.Count; i++)
        {
            Hyperlink3 link = links.GetItem(i);
            string address = link.BaseAddress();
            // Links whose base address is null, empty or only whitespace are skipped without
            // taking a number.
            if (address == null || address.Trim().Length == 0)
            {
                continue;
            }
            if (link.Kind() != RecordKind2.Internal && link.Kind() != RecordKind2.Url && link.Kind() != RecordKind2.File)
            {
                continue;
            }
            number++;
            string partPath = RecordTableEnumerator.b("", 14) + number + RecordTableEnumerator.b("", 14);
            string relationsPath = RecordTableEnumerator.b("", 14) + number + RecordTableEnumerator.b("", 14);
            // Only URL and file links get a relations entry. Internal links get their part below
            // and no relations part.
            if (link.Kind() == RecordKind2.Url || link.Kind() == RecordKind2.File)
            {
                string target = null;
                string type = RecordTableEnumerator.b("", 14);
                if (link.Kind() == RecordKind2.File)
                {
                    string drive;
                    string path;
                    // ParsePathParts splits the file link into drive and path. Only the path
                    // becomes the relation target, and file links use their own relation type.
                    link.ParsePathParts(out drive, out path);
                    target = path;
                    type = RecordTableEnumerator.b("", 14);
                }
                else
                {
                    target = link.FilePath();
                }
                target = target.Replace(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
                // A relation is written only for a non-empty target. The hyperlink part below is
                // written either way.
                if (target != null && target != "")
                {
                    WriteRelation(relationsPath, type, target, RecordTableEnumerator.b("", 14));
                }
            }
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(partPath, m_archive);
            SheetWriter2 sheetWriter = new SheetWriter2(m_package, link);
            sheetWriter.WriteDocument(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes a sheet part's image drawing, its relations list, and each image binary. Nothing is
    /// written when the builder has no Output.
    /// </summary>
    private void WriteImageRelations(PackageWriter4 part)
    {
        ImageRelationsBuilder images = part.ImageRelations;
        if (images.Output == null)
        {
            return;
        }
        string sheetPath = RecordTableEnumerator.b("", 9) + images.IdSuffix;
        SheetXmlWriter6 sheetWriter = new SheetXmlWriter6(part);
        sheetWriter.WriteSheet(m_archive, sheetPath);
        string folder = RecordTableEnumerator.b("", 9);
        string relationsPath = folder + images.IdSuffix + RecordTableEnumerator.b("", 9);
        // The relations entry is written only when at least one relation exists, but the drawing
        // itself was already written above.
        if (images.Relations.Count > 0)
        {
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(relationsPath, m_archive);
            RecordTableXmlWriter.WriteRecordList(writer, images.Relations);
            writer.Flush();
        }
        int count = images.ImageRecords.Count;
        if (count == 0)
        {
            return;
        }
        // Each image binary is stored and its file name registered with the package. The package
        // can then list the name, for example in WriteImageParts or the content part.
        for (int i = 0; i < count; i++)
        {
            ImageData2 image = (ImageData2)images.ImageRecords[i];
            WriteImage(image);
            m_package.AddRelationTarget(image.FileName);
        }
    }

    /// <summary>
    /// Writes parts in their list order. When the save options are locked, each sheet's cells are
    /// cleared only after its own part set has been fully written.
    /// </summary>
    private void WriteSheets()
    {
        for (int i = 0; i < m_package.Parts.Count; i++)
        {
            PackageWriter4 part = (PackageWriter4)m_package.Parts[i];
            WriteSheet(part);
            if (m_workbook.SaveOptions().IsLocked)
            {
                part.Workbook.Context().ClearCells();
            }
        }
    }

    /// <summary>
    /// Only Worksheet and Chart print modes produce a main sheet document. Every other step below
    /// runs for each part regardless of its type, and each step returns early when its data is
    /// empty.
    /// </summary>
    private void WriteSheet(PackageWriter4 part)
    {
        if (part.Workbook.PrintMode() == BoundSheetType.Worksheet)
        {
            WriteWorksheet(part);
        }
        else if (part.Workbook.PrintMode() == BoundSheetType.Chart)
        {
            WriteChartsheet(part);
        }
        WriteSheetRelations(part);
        WriteDataTable(part);
        WritePrimaryPart(part);
        WriteImageRelations(part);
        // Picture contexts are written recursively: WriteContextCache calls back into
        // WritePictureContexts for a cache's nested contexts.
        WritePictureContexts(part.PrimaryPart.Contexts);
        WriteShapeList(part);
        WriteColors(part);
        WriteImageDescriptors(part);
        WriteLinkedParts(part);
        WriteDocuments(part);
        WritePartMap(part);
        WriteRegions(part);
        WriteReports(part);
    }

    /// <summary>
    /// Writes one document per item from Protection2 that has a caption. The caption string is used
    /// directly as the entry path, and items with a null caption are skipped.
    /// </summary>
    private void WriteReports(PackageWriter4 part)
    {
        Worksheet2 sheet = part.Workbook;
        ItemCollection4 items = sheet.Protection2();
        if (items.Count == 0)
        {
            return;
        }
        for (int i = 0; i < items.Count; i++)
        {
            PrintOptions options = items[i];
            string caption = options.Caption;
            if (caption == null)
            {
                continue;
            }
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(caption, m_archive);
            XmlReportWriter reportWriter = new XmlReportWriter(m_package, options);
            reportWriter.WriteDocument(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Stores each document's raw bytes under a name ending with the document's Extension. The
    /// bytes are written in one call.
    /// </summary>
    private void WriteDocuments(PackageWriter4 part)
    {
        int count = part.Documents.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            DocumentData document = (DocumentData)part.Documents[i];
            string name = RecordTableEnumerator.b("", 11) + document.Extension;
            ArchiveEntry entry = m_archive.AddEntry(name);
            entry.SetLastModified(DateTime.Now);
            m_archive.Write(document.Data, 0, document.Data.Length);
            m_archive.Flush();
        }
    }

    /// <summary>
    /// Writes PartMap as-is. Each key is the archive entry name and each value is the byte array
    /// stored under it. A null or empty map writes nothing.
    /// </summary>
    private void WritePartMap(PackageWriter4 part)
    {
        if (part.PartMap == null || part.PartMap.Count == 0)
        {
            return;
        }
        foreach (string name in part.PartMap.Keys)
        {
            ArchiveEntry entry = m_archive.AddEntry(name);
            entry.SetLastModified(DateTime.Now);
            byte[] data = (byte[])part.PartMap[name];
            m_archive.Write(data, 0, data.Length);
            m_archive.Flush();
        }
    }

    /// <summary>
    /// Copies linked picture parts from the source. This needs both a Source and a Pictures
    /// collection. Only relationships whose Share equals the compared value and whose Path has an
    /// entry in Pictures.CellMap are processed.
    /// </summary>
    private void WriteLinkedParts(PackageWriter4 part)
    {
        if (m_workbook.Source == null)
        {
            return;
        }
        if (part.Workbook.Pictures == null)
        {
            return;
        }
        int count = part.Relationships.Count;
        for (int i = 0; i < count; i++)
        {
            FilePathInfo info = (FilePathInfo)part.Relationships[i];
            if (!(info.Share == RecordTableEnumerator.b("", 10)))
            {
                continue;
            }
            object value = part.Workbook.Pictures.CellMap[info.Path];
            if (value == null)
            {
                continue;
            }
            ParsedEntry parsed = (ParsedEntry)value;
            // The part is written through PackagePartWriter from the parsed entry's Value. Its
            // relations entry is then copied from the source by exact name, and nothing is copied
            // if no such source entry exists.
            PackagePartWriter partWriter = new PackagePartWriter(part, parsed.Value);
            string name = RecordTableEnumerator.b("", 10) + Path.GetFileName(info.Path);
            partWriter.CopyPart(m_archive, name);
            string relationsName = RecordTableEnumerator.b("", 10) + Path.GetFileName(info.Path) + RecordTableEnumerator.b("", 10);
            CopyParts(relationsName, relationsName);
        }
    }

    /// <summary>
    /// Stores the bytes of each image descriptor whose owner is not linked. Linked owners are
    /// skipped, and the rest have their storage bytes built on demand and stored under ImageTitle.
    /// </summary>
    private void WriteImageDescriptors(PackageWriter4 part)
    {
        int count = part.ImageDescriptors.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            ImageDescriptor descriptor = (ImageDescriptor)part.ImageDescriptors[i];
            if (descriptor.Owner.IsLinked())
            {
                continue;
            }
            byte[] data = descriptor.Owner.BuildStorageBytes();
            string name = RecordTableEnumerator.b("", 8) + descriptor.ImageTitle;
            ArchiveEntry entry = m_archive.AddEntry(name);
            entry.SetLastModified(DateTime.Now);
            m_archive.Write(data, 0, data.Length);
            m_archive.Flush();
        }
    }

    /// <summary>
    /// EntryNames maps each SheetRegion to a relationship target. For each pair, the matching
    /// relationship is looked up, the region document is written, an external relation is
    /// registered, and, when the region has attributes, a relations part is written.
    /// </summary>
    private void WriteRegions(PackageWriter4 part)
    {
        if (part.EntryNames.Count == 0)
        {
            return;
        }
        IDictionaryEnumerator enumerator = part.EntryNames.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SheetRegion region = (SheetRegion)enumerator.Key;
            string target = (string)enumerator.Value;
            FilePathInfo info = XmlEntryReader.FindInList(part.Relationships, target);
            // The archive path drops the first two characters of the relationship's Path. A Path
            // of "12name" contributes "name".
            string path = RecordTableEnumerator.b("", 6) + info.Path.Substring(2);
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
            SheetXmlWriter4 regionWriter = new SheetXmlWriter4(part, region);
            regionWriter.WriteDocument(writer);
            writer.Flush();
            // The relation registered with the package prefixes the path again, so it differs from
            // the archive path just written.
            m_package.AddExternalRelation(RecordTableEnumerator.b("", 6) + path, RecordTableEnumerator.b("", 6));
            if (region.Attributes == null || region.Attributes.Count <= 0)
            {
                continue;
            }
            // The region's attribute values become the relations list. The part name is taken from
            // the last segment of the region path, so a region path without the marker keeps its
            // whole text.
            ArrayList relations = new ArrayList();
            foreach (string key in region.Attributes.Keys)
            {
                relations.Add(region.Attributes[key]);
            }
            int slash = path.LastIndexOf(RecordTableEnumerator.b("", 6));
            path = RecordTableEnumerator.b("", 6) + path.Substring(slash + 1) + RecordTableEnumerator.b("", 6);
            writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
            RecordTableXmlWriter.WriteRecordList(writer, relations);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes one range part and one single-relation part per scanner in the sheet's Colors list.
    /// The numeric id comes from m_package.ReferenceIds keyed by the scanner.
    /// </summary>
    private void WriteColors(PackageWriter4 part)
    {
        PivotTableList colors = part.Workbook.Colors;
        if (colors == null)
        {
            return;
        }
        if (colors.Count == 0)
        {
            return;
        }
        for (int i = 0; i < colors.Count; i++)
        {
            CellRangeScanner scanner = colors.GetItem(i);
            int id = (int)m_package.ReferenceIds[scanner];
            string partPath = RecordTableEnumerator.b("", 8) + id + RecordTableEnumerator.b("", 8);
            string relationsPath = RecordTableEnumerator.b("", 8) + id + RecordTableEnumerator.b("", 8);
            if (scanner.Data == null)
            {
                return;
            }
            // RangeMap is keyed by the scanner's Data. The entry's Name is both passed to
            // WorkbookWriter2 and embedded in the relation target.
            LookupEntry entry = (LookupEntry)m_package.RangeMap[scanner.Data];
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(partPath, m_archive);
            WorkbookWriter2 rangeWriter = new WorkbookWriter2(scanner, entry.Name);
            rangeWriter.WriteDocument(writer);
            writer.Flush();
            string target = RecordTableEnumerator.b("", 8) + entry.Name + RecordTableEnumerator.b("", 8);
            WriteRelation(relationsPath, RecordTableEnumerator.b("", 8), target, null);
        }
    }

    /// <summary>
    /// For each context, writes its markup part, then its images, then its relations if it has any,
    /// then its cache if it has one. The cache step can recurse back into this method. The
    /// recursion ends at caches whose Contexts list is empty.
    /// </summary>
    private void WritePictureContexts(ArrayList contexts)
    {
        for (int i = 0; i < contexts.Count; i++)
        {
            PictureContext context = (PictureContext)contexts[i];
            // ShapeIndex is formatted with the invariant culture, so the digits in the part name
            // do not depend on the thread's culture.
            string path = RecordTableEnumerator.b("", 10) + EnumTextConverter2.ToInvariantString(context.ShapeIndex) + RecordTableEnumerator.b("", 10);
            XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
            SheetXmlWriter sheetWriter = new SheetXmlWriter(context);
            sheetWriter.WriteWorksheet(writer);
            writer.Flush();
            WriteContextImages(context);
            if (context.Relations.Count != 0)
            {
                WriteContextRelations(context);
            }
            if (context.Cache != null)
            {
                WriteContextCache(context);
            }
        }
    }

    private void WriteContextImages(PictureContext context)
    {
        int count = context.Images.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            ImageData2 image = (ImageData2)context.Images[i];
            WriteImage(image);
            m_package.AddRelationTarget(image.FileName);
        }
    }

    /// <summary>
    /// Same store-and-register loop as WriteContextImages, applied to a cache's image blobs.
    /// </summary>
    private void WriteCacheImages(PictureCache cache)
    {
        int count = cache.ImageBlobs.Count;
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            ImageData2 image = (ImageData2)cache.ImageBlobs[i];
            WriteImage(image);
            m_package.AddRelationTarget(image.FileName);
        }
    }

    /// <summary>
    /// Stores one image's bytes under a name ending with its FileName. This is shared by the
    /// drawing, context and cache image loops, and every caller also registers the file name with
    /// the package afterwards.
    /// </summary>
    private void WriteImage(ImageData2 image)
    {
        string name = RecordTableEnumerator.b("", 3) + image.FileName;
        ArchiveEntry entry = m_archive.AddEntry(name);
        entry.SetLastModified(DateTime.Now);
        m_archive.Write(image.Bytes, 0, image.Bytes.Length);
        m_archive.Flush();
    }

    /// <summary>
    /// The relations part for a context is named from its ShapeIndex, matching the number used for
    /// the context's markup part.
    /// </summary>
    private void WriteContextRelations(PictureContext context)
    {
        int index = context.ShapeIndex;
        string path = RecordTableEnumerator.b("", 4) + EnumTextConverter2.ToInvariantString(index) + RecordTableEnumerator.b("", 4);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, context.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes a context's picture cache markup and, when present, its relations. It registers the
    /// cache path as an external relation and then writes the cache's nested contexts.
    /// </summary>
    private void WriteContextCache(PictureContext context)
    {
        string path = RecordTableEnumerator.b("", 16) + context.Cache.PictureMarkup;
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        XmlPartWriter2 partWriter = new XmlPartWriter2(context.Cache);
        partWriter.WriteTo(writer);
        writer.Flush();
        ArrayList relations = context.Cache.Relations;
        if (relations != null && relations.Count > 0)
        {
            string relationsPath = RecordTableEnumerator.b("", 16) + context.Cache.PictureMarkup + RecordTableEnumerator.b("", 16);
            writer = XmlHelper.CreatePackageXmlWriter(relationsPath, m_archive);
            RecordTableXmlWriter.WriteRecordList(writer, relations);
            writer.Flush();
        }
        m_package.AddExternalRelation(RecordTableEnumerator.b("", 16) + path, RecordTableEnumerator.b("", 16));
        if (context.Cache.Contexts.Count == 0)
        {
            return;
        }
        WritePictureContexts(context.Cache.Contexts);
    }

    /// <summary>
    /// Writes the shape list only when DefinedNames has at least one relation. Without relations
    /// neither the list nor its relations part is produced.
    /// </summary>
    private void WriteShapeList(PackageWriter4 part)
    {
        ImageRelationsBuilder shapes = part.DefinedNames;
        if (shapes == null || shapes.Relations == null || shapes.Relations.Count == 0)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 12) + shapes.IdSuffix;
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        ShapeListWriter listWriter = new ShapeListWriter(part);
        listWriter.WriteShapes(writer);
        writer.Flush();
        if (shapes.Relations != null && shapes.Relations.Count > 0)
        {
            string relationsPath = RecordTableEnumerator.b("", 12) + shapes.IdSuffix + RecordTableEnumerator.b("", 12);
            writer = XmlHelper.CreatePackageXmlWriter(relationsPath, m_archive);
            RecordTableXmlWriter.WriteRecordList(writer, shapes.Relations);
            writer.Flush();
        }
    }

    /// <summary>
    /// Writes a part's primary picture markup, then the images it holds, then its relations when
    /// there are any. A null PictureMarkup skips all three.
    /// </summary>
    private void WritePrimaryPart(PackageWriter4 part)
    {
        if (part.PrimaryPart.PictureMarkup == null)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 3) + part.PrimaryPart.PictureMarkup;
        string relationsPath = RecordTableEnumerator.b("", 3) + part.PrimaryPart.PictureMarkup + RecordTableEnumerator.b("", 3);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        XmlPartWriter2 partWriter = new XmlPartWriter2(part.PrimaryPart);
        partWriter.WriteTo(writer);
        writer.Flush();
        WriteCacheImages(part.PrimaryPart);
        if (part.PrimaryPart.Relations == null || part.PrimaryPart.Relations.Count <= 0)
        {
            return;
        }
        writer = XmlHelper.CreatePackageXmlWriter(relationsPath, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, part.PrimaryPart.Relations);
        writer.Flush();
    }

    /// <summary>
    /// Writes the data table document only when the part reports pending items. The entry name is
    /// derived from the part's SheetPath.
    /// </summary>
    private void WriteDataTable(PackageWriter4 part)
    {
        if (!part.HasPendingItems())
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 2) + part.SheetPath;
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        DataTableWriter tableWriter = new DataTableWriter(part);
        tableWriter.WriteDocument(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes the sheet's relationships list, named by its OutputIndex. Chart sheets get their path
    /// recomputed in a separate branch. An empty or null list writes nothing.
    /// </summary>
    private void WriteSheetRelations(PackageWriter4 part)
    {
        if (part.Relationships == null || part.Relationships.Count == 0)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 17) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", 17);
        if (part.Workbook.PrintMode() == BoundSheetType.Chart)
        {
            path = RecordTableEnumerator.b("", 17) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", 17);
        }
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, part.Relationships);
        writer.Flush();
    }

    private void WriteChartsheet(PackageWriter4 part)
    {
        // Chart sheets are written by WorksheetXmlWriter under a name built from OutputIndex
        // formatted with the invariant culture.
        string path = RecordTableEnumerator.b("", 2) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", 2);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        WorksheetXmlWriter sheetWriter = new WorksheetXmlWriter(part);
        sheetWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteWorksheet(PackageWriter4 part)
    {
        string path = RecordTableEnumerator.b("", 3) + EnumTextConverter2.ToInvariantString(part.OutputIndex) + RecordTableEnumerator.b("", 3);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        // The shared workbook writer is attached to each worksheet writer before WriteDocument
        // runs, so it must already exist when sheets are written.
        SheetXmlWriter9 sheetWriter = new SheetXmlWriter9(part, m_package.Relations, m_settings);
        sheetWriter.worksheetWriter = m_workbookWriter;
        sheetWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteLinks()
    {
        // Writes the package link list unconditionally, even when it is empty.
        string path = RecordTableEnumerator.b("", 11);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, m_package.Links);
        writer.Flush();
    }

    /// <summary>
    /// Writes the main part. When a Source exists, it then copies the source's relations entry,
    /// named after the source root file, into a fixed target name. CopyRelations also merges those
    /// relations into the Source collection.
    /// </summary>
    private void WriteMainPart()
    {
        string path = RecordTableEnumerator.b("", 7);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        XmlPartWriter partWriter = new XmlPartWriter(m_package);
        partWriter.WriteDocument(writer);
        writer.Flush();
        if (m_workbook.Source == null)
        {
            return;
        }
        string sourceName = RecordTableEnumerator.b("", 7) + Path.GetFileName(m_workbook.Source.RootPath) + RecordTableEnumerator.b("", 7);
        string targetName = RecordTableEnumerator.b("", 7);
        CopyRelations(sourceName, targetName);
    }

    /// <summary>
    /// Writes the shape data part only when the workbook holds shape data.
    /// </summary>
    private void WriteShapeData()
    {
        if (m_workbook.ShapeData == null)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 14);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        WorksheetXmlWriter4 shapeWriter = new WorksheetXmlWriter4(m_package);
        shapeWriter.WriteSheetXml(writer);
        writer.Flush();
    }

    private void WriteSheetList()
    {
        string path = RecordTableEnumerator.b("", 17);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        SheetXmlWriter12 listWriter = new SheetXmlWriter12(m_package);
        listWriter.WriteXml(writer);
        writer.Flush();
    }

    private void WriteWorkbook()
    {
        // Depends on m_workbookWriter, so it must run after WritePackage has created it and after
        // every sheet has been written through it.
        string path = RecordTableEnumerator.b("", 8);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        m_workbookWriter.WriteWorkbook(writer);
        writer.Flush();
    }

    private void WriteContent()
    {
        string path = RecordTableEnumerator.b("", 4);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        WorkbookPartWriter contentWriter = new WorkbookPartWriter(m_package);
        contentWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteImageParts()
    {
        // ImagePartWriter receives the archive itself and adds its own entries, unlike the steps
        // that get a single XML writer.
        ImagePartWriter imageWriter = new ImagePartWriter(m_package);
        imageWriter.WriteImages(m_archive);
    }

    /// <summary>
    /// Writes a small fixed document: a root element with one attribute and three text children.
    /// WriteStartDocument(true) makes the XML declaration standalone="yes". It is called only from
    /// WriteCustomXmlParts.
    /// </summary>
    private void WriteCustomXmlProperties()
    {
        string path = RecordTableEnumerator.b("", 15);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), null, RecordTableEnumerator.b("", 15));
        writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteElementString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes one element with a single attribute and no content. XmlTextWriter closes an element
    /// that has no content in the short self-closing form.
    /// </summary>
    private static void WriteValueElement(XmlTextWriter writer, string name, string attribute, string value)
    {
        writer.WriteStartElement(name, null);
        writer.WriteAttributeString(attribute, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a fixed document: a root carrying two attributes, with one child holding eight value
    /// elements. The explicit WriteEndElement closes the child, and WriteEndDocument closes the
    /// still-open root.
    /// </summary>
    private void WriteMappingPart()
    {
        string path = RecordTableEnumerator.b("", 2);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        WriteValueElement(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same layout as WriteMappingPart, except that the child holds one value element.
    /// </summary>
    private void WriteBindingPart()
    {
        string path = RecordTableEnumerator.b("", 16);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        WriteValueElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Same layout as WriteMappingPart, except that the child holds eleven value elements.
    /// </summary>
    private void WriteSchemaPart()
    {
        string path = RecordTableEnumerator.b("", 11);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null, RecordTableEnumerator.b("", 11));
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), null);
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteValueElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes a one-record list like WriteRelation, except that the record is a default
    /// FilePathInfo with only Drive, Share and Path filled.
    /// </summary>
    private void WriteRecord(string path, string drive, string share, string target)
    {
        ArrayList records = new ArrayList();
        FilePathInfo info = new FilePathInfo();
        info.Drive = drive;
        info.Share = share;
        info.Path = target;
        records.Add(info);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, records);
        writer.Flush();
    }

    /// <summary>
    /// Generates the custom XML set: an entry list, its properties, a sheet XML part, the mapping,
    /// binding and schema parts, and three single-record relation parts. It writes nothing when a
    /// source child already supplies such a part, or when there are no document properties and no
    /// such link.
    /// </summary>
    private void WriteCustomXmlParts()
    {
        ContentIndex source = m_workbook.Source;
        if (source != null)
        {
            // CopyLinkedFiles, run earlier from CopySourceParts, has already copied each child's
            // Second entry. A child whose Second contains the marker would duplicate this output,
            // so the method returns.
            foreach (FilePair pair in source.Children)
            {
                if (pair.Second.IndexOf(RecordTableEnumerator.b("", 11)) != -1)
                {
                    return;
                }
            }
        }
        // The set is still written when there are no properties, provided the package links
        // already name this part.
        bool hasPart = m_package.ContainsPartName(m_package.Links, RecordTableEnumerator.b("", 11));
        NamedValueCollection properties = m_package.Workbook.DocumentProperties();
        if (properties.Count == 0 && !hasPart)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 11);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        EntryXmlWriter entryWriter = new EntryXmlWriter(m_package);
        entryWriter.WriteEntries(writer);
        writer.Flush();
        WriteCustomXmlProperties();
        path = RecordTableEnumerator.b("", 11);
        writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        SheetXmlWriter2 sheetWriter = new SheetXmlWriter2(m_package);
        sheetWriter.WriteXml(writer);
        writer.Flush();
        WriteMappingPart();
        WriteBindingPart();
        WriteSchemaPart();
        WriteRecord(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteRecord(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        WriteRecord(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// Writes the worksheet index only when the package reports worksheets.
    /// </summary>
    private void WriteWorksheetIndex()
    {
        if (!m_package.HasWorksheets())
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 16);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        WorksheetWriter indexWriter = new WorksheetWriter(m_package);
        indexWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteDocumentProperties()
    {
        string path = RecordTableEnumerator.b("", 4);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter(m_package);
        propertiesWriter.WriteDocumentProperties(writer);
        writer.Flush();
    }

    private void WriteWorksheetXml()
    {
        string path = RecordTableEnumerator.b("", 5);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        WorksheetXmlWriter3 xmlWriter = new WorksheetXmlWriter3(m_package);
        xmlWriter.WriteXml(writer);
        writer.Flush();
    }

    private void WriteEntries()
    {
        string path = RecordTableEnumerator.b("", 11);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        RecordTableXmlWriter.WriteEntries(m_package, writer);
        writer.Flush();
    }

    private void WriteProperties()
    {
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(RecordTableEnumerator.b("", 9), m_archive);
        PropertiesWriter propertiesWriter = new PropertiesWriter(m_package);
        propertiesWriter.WriteDocument(writer);
        writer.Flush();
    }

    private void WriteElements()
    {
        // Reads the elements from the package's own workbook rather than m_workbook. An absent or
        // empty collection writes nothing.
        XmlMapCollection elements = m_package.Workbook.Sheets().Elements();
        if (elements == null || elements.Count == 0)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 14);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(path, m_archive);
        SheetXmlWriter11 elementWriter = new SheetXmlWriter11(m_package);
        elementWriter.WriteWorkbook(writer);
        writer.Flush();
    }

    /// <summary>
    /// Copies every source entry whose name starts with the compared prefix. The exception is an
    /// entry whose file name Source.ContainsName reports, which is left out. Entries keep their
    /// source names.
    /// </summary>
    private void CopySourceFolder()
    {
        if (m_sourceRecords == null)
        {
            return;
        }
        string prefix = RecordTableEnumerator.b("", 10);
        foreach (ArchiveEntry entry in m_sourceRecords)
        {
            if (!entry.GetName().StartsWith(prefix))
            {
                continue;
            }
            if (m_workbook.Source.ContainsName(Path.GetFileName(entry.GetName())))
            {
                continue;
            }
            CopyEntry(entry, entry.GetName());
        }
    }

    /// <summary>
    /// Copies the source's active part and its relations to fixed names. It then copies the folder
    /// entry found by FindFolder under that entry's own Id.
    /// </summary>
    private void CopyActivePart()
    {
        string activePath = m_workbook.Source.ActivePath;
        CopyParts(activePath, RecordTableEnumerator.b("", 7));
        CopyParts(RecordTableEnumerator.b("", 7) + Path.GetFileName(activePath) + RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        LinkInfo link = m_workbook.Source.FindFolder(RecordTableEnumerator.b("", 7));
        if (link == null)
        {
            return;
        }
        string id = link.Id;
        // A leading slash is removed so the Id matches source entry names. "/x/y.bin" becomes
        // "x/y.bin".
        if (id[0] == '/')
        {
            id = id.Substring(1);
        }
        CopyParts(id, id);
    }

    /// <summary>
    /// Copies the fixed set of source parts, using prefix matching for the one-argument calls. The
    /// signature part is copied only when the document has signatures, and another part only when
    /// the workbook has external links. Then come the source folder and the linked files.
    /// </summary>
    private void CopySourceParts()
    {
        if (m_workbook.Source == null)
        {
            return;
        }
        CopyParts(RecordTableEnumerator.b("", 13));
        CopyParts(RecordTableEnumerator.b("", 13));
        if (m_workbook.Document().HasSignatures())
        {
            CopyParts(RecordTableEnumerator.b("", 13));
        }
        CopyParts(RecordTableEnumerator.b("", 13));
        if (m_workbook.HasExternalLinks)
        {
            CopyParts(RecordTableEnumerator.b("", 13));
        }
        CopyParts(RecordTableEnumerator.b("", 13));
        CopyParts(RecordTableEnumerator.b("", 13));
        CopyParts(RecordTableEnumerator.b("", 13));
        CopyParts(RecordTableEnumerator.b("", 13));
        // The one two-argument call copies an exact source name to a possibly different target
        // name instead of matching by prefix.
        CopyParts(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        CopyParts(RecordTableEnumerator.b("", 13));
        CopySourceFolder();
        CopyLinkedFiles();
    }

    /// <summary>
    /// Copies each child pair from its Second name to its Third name. It then copies the relations
    /// entry derived from each name by WrapLastSegment, which rewrites the relations list rather
    /// than copying its bytes.
    /// </summary>
    private void CopyLinkedFiles()
    {
        if (m_workbook.Source == null)
        {
            return;
        }
        if (m_workbook.Source.Children.Count == 0)
        {
            return;
        }
        ArrayList children = m_workbook.Source.Children;
        for (int i = 0; i < children.Count; i++)
        {
            FilePair pair = (FilePair)children[i];
            CopyParts(pair.Second, pair.Third);
            string sourceName = EnumTextConverter2.WrapLastSegment(pair.Second);
            string targetName = EnumTextConverter2.WrapLastSegment(pair.Third);
            CopyRelations(sourceName, targetName);
        }
    }

    /// <summary>
    /// Reads the relations list stored under sourceName in the source records and merges it into
    /// the Source collection. It then writes that list under targetName. Nothing happens when there
    /// are no source records or the name is absent.
    /// </summary>
    private void CopyRelations(string sourceName, string targetName)
    {
        if (m_sourceRecords == null)
        {
            return;
        }
        if (m_sourceRecords.IndexOf(sourceName, true) == -1)
        {
            return;
        }
        XmlTextReader reader = PackageLoader.OpenXmlReader(m_sourceRecords, sourceName);
        ArrayList relations = XmlEntryReader.ReadList(reader);
        reader.Close();
        m_workbook.Source.MergeCollection(relations);
        XmlTextWriter writer = XmlHelper.CreatePackageXmlWriter(targetName, m_archive);
        RecordTableXmlWriter.WriteRecordList(writer, relations);
        writer.Flush();
    }

    /// <summary>
    /// The one-name form copies every source entry whose name starts with the given text, keeping
    /// each entry's own name.
    /// </summary>
    private void CopyParts(string name)
    {
        CopyParts(name, name, true);
    }

    /// <summary>
    /// The two-name form copies the entry exactly named sourceName and stores it as targetName.
    /// </summary>
    private void CopyParts(string sourceName, string targetName)
    {
        CopyParts(sourceName, targetName, false);
    }

    private void CopyParts(string sourceName, string targetName, bool matchPrefix)
    {
        CopyParts(sourceName, targetName, matchPrefix, null);
    }

    /// <summary>
    /// Scans all source entries and keeps those matching by prefix or by exact name, minus any
    /// containing the excluded text. Directory entries are skipped. Names ending with the compared
    /// suffix are written through CopyRelations, so their relations are merged into Source. Every
    /// other match is copied byte for byte.
    /// </summary>
    private void CopyParts(string sourceName, string targetName, bool matchPrefix, string excluded)
    {
        if (m_sourceRecords == null)
        {
            return;
        }
        foreach (ArchiveEntry entry in m_sourceRecords)
        {
            if (matchPrefix)
            {
                if (!entry.GetName().StartsWith(sourceName))
                {
                    continue;
                }
            }
            else if (entry.GetName() != sourceName)
            {
                continue;
            }
            if (excluded != null && entry.GetName().IndexOf(excluded) != -1)
            {
                continue;
            }
            // In prefix mode the caller's targetName is replaced by each matching entry's own
            // name, so the argument only matters in exact mode.
            if (matchPrefix)
            {
                targetName = entry.GetName();
            }
            if (entry.IsDirectory)
            {
                continue;
            }
            if (targetName.EndsWith(RecordTableEnumerator.b("", 8)))
            {
                CopyRelations(entry.GetName(), targetName);
            }
            else
            {
                CopyEntry(entry, targetName);
            }
        }
    }

    /// <summary>
    /// Streams a source entry into a new archive entry through a 1024-byte buffer until Read
    /// returns 0. A 2500-byte entry takes reads of 1024, 1024 and 452, then a final read of 0 whose
    /// zero-length write adds nothing.
    /// </summary>
    private void CopyEntry(ArchiveEntry entry, string targetName)
    {
        ArchiveEntry target = m_archive.AddEntry(targetName);
        target.SetLastModified(DateTime.Now);
        byte[] buffer = new byte[1024];
        int count = 0;
        Stream source = m_sourceRecords.OpenEntry(entry);
        do
        {
            count = source.Read(buffer, 0, buffer.Length);
            m_archive.Write(buffer, 0, count);
        }
        while (count > 0);
        m_archive.Flush();
    }

    /// <summary>
    /// Writes pending cells before the package model is built, so PackageWriter5 sees the current
    /// cell data. When Source export options exist, they are reset and their Records become the
    /// source record table used by every copy step.
    /// </summary>
    private void Prepare()
    {
        m_workbook.WriteCells();
        if (m_workbook.Source != null && m_workbook.Source.ExportOptions != null)
        {
            m_workbook.Source.ExportOptions.Reset();
            m_sourceRecords = m_workbook.Source.ExportOptions.Records;
        }
        m_package = new PackageWriter5(m_workbook, m_sourceRecords, m_isLaterVersion, m_version);
        // A package without parts is rejected with CriteriaException. This happens before the
        // ArchiveWriter is created, so nothing has been written to the stream.
        if (m_package.Parts.Count == 0)
        {
            throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.b("", 2));
        }
        // The archive is opened over the caller's stream with the Deflate and default options set
        // before any entry is added.
        m_archive = new ArchiveWriter(m_stream);
        m_archive.SetOption(ResolveResult.Deflate);
        m_archive.SetOption(TrendType2.Default);
    }
}
