/*
 * Reads a pivot table definition from an XmlReader positioned on its root element into an
 * XlsPivotTable, its options object and the pivot fields it already holds. ReadPivotTable first
 * copies the root attributes, then walks the child elements, using a cached name-to-number table
 * to pick a dedicated reader for each recognised child. Children that are not modelled are
 * captured whole as streams by ShapeParser.ReadNodeAsStream into PreservedElements or into stream
 * properties. Each child reader is expected to leave the XmlReader just past the element it
 * consumed, so the dispatch loop can go on to the next sibling. After the walk, page fields become
 * PivotReportFilter entries, built from IsMultiSelected, ItemIndexs and ItemIndex values filled in
 * by the field readers and from the cache's field items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

/// <summary>
/// Holds only static methods and no instance state; the methods share data only through the
/// XlsPivotTable passed down to them and the static LookupTables.LookupTable036 dictionary.
/// </summary>
internal class PivotTableReader
{
    /// <summary>
    /// A row field entry whose index equals -2 does not point into PivotFields; ReadRowFields reads
    /// it as placing the data fields on the row axis. For example, an index of -2 sets
    /// ShowDataFieldInRow to true and adds no row field, while an index of 3 adds PivotFields[3].
    /// </summary>
    private const int DataFieldPosition = -2;

    /// <summary>
    /// Preconditions: the reader is on the pivot table's root element, pivotTable.Options is a
    /// PivotTableOptions and pivotTable.Worksheet is an XlsWorksheet whose Workbook is an
    /// XlsWorkbook. The as-casts give null on any mismatch, and the first member access on that
    /// null then throws NullReferenceException.
    /// </summary>
    public static void ReadPivotTable(XmlReader reader, XlsPivotTable pivotTable)
    {
        PivotTableOptions extendedOptions = pivotTable.Options as PivotTableOptions;
        MellaRio.Core.Spreadsheet.XlsWorksheet worksheet = pivotTable.Worksheet as XlsWorksheet;
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = worksheet.Workbook as XlsWorkbook;

        // When the workbook is set not to parse pivot tables, only the cache index is read and the
        // whole element is stored unparsed in PreservePivotTables. The early return also skips the
        // report filter pass, so ReportFilters is left as it was.
        if (workbook.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
                pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
            // MoveToAttribute leaves the reader on an attribute node, so this returns it to the
            // element so that the captured stream starts at the element itself rather than at an
            // attribute.
            reader.MoveToElement();
            worksheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // Every root attribute is optional; when one is missing, its property keeps whatever value
        // the pivot table or options object already had. Each MoveToAttribute call jumps by name,
        // so the order of these checks does not have to match the order of the attributes in the
        // XML.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Name = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
        // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding whitespace is
        // ignored) and throws FormatException on any other text, which stops the whole read.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyNumberFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyBorderFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyFontFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyPatternFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyAlignmentFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetApplyWidthHeightFormats(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.ShowAsteriskTotals = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetDataCaption(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetTag(reader.Value);
        // The three version values are parsed as bytes, so text outside 0 to 255 throws
        // OverflowException and non-numeric text throws FormatException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetCreatedVersion(XmlConvert.ToByte(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetUpdatedVersion(XmlConvert.ToByte(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetMinRefreshableVersion(XmlConvert.ToByte(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetShowItems(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetGrandTotalCaption(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetDataPosition(XmlConvert.ToInt16(reader.Value));
        // The value is inverted: an attribute value of true turns the field list off, and false
        // turns it on.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.ShowFieldList = !XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.ShowColumnGrandTotals(XmlConvert.ToBoolean(reader.Value));
        // This is the only root attribute with an explicit fallback: when it is absent, drilldown
        // is switched on instead of keeping a prior value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
        else
            pivotTable.EnableDrilldown = true;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetShowMemberPropertyTips(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.EnableWizard = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.ErrorString = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.EnableFieldProperties = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.NullString = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetShowDataTips(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
        // The indent is parsed as an unsigned 32-bit value, so a negative number throws
        // OverflowException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.Indent = XmlConvert.ToUInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.ShowHeaders(XmlConvert.ToBoolean(reader.Value));

        // These two nullables record whether each attribute is present. The layout below tests
        // only HasValue and ignores the parsed values.
        bool? compact = null;
        bool? outline = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            compact = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            outline = XmlConvert.ToBoolean(reader.Value);
        // Layout choice: both attributes present gives Outline; only the first present gives
        // Compact; the first absent gives Tabular whatever the second holds. For example, values
        // of false and true still give Outline, because only presence is tested. ReadPivotField
        // may later lower Outline or Compact to Tabular.
        if (compact.HasValue)
        {
            if (outline.HasValue)
                pivotTable.Options.RowLayout = PivotTableLayoutType.Outline;
            else
                pivotTable.Options.RowLayout = PivotTableLayoutType.Compact;
        }
        else
            pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;

        // Only a true value changes PageFieldsOrder; false leaves whatever order the options
        // already held.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            bool overThenDown = XmlConvert.ToBoolean(reader.Value);
            if (overThenDown)
                pivotTable.Options.PageFieldsOrder = PivotPageAreaFieldsOrderType.OverThenDown;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.ShowEmptyRows(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetShowEmptyColumn(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetOutlineData(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetCompactData(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.ShowAsteriskTotals = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetGridDrop(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            pivotTable.Options.PageFieldWrapCount = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetMultipleFieldFilters(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
            extendedOptions.SetFieldListSortAscending(XmlConvert.ToBoolean(reader.Value));

        // Moves from the root start tag to its first child. The loop ends at the first end tag met
        // at this level, which is the root's own end tag as long as every handler consumes its
        // element completely.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            // Nodes whose name is not in the table, such as whitespace, text or unrecognised
            // elements, are passed over one node at a time by the Read at the bottom of the loop.
            if (localName != null)
            {
                // The name-to-number table is built lazily on first use and kept in a static for
                // all later calls. Each number from 0 to 14 selects one case of the switch below,
                // so keys and cases must be kept in step.
                if (LookupTables.LookupTable036 == null)
                {
                    Dictionary<string, int> lookup = new Dictionary<string, int>(15);
                    lookup.Add(RecordTableEnumerator.b("", 3), 0);
                    lookup.Add(RecordTableEnumerator.b("", 3), 1);
                    lookup.Add(RecordTableEnumerator.b("", 3), 2);
                    lookup.Add(RecordTableEnumerator.b("", 3), 3);
                    lookup.Add(RecordTableEnumerator.b("", 3), 4);
                    lookup.Add(RecordTableEnumerator.b("", 3), 5);
                    lookup.Add(RecordTableEnumerator.b("", 3), 6);
                    lookup.Add(RecordTableEnumerator.b("", 3), 7);
                    lookup.Add(RecordTableEnumerator.b("", 3), 8);
                    lookup.Add(RecordTableEnumerator.b("", 3), 9);
                    lookup.Add(RecordTableEnumerator.b("", 3), 10);
                    lookup.Add(RecordTableEnumerator.b("", 3), 11);
                    lookup.Add(RecordTableEnumerator.b("", 3), 12);
                    lookup.Add(RecordTableEnumerator.b("", 3), 13);
                    lookup.Add(RecordTableEnumerator.b("", 3), 14);
                    LookupTables.LookupTable036 = lookup;
                }
                int num;
                if (LookupTables.LookupTable036.TryGetValue(localName, out num))
                {
                    // Every case ends in continue, which skips the Read at the bottom of the loop.
                    // The handler has already moved the reader past its element, and a further
                    // Read would step over the next sibling.
                    switch (num)
                    {
                        case 0:
                            ReadLocation(reader, pivotTable);
                            continue;
                        case 1:
                            ReadPivotFields(reader, pivotTable);
                            continue;
                        case 2:
                            ReadRowFields(reader, pivotTable);
                            continue;
                        case 3:
                            ReadRowItems(reader, pivotTable);
                            continue;
                        case 4:
                            ReadColumnFields(reader, pivotTable);
                            continue;
                        case 5:
                            ReadColumnItems(reader, pivotTable);
                            continue;
                        case 6:
                            ReadPageFields(reader, pivotTable);
                            continue;
                        case 7:
                            ReadDataFields(reader, pivotTable);
                            continue;
                        case 8:
                            PreserveFormats(reader, pivotTable);
                            continue;
                        case 9:
                            ReadConditionalFormats(reader, pivotTable);
                            continue;
                        case 10:
                            PreserveChartFormats(reader, pivotTable);
                            continue;
                        case 11:
                            PreserveHierarchies(reader, pivotTable);
                            continue;
                        case 12:
                            ReadStyleInfo(reader, pivotTable);
                            continue;
                        case 13:
                            PreserveFilters(reader, pivotTable);
                            continue;
                        case 14:
                            PreserveExtensionList(reader, pivotTable);
                            continue;
                    }
                }
            }
            reader.Read();
        }
        var internalFields = pivotTable.InternalFields;

        // ReportFilters is replaced with a new list on every full parse, with one filter per page
        // field in PageFields order.
        pivotTable.ReportFilters = new List<PivotReportFilter>();
        for (int k = 0; k < pivotTable.PageFields.Count; k++)
        {
            // FieldIndex on each page field was set by ReadPageField. The same index selects both
            // the PivotFields entry that supplies the filter name and the cache field whose items
            // supply the text.
            MellaRio.PivotField pf = (pivotTable.PageFields[k] as MellaRio.PivotField);
            PivotReportFilter prf = new PivotReportFilter(pivotTable.PivotFields[pf.FieldIndex].Name);
            // Multi-select page fields collect the cache-item text of each visible item. Keys
            // below zero are excluded; ReadPivotItem stores any item that carries a type attribute
            // under key -1. An item with no state object counts as visible. For example,
            // ItemOptions {0: no state, 1: hidden, -1: typed} yields the text of cache item 0
            // only.
            if (pivotTable.PivotFields[pf.FieldIndex].IsMultiSelected)
            {
                prf.IsMultipleSelect = true;
                prf.FieldIndex = pf.FieldIndex;
                foreach (KeyValuePair<int, PivotItemState> item in pf.ItemOptions)
                {
                    if (item.Key > -1 && (item.Value == null || !item.Value.IsHidden))
                    {
                        // A null cache item is recorded as an empty string, so FilterItemStrings
                        // keeps one entry for each visible item.
                        if (pivotTable.Cache.CacheFields.GetField(pf.FieldIndex).Items[item.Key] == null)
                            prf.FilterItemStrings.Add("");
                        else
                            prf.FilterItemStrings.Add(pivotTable.Cache.CacheFields.GetField(pf.FieldIndex).Items[item.Key].ToString());
                    }
                }
            }
            else
            {
                // Single-select page fields: an ItemIndex of -1 means no single item is chosen,
                // and the filter text becomes "(All)".
                prf.IsMultipleSelect = false;
                prf.FieldIndex = pf.FieldIndex;
                prf.ItemIndex = pf.ItemIndex;
                // Otherwise ItemIndex is looked up in ItemIndexs, which ReadPivotItem built as
                // item index to item position, and the resulting position indexes the cache
                // field's items. For example, ItemIndex 2 with ItemIndexs[2] = 5 gives the text of
                // cache item 5.
                if (pf.ItemIndex != -1)
                    prf.FieldString = pivotTable.Cache.CacheFields.GetField(pf.FieldIndex).Items[pivotTable.PivotFields[pf.FieldIndex].ItemIndexs[pf.ItemIndex]].ToString();
                else
                    prf.FieldString = "(All)";
            }
            pivotTable.ReportFilters.Add(prf);
        }
    }

    /// <summary>
    /// Captures the element unchanged as a stream in PreservedElements under a fixed key. The name
    /// check returns without touching the reader when it is on some other element. ReadNodeAsStream
    /// is relied on to move the reader past the captured element so that dispatch can continue.
    /// </summary>
    private static void PreserveChartFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            return;
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 19), value);
    }

    /// <summary>
    /// Works the same way as PreserveChartFormats, but under its own element name and
    /// PreservedElements key. The element is stored as a stream rather than parsed.
    /// </summary>
    private static void PreserveFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (reader.LocalName != RecordTableEnumerator.b("", 16))
            return;
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 16), value);
    }

    /// <summary>
    /// Keeps the extension list element unchanged in PreservedElements under a fixed key, in the
    /// same way as the other Preserve methods.
    /// </summary>
    private static void PreserveExtensionList(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
            return;
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 3), value);
    }

    /// <summary>
    /// Reads the location element. The reference attribute is required and a missing one throws.
    /// The paging attributes are copied first, and then the reference text is parsed as a formula
    /// and resolved into a CellRange assigned to Location.
    /// </summary>
    private static void ReadLocation(XmlReader reader, XlsPivotTable pivotTable)
    {
        string value = null;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            value = reader.Value;
        // The reference text is needed for the range resolution below, so a missing reference
        // attribute stops the whole pivot table read with a plain Exception.
        if (value == null)
            throw new Exception(RecordTableEnumerator.b("", 4));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            pivotTable.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            pivotTable.RowsPerPage = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            pivotTable.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            pivotTable.FirstDataRow = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            pivotTable.FirstDataCol = XmlConvert.ToInt32(reader.Value);
        XlsWorkbook workbook = pivotTable.Workbook;
        // The reference goes through the worksheet reader's formula utility. Only the first parsed
        // token is used, and it must implement IRangeResolver; otherwise the as-cast gives null
        // and GetRange throws.
        FormulaUtil util = workbook.DataHolder.GetWorksheetReader().GetFormulaUtility();
        Ptg[] array = util.ParseFormulaString(value);
        IRangeResolver resolver = array[0] as IRangeResolver;
        IWorksheet worksheet = pivotTable.Worksheet;
        pivotTable.Location = (MellaRio.CellRange)resolver.GetRange(workbook, worksheet);
        // A single Read moves past the location element, which assumes it has no children.
        reader.Read();
    }

    /// <summary>
    /// Pivot field elements are matched to fields by position: the nth matching child fills
    /// InternalFields[n], so InternalFields must already hold at least as many fields as there are
    /// elements. Non-matching children are skipped whole.
    /// </summary>
    private static void ReadPivotFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        PivotTableFields pivotTable_Fields = pivotTable.InternalFields;
        XlsPivotCache xlsPivotCache = pivotTable.Cache;
        var fields = xlsPivotCache.CacheFields;
        reader.Read();
        int pivotTable_FieldIndex = 0;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                // No Read follows here, because ReadPivotField returns with the reader already on
                // the next sibling field element or on the container's end tag.
                XlsPivotField xlsPivotField = pivotTable_Fields[pivotTable_FieldIndex];
                ReadPivotField(reader, xlsPivotField, pivotTable);
                pivotTable_FieldIndex++;
            }
            else
                reader.Skip();
        }
        // Consumes the container's end tag so the dispatch loop in ReadPivotTable resumes at the
        // next sibling.
        reader.Read();
    }

    /// <summary>
    /// Copies the field attributes, then reads the optional items and auto-sort children. It then
    /// scans forward until it reaches an element or end tag whose local name and namespace match
    /// the checked pair, or the end of input, and leaves the reader on that node for
    /// ReadPivotFields.
    /// </summary>
    private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        if (field == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 11));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.Name = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.SubtotalCaption = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
        // The axis text is parsed case-sensitively by name as a PivotAxisTypes2007 member and then
        // cast to AxisTypes, so the two enums must share underlying values. An unknown name throws
        // ArgumentException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.Axis = (AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, false);
        // ReadSubtotalTypes reads its own attributes from the same element. Leaving the reader on
        // one of them is harmless, because every later MoveToAttribute call jumps by name.
        field.Subtotals = ReadSubtotalTypes(reader);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.Compact = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
        // Inverted: a true attribute value turns off ShowNewItemsOnRefresh.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
        // Besides setting ShowOutline, the mere presence of this attribute lowers an Outline or
        // Compact table layout to Tabular, whatever value it holds. For example, a Compact table
        // with this attribute set to false becomes Tabular. Because pivot fields are read after
        // the root attributes, this overrides the layout chosen there.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
            if (pivotTable.Options.RowLayout == PivotTableLayoutType.Outline || pivotTable.Options.RowLayout == PivotTableLayoutType.Compact)
                pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
        // Unlike Axis, the sort type is parsed ignoring case.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.SortType = (PivotFieldSortType)Enum.Parse(typeof(PivotFieldSortType), reader.Value, true);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.Caption = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.DataField = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
            field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
        // Leaves the attributes and moves to the first child node, which is where the items and
        // auto-sort readers look. Each of them returns false without moving the reader when it is
        // not on its own element.
        reader.Read();
        bool hasItemOptions = ReadPivotItems(reader, field);
        hasItemOptions |= ReadAutoSortScope(reader, field);
        // The extra Read runs only when one of those children was consumed; the scan loop below
        // then moves on to the field boundary.
        if (hasItemOptions)
            reader.Read();
        // XmlNodeType.None is reached only at end of input, so the loop always ends there even if
        // no boundary node matches.
        while (reader.NodeType != XmlNodeType.None)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", 11)
                && reader.NamespaceURI == RecordTableEnumerator.b("", 11))
                return;
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.LocalName == RecordTableEnumerator.b("", 11)
                && reader.NamespaceURI == RecordTableEnumerator.b("", 11))
                return;
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the auto-sort element as a raw stream on the field. The null check on the field comes
    /// after the name check, so a null field throws only when such an element is actually present.
    /// </summary>
    private static bool ReadAutoSortScope(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            return false;
        if (field == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        field.PreservedAutoSort = value;
        return true;
    }

    /// <summary>
    /// Reads each item child in document order. itemPosition counts only matching children, so it
    /// is the zero-based position of an item among the items, and ReadPivotItem records it against
    /// the item's index.
    /// </summary>
    private static bool ReadPivotItems(XmlReader reader, XlsPivotField field)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            return false;
        if (field == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        reader.Read();
        int itemPosition = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                ReadPivotItem(reader, field, itemPosition);
                itemPosition++;
            }
            // The Read after each item assumes that items are empty elements. Other nodes, such as
            // whitespace, are stepped over one node at a time.
            reader.Read();
        }
        // Consumes the items container's end tag before reporting that the element was read.
        reader.Read();
        return true;
    }

    /// <summary>
    /// Moves into the extension element. When its first node is an empty element, passes that
    /// element's attribute text to ParseShowDataAs and then steps past it.
    /// </summary>
    private static void ReadDataFieldExtension(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        reader.Read();
        if (reader.IsEmptyElement)
        {
            reader.MoveToAttribute(RecordTableEnumerator.b("", 15));
            dataField.ParseShowDataAs(reader.Value);
            reader.Read();
        }
    }

    /// <summary>
    /// Walks the children of the extension list. Matching elements go to ReadDataFieldExtension and
    /// all other nodes are skipped whole, and the final Read consumes the list's end tag.
    /// </summary>
    private static void ReadDataFieldExtensions(XmlReader reader, PivotDataField dataField)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 8))
                ReadDataFieldExtension(reader, dataField);
            else
                reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Builds one entry in the field's item map. The key comes from the index attribute and
    /// defaults to 0 when that attribute is absent. A PivotItemState is attached only when at least
    /// one state attribute is present.
    /// </summary>
    private static void ReadPivotItem(XmlReader reader, XlsPivotField field, int itemPosition)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (field == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        int itemIndex = 0;
        bool hasOptions = false;
        PivotItemState itemState = new PivotItemState();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
            itemIndex = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsSelected = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsExpanded = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsCalculated = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsHidden = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsDefault = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.Caption = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsDirty = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsEnabled = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            hasOptions = true;
            itemState.IsDefault = XmlConvert.ToBoolean(reader.Value);
        }
        // Any item that carries the type attribute is stored under key -1, whatever index it
        // declared. One specific value has a fixed suffix appended before the case-sensitive parse
        // through XLSXPivotItemType; the result is then cast to PivotItemType.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            itemIndex = -1;
            hasOptions = true;
            string value = reader.Value;
            if (value == RecordTableEnumerator.b("", 5))
                value += RecordTableEnumerator.b("", 5);
            itemState.ItemType = (PivotItemType)Enum.Parse(typeof(XLSXPivotItemType), value, false);
        }
        // Only the first item for each key is kept, and later duplicates return before anything is
        // added. For example, a second typed item would also map to -1 and is dropped, so
        // AddItemOption and ItemIndexs.Add never see the same key twice.
        if (field.ItemOptions.ContainsKey(itemIndex))
            return;
        if (hasOptions)
            field.AddItemOption(itemIndex, itemState);
        else
            field.AddItemOption(itemIndex);
        // Maps the item key to its position among the items. The report filter pass in
        // ReadPivotTable looks up ItemIndex in this map.
        field.ItemIndexs.Add(itemIndex, itemPosition);
    }

    /// <summary>
    /// Starts from Default. When the default-subtotal attribute is false, the result drops to None
    /// before any flags are added. Each present function attribute then ORs in its flag when true,
    /// or SubtotalTypes.None when false. For example, default false, sum true and count true give
    /// None | Sum | Count.
    /// </summary>
    public static SubtotalTypes ReadSubtotalTypes(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        SubtotalTypes result = SubtotalTypes.Default;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
        {
            bool hasDefaultSubtotal = XmlConvert.ToBoolean(reader.Value);
            if (!hasDefaultSubtotal)
                result = SubtotalTypes.None;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Sum, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Counta, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Average, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Max, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Min, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Product, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Count, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Stdev, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Stdevp, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Var, reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            result |= ParseSubtotalFlag(SubtotalTypes.Varp, reader.Value);
        return result;
    }

    /// <summary>
    /// Each row field child supplies a field index. -2 marks the data fields as being on rows, and
    /// any other index adds that PivotFields entry to PivotRowFields in document order. The Read
    /// after each entry assumes empty elements, and other children are skipped whole.
    /// </summary>
    private static void ReadRowFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            return;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                // When the index attribute is absent the index stays -1, and that value is then
                // used directly as a PivotFields index.
                int fieldIndex = -1;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
                    fieldIndex = XmlConvert.ToInt32(reader.Value);
                if (fieldIndex == DataFieldPosition)
                    pivotTable.ShowDataFieldInRow = true;
                else
                    pivotTable.PivotRowFields.Add(pivotTable.PivotFields[fieldIndex]);
                reader.Read();
            }
            else
                reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Row items are not modelled. The whole element is kept as a stream in RowItemsStream, and the
    /// reader moves past it.
    /// </summary>
    private static void ReadRowItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (reader.LocalName != RecordTableEnumerator.b("", 4))
            return;
        pivotTable.RowItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Records the column field indexes in document order in ColFieldsOrder as 16-bit values.
    /// Unlike rows, -2 is stored as it is. Convert.ToInt16 throws OverflowException outside -32768
    /// to 32767, and children without the attribute are stepped over.
    /// </summary>
    private static void ReadColumnFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            return;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
                    pivotTable.ColFieldsOrder.Add(Convert.ToInt16(reader.Value));
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Column items are kept unparsed as a stream in ColumnItemsStream, in the same way as row
    /// items.
    /// </summary>
    private static void ReadColumnItems(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
            return;
        pivotTable.ColumnItemsStream = ShapeParser.ReadNodeAsStream(reader);
    }

    /// <summary>
    /// Reads each page field child through ReadPageField. The Read after each one assumes empty
    /// elements, and the last Read consumes the container's end tag.
    /// </summary>
    private static void ReadPageFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
            return;
        var pivotFields = pivotTable.PivotFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 10))
                ReadPageField(reader, pivotTable);
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Page field data is written onto the shared PivotFields entry itself, which is then appended
    /// to PivotPageFields. The field index defaults to 0 when the attribute is missing. ItemIndex
    /// is assigned only when its attribute is present, so otherwise the field keeps its earlier
    /// value.
    /// </summary>
    private static void ReadPageField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        PivotTableFields pivotFields = pivotTable.PivotFields;
        XlsPivotField xlsPivotField = null;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        xlsPivotField = pivotFields[fieldIndex];
        xlsPivotField.FieldIndex = fieldIndex;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            xlsPivotField.Name = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            xlsPivotField.Cap = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            xlsPivotField.ItemIndex = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            xlsPivotField.Hierarchy = XmlConvert.ToInt32(reader.Value);
        pivotTable.PivotPageFields.Add(xlsPivotField);
    }

    private static void ReadDataFields(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        if (reader.LocalName != RecordTableEnumerator.b("", 6))
            return;
        PivotDataFields pivotFields = pivotTable.DataFields;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 6))
            {
                PivotDataField pivotDataField = ReadDataField(reader, pivotTable);
                pivotFields.Add(pivotDataField);
            }
            reader.Read();
        }
        reader.Read();
    }

    /// <summary>
    /// Builds a data field around a new XlsPivotField that wraps the cache field at the given
    /// index, rather than reusing the table's pivot field. The caption, number format, function and
    /// show-data-as settings come from attributes, and extension children are read when the element
    /// is not empty.
    /// </summary>
    private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        // Captured before any MoveToAttribute call, because IsEmptyElement is false while the
        // reader sits on an attribute, and that would send an empty element into the child loop
        // below.
        bool isEmptyElement = reader.IsEmptyElement;
        PivotCacheFieldCollection pivotCacheFields = pivotTable.Cache.CacheFields;
        string caption = null;
        SubtotalTypes function = SubtotalTypes.Default;
        int fieldIndex = 0;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            fieldIndex = XmlConvert.ToInt32(reader.Value);
        XlsPivotField field = new XlsPivotField(pivotCacheFields.GetField(fieldIndex), pivotTable);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            caption = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            function = (SubtotalTypes)Enum.Parse(typeof(PivotSubtotalTypes2007), reader.Value, false);
        PivotDataField dataField = new PivotDataField(caption, function, field);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            dataField.ShowDataAs = dataField.ParseShowDataAs(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
            dataField.BaseField = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
        {
            int num = 0;
            // Non-numeric or out-of-range base item text falls back to 0 instead of throwing. For
            // example, "abc" or "99999999999" both give BaseItem 0.
            if (int.TryParse(reader.Value, out num))
                dataField.BaseItem = num;
            else
                dataField.BaseItem = 0;
        }
        // For empty elements the reader is left on an attribute, and the Read in ReadDataFields
        // moves on. For non-empty ones, extension children are read, other nodes are skipped, and
        // the end tag is consumed here.
        if (!isEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 18))
                    ReadDataFieldExtensions(reader, dataField);
                else
                    reader.Skip();
            }
            reader.Read();
        }
        return dataField;
    }

    /// <summary>
    /// Reads each conditional format child into PivotConditionalFormats in document order. Other
    /// nodes are skipped whole, and the last Read consumes the container's end tag.
    /// </summary>
    private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            return;
        PivotConditionalFormatCollection pivotConditionalFormats = pivotTable.PivotConditionalFormats;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                PivotConditionalFormat format = ReadConditionalFormat(reader, pivotTable);
                pivotConditionalFormats.Add(format);
            }
            else
                reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Reads the priority, scope and top-N type, then the optional extension list and pivot areas
    /// children. The final Read steps past either the empty element itself or, when it had
    /// children, its end tag.
    /// </summary>
    private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        bool isEmptyElement = reader.IsEmptyElement;
        PivotConditionalFormat format = new PivotConditionalFormat();
        string attr;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            format.Priority = XmlConvert.ToInt32(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            // The scope is compared in lower case, so "Data" and "data" are treated alike. Any
            // unrecognised text gets the same scope as "selection".
            attr = reader.Value.ToLower();
            if (attr == "data")
                format.Scope = ConditionalFormatScope.DataFields;
            else if (attr == "intersect")
                format.Scope = ConditionalFormatScope.Intersections;
            else if (attr == "selection")
                format.Scope = ConditionalFormatScope.Selections;
            else
                format.Scope = ConditionalFormatScope.Selections;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            // A missing or unrecognised top-N value both give ConditionalTopNType.None.
            attr = reader.Value.ToLower();
            if (attr == "all")
                format.TopType = ConditionalTopNType.All;
            else if (attr == "col")
                format.TopType = ConditionalTopNType.Column;
            else if (attr == "row")
                format.TopType = ConditionalTopNType.Row;
            else
                format.TopType = ConditionalTopNType.None;
        }
        else
            format.TopType = ConditionalTopNType.None;

        if (!isEmptyElement)
        {
            reader.Read();
            // Children are processed only while the reader sits on an element node, so the loop
            // ends at the format's end tag or at any non-element node such as whitespace.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "extLst")
                {
                    // A new settings list replaces any earlier one before the extensions are read
                    // into it.
                    format.ExtendedReaderSet = new PivotFieldSettingsList();
                    ReadConditionalFormatExtensions(reader, format);
                }
                else if (reader.LocalName == "pivotAreas")
                {
                    // The pivot areas child is kept as a raw stream on the format rather than
                    // parsed.
                    Stream readXmlTag = ShapeParser.ReadNodeAsStream(reader);
                    format.PivotAreasStream = readXmlTag;
                    reader.Skip();
                }
                else
                    reader.Skip();
            }
        }
        reader.Read();
        return format;
    }

    /// <summary>
    /// Reads each matching extension child into a single PivotFieldSettings instance through
    /// PivotCacheXmlReader.ReadPivotAreaSettings and adds that instance to the format's list. Other
    /// nodes are skipped, and the end tag is consumed.
    /// </summary>
    private static void ReadConditionalFormatExtensions(XmlReader reader, PivotConditionalFormat format)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            return;
        PivotFieldSettingsList readerSet = format.ExtendedReaderSet;
        PivotFieldSettings extLst = new PivotFieldSettings(null);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                PivotCacheXmlReader.ReadPivotAreaSettings(reader, extLst);
                readerSet.Add(extLst);
            }
            else
                reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Keeps the hierarchies element as a stream in PreservedElements. It returns without reading
    /// anything when the name differs or PreservedElements is null. MoveToElement makes sure the
    /// capture starts from the element node and not from an attribute.
    /// </summary>
    private static void PreserveHierarchies(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (reader.LocalName != RecordTableEnumerator.b("", 14))
            return;
        if (pivotTable.PreservedElements == null)
            return;
        reader.MoveToElement();
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 14), value);
    }

    /// <summary>
    /// Reads the style element's attributes. A style name that is a defined PivotBuiltInStyles
    /// member sets BuiltInStyle, and any other name is kept as CustomTableStyleName. The final Read
    /// assumes that the style element has no children.
    /// </summary>
    private static void ReadStyleInfo(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            string name = reader.Value;
            // Enum.IsDefined is case-sensitive, so a built-in name written in a different case is
            // stored as a custom style name instead.
            if (Enum.IsDefined(typeof(PivotBuiltInStyles), name))
                pivotTable.BuiltInStyle = (PivotBuiltInStyles)Enum.Parse(typeof(PivotBuiltInStyles), name, false);
            else
                pivotTable.CustomTableStyleName = name;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            pivotTable.ShowRowHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            pivotTable.ShowColHeaderStyle = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            pivotTable.ShowRowStripes = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            pivotTable.ShowColStripes = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
            pivotTable.ShowLastCol = XmlConvert.ToBoolean(reader.Value);
        reader.Read();
    }

    /// <summary>
    /// Works the same way as PreserveHierarchies, but for the filters element and its own
    /// PreservedElements key.
    /// </summary>
    private static void PreserveFilters(XmlReader reader, XlsPivotTable pivotTable)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
            return;
        if (pivotTable.PreservedElements == null)
            return;
        reader.MoveToElement();
        Stream value = ShapeParser.ReadNodeAsStream(reader);
        pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", 10), value);
    }

    /// <summary>
    /// Returns the given flag when the text parses as true ("true" or "1") and None when it parses
    /// as false. Any other text makes XmlConvert.ToBoolean throw FormatException.
    /// </summary>
    public static SubtotalTypes ParseSubtotalFlag(SubtotalTypes subtotal, string value)
    {
        if (XmlConvert.ToBoolean(value))
            return subtotal;
        return SubtotalTypes.None;
    }

    /// <summary>
    /// Orders entries by SortKey and breaks ties by SortIndex, so equal keys keep their original
    /// index order. Comparing with null or with a non-SortEntry object returns 1, which places this
    /// entry after it.
    /// </summary>
    private class SortEntry : IComparable
    {
        public object SortKey;
        public int SortIndex;
        public IComparer Comparer = new SafeComparer();

        public int CompareTo(object obj)
        {
            SortEntry other = obj as SortEntry;
            int result = 1;
            if (other != null)
            {
                result = Comparer.Compare(SortKey, other.SortKey);
                if (result == 0)
                    result = Comparer.Compare(SortIndex, other.SortIndex);
            }
            return result;
        }

        /// <summary>
        /// Wraps Comparer&lt;object&gt;.Default, which throws ArgumentException when neither value
        /// implements IComparable, and replaces that failure with an ordering based on hash codes.
        /// </summary>
        internal class SafeComparer : IComparer
        {
            private IComparer defaultComparer = System.Collections.Generic.Comparer<object>.Default;

            public int Compare(object x, object y)
            {
                int result;
                try
                {
                    result = defaultComparer.Compare(x, y);
                }
                catch
                {
                    // The fallback orders by hash code difference. For example, hash codes 10 and
                    // 4 give 6, which places x after y.
                    result = x.GetHashCode() - y.GetHashCode();
                }
                return result;
            }
        }
    }
}
