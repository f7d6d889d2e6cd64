/*
 * Reads the XML of a pivot cache definition into an XlsPivotCache by walking one forward-only
 * XmlReader through the element's attributes and then its children. ReadPivotCacheDefinition fills
 * the cache's top-level properties from attributes. It then dispatches each child by local name,
 * through a lookup table built on first use, to readers for the source, the cache fields and
 * calculated items, or to handlers that keep an element verbatim as a stream in PreservedElements.
 * The dispatch loop moves the reader forward only in its default branch, so it depends on each
 * handler to advance the reader. Cache records are read separately through ReadCacheItemsRoot,
 * which turns each record into one byte per field by looking up item positions in the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// This class parses xml of pivot cache defenition.
/// </summary>
internal class PivotCacheXmlReader
{
    /// <summary>
    /// Entry point; expects the reader on the cache definition element. relationID receives the
    /// namespaced id attribute when present and null otherwise. When the workbook's Options equal
    /// DoNotParsePivotTable, the whole element is captured as a stream and nothing else is parsed.
    /// </summary>
    public static void ReadPivotCacheDefinition(XmlReader reader, XlsPivotCache cache, IWorkbook workbook, string path, RelationsCollection relations, out string relationID)
    {
        // All three arguments are checked before the reader moves, so a null argument leaves the
        // reader where it was.
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));

        // The out parameter must be assigned on every path, including the early return below.
        relationID = null;
        // The as-cast yields null for an IWorkbook that is not an XlsWorkbook, and the next
        // statement dereferences the result, so callers pass an XlsWorkbook here.
        XlsWorkbook xlsWorkbook = workbook as XlsWorkbook;

        // In this mode the element is captured through ShapeParser.ReadNodeAsStream and appended
        // to PreservesPivotCache, skipping all attribute and child parsing.
        if (xlsWorkbook.Options == ExcelParseOptions.DoNotParsePivotTable)
        {
            xlsWorkbook.PreservesPivotCache.Add(ShapeParser.ReadNodeAsStream(reader));
            return;
        }

        // The two-argument MoveToAttribute matches the id attribute only within the given
        // namespace; the value goes both onto the cache and into the out parameter.
        if (reader.MoveToAttribute("id", RecordTableEnumerator.DecodeString("", 11)))
        {
            cache.RelationId = reader.Value;
            relationID = reader.Value;
        }

        // This attribute is a serial date number converted by UtilityMethods.DoubleToDate. A later
        // attribute below also writes RefreshDate, so when both are present the later value is the
        // one kept.
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 11)))
        {
            double numDate = XmlConvert.ToDouble(reader.Value);
            cache.RefreshDate = UtilityMethods.DoubleToDate(numDate);
        }

        // ReadBool and ReadInt return false and 0 for an absent attribute, so each of these
        // properties is assigned on every call even when the XML omits the attribute.
        cache.IsBackgroundQuery = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.CreatedVersion = ReadInt(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.EnableRefresh = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.IsInvalidData = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.MinRefreshableVersion = ReadInt(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.IsOptimizedCache = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));

        // RefreshedBy is only assigned when the attribute exists; otherwise it keeps whatever
        // value the cache already held.
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 11)))
        {
            cache.RefreshedBy = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 11)))
        {
            // FromOADate counts the whole part as days and the fraction as the time of day, so a
            // fraction of .5 adds twelve hours to the date.
            double oaDate = XmlConvert.ToDouble(reader.Value);
            cache.RefreshDate = DateTime.FromOADate(oaDate);
        }

        cache.RefreshedVersion = ReadInt(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.IsRefreshOnLoad = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        // Unlike the neighbouring flags, this one defaults to true when the attribute is missing.
        cache.IsSaveData = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11), true);
        cache.SupportAdvancedDrill = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.IsSupportSubQuery = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));
        cache.IsUpgradeOnRefresh = ReadBool(reader, RecordTableEnumerator.DecodeString("", 11));

        // Moves from the start tag, where the reader may still sit on an attribute, to the first
        // child node examined by the loop.
        reader.Read();

        // Runs until the first end tag at this level. Whitespace nodes have an empty LocalName,
        // find no table entry and fall to the default Skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            int index = -1;

            if (localName != null)
            {
                // The table is built once and kept in the shared LookupTables.LookupTable006. It
                // maps nine child names to indexes 0 to 8, and the switch below dispatches on
                // those indexes.
                if (LookupTables.LookupTable006 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(9);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 0);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 1);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 2);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 3);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 4);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 5);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 6);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 7);
                    table.Add(RecordTableEnumerator.DecodeString("", 11), 8);
                    LookupTables.LookupTable006 = table;
                }

                // TryGetValue leaves index at 0 on a miss, so it is reset to -1 to reach the
                // default branch instead of case 0.
                if (!LookupTables.LookupTable006.TryGetValue(localName, out index))
                    index = -1;
            }

            switch (index)
            {
                case 0:
                    // Reads the source description and resolves SourceRange where the source
                    // allows it.
                    ReadCacheSource(reader, cache, workbook, relations);
                    break;
                case 1:
                    // Fields are appended in document order, so a field's index in CacheFields is
                    // its position among the cacheField elements.
                    ReadCacheFields(reader, cache);
                    break;
                case 2:
                    // Calculated items are looked up in cache.CacheFields, so only fields already
                    // read by case 1 can be found.
                    ReadCalculatedItems(reader, cache.CacheFields);
                    break;
                case 3:
                    // Cases 3 to 7 keep their elements unparsed; each handler stores the node
                    // under its own key in PreservedElements.
                    PreserveElementA(reader, cache);
                    break;
                case 4:
                    PreserveElementB(reader, cache);
                    break;
                case 5:
                    PreserveElementC(reader, cache);
                    break;
                case 6:
                    PreserveElementD(reader, cache);
                    break;
                case 7:
                    PreserveElementE(reader, cache);
                    break;
                case 8:
                    // WriteNode with false copies the current node and its subtree without default
                    // attributes and leaves the reader on the following node. The stream is handed
                    // over without rewinding, so its Position is at its end.
                    MemoryStream extStream = new MemoryStream();
                    XmlWriter writer = UtilityMethods.CreateWriter(extStream, Encoding.UTF8);
                    writer.WriteNode(reader, false);
                    writer.Flush();
                    cache.ExtStream = extStream;
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Resolves a relation by id from relations and asks the workbook's DataHolder for a reader
    /// over its target part, relative to parentPath. The resolved part path comes back through
    /// path.
    /// </summary>
    private static XmlReader CreateRelationReader(string relationID, string parentPath, XlsWorkbook workbook, RelationsCollection relations, out string path)
    {
        if (relationID == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        if (relations == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));

        NamedFlag relation = relations[relationID];
        relation.GetKey();
        return workbook.DataHolder.CreateRelationReader(relation, parentPath, out path);
    }

    /// <summary>
    /// Sets SourceType from one attribute through ParseDataSourceType and hands the reader to the
    /// reader for that source kind. If the attribute is absent, SourceType keeps the value the
    /// cache already had.
    /// </summary>
    private static void ReadCacheSource(XmlReader reader, XlsPivotCache cache, IWorkbook workbook, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 11));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 11)))
        {
            cache.SourceType = ParseDataSourceType(reader.Value);
        }

        // Worksheet and scenario sources first step into the child element. The external and
        // consolidation readers instead capture the current element as a stream.
        DataSourceType type = cache.SourceType;
        switch (type)
        {
            case DataSourceType.Worksheet:
                reader.Read();
                ReadWorksheetSource(reader, cache, workbook, relations);
                break;
            case DataSourceType.ExternalData:
                ReadExternalSource(reader, cache, workbook, relations);
                break;
            case DataSourceType.Consolidation:
                ReadConsolidationSource(reader, cache, workbook, relations);
                break;
            case DataSourceType.ScenarioPivotTable:
                reader.Read();
                break;
        }

        // Returns from any attribute to its owning element so that LocalName below names an
        // element rather than an attribute.
        reader.MoveToElement();

        // If the reader sits on the node named by this string, one more Read steps past it so that
        // the dispatch loop sees the next sibling.
        if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11))
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Keeps the consolidation element whole under its key in PreservedElements, with no range
    /// parsing. When PreservedElements is null, the method returns without moving the reader.
    /// </summary>
    private static void ReadConsolidationSource(XmlReader reader, XlsPivotCache cache, IWorkbook workbook, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 17));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 17));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 17), stream);
        }
    }

    /// <summary>
    /// Expects the reader on the worksheet source child. It sets SourceRange by one of three
    /// routes, chosen in priority order: a namespaced relation id (element preserved), a defined
    /// name from workbook.Names, or a reference formula resolved against a sheet looked up by name.
    /// </summary>
    private static void ReadWorksheetSource(XmlReader reader, XlsPivotCache cache, IWorkbook workbook, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));

        XlsWorkbook xlsWorkbook = workbook as XlsWorkbook;
        IXLSRange range = null;
        string relationID = null;
        string refersTo = null;
        string name = null;
        string sheetName = null;

        // The id is matched in a specific namespace, while the other attributes here are matched
        // without one.
        if (reader.MoveToAttribute("id", RecordTableEnumerator.DecodeString("", 0)))
        {
            relationID = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0)))
        {
            refersTo = reader.Value;
        }

        if (reader.MoveToAttribute("name"))
        {
            name = reader.Value;
        }

        if (reader.MoveToAttribute("sheet"))
        {
            sheetName = reader.Value;
        }

        // A relation id wins over a name, and a name wins over the reference/sheet pair, so only
        // one branch runs.
        bool hasRelation = relationID != null;
        bool hasName = name != null;

        if (hasRelation)
        {
            cache.RelationId = relationID;
            // The relation object is kept on the cache alongside the preserved element, and range
            // stays null on this route.
            cache.PreservedExtenalRelation = relations[relationID];
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 0), stream);
        }
        else if (hasName)
        {
            // When the lookup yields null, range stays null but RangeName is still recorded.
            INamedRange namedRange = workbook.Names[name];
            if (namedRange != null)
            {
                range = namedRange.RefersToRange;
            }
            cache.RangeName = name;
        }
        else
        {
            // The reference text is tokenised by the workbook's FormulaUtil, and only the first
            // token is used, cast to IRangeResolver. A plain area reference such as A1:D20 is
            // expected to produce one area token.
            FormulaUtil formulaUtil = xlsWorkbook.DataHolder.GetWorkbook().FormulaUtil;
            Ptg[] ptgs = formulaUtil.ParseFormulaString(refersTo);
            IRangeResolver resolver = ptgs[0] as IRangeResolver;
            IWorksheet sheet = workbook.Worksheets[sheetName];

            // If no worksheet is found for sheetName, the element is preserved as a stream instead
            // of being resolved to a range.
            if (sheet != null)
            {
                range = resolver.GetRange(workbook, sheet);
            }
            else
            {
                reader.MoveToElement();
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 0), stream);
            }
        }

        // SourceRange is assigned on every route, so it becomes null whenever the range was
        // preserved or not found.
        cache.SourceRange = range;

        // After a preserved stream the reader may already be on a closing tag; otherwise one Read
        // steps off the element.
        if (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Like the consolidation reader, keeps the external source element whole under its own key,
    /// and returns without moving the reader if PreservedElements is null.
    /// </summary>
    private static void ReadExternalSource(XmlReader reader, XlsPivotCache cache, IWorkbook workbook, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 14), stream);
        }
    }

    /// <summary>
    /// Expects the reader on the fields collection element and throws XmlException if the name
    /// differs. It creates one XlsPivotCacheField for each cacheField child, in document order, and
    /// ends past the closing tag.
    /// </summary>
    private static void ReadCacheFields(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 5));

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 5))
            throw new XmlException(RecordTableEnumerator.DecodeString("", 5));

        // A self-closing collection has no fields; one Read moves past it and the cache gets no
        // fields.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        // The EOF test stops the loop on truncated input, where no end tag would ever be reached.
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Other elements are stepped over one node at a time by the Read below, so their
                // children are also visited by this loop.
                if (reader.LocalName == "cacheField")
                {
                    XlsPivotCacheField field = new XlsPivotCacheField();
                    ReadCacheField(reader, field, cache);
                    // AddField runs after ReadCacheField, so while a field is being read,
                    // CacheFields.Count equals that field's future index; ReadFieldGroupInfo
                    // relies on this.
                    cache.CacheFields.AddField(field);
                }
                reader.Read();
            }
            else
            {
                reader.Read();
            }
        }

        // Steps past the collection's closing tag so that the dispatch loop sees the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Fills one field from its attributes. For a non-empty element it then reads the shared items
    /// child and the group info child; each of those readers returns without reading when the
    /// reader is not on its element.
    /// </summary>
    private static void ReadCacheField(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (field == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));

        if (reader.MoveToAttribute("name"))
        {
            field.Name = reader.Value;
        }

        // Defaults to false when the attribute is absent.
        field.IsDataBaseField = ReadBool(reader, RecordTableEnumerator.DecodeString("", 0));

        if (reader.MoveToAttribute("formula"))
        {
            field.Formula = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0)))
        {
            // XmlConvert.ToInt16 throws OverflowException for values outside -32768 to 32767.
            field.NumFormatIndex = XmlConvert.ToInt16(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0)))
        {
            field.Caption = reader.Value;
        }

        // ReadInt repeats the same attribute lookup, so the outer test only decides whether
        // Hierarchy is assigned at all.
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0)))
        {
            field.Hierarchy = ReadInt(reader, RecordTableEnumerator.DecodeString("", 0));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0)))
        {
            field.Level = ReadInt(reader, RecordTableEnumerator.DecodeString("", 0));
        }

        // IsEmptyElement is false on an attribute node, so the reader must return to the element
        // before the test.
        reader.MoveToElement();

        // A self-closing field has no children; the caller's Read moves past it.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        ReadSharedItems(reader, field);
        ReadFieldGroupInfo(reader, field, cache);

        // Unless the reader has reached the node named by this string, Skip discards the current
        // node and its subtree.
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 0))
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Returns without moving when the reader is not on the expected element. Otherwise it combines
    /// six boolean attributes into a PivotDataType flag set. It then converts each child item
    /// according to its element name and appends it with AddSharedItem.
    /// </summary>
    private static void ReadSharedItems(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (field == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 3));

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 3))
            return;

        // Starts with no flags, and each attribute that reads true ORs in one flag; for example,
        // number and integer both true give Number | Integer.
        PivotDataType dataType = default(PivotDataType);

        bool containsBlank = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsBlank)
            dataType |= PivotDataType.Blank;

        bool containsNumber = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsNumber)
            dataType |= PivotDataType.Number;

        bool containsDate = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsDate)
            dataType |= PivotDataType.Date;

        bool containsString = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsString)
            dataType |= PivotDataType.String;

        bool containsInteger = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsInteger)
            dataType |= PivotDataType.Integer;

        bool containsLongText = ReadBool(reader, RecordTableEnumerator.DecodeString("", 3));
        if (containsLongText)
            dataType |= PivotDataType.LongText;

        field.DataType = dataType;
        reader.MoveToElement();

        // For a self-closing element the reader stays put; the name test below then skips the
        // loop, and the final Read moves past it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
        }

        // value is declared outside the loop and is overwritten only when the attribute exists, so
        // an item without it gets the last value read.
        string value = null;
        field.IsParsed = false;

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 3))
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // LocalName is captured before MoveToAttribute, because after that call LocalName
                // would name the attribute rather than the item element.
                string localName = reader.LocalName;

                if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 3)))
                {
                    value = reader.Value;
                    field.IsParsed = true;
                }

                if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    // The flag test compares the string form of DataType with the string form of
                    // PivotDataType.Integer. When the test matches, the value is parsed as Int32;
                    // otherwise it is parsed as a double.
                    if (field.DataType.ToString().Contains(PivotDataType.Integer.ToString()))
                    {
                        // XmlConvert.ToInt32 throws FormatException for fractional text such as
                        // 2.5.
                        int intValue = XmlConvert.ToInt32(value);
                        field.AddSharedItem(intValue);
                    }
                    else
                    {
                        double numeric = XmlConvert.ToDouble(value);
                        field.AddSharedItem(numeric);
                    }
                }
                else if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    field.AddSharedItem(value);
                }
                else if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    // reader.Value is the attribute's value when MoveToAttribute above succeeded.
                    // Unspecified mode applies no time-zone conversion.
                    DateTime date = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
                    field.AddSharedItem(date);
                }
                else if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    bool boolValue = XmlConvert.ToBoolean(value);
                    field.AddSharedItem(boolValue);
                }
                else if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    // This kind of item carries no value: null is stored and the field is marked
                    // parsed.
                    field.IsParsed = true;
                    field.AddSharedItem(null);
                }
                else if (localName == RecordTableEnumerator.DecodeString("", 3))
                {
                    field.AddSharedItem(value);
                }

                // Read from an attribute moves to the node after its element, which is the next
                // item or the closing tag.
                reader.Read();
            }
        }

        // Steps past the shared items' closing tag, or past the self-closing element.
        reader.Read();
    }

    /// <summary>
    /// Returns without moving unless the reader is on the group element. It reads the parent group
    /// index (fld) and a base field index, then builds a FieldGroupInfo. Finally it reads, when
    /// present and in this order, the integer index list, the range parameters and the string group
    /// items.
    /// </summary>
    public static void ReadFieldGroupInfo(XmlReader reader, XlsPivotCacheField field, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 3))
            return;

        // The cache check comes after the name check, so a null cache is only an error when group
        // info is present.
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 3));

        XlsPivotCacheField baseField = null;
        int parentFeildGroupIndex = -1;
        int baseIndex = -1;

        if (reader.MoveToAttribute("fld"))
        {
            parentFeildGroupIndex = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 3)))
        {
            baseIndex = XmlConvert.ToInt32(reader.Value);
            // Fields are added only after being read, so an index equal to Count names the field
            // being read now. With fields 0 to 2 stored, a base index of 3 means this field
            // itself.
            if (baseIndex != cache.CacheFields.Count)
                baseField = cache.CacheFields.GetField(baseIndex);
            else
                baseField = field;
        }

        if (parentFeildGroupIndex != -1)
        {
            // With a parent index but no base index, the field only records ParentFeildGroupIndex.
            // One Read steps off the element, and no FieldGroupInfo is built.
            if (baseIndex == -1)
            {
                field.ParentFeildGroupIndex = parentFeildGroupIndex;
                reader.Read();
                return;
            }

            field.FieldGroup = new FieldGroupInfo(baseField, parentFeildGroupIndex);
        }
        else
        {
            // Without a parent index, baseField is still null when the base attribute was absent.
            field.FieldGroup = new FieldGroupInfo(baseField);
        }

        reader.Read();

        // ReadFieldGroupParameters writes into field.FieldGroup, so it must run after FieldGroup
        // is assigned above. Each list reader returns null when the reader is not on its element.
        int[] groupItems = ReadIntegerList(reader, field);
        ReadFieldGroupParameters(reader, field);
        string[] stringGroupItems = ReadStringList(reader, field);

        // Both lists present: they are set together; otherwise only the string list is passed, and
        // it may itself be null.
        if (groupItems != null && stringGroupItems != null)
        {
            field.FieldGroup.Set(groupItems, stringGroupItems);
        }
        else
        {
            field.FieldGroup.Set(stringGroupItems);
        }

        // Two further Reads advance past the end of the group content before control returns to
        // ReadCacheField.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// Collects the attribute of each x child as an index until the first end tag, then steps past
    /// it. Returns null without moving when the reader is not on the list element.
    /// </summary>
    public static int[] ReadIntegerList(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 6))
            return null;

        List<int> fieldList = new List<int>();

        // No Read precedes the loop, so the first pass is on the list element itself, which is not
        // an x element and is just stepped over.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "x" && reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 6)))
            {
                // XmlConvert.ToByte limits each index to 0 to 255; text such as 256 throws
                // OverflowException.
                fieldList.Add(XmlConvert.ToByte(reader.Value));
            }
            reader.Read();
        }

        reader.Read();

        return fieldList.ToArray();
    }

    /// <summary>
    /// Unlike ReadIntegerList, this steps into the children first and stops on the closing tag
    /// without passing it, leaving that tag for the caller.
    /// </summary>
    public static string[] ReadStringList(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 10))
            return null;

        reader.Read();

        List<string> stringGrpItems = new List<string>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "s" && reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 10)))
            {
                stringGrpItems.Add(reader.Value);
            }
            reader.Read();
        }

        // An element without matching s items yields an empty array rather than null.
        return stringGrpItems.ToArray();
    }

    /// <summary>
    /// Applies the range settings to the field's existing FieldGroup, calling each setter only when
    /// its attribute is present, then steps off the element with one Read.
    /// </summary>
    public static void ReadFieldGroupParameters(XmlReader reader, XlsPivotCacheField field)
    {
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 12))
            return;

        FieldGroupInfo group = field.FieldGroup;

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetAutoStart(XmlConvert.ToBoolean(reader.Value));

        // Convert.ToDateTime parses with the current culture, unlike the XmlConvert calls used for
        // the other values.
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetStartDate(Convert.ToDateTime(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetStartNumber(XmlConvert.ToDouble(reader.Value));

        // groupBy is matched case-insensitively against PivotFieldGroupType; unknown text makes
        // Enum.Parse throw ArgumentException.
        if (reader.MoveToAttribute("groupBy"))
            group.SetGroupBy((PivotFieldGroupType)Enum.Parse(typeof(PivotFieldGroupType), reader.Value, true));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetGroupInterval(XmlConvert.ToDouble(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetEndDate(Convert.ToDateTime(reader.Value));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
            group.SetEndNumber(XmlConvert.ToDouble(reader.Value));

        reader.Read();
    }

    /// <summary>
    /// Starts reading records with an index of 0.
    /// </summary>
    public static void ReadCacheItemsRoot(XmlReader reader, XlsPivotCache cache)
    {
        int index = 0;
        ReadCacheItems(reader, cache, index);
    }

    /// <summary>
    /// Reads each r child of the current element as one record. Other children are skipped with
    /// their subtrees, and the loop stops at the collection's end tag or at EOF.
    /// </summary>
    public static void ReadCacheItems(XmlReader reader, XlsPivotCache cache, int index)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));

        // Moves from the collection's start tag to its first child.
        reader.Read();

        // The count is computed once, so every record gets the same byte length.
        int fieldsCount = cache.CacheFields.CountCalculatedFields();

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.LocalName == "r")
            {
                ReadRecordValues(reader, cache, index, fieldsCount);
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Turns one record into one byte per field, in order. Error values (e) are stored as their own
    /// number; other kinds are stored as the byte returned by cache.GetItemIndex for that field
    /// position and value.
    /// </summary>
    public static byte[] ReadRecordValues(XmlReader reader, XlsPivotCache cache, int index, int count)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 17));

        int counter = 0;
        string value = null;
        // The length comes from the caller's count; values beyond it are read but not stored.
        byte[] record = new byte[count];

        reader.Read(); // Go To next tag...

        string localName;

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            localName = reader.LocalName;

            // value keeps the previous item's text when the v attribute is missing; the m case
            // does not use it.
            if (reader.MoveToAttribute("v"))
                value = reader.Value;

            // Once count values are stored, further children are passed over without being
            // counted.
            if (counter >= record.Length)
            {
                reader.Read();
                continue;
            }

            // Other element names leave the slot at 0 but still use it up, because counter
            // increases after the switch.
            switch (localName)
            {
                case "e":
                    {
                        uint tu84 = XmlConvert.ToUInt32(value);
                        // The cast keeps only the low eight bits, so 300 is stored as 44.
                        record[counter] = (byte)tu84;
                    }
                    break;
                case "n":
                    {
                        double ti8t = XmlConvert.ToDouble(value);
                        // GetItemIndex returns a byte, so each field is addressed through at most
                        // 256 positions.
                        record[counter] = cache.GetItemIndex(counter, ti8t);
                        break;
                    }
                case "s":
                    {
                        record[counter] = cache.GetItemIndex(counter, value);
                    }
                    break;
                case "d":
                    {
                        // reader.Value is the v attribute's text when that attribute was found
                        // above.
                        DateTime tt70 = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Unspecified);
                        record[counter] = cache.GetItemIndex(counter, tt70);
                    }
                    break;
                case "b":
                    {
                        bool tr35 = XmlConvert.ToBoolean(value);
                        record[counter] = cache.GetItemIndex(counter, tr35);
                        break;
                    }
                case "m":
                    {
                        record[counter] = cache.GetItemIndex(counter, null);
                    }
                    break;
            }
            counter++;
            // Read from the attribute or element moves on to the next value or to the record's
            // closing tag.
            reader.Read();
        }
        return record;
    }

    /// <summary>
    /// Returns without moving unless the reader is on the expected element. For each matching child
    /// it builds a PivotCacheFieldEntry from the pivot area that follows and adds it to a cache
    /// field's CalculatedItems.
    /// </summary>
    private static void ReadCalculatedItems(XmlReader reader, PivotCacheFieldCollection fields)
    {
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 12))
            return;

        if (fields == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));

        reader.Read();

        string columnName = null;
        int fieldIndex = -1;
        // cacheField starts as field 0 and changes only through the name or position lookups
        // below. An entry carrying an index attribute reuses the current cacheField.
        XlsPivotCacheField cacheField = fields.GetField(0);

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.LocalName == RecordTableEnumerator.DecodeString("", 12))
            {
                // This ReadInt parses unsigned text, so -1 comes only from an absent attribute.
                fieldIndex = ReadInt(reader, RecordTableEnumerator.DecodeString("", 12), -1);

                // columnName is kept across entries, so an entry without this attribute reuses the
                // previous text.
                if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 12)))
                {
                    columnName = reader.Value;
                }

                if (fieldIndex == -1)
                {
                    // GetName reduces the text to a field name, and the found field's Index
                    // replaces fieldIndex.
                    string name = GetName(columnName);
                    cacheField = fields.GetField(name);
                    fieldIndex = cacheField.Index;
                }

                PivotCacheFieldEntry entry = new PivotCacheFieldEntry(cacheField);
                PivotFieldSettings settings = entry.FieldSettings();

                if (columnName != null)
                {
                    entry.FieldName(columnName);
                }

                // Consumes the pivot area and its references, filling settings.Items() with the
                // references read.
                ReadPivotAreaSettings(reader, settings);

                if (fieldIndex == -1)
                {
                    // Uses the first reference's Position as the field index; Items() must hold at
                    // least one reference here.
                    int position = settings.Items()[0].Position;
                    cacheField = fields.GetField(position);
                    entry.ItemIndex(position);
                }

                cacheField.CalculatedItems.Add(entry);
                // Steps past the entry so that the loop sees the next sibling or the closing tag.
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// If the reader is not yet on the pivot area element, one Read steps onto it. The method then
    /// copies its attributes into settings and reads the references list, ending with one Read past
    /// the area.
    /// </summary>
    internal static void ReadPivotAreaSettings(XmlReader reader, PivotFieldSettings settings)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (settings == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 2))
        {
            reader.Read();
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 2)))
        {
            // Enum.Parse boxes a PivotAxisTypes2007 value, and the cast unboxes it as AxisTypes.
            // That succeeds only when both enums share an underlying type, and it keeps the
            // numeric value, not the name.
            settings.Axis((AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, true));
        }

        settings.IsSelected(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2)));
        settings.IsCollapsed(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2)));
        // Position and ItemCount fall back to -1 when their attributes are absent.
        settings.Position(ReadInt(reader, RecordTableEnumerator.DecodeString("", 2), -1));
        settings.ItemCount(ReadInt(reader, RecordTableEnumerator.DecodeString("", 2), -1));
        settings.IsVisible(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2)));
        settings.IsFiltered(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2)));
        settings.IsSorted(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2)));
        // Expanded and data-field flags default to true, unlike the other flags, which default to
        // false.
        settings.IsExpanded(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2), true));
        settings.IsDataField(ReadBool(reader, RecordTableEnumerator.DecodeString("", 2), true));

        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 2)))
        {
            // ignoreCase is false here, so the area type must match the enum name's casing
            // exactly.
            settings.AreaType((PivotAreaType)Enum.Parse(typeof(PivotAreaType), reader.Value, false));
        }

        reader.Read();
        ReadReferences(reader, settings);
        reader.Read();
    }

    /// <summary>
    /// Steps into the references list and turns each matching child into a SubtotalOptions added to
    /// settings.Items(). Other children are skipped whole, and the final Read passes the list's
    /// closing tag.
    /// </summary>
    private static void ReadReferences(XmlReader reader, PivotFieldSettings settings)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (settings == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 15));

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.LocalName == RecordTableEnumerator.DecodeString("", 15))
            {
                SubtotalOptions reference = new SubtotalOptions();
                ReadReference(reader, reference);
                settings.Items().Add(reference);
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Reads one reference's position (default -1), subtotal types and flags. For a non-empty
    /// element it collects each child's integer into Indices, leaving the reader on the reference's
    /// closing tag for the caller's Read.
    /// </summary>
    private static void ReadReference(XmlReader reader, SubtotalOptions reference)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reference == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));

        reference.Position = ReadInt(reader, RecordTableEnumerator.DecodeString("", 14), -1);
        reference.SubtotalType = PivotTableReader.ReadSubtotalTypes(reader);
        reference.IsEnabled = ReadBool(reader, RecordTableEnumerator.DecodeString("", 14));
        reference.IsHidden = ReadBool(reader, RecordTableEnumerator.DecodeString("", 14));
        reference.IsCustom = ReadBool(reader, RecordTableEnumerator.DecodeString("", 14));
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();

        // Only the first child's name is checked; later children are read without a name check.
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 14))
            throw new XmlException(RecordTableEnumerator.DecodeString("", 14));

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // This ReadInt returns 0 for a child without the attribute, so such a child adds index
            // 0.
            int itemIndex = ReadInt(reader, RecordTableEnumerator.DecodeString("", 14));
            reference.Indices.Add(itemIndex);
            reader.Read();
        }
    }

    /// <summary>
    /// Stores the matching element as a stream under the same key it matches on. It returns without
    /// moving the reader when the name differs or PreservedElements is null.
    /// </summary>
    private static void PreserveElementA(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 15))
            return;

        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 15));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 15), stream);
        }
    }

    /// <summary>
    /// Same pattern as PreserveElementA, with its own key string.
    /// </summary>
    private static void PreserveElementB(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 13))
            return;

        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 13), stream);
        }
    }

    /// <summary>
    /// Same pattern as PreserveElementA, with its own key string.
    /// </summary>
    private static void PreserveElementC(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 7))
            return;

        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 7));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 7), stream);
        }
    }

    /// <summary>
    /// Same pattern as PreserveElementA, with its own key string.
    /// </summary>
    private static void PreserveElementD(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 0))
            return;

        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 0), stream);
        }
    }

    /// <summary>
    /// Same pattern as PreserveElementA, with its own key string.
    /// </summary>
    private static void PreserveElementE(XmlReader reader, XlsPivotCache cache)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 4))
            return;

        if (cache == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 4));

        if (cache.PreservedElements != null)
        {
            reader.MoveToElement();
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            cache.PreservedElements.Add(RecordTableEnumerator.DecodeString("", 4), stream);
        }
    }

    /// <summary>
    /// Matching is case-sensitive. Unknown text and null both fall to the default, so "External" or
    /// a missing value yield Worksheet.
    /// </summary>
    internal static DataSourceType ParseDataSourceType(string v)
    {
        DataSourceType type;
        switch (v)
        {
            case "worksheet":
                type = DataSourceType.Worksheet;
                break;
            case "consolidation":
                type = DataSourceType.Consolidation;
                break;
            case "external":
                type = DataSourceType.ExternalData;
                break;
            case "scenario":
                type = DataSourceType.ScenarioPivotTable;
                break;
            default:
                type = DataSourceType.Worksheet;
                break;
        }
        return type;
    }

    /// <summary>
    /// Returns 0 for an absent attribute and parses signed text otherwise, throwing FormatException
    /// on non-integers. The reader is left on the attribute, and later MoveToAttribute calls still
    /// search the whole element.
    /// </summary>
    private static int ReadInt(XmlReader reader, string attribute)
    {
        if (reader.MoveToAttribute(attribute))
        {
            string value = reader.Value;
            return XmlConvert.ToInt32(value);
        }
        return 0;
    }

    /// <summary>
    /// Parses the text as UInt32 and casts it to int, so "4294967295" becomes -1 and "-1" throws
    /// OverflowException. The default is returned only when the attribute is absent.
    /// </summary>
    private static int ReadInt(XmlReader reader, string attribute, int defaultValue)
    {
        int val = 0;
        if (reader.MoveToAttribute(attribute))
        {
            string atttibutevalue = reader.Value;
            val = (int)XmlConvert.ToUInt32(atttibutevalue);
        }
        else
        {
            val = defaultValue;
        }

        return val;
    }

    /// <summary>
    /// XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException for other text;
    /// it returns false when the attribute is absent.
    /// </summary>
    private static bool ReadBool(XmlReader reader, string attribute)
    {
        if (reader.MoveToAttribute(attribute))
        {
            string value = reader.Value;
            return XmlConvert.ToBoolean(value);
        }
        return false;
    }

    /// <summary>
    /// Same as the two-argument form, except that an absent attribute yields the caller's default.
    /// </summary>
    private static bool ReadBool(XmlReader reader, string attribute, bool defaultValue)
    {
        if (reader.MoveToAttribute(attribute))
        {
            string value = reader.Value;
            return XmlConvert.ToBoolean(value);
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns the attribute's text, or null when the attribute is absent.
    /// </summary>
    private static string ReadString(XmlReader reader, string attribute)
    {
        if (reader.MoveToAttribute(attribute))
        {
            return reader.Value;
        }
        return null;
    }

    /// <summary>
    /// Keeps the text before the first '['. If that text contains sheetName, it returns the part
    /// between the first two single quotes, so "Sales[Total]" gives "Sales" and "'sheetName1'!A"
    /// gives "sheetName1". Null input or a missing quote throws.
    /// </summary>
    static string GetName(string refersTo)
    {
        string columnName = refersTo.Split('[')[0];
        if (columnName.Contains("sheetName"))
        {
            string[] columnNames = columnName.Split('\'');
            columnName = columnNames[1];
        }
        return columnName;
    }
}
