/*
 * Serializes an in-memory pivot cache to SpreadsheetML through an XmlWriter.
 * WritePivotCacheDefinition is the main path: it either replays a queued raw stream kept on the
 * workbook or builds the definition element from the cache's attributes, its source, its fields
 * with shared items and groupings, its calculated items and a fixed sequence of preserved
 * sub-elements. Preserved sub-elements live as streams in the cache's PreservedElements, keyed by
 * element name, and each is rewound to position 0 before it is copied out. WriteCacheRecords is a
 * separate pass that writes one record row per source row, replacing a cell value with the index
 * of the matching shared item when there is one. WriteValue maps CLR values to the one-letter item
 * elements used both in shared items and in records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Serializes records of Pivot Table
/// </summary>
internal class PivotCacheWriter2
{
    /// <summary>
    /// Written unchanged as the value of three separate attributes of the definition element, so
    /// changing it changes all three.
    /// </summary>
    const int ercInex = 3;

    /// <summary>
    /// Entry point for one cache. The workbook is expected to be an XlsWorkbook, because its
    /// preserved-cache queue and shared string table are used. The child elements are written in a
    /// fixed order that sets their order in the output.
    /// </summary>
    public static void WritePivotCacheDefinition(XmlWriter writer, XlsPivotCache pivotCache, IWorkbook workbook, string relID, RelationsCollection relations)
    {
        XlsWorkbook book = workbook as XlsWorkbook;
        // Queued preserved caches take priority: the first stream is written verbatim and removed,
        // so successive calls consume the queue in order. On this path the pivotCache argument is
        // ignored and no source strings are added.
        if (book.PreservesPivotCache.Count > 0)
        {
            Stream stm = book.PreservesPivotCache[0];
            // The stream may have been read before, so it is rewound or the copy would start
            // mid-stream.
            stm.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stm);
            book.PreservesPivotCache.RemoveAt(0);
            return;
        }
        writer.WriteStartElement("pivotCacheDefinition", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        // The cache's own RelationId overrides the relID passed in. When it is used, IsSaveData is
        // forced to true, which changes the flag written further down.
        if (relID != null || pivotCache.RelationId != null)
        {
            if (pivotCache.RelationId != null)
            {
                relID = pivotCache.RelationId;
                pivotCache.IsSaveData = true;
            }
            // Written as a namespaced attribute whose name and namespace both come from
            // RecordTableEnumerator.DecodeString.
            writer.WriteAttributeString("id", RecordTableEnumerator.DecodeString("", 12), relID);
        }
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), workbook.Author);
        // RefreshDate becomes an OLE Automation day count, for example midnight two days after the
        // OLE epoch gives 2.0, and XmlConvert formats it independent of culture.
        DateTime dtTime = pivotCache.RefreshDate;
        double d = dtTime.ToOADate();
        writer.WriteAttributeString("refreshOnLoad", XmlConvert.ToString(d));
        writer.WriteAttributeString("upgradeOnRefresh", ercInex.ToString());
        writer.WriteAttributeString("creationVersion", ercInex.ToString());
        writer.WriteAttributeString("recordCount", ercInex.ToString());
        // Each flag goes to WorksheetXmlWriter5.WriteAttribute along with its default: false for
        // all of them except IsSaveData, whose default is true.
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsBackgroundQuery, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.EnableRefresh, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsRefreshOnLoad, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsInvalidData, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsOptimizedCache, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsUpgradeOnRefresh, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.SupportAdvancedDrill, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsSupportSubQuery, false);
        // IsSaveData may have been set to true by the relation-id branch above.
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 12), pivotCache.IsSaveData, true);
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 12), pivotCache.RecordCount.ToString());
        // Source, fields and calculated items are built from the model. The five TrySerialize
        // calls then replay preserved elements in a fixed sequence and write nothing when a key is
        // absent.
        WriteCacheSource(writer, pivotCache, relations);
        WriteCacheFields(writer, pivotCache.CacheFields, pivotCache.HasNamedRange);
        WriteCalculatedItems(writer, pivotCache.CacheFields);
        TrySerializePivotCacheHierarchies(writer, pivotCache);
        TrySerializePivotKpis(writer, pivotCache);
        TrySerializeGroupItemCollection(writer, pivotCache);
        TrySerializePivotDimensions(writer, pivotCache);
        TrySerializeExtensionList(writer, pivotCache);
        writer.WriteEndElement();
        // Runs after the element is closed, so it has no effect on the XML. It only adds the
        // external range's string cells to the workbook's shared string table.
        ExternalRange sourceRange = pivotCache.SourceRange as ExternalRange;
        if (sourceRange != null)
            AddSourceStrings(book, sourceRange);
    }

    /// <summary>
    /// Copies the cache's extension stream into the output through an XmlReader. The false argument
    /// to WriteNode means default attributes are not expanded, and the writer is flushed
    /// afterwards.
    /// </summary>
    private static void WriteExtStream(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        Stream stream = pivotCache.ExtStream;
        if (stream != null)
        {
            // Rewound so the reader sees the whole stream even if it was read earlier.
            stream.Position = 0;
            XmlReader reader = UtilityMethods.CreateReader(stream);
            writer.WriteNode(reader, false);
            writer.Flush();
        }
    }

    /// <summary>
    /// Refreshes the external range first so the cells hold current data, then walks its rectangle
    /// with inclusive bounds. For example, rows 2..4 and columns 1..3 give nine cells, and each one
    /// with a string is added to the shared string table.
    /// </summary>
    private static void AddSourceStrings(XlsWorkbook book, ExternalRange range)
    {
        range.Refresh();
        for (int row = range.Row; row <= range.LastRow; row++)
        {
            for (int column = range.Column; column <= range.LastColumn; column++)
            {
                IXLSRange cell = range.GetCell(row, column);
                if (cell.HasString)
                    book.InnerSST.AddIncrease(cell.Text, true);
            }
        }
    }

    /// <summary>
    /// Writes the count attribute first and then one cacheField per field in index order. The
    /// hasNamedRange flag is only passed through to each field.
    /// </summary>
    private static void WriteCacheFields(XmlWriter writer, PivotCacheFieldCollection fields, bool hasNamedRange)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 8));
        if (fields == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 8));
        int count = fields.Count;
        writer.WriteStartElement("cacheFields");
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 8), count.ToString());
        for (int i = 0; i < count; i++)
        {
            XlsPivotCacheField item = fields.GetField(i);
            WriteCacheField(writer, item, hasNamedRange);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one cacheField with name and number format, then optional attributes, then either
    /// shared items or a single flag, and finally grouping information.
    /// </summary>
    private static void WriteCacheField(XmlWriter writer, XlsPivotCacheField item, bool hasNamedRange)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 18));
        if (item == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 18));
        writer.WriteStartElement("cacheField");
        writer.WriteAttributeString("name", item.Name);
        writer.WriteAttributeString("numFmtId", item.NumFormatIndex.ToString());
        // Hierarchy and Level are written only when positive, so 0 and negative values leave the
        // attribute out.
        if (item.Hierarchy > 0)
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), item.Hierarchy.ToString());
        if (item.Level > 0)
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), item.Level.ToString());
        if (item.IsFormulaField)
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), item.Formula);
        if (item.Caption != null)
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), item.Caption);
        // Formula fields and fields with a discrete grouping get no sharedItems element, only one
        // boolean attribute taken from IsDataBaseField with default true. Every other field,
        // including range-grouped ones, gets its shared items.
        if ((item.IsFieldGroup && item.FieldGroup.IsDiscrete()) || item.IsFormulaField)
            WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 18), item.IsDataBaseField, true);
        else
            WriteSharedItems(writer, item, hasNamedRange);
        // A field that owns a group writes its full group definition. Otherwise a
        // ParentFeildGroupIndex other than -1 writes only a reference to that parent index.
        if (item.IsFieldGroup)
            WriteFieldGroup(writer, item);
        else if (item.ParentFeildGroupIndex != -1)
            WriteFieldGroup(writer, item, item.ParentFeildGroupIndex);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Turns the field's PivotDataType bit flags into the boolean attributes of sharedItems, then
    /// writes the item values unless they are skipped.
    /// </summary>
    private static void WriteSharedItems(XmlWriter writer, XlsPivotCacheField item, bool hasNamedRange)
    {
        IList<object> items = item.Items;
        writer.WriteStartElement("sharedItems");
        PivotDataType dataType = item.DataType;
        bool containsString = (dataType & PivotDataType.String) != 0;
        // Counted as integer only when the Integer bit is set without Float, so Integer|Float
        // gives false.
        bool containsInteger = (dataType & PivotDataType.Integer) != 0 && (dataType & PivotDataType.Float) == 0;
        bool containsNumber = (dataType & PivotDataType.Number) != 0;
        bool containsDate = (dataType & PivotDataType.Date) != 0;
        // True when any bit other than Long and LongText is set.
        bool containsOtherTypes = (dataType & ~(PivotDataType.Long | PivotDataType.LongText)) != 0;
        bool containsBlank = (dataType & PivotDataType.Blank) != 0;
        // Mixed means Number together with String or Date, or Date together with String. For
        // example, Number|String gives true and Date alone gives false.
        bool containsMixedTypes = containsNumber ? (containsString || containsDate) : (containsDate && containsString);
        bool skipItems = false;
        bool containsLongText = (dataType & PivotDataType.LongText) != 0;
        // Values with neither Number nor Date bits get only the blank attribute here.
        if ((dataType & (PivotDataType.Number | PivotDataType.Date)) == 0)
        {
            WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsBlank, false);
        }
        else
        {
            // When none of these conditions hold, an extra attribute with a fixed value is
            // written. For example, Number|Integer has no Blank bit and is not mixed, so it gets
            // the attribute.
            bool isKnownType = containsBlank
                || dataType == (PivotDataType.Blank | PivotDataType.Date)
                || dataType == (PivotDataType.Number | PivotDataType.Blank)
                || dataType == (PivotDataType.Number | PivotDataType.Integer | PivotDataType.Blank)
                || dataType == (PivotDataType.Number | PivotDataType.Integer | PivotDataType.Blank | PivotDataType.Float)
                || containsMixedTypes;
            if (!isKnownType)
                writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 8), RecordTableEnumerator.DecodeString("", 8));
            // Three layouts follow: numeric without dates, dates mixed with strings, and dates
            // without strings. Each passes its own defaults, so an attribute may be emitted for
            // either true or false.
            if (!containsDate)
            {
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsMixedTypes, false);
                if (!containsMixedTypes)
                    WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsString, !containsString);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsBlank, false);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsNumber, !containsNumber);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsInteger, !containsInteger);
            }
            else if (containsString)
            {
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsDate, !containsDate);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsMixedTypes, false);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsBlank, false);
            }
            else
            {
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsOtherTypes, !containsOtherTypes);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsDate, !containsDate);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsString, !containsString);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsBlank, false);
                WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsMixedTypes, false);
            }
        }
        // Long text adds its attribute and by default suppresses the item list.
        if (containsLongText)
        {
            WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), containsLongText, false);
            skipItems = true;
        }
        // A set IsParsed overrides the long-text decision in both directions: items are skipped
        // exactly when the field is not parsed.
        if (item.IsParsed.HasValue)
            skipItems = !item.IsParsed.Value;
        // Calculated items force the whole list to be written even when skipping applies. For
        // example, with four items and calculated indices [2], all four are written and only item
        // 2 carries the extra calculated attribute.
        List<int> calculatedIndices = GetCalculatedItemIndices(item);
        if (calculatedIndices.Count > 0 || !skipItems)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                bool include = calculatedIndices.Contains(i);
                object obj = items[i];
                WriteValue(writer, obj, include);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Dispatches on the source type. Any type not listed writes no source content.
    /// </summary>
    private static void WriteCacheSource(XmlWriter writer, XlsPivotCache pivotCache, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 16));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 16));
        switch (pivotCache.SourceType)
        {
            case DataSourceType.Worksheet:
                WriteWorksheetSource(writer, pivotCache, relations);
                return;
            case DataSourceType.ExternalData:
                WriteCacheStream(writer, pivotCache);
                return;
            case DataSourceType.Consolidation:
                WriteConsolidationSource(writer, pivotCache, relations);
                return;
            case DataSourceType.ScenarioPivotTable:
                WriteScenarioSource(writer, pivotCache);
                return;
        }
    }

    /// <summary>
    /// Writes consolidation source content only from a preserved stream. When none is stored,
    /// nothing is written.
    /// </summary>
    private static void WriteConsolidationSource(XmlWriter writer, XlsPivotCache pivotCache, RelationsCollection relations)
    {
        if (pivotCache.PreservedElements.ContainsKey(RecordTableEnumerator.DecodeString("", 8)))
        {
            Stream stream = pivotCache.PreservedElements[RecordTableEnumerator.DecodeString("", 8)];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    /// <summary>
    /// Writes a fixed element with one fixed attribute. No data from the cache is used.
    /// </summary>
    private static void WriteScenarioSource(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 2), RecordTableEnumerator.DecodeString("", 2));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the outer source element with a fixed attribute, then either replays the preserved
    /// inner element or builds it from SourceRange.
    /// </summary>
    private static void WriteWorksheetSource(XmlWriter writer, XlsPivotCache pivotCache, RelationsCollection relations)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 11), RecordTableEnumerator.DecodeString("", 11));
        if (pivotCache.PreservedElements.ContainsKey(RecordTableEnumerator.DecodeString("", 11)))
        {
            Stream stream = pivotCache.PreservedElements[RecordTableEnumerator.DecodeString("", 11)];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 11));
            IXLSRange source = pivotCache.SourceRange;
            ExternalRange sourceRef = source as ExternalRange;
            string id = null;
            // A relation is registered only for an ExternalRange source, and this happens before
            // the attributes are written so its id can be emitted at the end.
            if (sourceRef != null)
                id = GenerateRelationId(sourceRef, relations);
            // A named range takes precedence over the address. With neither a name nor a source
            // range, the inner element has no location attributes.
            if (pivotCache.HasNamedRange)
            {
                writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 11), pivotCache.RangeName);
            }
            else if (source != null)
            {
                writer.WriteAttributeString("ref", source.RangeAddressLocal);
                // Assumes the source range also implements ICombinedRange in order to read the
                // worksheet name.
                writer.WriteAttributeString("worksheetName", (source as ICombinedRange).WorksheetName);
            }
            if (id != null)
                writer.WriteAttributeString("id", RecordTableEnumerator.DecodeString("", 11), id);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Registers a new relation for the source range and returns its id.
    /// </summary>
    private static string GenerateRelationId(ExternalRange sourceRange, RelationsCollection relations)
    {
        // Reserves a fresh id in the relations collection and maps it to only the file name of the
        // external workbook's URL, since Path.GetFileName removes the directory part. For example,
        // "dir/Sales.xlsx" becomes "Sales.xlsx".
        string rel_id = relations.GenerateRelationId();
        string path = Path.GetFileName(sourceRange.GetWorksheet().Workbook.URL);
        relations[rel_id] =
            new NamedFlag(path, RecordTableEnumerator.DecodeString("", 8), true);
        return rel_id;
    }

    /// <summary>
    /// External-data sources are written only by replaying the preserved stream. Nothing is built
    /// when it is missing.
    /// </summary>
    public static void WriteCacheStream(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
        if (pivotCache.PreservedElements.ContainsKey(RecordTableEnumerator.DecodeString("", 11)))
        {
            Stream stream = pivotCache.PreservedElements[RecordTableEnumerator.DecodeString("", 11)];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    /// <summary>
    /// Writes the cache records, with one "r" element per source row after the first and one value
    /// per column up to CountCalculatedFields. When there is no source range, or its sheet is no
    /// longer in the workbook, only an empty root element is written.
    /// </summary>
    public static void WriteCacheRecords(XmlWriter writer, XlsPivotCache fields, MemoryStream record)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 17));
        if (fields == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 17));
        bool isNumeric = false;
        writer.WriteStartElement("pivotCacheDefinition", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        int fieldCount = fields.CacheFields.CountCalculatedFields();

        if (fields.SourceRange == null)
        {
            writer.WriteEndElement();
            return;
        }
        IWorkbook iBook = fields.SourceRange.Worksheet.Workbook;
        string sheetName = fields.SourceRange.Worksheet.Name;
        if (iBook.Worksheets[sheetName] == null)
        {
            writer.WriteEndElement();
            return;
        }
        // With a RecordCount of 0, no rows are written even if the source range has rows.
        if (fields.RecordCount > 0)
        {
            IMigrantRange migrantRange = (fields.SourceRange.Worksheet as XlsWorksheet).MigrantRange;
            int rowCount = fields.SourceRange.Rows.Length;
            // Starts at row 1, which skips the first row of the range. Cells are addressed 1-based
            // through ResetRowColumn, so loop row 1 and column 0 read sheet row 2, column 1.
            for (int row = 1; row < rowCount; row++)
            {
                writer.WriteStartElement("r");
                for (int column = 0; column < fieldCount; column++)
                {
                    migrantRange.ResetRowColumn(row + 1, column + 1);
                    object value = migrantRange.Value2;
                    // For formula cells the cached result replaces Value2, checked in the order
                    // number, date, bool and then string.
                    if (migrantRange.HasFormula)
                    {
                        if (migrantRange.HasFormulaNumberValue)
                        {
                            value = migrantRange.FormulaNumberValue;
                        }
                        else if (migrantRange.HasFormulaDateTime)
                        {
                            value = migrantRange.FormulaDateTime;
                        }
                        else if (migrantRange.HasFormulaBoolValue)
                        {
                            value = migrantRange.FormulaBoolValue;
                        }
                        else if (migrantRange.HasFormulaStringValue)
                        {
                            value = migrantRange.FormulaStringValue;
                        }
                    }
                    for (int i = 0; i < fields.CacheFields.InnerList[column].Items.Count; i++)
                    {
                        // Null shared items are skipped because Equals is called on the item
                        // itself.
                        if (fields.CacheFields.InnerList[column].Items[i] == null)
                        {
                            continue;
                        }

                        // A matching shared item turns the value into its index, and the cell is
                        // then written as an index reference rather than a literal.
                        if (fields.CacheFields.InnerList[column].Items[i].Equals(value))
                        {
                            value = i;
                            isNumeric = true;
                        }
                    }
                    if (isNumeric)
                    {
                        writer.WriteStartElement("x");
                        writer.WriteAttributeString("v", value.ToString());
                        writer.WriteEndElement();
                        // Reset so the next cell starts without a match.
                        isNumeric = false;
                    }
                    else
                    {
                        // Unmatched values are written literally. Any type that WriteValue does
                        // not handle throws NotSupportedException and stops the write.
                        WriteValue(writer, value, false);
                    }
                }
                writer.WriteEndElement();
                // Flushed after each row so the output grows row by row.
                writer.Flush();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps a value to an item element: int to v, double to n, string to s, DateTime to d, bool to
    /// b, ushort error codes to e, and null to m. Any other type throws NotSupportedException.
    /// </summary>
    private static void WriteValue(XmlWriter writer, object value, bool isCalculated)
    {
        string name = null, val = null;
        if (value is int)
        {
            name = "v";
            val = XmlConvert.ToString((int)value);
        }
        else if (value is double)
        {
            name = "n";
            // XmlConvert keeps the output culture-independent, so 1.5 is always written as "1.5".
            val = XmlConvert.ToString((double)value);
        }
        else if (value is string)
        {
            val = (string)value;
            name = "s";
        }
        else if (value is DateTime)
        {
            name = "d";
            // Dates are written without a zone and with millisecond precision.
            val = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff");
        }
        else if (value is bool)
        {
            name = "b";
            val = XmlConvert.ToString((bool)value);
        }
        else if (value is ushort)
        {
            name = "e";
            val = GetErrorCodeString((ushort)value);
        }
        else if (value == null)
        {
            // The missing-value element carries no value attribute, because val stays null.
            val = null;
            name = "m";
        }
        else
            throw new NotSupportedException();
        writer.WriteStartElement(name);
        if (val != null)
            writer.WriteAttributeString("v", val);
        // Marks calculated items with an extra fixed attribute. Callers pass true only for indices
        // found by GetCalculatedItemIndices.
        if (isCalculated)
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 0), RecordTableEnumerator.DecodeString("", 0));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Collects the fields that have non-empty calculated item lists. The wrapper element is
    /// written only when at least one exists, so caches without calculated items produce nothing
    /// here.
    /// </summary>
    private static void WriteCalculatedItems(XmlWriter writer, PivotCacheFieldCollection fields)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 9));
        if (fields == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 9));
        List<RecordList9> calculatedItems = new List<RecordList9>();
        foreach (XlsPivotCacheField field in fields)
        {
            if (field.CalculatedItems != null && field.CalculatedItems.Count > 0)
                calculatedItems.Add(field.CalculatedItems);
        }
        if (calculatedItems.Count > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 9));
            foreach (RecordList9 items in calculatedItems)
            {
                WriteCalculatedItemList(writer, items);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes every entry of one field's list directly into the shared wrapper, with no per-field
    /// element. An empty list writes nothing.
    /// </summary>
    private static void WriteCalculatedItemList(XmlWriter writer, RecordList9 items)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 7));
        if (items == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 7));
        if (items.Count == 0)
            return;
        foreach (PivotCacheFieldEntry entry in items)
        {
            WriteCalculatedItem(writer, entry);
        }
    }

    /// <summary>
    /// One calculated item gets an item index (default -1), a field name (default null) and its
    /// nested field settings.
    /// </summary>
    private static void WriteCalculatedItem(XmlWriter writer, PivotCacheFieldEntry entry)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 10));
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 10), entry.ItemIndex(), -1);
        WorksheetXmlWriter5.WriteStringAttribute(writer, RecordTableEnumerator.DecodeString("", 10), entry.FieldName(), null);
        WritePivotFieldSettings(writer, entry.FieldSettings());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a settings element. Enum values go through WriteEnumAttribute, and booleans and
    /// integers go through WorksheetXmlWriter5 with the defaults shown; IsExpanded is the only one
    /// whose default is true.
    /// </summary>
    internal static void WritePivotFieldSettings(XmlWriter writer, PivotFieldSettings settings)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 8));
        WriteEnumAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.Axis(), AxisTypes.None);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsSelected(), false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsCollapsed(), false);
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.Position(), -1);
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.ItemCount(), -1);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsVisible(), false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsFiltered(), false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsSorted(), false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsExpanded(), true);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.IsDataField(), false);
        WriteEnumAttribute(writer, RecordTableEnumerator.DecodeString("", 8), settings.AreaType(), PivotAreaType.None);
        WritePivotItems(writer, settings.Items());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the item count attribute first, then one element per SubtotalOptions.
    /// </summary>
    private static void WritePivotItems(XmlWriter writer, PivotItemCollection items)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), items.Count.ToString());
        foreach (SubtotalOptions item in items)
        {
            WriteSubtotalOptions(writer, item);
        }
        writer.WriteEndElement();
    }

    private static void WriteSubtotalOptions(XmlWriter writer, SubtotalOptions options)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 1));
        // A Position of -2 is a special marker written as a fixed attribute value instead of a
        // number. Any other position is written as an integer with default -1.
        if (options.Position != -2)
            WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 1), options.Position, -1);
        else
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 1), RecordTableEnumerator.DecodeString("", 1));
        // A SubtotalType of 0 leaves the subtotal attribute out.
        if (options.SubtotalType != 0)
            PivotTableWriter.WriteSubtotalType(writer, options.SubtotalType);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 1), options.IsEnabled, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 1), options.IsHidden, false);
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 1), options.IsCustom, false);
        // Each index becomes its own child element with one attribute.
        foreach (int index in options.Indices)
        {
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 1));
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 1), index.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes only a reference to the parent group index, with default -1. The field argument is
    /// not read.
    /// </summary>
    private static void WriteFieldGroup(XmlWriter writer, XlsPivotCacheField field, int parentIndex)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 15));
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 15), parentIndex, -1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the full group definition with parent and base field indices, then either discrete or
    /// range properties, each followed by its group items.
    /// </summary>
    private static void WriteFieldGroup(XmlWriter writer, XlsPivotCacheField field)
    {
        FieldGroupInfo fieldGroup = field.FieldGroup;
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 18));
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 18), fieldGroup.ParentField(), -1);
        WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("", 18), fieldGroup.BaseField(), -1);
        if (fieldGroup.IsDiscrete())
        {
            WriteDiscreteProperties(writer, fieldGroup);
            WriteGroupItems(writer, fieldGroup.DiscreteItems());
        }
        else
        {
            WriteRangeProperties(writer, fieldGroup);
            WriteGroupItems(writer, fieldGroup.RangeItems());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// An empty list writes nothing, not even the wrapper element.
    /// </summary>
    private static void WriteGroupItems(XmlWriter writer, List<string> items)
    {
        if (items.Count == 0)
            return;
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 18));
        foreach (string item in items)
        {
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 18));
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), item);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the range bounds. Dates use the invariant sortable pattern yyyy-MM-ddTHH:mm:ss,
    /// numbers use the default ToString, and when neither applies the auto-start and auto-end flags
    /// are written as "True" or "False".
    /// </summary>
    private static void WriteRangeProperties(XmlWriter writer, FieldGroupInfo fieldGroup)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 18));
        if (fieldGroup.IsDateRange())
        {
            string pattern = DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern;
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.StartDate().ToString(pattern));
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.EndDate().ToString(pattern));
        }
        else if (fieldGroup.IsNumericRange())
        {
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.StartNumber().ToString());
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.EndNumber().ToString());
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.IsAutoStart().ToString());
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 18), fieldGroup.IsAutoEnd().ToString());
        }
        WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 18), fieldGroup.GroupBy(), PivotFieldGroupType.None);
        // An interval of exactly 0 leaves the attribute out.
        if (fieldGroup.GroupInterval() != 0d)
            WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.DecodeString("", 18), fieldGroup.GroupInterval(), -1d);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element per discrete index. The indices are bytes, so each value lies
    /// between 0 and 255.
    /// </summary>
    private static void WriteDiscreteProperties(XmlWriter writer, FieldGroupInfo fieldGroup)
    {
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 19));
        byte[] indices = fieldGroup.DiscreteIndices();
        for (int i = 0; i < indices.Length; i++)
        {
            byte index = indices[i];
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.DecodeString("", 19), index.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Replays preserved cache hierarchies when present and writes nothing otherwise. The four
    /// methods that follow behave the same way for their own keys.
    /// </summary>
    private static void TrySerializePivotCacheHierarchies(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        if (pivotCache.PreservedElements.ContainsKey("cacheHierarchies"))
        {
            Stream stream = pivotCache.PreservedElements["cacheHierarchies"];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    private static void TrySerializePivotKpis(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 6));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 6));
        if (pivotCache.PreservedElements.ContainsKey("pivotKpis"))
        {
            Stream stream = pivotCache.PreservedElements["pivotKpis"];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    private static void TrySerializeGroupItemCollection(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
        if (pivotCache.PreservedElements.ContainsKey("groupItems"))
        {
            Stream stream = pivotCache.PreservedElements["groupItems"];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    private static void TrySerializePivotDimensions(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));
        if (pivotCache.PreservedElements.ContainsKey("pivotDimensions"))
        {
            Stream stream = pivotCache.PreservedElements["pivotDimensions"];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
    }

    /// <summary>
    /// Both the preserved extension list and ExtStream may be written, with the preserved one
    /// first, so the output can contain both.
    /// </summary>
    private static void TrySerializeExtensionList(XmlWriter writer, XlsPivotCache pivotCache)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
        if (pivotCache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
        if (pivotCache.PreservedElements.ContainsKey(RecordTableEnumerator.DecodeString("", 12)))
        {
            Stream stream = pivotCache.PreservedElements[RecordTableEnumerator.DecodeString("", 12)];
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, stream);
        }
        if (pivotCache.ExtStream != null)
            WriteExtStream(writer, pivotCache);
    }

    /// <summary>
    /// For each calculated entry, takes the first index of the first item in its settings. Each
    /// entry must have at least one item with at least one index, or indexing throws.
    /// </summary>
    private static List<int> GetCalculatedItemIndices(XlsPivotCacheField field)
    {
        RecordList9 calculatedItems = field.CalculatedItems;
        List<int> indices = new List<int>();
        foreach (PivotCacheFieldEntry entry in calculatedItems)
        {
            indices.Add(entry.FieldSettings().Items()[0].Indices[0]);
        }
        return indices;
    }

    /// <summary>
    /// Writes the attribute only when the value differs from its default, converting the enum name
    /// with ToCamelCase. Enum.CompareTo throws ArgumentException if the two values are of different
    /// enum types.
    /// </summary>
    internal static void WriteEnumAttribute(XmlWriter writer, string name, Enum value, Enum defaultValue)
    {
        if (value.CompareTo(defaultValue) != 0)
            writer.WriteAttributeString(name, WorksheetXmlWriter5.ToCamelCase(value.ToString()));
    }

    /// <summary>
    /// Only error code 1 is mapped. Any other code throws NotSupportedException, and that exception
    /// escapes through WriteValue.
    /// </summary>
    private static string GetErrorCodeString(ushort errorCode)
    {
        if (errorCode == 1)
            return "#NA";
        throw new NotSupportedException("Formula error");
    }
}
