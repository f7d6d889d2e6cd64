/*
 * Serialises a pivot cache into the writer, either by replaying a preserved XML stream or by
 * building the definition from the cache model. WritePivotCache is the entry point: it writes the
 * root element and its attributes, then calls the source, field-header, calculated-item and
 * preserved-fragment writers in a fixed order, so the child elements come out in that sequence.
 * Many steps copy a saved XML node from the cache's PreservedElements dictionary, keyed by an
 * element name plus "_rel", and rewind the stream before copying. WriteRecords is public and is
 * called on its own; it writes one record per source row after the header row, pointing at shared
 * items by index where it finds a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.CommonWrapper.Drawing;

using MellaRio.Core;
using MellaRio.Core.Converter.Generators;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Collections.Union;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Authorization;
using System.Xml.Serialization;
using MellaRio.Core.Exceptions;
using MellaRio.Core.ExceptionExt;
using MellaRio.CommonWrapper.Collections;
using MellaRio.Core.Spreadsheet.Charts.FormatModel;
using MellaRio.CommonWrapper.IO;
using MellaRio.Core.Constants;

internal partial class PivotCacheWriter
{
    /// <summary>
    /// The same constant is written into three separate attributes of the root element.
    /// </summary>
    private const int Version = 3;
    /// <summary>
    /// A flag mask built by casting a negative constant; WriteSharedItemsString tests it with a
    /// bitwise AND like the other PivotDataType flags.
    /// </summary>
    private const PivotDataType SemiMixedTypes = (PivotDataType)(-25);

    /// <summary>
    /// Writes one pivot cache definition. Preserved streams on the workbook are taken first-in,
    /// first-out: while any remain, each call writes the oldest one verbatim and removes it, and
    /// the cache model is ignored. Otherwise the root element is built from the cache and, after it
    /// is closed, strings from an external source range are passed to the workbook's shared string
    /// table.
    /// </summary>
    public static void WritePivotCache(XmlWriter writer, XlsPivotCache cache, IWorkbook fwb, string RelId, RelationsCollection rel)
    {
        // Uses the XlsWorkbook type for its preserved-stream queue and shared strings; the method
        // expects fwb to be one.
        XlsWorkbook wb = fwb as XlsWorkbook;
        if (wb.PreservesPivotCache.Count > 0)
        {
            Stream preData = wb.PreservesPivotCache[0];
            // The stream may already have been read, so it is rewound before its node is copied.
            preData.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, preData);
            // Removing the entry means the next call moves on to the next preserved stream.
            wb.PreservesPivotCache.RemoveAt(0);
            return;
        }

        writer.WriteStartElement(Sheet.pivotCachesString, Sheet.pivotCachesString);
        // A relation id stored on the cache wins over the one passed in, and having such an id
        // also forces the save-data flag on.
        if (cache.RelationId != null)
        {
            RelId = cache.RelationId;
            cache.IsSaveData = true;
        }
        if (RelId != null)
            writer.WriteAttributeString(Const.PartnerPrefix, Const.SchemaRelationships, RelId);
        writer.WriteAttributeString(Const.PartnerPrefix, fwb.Author);
        DateTime refDate = cache.RefreshDate;
        // ToOADate gives days as a double with the time of day as the fraction, so noon adds 0.5
        // to the day number.
        double doubleDate = refDate.ToOADate();
        writer.WriteAttributeString(Const.PartnerPrefix, XmlConvert.ToString(doubleDate));
        writer.WriteAttributeString(Const.PartnerPrefix, Version.ToString());
        writer.WriteAttributeString(Const.PartnerPrefix, Version.ToString());
        writer.WriteAttributeString(Const.PartnerPrefix, Version.ToString());
        // Each boolean flag is passed with its default value as the last argument; only IsSaveData
        // uses true as its default.
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsBackgroundQuery, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.EnableRefresh, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsRefreshOnLoad, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsInvalidData, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsOptimizedCache, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsUpgradeOnRefresh, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.SupportAdvancedDrill, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsSupportSubQuery, false);
        AttributeWriter.WriteBoolAttribute(writer, Const.PartnerPrefix, cache.IsSaveData, true);
        writer.WriteAttributeString(Const.PartnerPrefix, cache.RecordCount.ToString());

        // This call order sets the child element order in the output: source, field headers,
        // calculated items, then each preserved fragment.
        WritePivotCacheSource(writer, cache, rel);
        WritePivotCacheHeaders(writer, cache.CacheFields, cache.HasNamedRange);
        WritePivotFields(writer, cache.CacheFields);
        WritePivotRecordsPreserved(writer, cache);
        WritePivotTableStylePreserved(writer, cache);
        WriteStyleRECTPreserved(writer, cache);
        WritePivotCacheRecordsPreserved(writer, cache);
        WritePivotCacheDefinationPreserved(writer, cache);

        writer.WriteEndElement();

        // Runs after the element is closed and only when the source is an ExternalRange, so
        // worksheet-based caches add nothing to the shared string table here.
        ExternalRange sourceRange = cache.SourceRange as ExternalRange;
        if (sourceRange != null)
            WritePivotCacheValueReferences(fwb as XlsWorkbook, sourceRange);
    }

    /// <summary>
    /// Visits every cell of the external range, with inclusive bounds on both axes, and passes the
    /// text of each cell that holds a string to the shared string table. Cells that are not strings
    /// are skipped. If the first row or column is past the last one, nothing is visited.
    /// </summary>
    private static void WritePivotCacheValueReferences(XlsWorkbook workBook, ExternalRange range)
    {
        // The bounds are refreshed first so that the row and column limits below match the range's
        // current extent.
        range.UpdateBounds();
        for (int row = range.GetFirstRow(); row <= range.GetLastRow(); row++)
        {
            for (int column = range.GetFirstColumn(); column <= range.GetLastColumn(); column++)
            {
                IXLSRange cell = range.GetCell(row, column);
                if (cell.HasString)
                    workBook.InnerSST.AddIncrease(cell.Text, true);
            }
        }
    }

    /// <summary>
    /// Writes the cache-fields container with a count attribute, then one header per field in index
    /// order. The count comes from the same collection that is looped over, so the attribute always
    /// matches the number of children.
    /// </summary>
    private static void WritePivotCacheHeaders(XmlWriter writer, PivotCacheFieldCollection cacheFields, bool hasNamedRange)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cacheFields == null)
            throw new ArgumentNullException(pivotRecordsString);

        writer.WriteStartElement(XlsPivotCache.DefaultCacheFieldsString);
        writer.WriteAttributeString(XlsPivotCache.DefaultCacheFieldsString, cacheFields.Count.ToString());
        int count = cacheFields.Count;
        for (int i = 0; i < count; i++)
        {
            WritePivotCacheHeader(writer, cacheFields.GetField(i), hasNamedRange);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one cache field. Optional attributes appear only when they carry information:
    /// hierarchy and level only when positive, the formula only for formula fields, and the caption
    /// only when it is not null. After them the field gets either a database-field flag or a
    /// shared-items element, and then grouping data if it has any.
    /// </summary>
    private static void WritePivotCacheHeader(XmlWriter writer, XlsPivotCacheField value, bool hasNamedRange)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (value == null)
            throw new ArgumentNullException(pivotRecordsString);

        writer.WriteStartElement(XlsPivotCacheField.defaultStartElementString);

        writer.WriteAttributeString(XlsPivotCacheField.defaultAttributeString, value.Name);
        writer.WriteAttributeString(XlsPivotCacheField.numFmtIdString, value.NumFormatIndex.ToString());

        if (value.Hierarchy > 0)
            writer.WriteAttributeString(XlsPivotCacheField.hierarchyString, value.Hierarchy.ToString());
        if (value.Level > 0)
            writer.WriteAttributeString(XlsPivotCacheField.levelString, value.Level.ToString());

        if (value.IsFormulaField)
            writer.WriteAttributeString(XlsPivotCacheField.formulaString, value.Formula);
        if (value.Caption != null)
            writer.WriteAttributeString("caption", value.Caption);

        // Discrete groups and formula fields get a databaseField flag instead of a shared-items
        // list; every other field, range groups included, lists its shared items.
        if ((value.IsFieldGroup && value.FieldGroup.IsDiscrete()) || value.IsFormulaField)
            AttributeWriter.WriteBoolAttribute(writer, "databaseField", value.IsDataBaseField, true);
        else
            WriteSharedItemsString(writer, value, hasNamedRange);

        // A field that defines a group writes the full group. A field that only belongs to a group
        // writes a reference to its parent group's index, with -1 meaning it has no parent.
        if (value.IsFieldGroup)
            WriteGroup(writer, value);
        else if (value.ParentFeildGroupIndex != -1)
            WriteFieldGroupItem(writer, value, value.ParentFeildGroupIndex);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Turns the field's PivotDataType bit flags into shared-item attributes, then writes the items
    /// unless they are suppressed. The attributes written depend on three cases: date plus string,
    /// date only, or number without date. A field with neither number nor date bits gets only the
    /// blank flag.
    /// </summary>
    private static void WriteSharedItemsString(XmlWriter writer, XlsPivotCacheField value, bool hasNamedRange)
    {
        bool containsString, containsNumber, containsDate, containsInteger, containsBlank, containsLongString;
        bool containsSemiMixedTypes, containsMixedTypes;
        bool skipItems = false;
        IList<object> items = value.Items;
        writer.WriteStartElement(shareItemString);
        PivotDataType dataType = value.DataType;
        containsString = (dataType & PivotDataType.String) != 0;
        // Integer counts only when the Float bit is clear, so a field holding both whole and
        // fractional numbers is not reported as integer.
        containsInteger = (dataType & PivotDataType.Integer) != 0 && (dataType & PivotDataType.Float) == 0;
        containsNumber = (dataType & PivotDataType.Number) != 0;
        containsDate = (dataType & PivotDataType.Date) != 0;
        containsSemiMixedTypes = (dataType & SemiMixedTypes) != 0;
        containsBlank = (dataType & PivotDataType.Blank) != 0;

        // Mixed means numbers alongside strings or dates, or dates alongside strings. For example,
        // Number|String and Date|String are both mixed, while Date|Blank is not.
        if (containsNumber && (containsString || containsDate))
            containsMixedTypes = true;
        else if (containsDate)
            containsMixedTypes = containsString;
        else
            containsMixedTypes = false;
        containsLongString = (dataType & PivotDataType.LongText) != 0;

        // Neither the number nor the date bit is set, for example a field of plain strings, so
        // only the blank flag is written.
        if ((dataType & (PivotDataType.Number | PivotDataType.Date)) == 0)
        {
            AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsBlank, false);
        }
        else
        {
            // This attribute is written only for number or date fields that have no Blank bit and
            // are not mixed. Each listed combination includes Blank, so the first test already
            // excludes it.
            if (!containsBlank
                && dataType != (PivotDataType.Blank | PivotDataType.Date)
                && dataType != (PivotDataType.Number | PivotDataType.Blank)
                && dataType != (PivotDataType.Number | PivotDataType.Integer | PivotDataType.Blank)
                && dataType != (PivotDataType.Number | PivotDataType.Integer | PivotDataType.Blank | PivotDataType.Float)
                && !containsMixedTypes)
                writer.WriteAttributeString(shareItemString, shareItemString);

            if (containsDate && containsString)
            {
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsDate, !containsDate);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsMixedTypes, false);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsBlank, false);
            }
            else if (containsDate)
            {
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsSemiMixedTypes, !containsSemiMixedTypes);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsDate, !containsDate);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsString, !containsString);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsBlank, false);
            }
            else
            {
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsMixedTypes, false);
                if (!containsMixedTypes)
                    AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsString, !containsString);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsBlank, false);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsNumber, !containsNumber);
                AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsInteger, !containsInteger);
            }
        }

        // Long text sets its flag and suppresses the item list by default.
        if (containsLongString)
        {
            AttributeWriter.WriteBoolAttribute(writer, shareItemString, containsLongString, false);
            skipItems = true;
        }
        // When IsParsed has a value it decides on its own whether items are written, overriding
        // the long-text choice in either direction.
        if (value.IsParsed.HasValue)
            skipItems = !value.IsParsed.Value;

        // Items are still written when any calculated items exist, even if suppression was chosen
        // above, so that the calculated positions can be marked.
        List<int> calculatedIndexes = GetCalculItemsIndex(value);
        if (calculatedIndexes.Count > 0 || !skipItems)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                // Positions listed in calculatedIndexes get the extra attribute in
                // WriteItemString. Contains is a linear search per item, which is fine for a
                // handful of calculated items.
                bool isCalculated = calculatedIndexes.Contains(i);
                object item = items[i];
                WriteItemString(writer, item, isCalculated);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses an element name and value text from the runtime type of one cache item. Numbers,
    /// dates, booleans and error codes share one element name, while strings and null share the
    /// other. A null item writes an empty element with no value attribute.
    /// </summary>
    private static void WriteItemString(XmlWriter writer, object item, bool isCalculated)
    {
        string itemStr = null;
        string valueStr = null;
        ushort uItem;
        // The is checks match the exact boxed type, so a boxed long, float, short or decimal falls
        // through to the NotSupportedException branch.
        if (item is int)
        {
            itemStr = Sheet.itemString;
            valueStr = XmlConvert.ToString((int)item);
        }
        else if (item is double)
        {
            itemStr = Sheet.itemString;
            valueStr = XmlConvert.ToString((double)item);
        }
        else if (item is string)
        {
            itemStr = Sheet.stringItem;
            valueStr = (string)item;
        }
        else if (item is DateTime)
        {
            itemStr = Sheet.itemString;
            DateTime date = (DateTime)item;
            valueStr = date.ToString(Sheet.docPropertiesCreatedDateString);
        }
        else if (item is bool)
        {
            itemStr = Sheet.itemString;
            valueStr = XmlConvert.ToString((bool)item);
        }
        else if (item is ushort)
        {
            itemStr = Sheet.itemString;
            uItem = (ushort)item;
            valueStr = GenerateError(uItem);
        }
        else if (item != null)
            throw new NotSupportedException();
        else
            itemStr = Sheet.stringItem;

        writer.WriteStartElement(itemStr);
        if (valueStr != null)
            writer.WriteAttributeString(XlsPivotCacheField.defaultAttributeString, valueStr);
        // Calculated items carry one extra attribute that marks them apart from ordinary items.
        if (isCalculated)
            writer.WriteAttributeString(Sheet.resourceType, Sheet.arnttribute);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Gathers every field's non-empty calculated-item group and writes them under one container
    /// element. The container is written only if at least one group exists, so caches without
    /// calculated items get no element at all.
    /// </summary>
    private static void WritePivotFields(XmlWriter writer, PivotCacheFieldCollection fields)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (fields == null)
            throw new ArgumentNullException(pivotRecordsString);
        List<CalculatedItemGroup> all = new List<CalculatedItemGroup>();
        foreach (XlsPivotCacheField field in fields)
            if (field.CalculatedItems != null && field.CalculatedItems.Count > 0)
                all.Add(field.CalculatedItems);

        if (all.Count > 0)
        {
            writer.WriteStartElement(XlsPivotCacheField.DefaultCalcString);
            foreach (CalculatedItemGroup value in all)
                WriteCalculateItem(writer, value);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Copies the preserved node stored under the records name plus "_rel", if one exists. It
    /// writes nothing when the key is absent.
    /// </summary>
    private static void WritePivotRecordsPreserved(XmlWriter writer, XlsPivotCache cache)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = XlsPivotCache.DefaultRecordsString + "_rel";
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
    }

    /// <summary>
    /// Copies the preserved table-style node, if one was stored under its "_rel" key.
    /// </summary>
    private static void WritePivotTableStylePreserved(XmlWriter writer, XlsPivotCache cache)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = XlsPivotCache.DefaultTableStyleString + "_rel";
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
    }

    /// <summary>
    /// Copies the preserved style-rectangle node, if one was stored under its "_rel" key.
    /// </summary>
    private static void WriteStyleRECTPreserved(XmlWriter writer, XlsPivotCache cache)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = XlsPivotCache.DefaultStyleRectString + "_rel";
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }

    }

    /// <summary>
    /// Dispatches on the cache's source type. Worksheet and scenario sources are generated,
    /// external data is copied only from a preserved node, and consolidation throws
    /// NotSupportedException. Any other value writes no source element.
    /// </summary>
    private static void WritePivotCacheSource(XmlWriter writer, XlsPivotCache cache, RelationsCollection rel)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        switch (cache.SourceType)
        {
            case DataSourceType.Worksheet: WritePivotCacheSourceWorksheet(writer, cache, rel); break;
            case DataSourceType.ExternalData: WriteExternalData(writer, cache); break;
            case DataSourceType.Consolidation: throw new NotSupportedException(pivotRecordsString);
            case DataSourceType.ScenarioPivotTable: WritePivotCacheSourceScenarioPivotTable(writer, cache); break;
            default: break;
        }
    }

    /// <summary>
    /// A scenario source needs only a type attribute on an otherwise empty source element.
    /// </summary>
    private static void WritePivotCacheSourceScenarioPivotTable(XmlWriter writer, XlsPivotCache cache)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);
        writer.WriteStartElement(pivotRecordsString);
        writer.WriteAttributeString(Sheet.typeString, Sheet.scenarioString);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the cache records. One child per source row after the first is written, and the first
    /// row is taken as the header. Records are produced only when there is a source range, its
    /// worksheet can still be found in the workbook by name, and RecordCount is positive. Otherwise
    /// only an empty container is written. The stream parameter is not used in this body.
    /// </summary>
    public static void WriteRecords(XmlWriter writer, XlsPivotCache cache, MemoryStream stream)
    {
        bool isSharedItem;
        int fieldCount;
        IWorkbook workbook;
        string name;
        IMigrantRange range;
        object value;
        int lastRow;

        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException("pivotRecordsString");

        isSharedItem = false;
        writer.WriteStartElement(XlsPivotCache.DefaultItemString, XlsPivotCache.DefaultItemString);
        // The number of cells read per row comes from CountCalculatedFields on the field
        // collection, not from the width of the source range.
        fieldCount = cache.CacheFields.CountCalculatedFields();
        if (cache.SourceRange != null)
        {
            workbook = cache.SourceRange.Worksheet.Workbook;
            name = cache.SourceRange.Worksheet.Name;
            if (workbook.Worksheets[name] != null && cache.RecordCount > 0)
            {
                // One MigrantRange of the source sheet is moved from cell to cell rather than
                // creating a range object for each cell.
                range = (cache.SourceRange.Worksheet as XlsWorksheet).MigrantRange;
                lastRow = cache.SourceRange.Rows.Length;
                // Row 0 of the source is the header. For a five-row source, rows 1 to 4 become
                // four records.
                for (int row = 1; row < lastRow; row++)
                {
                    writer.WriteStartElement(XlsPivotCache.DefaultItemString);
                    for (int column = 0; column < fieldCount; column++)
                    {
                        // ResetRowColumn takes 1-based positions, so loop indexes are shifted by
                        // one. For example row 1 and column 0 address sheet row 2, column 1. These
                        // positions are counted from the sheet's first cell, not from the source
                        // range's origin.
                        range.ResetRowColumn(row + 1, column + 1);
                        value = range.Value2;
                        // For formula cells the cached result replaces Value2. Number, date, bool
                        // and string are tried in that order, and the first that is present is
                        // used.
                        if (range.HasFormula)
                        {
                            if (range.HasFormulaNumberValue)
                                value = range.FormulaNumberValue;
                            else if (range.HasFormulaDateTime)
                                value = range.FormulaDateTime;
                            else if (range.HasFormulaBoolValue)
                                value = range.FormulaBoolValue;
                            else if (range.HasFormulaStringValue)
                                value = range.FormulaStringValue;
                        }

                        // A value equal to one of the field's shared items is replaced by that
                        // item's index. The flag then makes the cell be written as an index
                        // reference instead of a literal value.
                        for (int index = 0; index < cache.CacheFields.InnerList[column].Items.Count; index++)
                        {
                            object item = cache.CacheFields.InnerList[column].Items[index];
                            if (item != null && item.Equals(value))
                            {
                                value = index;
                                isSharedItem = true;
                            }
                        }

                        if (isSharedItem)
                        {
                            writer.WriteStartElement(Sheet.formulaString);
                            writer.WriteAttributeString(XlsPivotCacheField.defaultAttributeString, value.ToString());
                            writer.WriteEndElement();
                            // The flag is reset after each cell so that a match does not carry
                            // over to the next column.
                            isSharedItem = false;
                        }
                        else
                            WriteItemString(writer, value, false);
                    }
                    writer.WriteEndElement();
                    // Flushing after each record pushes the finished row out of the writer's
                    // buffer.
                    writer.Flush();
                }
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps an error code to its text. Only code 1 is supported, and every other code throws
    /// NotSupportedException.
    /// </summary>
    private static string GenerateError(ushort value)
    {
        string valueStr = Sheet.dispalyErrorString;
        if (value == 1)
            return valueStr;
        throw new NotSupportedException(Sheet.dispalyErrorString);
    }

    /// <summary>
    /// External-data sources are never generated here. The preserved worksheet node is copied when
    /// it exists, and nothing is written otherwise.
    /// </summary>
    public static void WriteExternalData(XmlWriter writer, XlsPivotCache cache)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = Sheet.worksheetString + "_rel";
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
    }

    /// <summary>
    /// Writes a worksheet source. A preserved worksheetSource node is copied as-is when one exists.
    /// Otherwise the element is built from the source range: a named range writes only its name,
    /// and any other range writes its local address and sheet name. An external source also gets a
    /// relationship id that points at its workbook file.
    /// </summary>
    private static void WritePivotCacheSourceWorksheet(XmlWriter writer, XlsPivotCache cache, RelationsCollection rel)
    {
        writer.WriteStartElement(pivotRecordsString);
        writer.WriteAttributeString(Sheet.typeString, Sheet.worksheetString);
        if (cache.PreservedElements.ContainsKey("worksheetSource_rel"))
        {
            Stream memoryStream = cache.PreservedElements["worksheetSource_rel"];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
        else
        {
            writer.WriteStartElement("worksheetSource");
            IXLSRange source = cache.SourceRange;
            ExternalRange srcRange = source as ExternalRange;
            string name = null;
            // Only an ExternalRange source adds a relationship. For other sources, name stays null
            // and the id attribute below is skipped.
            if (srcRange != null)
                name = WriteWorksheetSource(srcRange, rel);
            if (cache.HasNamedRange)
                writer.WriteAttributeString(XlsPivotCacheField.nameString, cache.RangeName);
            else
            {
                writer.WriteAttributeString(Sheet.rangeString, source.RangeAddressLocal);
                writer.WriteAttributeString(Sheet.worksheetString, (source as ICombinedRange).WorksheetName);
            }
            if (name != null)
                writer.WriteAttributeString("id", Const.SchemaRelationships, name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Creates a new relationship in rel, targeting the external workbook's file name, and returns
    /// its generated id. Path.GetFileName keeps only the last path segment, so "folder/book.xlsx"
    /// becomes "book.xlsx". Each call adds another relationship, even for a file that was already
    /// added.
    /// </summary>
    private static string WriteWorksheetSource(ExternalRange value, RelationsCollection rel)
    {
        string relID, filename;
        NameValuePair newRel;
        relID = rel.GenerateRelationId();
        filename = Path.GetFileName(value.GetWorksheet().Workbook.URL);
        newRel = new NameValuePair(filename, XlsPivotCache.DefaultStringFileType, true);
        rel[relID] = newRel;
        return relID;
    }

    /// <summary>
    /// Copies the preserved node stored under the records name plus "_rel". The key is built the
    /// same way as in WritePivotRecordsPreserved.
    /// </summary>
    private static void WritePivotCacheRecordsPreserved(XmlWriter writer, XlsPivotCache cache)
    {

        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = XlsPivotCache.DefaultRecordsString+"_rel";
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
    
    }

    /// <summary>
    /// Copies the preserved node stored under the default start-element name plus "_rel", if one
    /// exists.
    /// </summary>
    private static void WritePivotCacheDefinationPreserved(XmlWriter writer, XlsPivotCache cache)
    {

        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (cache == null)
            throw new ArgumentNullException(pivotRecordsString);

        string RelationsType = XlsPivotCache.DefaultStartElementString+"_rel" ;
        if (cache.PreservedElements.ContainsKey(RelationsType))
        {
            Stream memoryStream = cache.PreservedElements[RelationsType];
            memoryStream.Position = 0;
            ShapeParser.WriteNodeFromStream(writer, memoryStream);
        }
    }

    /// <summary>
    /// Writes a field's group element. Base and parent field indexes are passed with -1 as their
    /// default. A range group writes its range properties and range items, and a discrete group
    /// writes its index list and discrete items.
    /// </summary>
    private static void WriteGroup(XmlWriter writer, XlsPivotCacheField value)
    {
        FieldGroup2 fieldGroup = value.FieldGroup;

        writer.WriteStartElement(XlsPivotCacheField.DefaultStringFieldGroup);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCacheField.baseString, fieldGroup.GetBaseField(), -1);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCacheField.hierarchyString, fieldGroup.GetParentField(), -1);

        if (!fieldGroup.IsDiscrete())
        {
            SaveRangePr(writer, fieldGroup);
            WriteGroupItems(writer, fieldGroup.GetRangeItems());
        }
        else
        {
            SaveDiscretePr(writer, fieldGroup);
            WriteGroupItems(writer, fieldGroup.GetDiscreteGroupItems());
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the range properties of a group. A date range writes start and end in the invariant
    /// sortable pattern, which is to the second and has no time zone. A number range writes them
    /// with XmlConvert. Otherwise auto-start and auto-end flags are written.
    /// </summary>
    private static void SaveRangePr(XmlWriter writer, FieldGroup2 group)
    {
        writer.WriteStartElement(XlsPivotCacheField.DefaultGroupPrString);
        if (group.HasDateRange())
        {
            string dataFormat = DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern;
            writer.WriteAttributeString(XlsPivotCacheField.startDateString, group.GetStartDate().ToString(dataFormat));
            writer.WriteAttributeString(XlsPivotCacheField.endDateString, group.GetEndDate().ToString(dataFormat));
        }
        else if (group.HasNumberRange())
        {
            writer.WriteAttributeString(XlsPivotCacheField.startDateString, XmlConvert.ToString(group.GetStartNumber()));
            writer.WriteAttributeString(XlsPivotCacheField.endDateString, XmlConvert.ToString(group.GetEndNumber()));
        }
        else
        {
            // bool.ToString yields "True" or "False" with a capital letter, unlike
            // XmlConvert.ToString, which yields lowercase.
            writer.WriteAttributeString(XlsPivotCacheField.autoStartString, group.IsAutoStart().ToString());
            writer.WriteAttributeString(XlsPivotCacheField.autoEndString, group.IsAutoEnd().ToString());
        }
        AttributeWriter.WriteEnumAttribute(writer, XlsPivotCacheField.groupByString, group.GetGroupBy(), PivotFieldGroupType.None);
        // A zero interval writes no interval attribute. Any nonzero interval is passed on with -1
        // as the default.
        if (group.GetGroupInterval() != 0)
            AttributeWriter.WriteDoubleAttribute(writer, XlsPivotCacheField.groupIntervalString, group.GetGroupInterval(), -1d);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element per discrete index, in the order returned. The indexes are bytes,
    /// so they range from 0 to 255.
    /// </summary>
    private static void SaveDiscretePr(XmlWriter writer, FieldGroup2 group)
    {
        byte[] fieldsOnMin;
        byte fieldOnMin;
        writer.WriteStartElement(XlsPivotCacheField.DefaultGroupPrString);
        fieldsOnMin = group.GetDiscreteIndexes();
        foreach (byte index in fieldsOnMin)
        {
            fieldOnMin = index;
            writer.WriteStartElement(XlsPivotCacheField.IndexString);
            writer.WriteAttributeString(XlsPivotCacheField.IndexString, fieldOnMin.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a reference list with a count attribute, followed by one entry per FieldItem. The
    /// count matches the number of entries written.
    /// </summary>
    private static void WriteQueryCache(XmlWriter writer, FieldItemList pivotRecords)
    {
        FieldItem queryCache;
        writer.WriteStartElement(XlsPivotCache.DefaultCacheQueryString);
        writer.WriteAttributeString(XlsPivotCache.DefaultCacheQueryString, pivotRecords.Count.ToString());
        foreach (FieldItem invoker in pivotRecords)
        {
            queryCache = invoker;
            WriteSingleQuery(writer, queryCache);
        }
        writer.WriteEndElement();
    }

    private static void WriteSingleQuery(XmlWriter writer, FieldItem value)
    {
        IEnumerator<int> items;
        int index;
        writer.WriteStartElement(XlsPivotCache.DefaultSingleQueryString);
        // A field index of -2 writes a fixed marker value instead of a number. Any other index
        // goes through WriteIntAttribute with -1 as its default.
        if (value.GetFieldIndex() != -2)
            AttributeWriter.WriteIntAttribute(writer, XlsPivotCache.DefaultSingleQueryString, value.GetFieldIndex(), -1);
        else
            writer.WriteAttributeString(XlsPivotCache.DefaultSingleQueryString, XlsPivotCache.DefaultSingleQueryString);
        // The item type is written only when its numeric value is nonzero.
        if ((int)value.GetItemType() != 0)
            EnumXmlHelper.WriteItemType(writer, value.GetItemType());
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultSingleQueryString, value.IsSelected(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultSingleQueryString, value.IsByPosition(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultSingleQueryString, value.IsRelative(), false);

        // Each index from the item becomes its own child element, in enumeration order.
        items = value.GetIndexes().GetEnumerator();
        while (items.MoveNext())
        {
            index = items.Current;
            writer.WriteStartElement(XlsPivotCache.DefaultSingleQueryString);
            writer.WriteAttributeString(XlsPivotCache.DefaultSingleQueryString, index.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// An empty list writes nothing, not even the container, so groups without items leave no empty
    /// element.
    /// </summary>
    private static void WriteGroupItems(XmlWriter writer, List<string> items)
    {
        if (items.Count == 0)
            return;
        writer.WriteStartElement(XlsPivotCacheField.DefaultGroupItemsString);
        foreach (string item in items)
        {
            writer.WriteStartElement(XlsPivotCacheField.DefaultGroupItemsString);
            writer.WriteAttributeString(XlsPivotCacheField.DefaultGroupItemsString, item);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a reference to the parent group's field index. The field argument itself is not read.
    /// </summary>
    private static void WriteFieldGroupItem(XmlWriter writer, XlsPivotCacheField field, int fieldId)
    {
        writer.WriteStartElement(XlsPivotCacheField.DefaultStartElementString);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCache.DefaultPivotCacheRecordString, fieldId, -1);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each calculated item in the group. Empty groups return without output, which matches
    /// the filtering already done in WritePivotFields.
    /// </summary>
    private static void WriteCalculateItem(XmlWriter writer, CalculatedItemGroup calcItem)
    {
        if (writer == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (calcItem == null)
            throw new ArgumentNullException(pivotRecordsString);
        if (calcItem.Count == 0)
            return;
        foreach (CalculatedItem invoker in calcItem)
        {
            WriteAttribute(writer, invoker);
        }
    }

    /// <summary>
    /// Writes one calculated item: its field index, its formula with null as the default, then the
    /// pivot area taken from its rule.
    /// </summary>
    private static void WriteAttribute(XmlWriter writer, CalculatedItem record)
    {
        writer.WriteStartElement(XlsPivotCacheField.DefaultCalItemString);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCacheField.nameString, record.GetFieldIndex(), -1);
        AttributeWriter.WriteStringAttribute(writer, XlsPivotCacheField.formulaString, record.GetFormula(), null);
        WritePivotFieldOptions(writer, record.GetRule());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a pivot-area element from a rule. Enum attributes are written only when they differ
    /// from None, and the rule's references are written last as a nested list.
    /// </summary>
    internal static void WritePivotFieldOptions(XmlWriter writer, ConditionalFormatRule selection)
    {
        writer.WriteStartElement(XlsPivotCache.DefaultPivotSelectionString);
        WriteEnumAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.GetAxis(), AxisTypes.None);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsDataOnly(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsLabelOnly(), false);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.GetField(), -1);
        AttributeWriter.WriteIntAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.GetFieldPosition(), -1);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsGrandRow(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsGrandColumn(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsCacheIndex(), false);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsOutline(), true);
        AttributeWriter.WriteBoolAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.IsCollapsedLevelsAreSubtotals(), false);
        WriteEnumAttribute(writer, XlsPivotCache.DefaultPivotSelectionString, selection.GetAreaType(), PivotAreaType.None);
        WriteQueryCache(writer, selection.GetReferences());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Collects, for each calculated item, the first index of the first reference in its rule. This
    /// is the shared-item position to mark as calculated. Each rule must have at least one
    /// reference with at least one index, or the indexing throws.
    /// </summary>
    private static List<int> GetCalculItemsIndex(XlsPivotCacheField field)
    {
        CalculatedItemGroup values;
        List<int> result;
        int index;
        values = field.CalculatedItems;
        result = new List<int>();
        foreach (CalculatedItem singleInvoker in values)
        {
            index = singleInvoker.GetRule().GetReferences()[0].GetIndexes()[0];
            result.Add(index);
        }
        return result;
    }

    /// <summary>
    /// Writes the enum member's name in camel case, and only when the value differs from the
    /// default. Enum.CompareTo throws ArgumentException if the two values are of different enum
    /// types.
    /// </summary>
    internal static void WriteEnumAttribute(XmlWriter writer, string name, Enum value, Enum defaultValue)
    {
        if (value.CompareTo(defaultValue) != 0)
            writer.WriteAttributeString(name, AttributeWriter.ToCamelCase(value.ToString()));
    }
}
