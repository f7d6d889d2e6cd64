/*
 * Writes workbook-level SpreadsheetML through an XmlWriter: the pivotCaches list and its workbook
 * relationships, the fileVersion element, workbook protection, merged cell ranges, defined names
 * and the whole styles part. SerializeQueryTablesNames writes cache entries already held by the
 * workbook data holder, then one entry per pivot cache, creating a relation id for each and
 * storing it in the relations collection, so that collection is complete only after this method
 * has run. The styles writer chains its steps: the fill and border index arrays feed the cell
 * formats, whose index map then feeds the shared and style formats. It returns the map built by
 * the shared formats step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlWriter5
{
    #region Private
    private void SerializeQueryTablesNames(XmlWriter writer, Dictionary<XlsPivotCache, string> cacheFiles,
        RelationsCollection workbookRelationsCollection)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (cacheFiles == null)
            throw new ArgumentNullException("cacheFiles");
        if (workbookRelationsCollection == null)
            throw new ArgumentNullException("workbookRelationsCollection");
        XlsPivotCachesCollection pivotCaches = workbook.PivotCaches;

        // A null collection counts as zero caches, and the element is written only if the caches
        // or the data holder's stored relations have entries.
        int cachesCount = (pivotCaches != null) ? pivotCaches.Count : 0;
        WorkbookDataHolder dataHolder = workbook.DataHolder;

        if (cachesCount > 0 || dataHolder.GetPivotCacheRelations().Count > 0)
        {
            writer.WriteStartElement(Tags.pivotCaches);

            // Stored relations are written first, using the key as cacheId and the value as the
            // relation id, and none of them is added to workbookRelationsCollection here.
            foreach (KeyValuePair<string, string> pair in dataHolder.GetPivotCacheRelations())
            {
                WritePivotCache(writer, pair.Key, pair.Value);
            }

            if (cachesCount > 0)
            {
                foreach (XlsPivotCache cache in pivotCaches)
                {
                    // Every cache must have an entry in cacheFiles, or the dictionary lookup
                    // throws KeyNotFoundException.
                    string cacheFileName = cacheFiles[cache];

                    string relationId = workbookRelationsCollection.GenerateRelationId();

                    int cacheIndex;

                    // A cache with Index 0 is written as cacheId "1" normally and as "0" under
                    // DoNotParsePivotTable.
                    if (this.workbook.Options != ExcelParseOptions.DoNotParsePivotTable)
                        cacheIndex = cache.Index + 1;
                    else
                        cacheIndex = cache.Index;

                    WritePivotCache(writer, cacheIndex.ToString(), relationId);

                    // The relationship target is the cache file name prefixed with a slash, stored
                    // under the id just written to the element.
                    workbookRelationsCollection[relationId] = new NamedFlag(
                        "/" + cacheFileName, Constants.ExcelRefSchemaUrl);
                }
            }
            writer.WriteEndElement();
        }
    }

    private void WritePivotCache(XmlWriter writer, string xID, string xRelationId)
    {
        writer.WriteStartElement(Tags.pivotCache);
        writer.WriteAttributeString(Attributes.cacheId, xID);
        // The id attribute is written in the office document relationships namespace.
        writer.WriteAttributeString(Tags.id, OfficeDocumentRelation, xRelationId);
        writer.WriteEndElement();
    }

    private void SerializeFileVersion(XmlWriter writer, FileVersion fileVersion)
    {
        writer.WriteStartElement(Tags.workbookFileVersion);

        // Each attribute is written only when its property is non-null, so an empty string is
        // still emitted.
        if (fileVersion.ApplicationName != null)
            writer.WriteAttributeString(Attributes.applicationName, fileVersion.ApplicationName);

        if (fileVersion.LastEdited != null)
            writer.WriteAttributeString(Attributes.lastEdited, fileVersion.LastEdited);

        if (fileVersion.LowestEdited != null)
            writer.WriteAttributeString(Attributes.lowestEdited, fileVersion.LowestEdited);

        if (fileVersion.BuildVersion != null)
            writer.WriteAttributeString(Attributes.buildVersion, fileVersion.BuildVersion);

        if (fileVersion.CodeName != null)
            writer.WriteAttributeString(Attributes.codeName, fileVersion.CodeName);

        writer.WriteEndElement();
    }

    private void SerializeProtection(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        // When neither protection flag is set, nothing is written, not even an empty element.
        if (!workbook.IsWindowProtection && !workbook.IsCellProtection)
            return;
        // Write tag
        writer.WriteStartElement(Tags.workbookProtection);

        // Write protection password
        PasswordRecord password = workbook.Password;
        if (password != null)
        {
            UInt16 passwordHash = password.PasswordHash;
            // The hash is written as four uppercase hex digits, so 0x1A2B becomes "1A2B", and a
            // zero hash leaves the attribute out.
            if (passwordHash != 0)
                writer.WriteAttributeString(Tags.workbookPassword, passwordHash.ToString("X4"));
        }
        // lockStructure is taken from IsCellProtection and lockWindows from IsWindowProtection.
        WriteAttribute(writer, Tags.lockStructure, workbook.IsCellProtection, false);
        WriteAttribute(writer, Tags.lockWindows, workbook.IsWindowProtection, false);

        // End tag
        writer.WriteEndElement();
    }

    public void SerializeRectangleArray(XmlWriter writer, MergedCellsCollection mergedCells)
    {
        // A null collection returns before the writer is checked, so a null writer raises no
        // exception in that case.
        if (mergedCells == null)
            return;
        if (writer == null)
            throw new ArgumentNullException("writer");

        List<Rectangle> rectangles = mergedCells.GetMergedRectangles();
        if (rectangles == null || rectangles.Count == 0)
            return;

        /// Serialize array level
        int count = rectangles.Count;
        writer.WriteStartElement(MergeCells);
        // The count attribute equals the number of mergeCell children written below.
        writer.WriteAttributeString(MergeCellsCount, count.ToString());

        for (int i = 0; i < count; i++)
        {
            Rectangle rect = rectangles[i];

            // Each rectangle is turned into a cell range before it is formatted as a ref string.
            MergeCellsRecord.CellRange2 rectSRV = mergedCells.ToCellRange(rect);

            writer.WriteStartElement(MergeCell);
            writer.WriteAttributeString(RefAttribute, GetRangeReference(rectSRV));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    public void SerializeInnerNames(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        NameRangeCollection2 localNames = workbook.InnerNamesColection;

        int count = (localNames != null) ? localNames.CountEntries : 0;
        if (count > 0)
        {
            // Indexes are refreshed before entries are read by position with GetByIndex.
            localNames.RefreshNameIndexes();
            writer.WriteStartElement(Tags.definedNames);

            for (int i = 0; i < count; i++)
            {
                XlsName name = (XlsName)localNames.GetByIndex(i);
                // Names that are null or contain '[' are skipped, and only names whose record is
                // not Modified are written, so the definedNames element can end up empty.
                if (name.Name == null || name.Name.IndexOf('[') != -1)
                    continue;
                if (!name.Record.Modified)
                    this.WriteDefinedName(writer, name);
            }

            writer.WriteEndElement();
        }
    }

    public Dictionary<int, int> SerializeXlsRecords(XmlWriter writer, ref Stream workbookStream)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        writer.WriteStartDocument(true);
        writer.WriteStartElement(StyleSheetElement, Tags.xmlNsSpreadsheetMLMain);
        writer.WriteAttributeString(Tags.xmlns, null, Tags.xmlNsSpreadsheetMLMain);
        writer.WriteAttributeString(Tags.xmlns, Tags.r, null, OfficeDocumentRelation);
        writer.WriteAttributeString(Tags.xmlns, Tags.mc, null, Tags.xmlNsMarkup);

        WriteNumberFormats(writer);
        WriteFonts(writer);
        int[] fillIndexes = WriteFills(writer);
        int[] borderIndexes = this.WriteBorders(writer);

        Dictionary<int, int> styleIndexes = this.WriteCellXfs(writer, fillIndexes, borderIndexes);
        Dictionary<int, int> matching = this.WriteSharedCellXfs(writer, fillIndexes, borderIndexes, styleIndexes);
        this.WriteCellStyleXfs(writer, styleIndexes);

        int xfsCount = 0;

        // Per-worksheet streams are built when there is no workbook stream or when the dxf count
        // differs from int.MinValue. xfsCount is summed by reference across sheets, and StreamList
        // is replaced on each call.
        if (workbookStream == null || workbook.DataHolder.GetDxfCount() != int.MinValue)
        {
            StreamList = new List<Stream>();

            MellaRio.Collections.WorksheetsCollection workSheets = workbook.InnerWorksheets;
            int sheetsCount = workSheets.Count;
            for (int i = 0; i < sheetsCount; i++)
            {
                XlsWorksheet workSheet = workSheets[i];
                var worksheetConditionalFormats = workSheet.ConditionalFormats;
                var writeStream = this.SerializeStandards(ref workbookStream, worksheetConditionalFormats, ref xfsCount);
                StreamList.Add(writeStream);
            }
        }

        // Dxfs are copied from the stream only when it exists and the stored dxf count is below a
        // positive summed count. Otherwise the DxfCollection is used, and if that is null no dxfs
        // are written.
        if (workbookStream != null && workbook.DataHolder.GetDxfCount() < xfsCount && xfsCount > 0)
            this.SerializeDxfsFromStream(writer, workbookStream);
        else if (workbook.DxfCollection != null)
            SerializeConditionalFormatings(writer, workbook.DxfCollection);

        this.WriteTableStyles(writer);

        // Write colors palette
        this.WriteColorsIfCustomized(writer);

        var stream = workbook.DataHolder.GetExtensionListStream();
        if (stream != null)
        {
            // The stream is rewound so the stored extension list is copied from its start.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream, true);
        }

        // Write end of the xml file
        writer.WriteEndElement();

        // The returned map comes from WriteSharedCellXfs, not from WriteCellXfs.
        return matching;
    }
    #endregion
}
