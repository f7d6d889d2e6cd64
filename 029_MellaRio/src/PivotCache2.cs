/*
 * Builds a pivot cache from one worksheet range or from several consolidation ranges, and writes
 * its definition and data records. The constructors pick a path by source kind: worksheet sources
 * go through LoadFromRange, which turns each header cell into a field and fills each record with
 * indexes into per-field lists of distinct items. Consolidation sources go through LoadPageItems
 * and LoadConsolidation, which build fixed row, column and value fields plus one field per page.
 * CreateReference and ResolveSource turn reference text into the tokens held in Areas, and the
 * Extend and Adjust methods rebuild those tokens when rows or columns change. Size, Serialize and
 * the Write helpers emit the definition bytes and WriteCacheStream emits fields and records, while
 * preset ExtraRecords or ExtraItems are written as they are instead.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PivotCache2
{
    internal ReferenceCollection Workbook;
    internal SourceKind SourceKind;
    /// <summary>
    /// One resolved token per source reference; the worksheet path uses only index 0, the
    /// consolidation path one per reference.
    /// </summary>
    internal ReferenceToken2[] Areas;
    /// <summary>
    /// Page item names, indexed by page then item; null names from the input are removed by
    /// LoadPageItems, or one generated name per reference is made when RetainItems is set.
    /// </summary>
    internal string[][] ItemNames;
    /// <summary>
    /// Indexed by area then page, each entry is a position in ItemNames[page] or -1 when that area
    /// has no item for the page.
    /// </summary>
    internal int[][] ItemIndexes;
    internal bool RetainItems;
    /// <summary>
    /// FieldCount counts only fields read from the source, while RecordCount also counts fields
    /// kept or added later, such as calculated fields.
    /// </summary>
    internal int FieldCount;
    internal int RecordCount;
    /// <summary>
    /// Number of data records: width minus the header for a worksheet range, or the sum of (width -
    /// 1) * (height - 1) over consolidation areas.
    /// </summary>
    internal int MaxItemIndex;
    /// <summary>
    /// Bit set read and written through HasFlag and SetFlag; the full constructor starts it at 37.
    /// </summary>
    internal ushort Flags;
    internal int Reserved;
    /// <summary>
    /// Record store whose rows are object arrays with one slot per field, holding item indexes or
    /// raw values.
    /// </summary>
    internal CellBlock ItemStoreData;
    internal int ChangeCount;
    internal ArrayList Fields;
    internal ArrayList PreviousFields;
    internal int SourceId;
    internal DateTime LastRefresh;
    internal Worksheet2 Source;
    internal int Offset;
    internal EntryList2 Items;
    internal string Title;
    internal string Description;
    internal int Limit;
    /// <summary>
    /// When set, WriteTo writes these byte arrays and nothing else, and CopyFrom copies them and
    /// the cache stream instead of rebuilding.
    /// </summary>
    internal ArrayList ExtraRecords;
    /// <summary>
    /// Entries are written raw by WriteTo; when it is empty, WriteTo falls back to
    /// PacketWriter2.WriteFlagRecords.
    /// </summary>
    internal CellRecordList Writer;
    internal int StreamIndex;
    internal Hashtable Lookup;
    internal string Alias;
    internal bool Copied;
    internal string Tag;
    /// <summary>
    /// When set, WriteCacheStream writes these byte arrays and nothing else.
    /// </summary>
    internal ArrayList ExtraItems;
    internal string Key;
    /// <summary>
    /// Set by GetSheetIndex to the last field in Fields; GetSheetName and AppendSheetName read its
    /// anti list and return nothing when this is still null.
    /// </summary>
    internal SheetRecord CurrentField;

    internal bool HasExtraRecords
    {
        get { return ExtraRecords != null; }
    }

    internal PivotCache2(ReferenceCollection workbook, SourceKind sourceKind, string[] references, RecordBuffer pageItems, bool retainItems, int sourceId, Worksheet2 source)
    {
        // The title and description strings are set before loading so they exist even if loading
        // throws.
        Title = RecordTableEnumerator.b("", 12);
        Description = RecordTableEnumerator.b("", 12);
        Limit = 2730;
        StreamIndex = -1;
        Workbook = workbook;
        SourceKind = sourceKind;
        // Areas must be sized before loading because LoadFromRange and LoadConsolidation assign
        // into it; a null references array throws here.
        Areas = new ReferenceToken2[references.Length];
        Flags = 37;
        ChangeCount = 0;
        SourceId = sourceId;
        LastRefresh = default(DateTime);
        Source = source;
        RetainItems = retainItems;
        // A worksheet source reads only the first reference; any further references are ignored.
        if (SourceKind == SourceKind.Worksheet)
        {
            LoadFromRange(references[0]);
        }
        else if (SourceKind == SourceKind.Consolidation)
        {
            // With retainItems, LoadConsolidation generates its own page names, so the supplied
            // page items are not read.
            if (!retainItems)
            {
                LoadPageItems(pageItems);
            }
            LoadConsolidation(references);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 12));
        }
        // The record list is created after loading and registers this cache, so the loaded state
        // is in place when AddNumericCell runs.
        Writer = new CellRecordList();
        Writer.AddNumericCell(this);
    }

    /// <summary>
    /// Leaves SourceKind, Areas, Fields and Flags at their defaults, so the area adjustment methods
    /// return at once and GetReferences returns null until a load runs.
    /// </summary>
    internal PivotCache2(ReferenceCollection workbook, int sourceId, Worksheet2 source)
    {
        Title = RecordTableEnumerator.b("", 4);
        Description = RecordTableEnumerator.b("", 4);
        Limit = 2730;
        StreamIndex = -1;
        Workbook = workbook;
        SourceId = sourceId;
        Source = source;
        LastRefresh = default(DateTime);
        Writer = new CellRecordList();
        Writer.AddNumericCell(this);
    }

    /// <summary>
    /// Unlike the other constructors, this one does not call AddNumericCell, so Writer stays empty
    /// and WriteTo uses WriteFlagRecords unless entries are added later; SourceId stays 0.
    /// </summary>
    internal PivotCache2(ReferenceCollection workbook)
    {
        Title = RecordTableEnumerator.b("", 11);
        Description = RecordTableEnumerator.b("", 11);
        Limit = 2730;
        StreamIndex = -1;
        Workbook = workbook;
        LastRefresh = default(DateTime);
        Writer = new CellRecordList();
    }

    /// <summary>
    /// Copies another cache along one of three paths: raw records and their cache stream when other
    /// has ExtraRecords, shared export state when other is marked Copied, or otherwise a rebuild of
    /// areas, fields and records from other's data.
    /// </summary>
    internal void CopyFrom(PivotCache2 other)
    {
        if (other.ExtraRecords != null)
        {
            ExtraRecords = new ArrayList();
            for (int i = 0; i < other.ExtraRecords.Count; i++)
            {
                // Array elements are added by reference, so both caches share the same byte
                // arrays.
                ExtraRecords.Add(other.ExtraRecords[i]);
            }
            // A compound document is created when the workbook has none, so the container lookup
            // below has a root to search.
            if (Workbook.Document.rfv() == null)
            {
                Workbook.Document.rfo(new CompoundDocument2(WorkbookContext.rdw));
            }
            StreamStore container = Workbook.Document.rfv().Root().FindContainer(RecordTableEnumerator.b("", 14));
            if (container == null)
            {
                container = new StreamStore(new Guid(RecordTableEnumerator.b("", 14)));
                Workbook.Document.rfv().Root().AddContainer(RecordTableEnumerator.b("", 14), container);
            }
            // The copied stream is filed under this cache's SourceId as text, so it lands in this
            // cache's slot even when the two ids differ.
            string streamName = ValueConverter2.IntegerToTrimmedString(SourceId);
            MemoryStream stream = other.Workbook.Document.rfv().Root().FindContainer(RecordTableEnumerator.b("", 14)).FindStream(ValueConverter2.IntegerToTrimmedString(other.SourceId));
            if (stream != null)
            {
                container.Put(streamName, stream);
            }
            // The raw records stand in for everything else, so no fields, areas or flags are
            // copied on this path.
            return;
        }

        SourceKind = other.SourceKind;
        if (other.Areas != null)
        {
            // The new array starts with null tokens; the worksheet branch below fills them through
            // PrepareFromRange.
            Areas = new ReferenceToken2[other.Areas.Length];
        }
        Flags = other.Flags;
        ChangeCount = 0;
        LastRefresh = other.LastRefresh;
        RetainItems = other.RetainItems;

        // A copied cache shares its CopyBuffer, Document and CellLinks with other instead of
        // rebuilding, creating the ContentIndex first if this workbook lacks one; only on this
        // path is SourceId taken from other.
        if (other.Copied)
        {
            if (Workbook.Document.rgl().adae == null)
            {
                Workbook.Document.rgl().adae = new ContentIndex(Workbook.Document.rgl());
                Workbook.Document.rgl().adae.ExportOptions = new EmbeddedStreamReader();
            }
            Workbook.Document.rgl().adae.ExportOptions.CopyBuffer = other.Workbook.Document.rgl().adae.ExportOptions.CopyBuffer;
            Workbook.Document.rgl().adae.ExportOptions.Document = other.Workbook.Document.rgl().adae.ExportOptions.Document;
            Workbook.Document.rgl().adae.Notifier.CellLinks = other.Workbook.Document.rgl().adae.Notifier.CellLinks;
            SourceId = other.SourceId;
            Copied = true;
            return;
        }

        // PrepareFromRange re-resolves the range text and resets the counts and an empty Fields
        // list without reading cells; the fields are then filled from other below.
        if (SourceKind == SourceKind.Worksheet)
        {
            if (other.Areas != null)
            {
                for (int i = 0; i < other.Areas.Length; i++)
                {
                    PrepareFromRange(other.Areas[i].FormatRange());
                }
            }
        }
        else if (SourceKind == SourceKind.Consolidation)
        {
            // The page arrays are assigned by reference, so both caches share them;
            // LoadConsolidation then rebuilds areas and records from other's formatted reference
            // text.
            ItemNames = other.ItemNames;
            ItemIndexes = other.ItemIndexes;
            RetainItems = other.RetainItems;
            LoadConsolidation(other.GetReferences());
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        // Field objects are copied by reference into a new list, so later additions to one list do
        // not show in the other.
        Fields = new ArrayList(other.Fields.Count);
        for (int i = 0; i < other.Fields.Count; i++)
        {
            Fields.Add(other.Fields[i]);
        }
        ItemStoreData = new CellBlock(this);
        ItemStoreData = other.ItemStoreData;
    }

    /// <summary>
    /// Finds or adds a reference from the last field to a field with the given name, and returns
    /// its position in that field's anti list or -1 when no field has the name. The name is
    /// compared in upper case and a leading quote strips the first and last characters, so the
    /// input must be non-empty. Example: fields A, B and Calc with Calc.anti empty; "b" finds field
    /// 1, appends a reference to it and returns 0, and a second call returns 0 from the first loop.
    /// </summary>
    internal int GetSheetIndex(string sheetName)
    {
        ArrayList fields = Fields;
        string name = sheetName.ToUpper();
        if (name[0] == '\'')
        {
            name = name.Substring(1, name.Length - 2);
        }
        // The last field becomes CurrentField, which the name lookups later read.
        CurrentField = (SheetRecord)Fields[Fields.Count - 1];
        ArrayList references = CurrentField.anti;
        for (int i = 0; i < references.Count; i++)
        {
            CellReference3 reference = (CellReference3)references[i];
            if (((SheetRecord)fields[reference.Index]).antd.ToUpper().Equals(name))
            {
                return i;
            }
        }
        // Only reached when no existing reference matches, so each field is referenced at most
        // once through this method.
        for (int i = 0; i < fields.Count; i++)
        {
            if (((SheetRecord)fields[i]).antd.ToUpper().Equals(name))
            {
                int index = references.Count;
                references.Add(new CellReference3(i));
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Adds a formula field to the cache and to every pivot on any sheet that uses this cache.
    /// Names are compared exactly and case-sensitively here, and an existing name throws
    /// CriteriaException with DuplicateName before anything changes.
    /// </summary>
    internal void AddCalculatedField(string name, string formula)
    {
        for (int i = 0; i < Fields.Count; i++)
        {
            SheetRecord existing = (SheetRecord)Fields[i];
            if (existing.antd != null && existing.antd == name)
            {
                throw new CriteriaException(StatusCode.DuplicateName, RecordTableEnumerator.b("", 7));
            }
        }

        SheetRecord calculatedField = new SheetRecord(this, name, formula);
        Fields.Add(calculatedField);
        // RecordCount counts every field, so it grows while FieldCount, which counts source fields
        // only, stays the same.
        RecordCount++;
        WorkbookContext context = Workbook.Document;
        // The formula is parsed with this cache set as the formula source and the source is
        // cleared right after, so only this parse resolves names against the cache.
        context.SetFormulaSource(this);
        calculatedField.anth = context.rhn().kkk(formula, 0, 0, GridlineMode.None, OperandKind.Value, false, false);
        context.SetFormulaSource(null);

        foreach (Worksheet2 sheet in Workbook.Document)
        {
            if (sheet.Colors == null || sheet.Colors.Count == 0)
            {
                continue;
            }
            // Only entries whose Data is this cache are changed; sheets with no Colors entries are
            // skipped.
            for (int j = 0; j < sheet.Colors.Count; j++)
            {
                if (sheet.Colors.roc(j).Data != this)
                {
                    continue;
                }
                sheet.Colors.roc(j).Cells().AppendEntry(calculatedField);
                // Read-only fields missing from the pivot by name are appended as well, so the
                // pivot keeps every field the new formula may depend on.
                for (int k = 0; k < Fields.Count; k++)
                {
                    SheetRecord field = (SheetRecord)Fields[k];
                    if (field.IsReadOnly() && field != calculatedField && sheet.Colors.roc(j).Cells().FindByName(field.antd) == null)
                    {
                        sheet.Colors.roc(j).Cells().AppendEntry(field);
                    }
                }
            }
        }
    }

    internal int CurrentOffset
    {
        get { return Offset; }
        set { Offset = value; }
    }

    /// <summary>
    /// Sets type flags on one field from the payload types of its items: double sets
    /// UpdateVisibility, int or decimal sets SetPinned, string sets SetDeleted and null sets
    /// SetOpen. Flags are only set, never cleared, so a mixed field ends with several; other
    /// payload types such as bool or DateTime set nothing here.
    /// </summary>
    internal void UpdateFieldTypes(int index)
    {
        SheetRecord field = (SheetRecord)Fields[index];
        for (int i = 0; i < field.antf.Count; i++)
        {
            SharedState item = (SharedState)field.antf[i];
            if (item.Payload is double)
            {
                field.UpdateVisibility(true);
            }
            else if (item.Payload is int || item.Payload is decimal)
            {
                field.SetPinned(true);
            }
            else if (item.Payload is string)
            {
                field.SetDeleted(true);
            }
            else if (item.Payload == null)
            {
                field.SetOpen(true);
            }
        }
    }

    /// <summary>
    /// Resolves reference text into a token holding the cell range and the sheet it belongs to.
    /// ResolveSource yields a named cell record, a sheet region, or plain bounds, and the sheet
    /// comes from the range for the first two or from the reference text or Source for plain
    /// bounds. Each case throws ArgumentException when no range or sheet results.
    /// </summary>
    internal ReferenceToken2 CreateReference(string reference)
    {
        ReferenceToken2 token = new ReferenceToken2(this, Source, reference);
        object[] resolved = ResolveSource(Workbook.Document, reference);
        object target = resolved[0];
        Worksheet2 sheet = (Worksheet2)resolved[1];
        // When the reference names no sheet, the cache's Source sheet is used.
        if (sheet == null && Source != null)
        {
            sheet = Source;
        }

        if (target is CellRecord)
        {
            token.Area = ((CellRecord)target).GetRange();
            if (token.Area == null)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 8));
            }
            sheet = token.Area.SheetData();
            token.Area.SetRawName(((CellRecord)target).Caption());
        }
        else if (target is SheetRegion)
        {
            SheetRegion region = (SheetRegion)target;
            RangeBounds bounds = default(RangeBounds);
            // A two-element result means the whole region; a four-element result comes from the
            // column-name match in ResolveSource and keeps the region's rows but only the columns
            // between the two found indexes.
            if (resolved.Length <= 2)
            {
                bounds.FirstX = region.FirstRow();
                bounds.LastX = region.LastRow();
                bounds.FirstY = region.FirstColumn();
                bounds.LastY = region.LastColumn();
            }
            else
            {
                bounds.FirstX = region.FirstRow();
                bounds.LastX = region.LastRow();
                bounds.FirstY = (int)resolved[2];
                bounds.LastY = (int)resolved[3];
            }
            // CreateRange takes the first row and column and then counts; for rows 2 to 5 and
            // columns 1 to 3 it is called as (2, 1, 4, 3).
            token.Area = sheet.Context().CreateRange(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1);
            if (token.Area == null)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 8));
            }
            sheet = token.Area.SheetData();
            // The column-limited form keeps the reference text as given as the range name, while
            // the whole-region form takes the region's base name.
            if (resolved.Length > 2)
            {
                token.Area.SetRawName(reference);
            }
            else
            {
                token.Area.SetRawName(((SheetRegion)target).BaseName());
            }
        }
        else
        {
            if (sheet == null)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 8));
            }
            // The remaining target is cast to RangeBounds, so any other type from ResolveReference
            // throws InvalidCastException.
            RangeBounds bounds = (RangeBounds)target;
            token.Area = sheet.Context().CreateRange(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1);
        }
        // Name holds the sheet, which the load methods use to reach the cells through its Context.
        token.Name = sheet;
        return token;
    }

    /// <summary>
    /// Updates area ranges after rows are added at a given row. An area whose name matches a named
    /// cell record on the sheet takes that record's current range, and the method then returns,
    /// leaving later areas as they are. Otherwise an area on the same sheet whose last row equals
    /// row grows by count rows and keeps its name.
    /// </summary>
    internal void ExtendAreas(int row, int count, Worksheet2 sheet)
    {
        if (Areas == null)
        {
            return;
        }
        for (int i = 0; i < Areas.Length; i++)
        {
            ReferenceToken2 token = Areas[i];
            CellRange6 area = token.Area;
            RangeBounds bounds = area.Bounds;
            for (int j = 0; j < sheet.Records().rft().Count; j++)
            {
                CellRecord record = sheet.Records().rft().ouq(j);
                if (area.Name() == record.Text())
                {
                    token.Area = record.GetRange();
                    return;
                }
            }
            if (sheet == token.Name && row == bounds.LastX)
            {
                string name = token.Area.Name();
                // Example: rows 0 to 10 and count 3 give a height of 10 + 3 - 0 + 1 = 14, so the
                // last row becomes 13.
                token.Area = new CellRange6(bounds.FirstX, bounds.FirstY, bounds.LastX + count - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, sheet.Context());
                token.Area.SetRawName(name);
            }
        }
    }

    /// <summary>
    /// Rebuilds area ranges after rows change, using AdjustRowSpan for areas on the given sheet. It
    /// returns without changing anything when the sheet has any entries in jwh, and a name match
    /// with a named record behaves as in ExtendAreas. The rebuilt range does not get its name set
    /// again and the changed flag is not read.
    /// </summary>
    internal void AdjustAreasForRows(int index, int count, Worksheet2 sheet)
    {
        if (Areas == null)
        {
            return;
        }
        for (int i = 0; i < Areas.Length; i++)
        {
            ReferenceToken2 token = Areas[i];
            CellRange6 area = token.Area;
            RangeBounds bounds = area.Bounds;
            if (sheet.jwh() != null && sheet.jwh().Count > 0)
            {
                return;
            }
            for (int j = 0; j < sheet.Records().rft().Count; j++)
            {
                CellRecord record = sheet.Records().rft().ouq(j);
                if (area.Name() == record.Text())
                {
                    token.Area = record.GetRange();
                    return;
                }
            }
            if (sheet == token.Name)
            {
                bool changed = false;
                RangeBounds adjusted = RangeUtilities.AdjustRowSpan(bounds, index, count, ref changed);
                token.Area = new CellRange6(adjusted.FirstX, adjusted.FirstY, adjusted.LastX - adjusted.FirstX + 1, adjusted.LastY - adjusted.FirstY + 1, sheet.Context());
            }
        }
    }

    /// <summary>
    /// The column form of AdjustAreasForRows, using AdjustColumnSpan, but it has no early return
    /// for sheets with jwh entries.
    /// </summary>
    internal void AdjustAreasForColumns(int index, int count, Worksheet2 sheet)
    {
        if (Areas == null)
        {
            return;
        }
        for (int i = 0; i < Areas.Length; i++)
        {
            ReferenceToken2 token = Areas[i];
            CellRange6 area = token.Area;
            RangeBounds bounds = area.Bounds;
            for (int j = 0; j < sheet.Records().rft().Count; j++)
            {
                CellRecord record = sheet.Records().rft().ouq(j);
                if (area.Name() == record.Text())
                {
                    token.Area = record.GetRange();
                    return;
                }
            }
            if (sheet == token.Name)
            {
                bool changed = false;
                RangeBounds adjusted = RangeUtilities.AdjustColumnSpan(bounds, index, count, ref changed);
                token.Area = new CellRange6(adjusted.FirstX, adjusted.FirstY, adjusted.LastX - adjusted.FirstX + 1, adjusted.LastY - adjusted.FirstY + 1, sheet.Context());
            }
        }
    }

    /// <summary>
    /// Maps a position in CurrentField's anti list to the referenced field's name, using a fixed
    /// fallback text for a null name. The name is wrapped in single quotes when
    /// FormulaHelper.ContainsUnquotedOperator reports an operator in it, and an empty string is
    /// returned when GetSheetIndex has not run.
    /// </summary>
    internal string GetSheetName(int index)
    {
        if (CurrentField == null)
        {
            return "";
        }
        ArrayList references = CurrentField.anti;
        CellReference3 reference = (CellReference3)references[index];
        SheetRecord field = (SheetRecord)Fields[reference.Index];
        string fieldName = field.antd;
        string name;
        if (fieldName != null)
        {
            name = fieldName;
        }
        else
        {
            name = RecordTableEnumerator.b("", 15);
        }
        if (FormulaHelper.ContainsUnquotedOperator(name))
        {
            name = "'" + name + "'";
        }
        return name;
    }

    /// <summary>
    /// Writes the same name lookup as GetSheetName into a builder, but wraps it in quotes when
    /// ReferenceFormatter.IsSimpleName returns true, and appends nothing when CurrentField is null.
    /// </summary>
    internal void AppendSheetName(StringBuilder builder, int index)
    {
        if (CurrentField == null)
        {
            return;
        }
        ArrayList references = CurrentField.anti;
        CellReference3 reference = (CellReference3)references[index];
        SheetRecord field = (SheetRecord)Fields[reference.Index];
        string fieldName = field.antd;
        string name;
        if (fieldName != null)
        {
            name = fieldName;
        }
        else
        {
            name = RecordTableEnumerator.b("", 12);
        }
        if (ReferenceFormatter.IsSimpleName(name))
        {
            builder.Append('\'');
            builder.Append(name);
            builder.Append('\'');
            return;
        }
        builder.Append(name);
    }

    /// <summary>
    /// Picks the fields kept across a reload: those with antg set, read-only ones, or those with an
    /// empty antf and an antm. LoadFromRange appends them after the fields read from cells.
    /// </summary>
    internal void CollectFields(ArrayList result)
    {
        for (int i = 0; i < Fields.Count; i++)
        {
            SheetRecord field = (SheetRecord)Fields[i];
            if (field.antg != null || field.IsReadOnly() || (field.antf != null && field.antf.Count == 0 && field.antm != null))
            {
                result.Add(field);
            }
        }
    }

    /// <summary>
    /// Returns the non-null items whose IsActive is set, in list order; a field with a null antf
    /// gives an empty list.
    /// </summary>
    internal ArrayList GetActiveItems(SheetRecord field)
    {
        ArrayList result = new ArrayList();
        if (field.antf != null)
        {
            for (int i = 0; i < field.antf.Count; i++)
            {
                SharedState item = (SharedState)field.antf[i];
                if (item != null && item.IsActive)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Does the bookkeeping of LoadFromRange without reading cells: it resolves Areas[0], sets the
    /// counts and swaps Fields into PreviousFields, leaving an empty Fields list. The kept fields
    /// are only counted here and not appended.
    /// </summary>
    internal void PrepareFromRange(string reference)
    {
        ReferenceToken2 token = CreateReference(reference);
        Areas[0] = token;
        ArrayList keptFields = new ArrayList();
        if (Fields != null)
        {
            CollectFields(keptFields);
        }
        CellRange6 area = token.Area;
        // Example: a range 5 high and 11 wide with one kept calculated field gives RecordCount 6,
        // FieldCount 5 and MaxItemIndex 10, the header being excluded.
        RecordCount = area.Height() + keptFields.Count;
        FieldCount = area.Height();
        MaxItemIndex = area.Width() - 1;
        PreviousFields = Fields;
        Fields = new ArrayList(FieldCount);
    }

    /// <summary>
    /// Reads a worksheet range into fields and records. Each position along the area's height is a
    /// field named by its header cell, and each later position along the width is a record. Values
    /// are normalized and deduplicated per field, and each record slot stores the index of its
    /// item. Kept fields are appended at the end and items and antm are carried over from
    /// PreviousFields at the same position.
    /// </summary>
    internal void LoadFromRange(string reference)
    {
        ReferenceToken2 token = CreateReference(reference);
        Areas[0] = token;
        ArrayList keptFields = new ArrayList();
        if (Fields != null)
        {
            CollectFields(keptFields);
        }
        CellRange6 area = token.Area;
        Allocator cells = token.Name.Context();
        int firstColumn = area.FirstColumn;
        int firstRow = area.FirstRow;
        RecordCount = area.Height() + keptFields.Count;
        FieldCount = area.Height();
        MaxItemIndex = area.Width() - 1;
        PreviousFields = Fields;
        Fields = new ArrayList(FieldCount);
        // Records are capped at the allocator's length. When the cap applies, the store gets one
        // extra row for a blank placeholder. Example: MaxItemIndex 10 and cells.Length 6 give
        // lastIndex 6 and 7 rows, with rows 0 to 5 read from cells 1 to 6 and row 6 reserved.
        int lastIndex = Math.Min(cells.Length, MaxItemIndex);
        if (MaxItemIndex <= lastIndex)
        {
            ItemStoreData = new CellBlock(this, MaxItemIndex, FieldCount);
        }
        else
        {
            ItemStoreData = new CellBlock(this, lastIndex + 1, FieldCount);
        }

        Hashtable names = new Hashtable();
        // The suffix counter is shared by all duplicate headers, so a second "Qty" becomes "Qty2"
        // and a later duplicate of another header gets 3.
        int duplicateSuffix = 2;
        bool isText = false;
        for (int column = 0; column < area.Height(); column++)
        {
            Cell cell = cells.GetCellFlagged(firstColumn, column + firstRow, false);
            if (names.Contains(cell.DisplayText()))
            {
                string name = string.Concat(cell.DisplayText(), duplicateSuffix++);
                names.Add(name, column);
                Fields.Add(new SheetRecord(this, name, true));
            }
            else
            {
                names.Add(cell.DisplayText(), column);
                Fields.Add(new SheetRecord(this, cell.DisplayText(), true));
            }

            SheetRecord field = (SheetRecord)Fields[column];
            int emptyIndex = -1;
            Hashtable itemIndexes = new Hashtable();
            ArrayList items = new ArrayList();
            int itemCount = 0;
            // Marks this field's column in the store as holding item indexes rather than raw
            // values.
            ItemStoreData.flagged[column] = true;

            // The loop starts at 1 to skip the header cell, so store row row - 1 holds cell
            // position row.
            for (int row = 1; row <= lastIndex; row++)
            {
                cell = cells.GetCellOrCreate(row + firstColumn, column + firstRow);
                object[] rowValues = (object[])ItemStoreData.rows[row - 1];
                // Blank cells and values that normalize to null share one null item per field,
                // created the first time one is seen; every such record points at it.
                if (cell == null || cell.ValueKind() == ValueKind8.Blank)
                {
                    if (emptyIndex == -1)
                    {
                        emptyIndex = itemCount++;
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        items.Add(empty);
                        field.SetOpen(true);
                    }
                    rowValues[column] = emptyIndex;
                    continue;
                }

                object value = NormalizeValue(cell.ComputedValue, field, out isText);
                if (value == null)
                {
                    if (emptyIndex == -1)
                    {
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        items.Add(empty);
                        emptyIndex = itemCount++;
                        field.SetOpen(true);
                    }
                    rowValues[column] = emptyIndex;
                    continue;
                }

                // Text is keyed in upper case, so "abc" and "ABC" share the first item seen, which
                // keeps its original casing. Other values match by boxed equality, and since
                // NormalizeValue turns whole doubles into int, 3.0 and 3 share one item.
                object existing = isText ? itemIndexes[((string)value).ToUpper()] : itemIndexes[value];
                if (existing != null)
                {
                    rowValues[column] = (int)existing;
                    continue;
                }
                // The new index equals the item's position in items, because itemCount and items
                // grow together.
                rowValues[column] = itemCount;
                if (isText)
                {
                    itemIndexes.Add(((string)value).ToUpper(), itemCount++);
                }
                else
                {
                    itemIndexes.Add(value, itemCount++);
                }
                SharedState item = new SharedState();
                item.Payload = value;
                items.Add(item);
            }

            // When rows were cut by the cap and the field has no entries, the reserved last row
            // points at a new null item.
            if (MaxItemIndex > lastIndex && !field.HasEntries())
            {
                SharedState empty = new SharedState();
                empty.Payload = null;
                items.Add(empty);
                field.SetOpen(true);
                ((object[])ItemStoreData.rows[lastIndex])[column] = items.Count - 1;
            }
            // Active items of the previous field at the same position are appended after the new
            // ones, so they survive the reload with indexes above those of the record items.
            if (PreviousFields != null && column < PreviousFields.Count)
            {
                items.AddRange(GetActiveItems((SheetRecord)PreviousFields[column]));
            }
            field.antf = items;
            if (PreviousFields != null && column < PreviousFields.Count)
            {
                // A carried-over non-null antm also marks the field as collapsed.
                field.antm = ((SheetRecord)PreviousFields[column]).antm;
            }
            if (field.antm != null)
            {
                field.SetCollapsed(true);
            }
        }

        // Kept fields go after the source fields, which is what RecordCount was computed from.
        for (int i = 0; i < keptFields.Count; i++)
        {
            Fields.Add(keptFields[i]);
        }
    }

    /// <summary>
    /// Rebuilds one field's item list from the area cells, returning at once when the field is not
    /// among the first RecordCount fields.
    /// </summary>
    internal void LoadFieldItems(SheetRecord field)
    {
        int fieldIndex = 0;
        // Linear search by reference, so the field object itself must be in Fields.
        while (fieldIndex < RecordCount && Fields[fieldIndex] != field)
        {
            fieldIndex++;
        }
        if (fieldIndex == RecordCount)
        {
            return;
        }

        int emptyIndex = -1;
        int column = field.CountOtherParents();
        ArrayList items = new ArrayList();
        Hashtable itemIndexes = new Hashtable();
        int itemCount = 0;
        ReferenceToken2 token = Areas[0];
        CellRange6 area = token.Area;
        int firstColumn = area.FirstColumn;
        int firstRow = area.FirstRow;
        Allocator cells = token.Name.Context();
        bool isText = false;
        ArrayList[] columnValues = new ArrayList[MaxItemIndex];

        for (int row = 1; row <= MaxItemIndex; row++)
        {
            for (int i = 0; i < area.Height(); i++)
            {
                Cell cell = cells.GetCellOrCreate(row + firstColumn, i + firstRow);
                if (cell == null || cell.ValueKind() == ValueKind8.Blank)
                {
                    if (emptyIndex == -1)
                    {
                        emptyIndex = itemCount++;
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        items.Add(empty);
                    }
                    continue;
                }

                object value = NormalizeValue(cell.ComputedValue, field, out isText);
                if (value == null)
                {
                    if (emptyIndex == -1)
                    {
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        items.Add(empty);
                        emptyIndex = itemCount++;
                    }
                    continue;
                }

                object existing = isText ? itemIndexes[((string)value).ToUpper()] : itemIndexes[value];
                if (existing != null)
                {
                    ((object[])ItemStoreData.rows[row - 1])[i] = cell.ComputedValue;
                    continue;
                }
                if (isText)
                {
                    itemIndexes.Add(((string)value).ToUpper(), itemCount++);
                }
                else
                {
                    itemIndexes.Add(value, itemCount++);
                }
                SharedState item = new SharedState();
                item.Payload = value;
                items.Add(item);
            }

            // At 32767 or more items the field is marked dirty and its item list is dropped;
            // otherwise the list is set and the field marked selected. The check runs after each
            // row.
            if (items.Count >= 32767)
            {
                field.SetDirty(true);
                field.antf = null;
            }
            else
            {
                field.antf = items;
                field.SetSelected(true);
            }

            for (int i = 0; i < ItemStoreData.rows.Count; i++)
            {
                ((object[])ItemStoreData.rows[i])[column] = columnValues[i];
            }
        }
    }

    /// <summary>
    /// Loads page items for a consolidation cache and returns without changes if the buffer or
    /// either list is null, leaving both page arrays null. Null names are removed, and then each
    /// area's per-page indexes are checked against the shortened lists. Example: names A, null, B
    /// become A, B, and an index of 2 becomes -1 because it is past the new length.
    /// </summary>
    private void LoadPageItems(RecordBuffer pageItems)
    {
        if (pageItems == null || pageItems.StringRows == null || pageItems.IntRows == null)
        {
            return;
        }

        // Areas was sized by the constructor before this runs, so its length is the expected
        // number of index rows.
        int areaCount = Areas.Length;
        ItemNames = new string[pageItems.StringRows.Count][];
        for (int page = 0; page < pageItems.StringRows.Count; page++)
        {
            string[] names = (string[])pageItems.StringRows[page];
            int count = names.Length;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == null)
                {
                    count--;
                }
            }
            ItemNames[page] = new string[count];
            int next = 0;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null)
                {
                    ItemNames[page][next++] = names[i];
                }
            }
        }

        // There must be one index row per area, and each row must hold one index per page, or
        // ArgumentException is thrown.
        if (pageItems.IntRows.Count != areaCount)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        ItemIndexes = new int[areaCount][];
        for (int area = 0; area < pageItems.IntRows.Count; area++)
        {
            int[] indexes = (int[])pageItems.IntRows[area];
            if (indexes.Length != pageItems.StringRows.Count)
            {
                throw new ArgumentException("");
            }
            ItemIndexes[area] = new int[pageItems.StringRows.Count];
            for (int page = 0; page < indexes.Length; page++)
            {
                int index = indexes[page];
                if (index != -1 && index >= ItemNames[page].Length)
                {
                    index = -1;
                }
                ItemIndexes[area][page] = index;
            }
        }
    }

    /// <summary>
    /// Builds a page field's items from the distinct item indexes that all areas use for the page,
    /// in ascending index order. A null item is added last when any area has -1, and
    /// LoadConsolidation relies on that when it maps -1 to the last item. Example: indexes 2, -1,
    /// 0, 2 sort to -1, 0, 2, 2 and give items for names 0 and 2, then null.
    /// </summary>
    private void BuildPageField(int page, SheetRecord field)
    {
        bool allAssigned = true;
        Hashtable names = new Hashtable();
        ArrayList items = new ArrayList();
        int nameCount = 0;
        int[] indexes = new int[ItemIndexes.Length];
        for (int i = 0; i < ItemIndexes.Length; i++)
        {
            indexes[i] = ItemIndexes[i][page];
        }
        Array.Sort(indexes);

        for (int i = 0; i < indexes.Length; i++)
        {
            int index = indexes[i];
            if (index == -1)
            {
                allAssigned = false;
                continue;
            }
            // IndexOf returns the first match in the sorted array, so only the first copy of each
            // index adds an item.
            if (Array.IndexOf(indexes, index) != i)
            {
                continue;
            }
            names.Add(ItemNames[page][index], nameCount++);
            SharedState item = new SharedState();
            item.Payload = ItemNames[page][index];
            items.Add(item);
        }

        if (!allAssigned)
        {
            SharedState empty = new SharedState();
            empty.Payload = null;
            items.Add(empty);
        }
        field.antf = items;
        field.SetDeleted(true);
    }

    /// <summary>
    /// Converts a cell value to the form stored as an item and sets the field's type flag: bool and
    /// string set Deleted, int and whole doubles set Pinned, other doubles set UpdateVisibility and
    /// DateTime sets Protected. Each flag is set only when its check is not already true, and
    /// isText is true only for strings. Null returns null and other types are returned unchanged
    /// with no flag.
    /// </summary>
    internal static object NormalizeValue(object value, SheetRecord field, out bool isText)
    {
        isText = false;
        if (value == null)
        {
            return null;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if (!field.IsDeleted())
            {
                field.SetDeleted(true);
            }
            return value;
        }
        if (typeCode == TypeCode.Int32)
        {
            if (!field.IsHighlighted())
            {
                field.SetPinned(true);
            }
            return value;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                {
                    // The value is round-tripped through invariant text before testing whether it
                    // is whole.
                    double number = double.Parse(((double)value).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    // Whole numbers in int range come back as int, e.g. 42.0 becomes 42, while
                    // whole values outside it such as 3e10 stay double but are still flagged
                    // Pinned; 2.5 stays double.
                    if ((number <= 2147483647.0 && number == (int)number) || Math.Ceiling(number) == number)
                    {
                        if (!field.IsHighlighted())
                        {
                            field.SetPinned(true);
                        }
                        if (number <= 2147483647.0 && number >= -2147483648.0)
                        {
                            return (int)number;
                        }
                        return number;
                    }
                    if (!field.IsActiveOnly())
                    {
                        field.UpdateVisibility(true);
                    }
                    return number;
                }
            case TypeCode.DateTime:
                {
                    DateTime date = (DateTime)value;
                    // Rounds to the nearest whole second, with 500 ms or less rounding down, so
                    // 12:00:00.600 becomes 12:00:01 and 12:00:00.500 becomes 12:00:00.
                    if (date.Millisecond != 0)
                    {
                        if (date.Millisecond <= 500)
                        {
                            date = date.AddMilliseconds(-date.Millisecond);
                        }
                        else
                        {
                            date = date.AddMilliseconds(1000 - date.Millisecond);
                        }
                    }
                    if (!field.IsProtected())
                    {
                        field.SetProtected(true);
                    }
                    return date;
                }
            case TypeCode.String:
                {
                    isText = true;
                    string text = (string)value;
                    // Text longer than 255 characters is cut to its first 255.
                    if (text.Length > 255)
                    {
                        text = text.Substring(0, 255);
                    }
                    if (!field.IsDeleted())
                    {
                        field.SetDeleted(true);
                    }
                    return text;
                }
            default:
                return value;
        }
    }

    /// <summary>
    /// Builds the consolidation layout: field 0 holds row labels, field 1 column labels, field 2
    /// the raw values, and fields 3 and up hold pages. Each data cell of each area becomes one
    /// record holding its row item index, column item index, value and page item indexes. Row and
    /// column items are shared across all areas, so equal labels in different areas share one item.
    /// </summary>
    internal void LoadConsolidation(string[] references)
    {
        // With RetainItems, a single page is generated with one name per reference, and area i
        // points at item i of it.
        if (RetainItems)
        {
            int count = references.Length;
            string[] names = new string[count];
            ItemIndexes = new int[count][];
            for (int i = 0; i < count; i++)
            {
                names[i] = string.Concat(RecordTableEnumerator.b("", 1), i + 1);
                ItemIndexes[i] = new int[] { i };
            }
            ItemNames = new string[1][];
            ItemNames[0] = names;
        }

        int pageCount = ItemNames == null ? 0 : ItemNames.Length;
        FieldCount = 3 + pageCount;
        RecordCount = FieldCount;
        Fields = new ArrayList(FieldCount);
        SheetRecord rowField = new SheetRecord(this, RecordTableEnumerator.b("", 1), true);
        Fields.Add(rowField);
        SheetRecord columnField = new SheetRecord(this, RecordTableEnumerator.b("", 1), true);
        Fields.Add(columnField);
        SheetRecord valueField = new SheetRecord(this, RecordTableEnumerator.b("", 1), false);
        Fields.Add(valueField);
        if (ItemNames != null)
        {
            for (int i = 0; i < ItemNames.Length; i++)
            {
                Fields.Add(new SheetRecord(this, string.Concat(RecordTableEnumerator.b("", 1), i + 1), true));
                BuildPageField(i, (SheetRecord)Fields[3 + i]);
            }
        }

        for (int i = 0; i < references.Length; i++)
        {
            Areas[i] = CreateReference(references[i]);
            CellRange6 range = Areas[i].Area;
            // MaxItemIndex is added to rather than reset. Example: areas 4 by 3 and 5 by 5 add 3 *
            // 2 + 4 * 4 = 22 records, and the store is sized to match.
            MaxItemIndex += (range.Width() - 1) * (range.Height() - 1);
        }

        ItemStoreData = new CellBlock(this, MaxItemIndex, FieldCount);
        Hashtable rowIndexes = new Hashtable();
        ArrayList rowItems = new ArrayList();
        rowField.antf = rowItems;
        int rowItemCount = 0;
        Hashtable columnIndexes = new Hashtable();
        ArrayList columnItems = new ArrayList();
        columnField.antf = columnItems;
        int columnItemCount = 0;
        int recordIndex = 0;
        Cell cell = null;
        int itemIndex = 0;
        int emptyColumnIndex = -1;
        int emptyRowIndex = -1;
        bool isText = false;

        for (int areaIndex = 0; areaIndex < Areas.Length; areaIndex++)
        {
            Allocator cells = Areas[areaIndex].Name.Context();
            CellRange6 area = Areas[areaIndex].Area;
            int firstColumn = area.FirstColumn;
            int lastRowOffset = area.Width() - 1;
            int firstRow = area.FirstRow;
            int lastColumnOffset = area.Height() - 1;
            ushort[] pageIndexes = null;
            if (ItemIndexes != null)
            {
                pageIndexes = new ushort[ItemIndexes[areaIndex].Length];
                for (int page = 0; page < pageIndexes.Length; page++)
                {
                    if (ItemIndexes[areaIndex][page] != -1)
                    {
                        // Indexes were limited to -1 or valid positions by LoadPageItems, so the
                        // cast to ushort holds.
                        pageIndexes[page] = (ushort)ItemIndexes[areaIndex][page];
                    }
                    else
                    {
                        // A -1 maps to the page field's last item, which BuildPageField adds as
                        // the null item whenever any area is unassigned.
                        pageIndexes[page] = (ushort)(((SheetRecord)Fields[3 + page]).antf.Count - 1);
                    }
                }
            }

            // Column labels are read once per area along the height, skipping the corner cell, and
            // every data row of the area reuses them.
            int[] columnValues = new int[lastColumnOffset];
            for (int column = 1; column <= lastColumnOffset; column++)
            {
                cell = cells.GetCellFlagged(firstColumn, firstRow + column, false);
                if (cell.ValueKind() == ValueKind8.Blank)
                {
                    if (emptyColumnIndex == -1)
                    {
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        columnItems.Add(empty);
                        emptyColumnIndex = columnItemCount++;
                    }
                    columnValues[column - 1] = emptyColumnIndex;
                    continue;
                }

                object value = NormalizeValue(cell.ComputedValue, columnField, out isText);
                if (value == null)
                {
                    if (emptyColumnIndex == -1)
                    {
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        columnItems.Add(empty);
                        emptyColumnIndex = columnItemCount++;
                    }
                    columnValues[column - 1] = emptyColumnIndex;
                    continue;
                }

                // Unlike LoadFromRange, text keys are not upper-cased here, so labels that differ
                // only in case become separate items.
                object existing = columnIndexes[value];
                if (existing != null)
                {
                    itemIndex = (int)existing;
                }
                else
                {
                    itemIndex = columnItemCount;
                    columnIndexes.Add(value, columnItemCount++);
                    SharedState item = new SharedState();
                    item.Payload = value;
                    columnItems.Add(item);
                }
                columnValues[column - 1] = itemIndex;
            }

            for (int row = 1; row <= lastRowOffset; row++)
            {
                cell = cells.GetCellFlagged(row + firstColumn, firstRow, false);
                if (cell.ValueKind() == ValueKind8.Blank)
                {
                    if (emptyRowIndex == -1)
                    {
                        SharedState empty = new SharedState();
                        empty.Payload = null;
                        rowItems.Add(empty);
                        emptyRowIndex = rowItemCount++;
                    }
                    itemIndex = emptyRowIndex;
                }
                else
                {
                    object value = NormalizeValue(cell.ComputedValue, rowField, out isText);
                    if (value == null)
                    {
                        if (emptyRowIndex == -1)
                        {
                            emptyRowIndex = rowItemCount++;
                            SharedState empty = new SharedState();
                            empty.Payload = null;
                            rowItems.Add(empty);
                        }
                        itemIndex = emptyRowIndex;
                    }
                    else
                    {
                        object existing = rowIndexes[value];
                        if (existing != null)
                        {
                            itemIndex = (int)existing;
                        }
                        else
                        {
                            itemIndex = rowItemCount;
                            rowIndexes.Add(value, rowItemCount++);
                            SharedState item = new SharedState();
                            item.Payload = value;
                            rowItems.Add(item);
                        }
                    }
                }

                // recordIndex keeps counting across areas, so the records fill the store in area
                // order and end at MaxItemIndex.
                for (int column = 0; column < lastColumnOffset; column++)
                {
                    object[] record = (object[])ItemStoreData.rows[recordIndex];
                    record[0] = itemIndex;
                    record[1] = columnValues[column];
                    cell = cells.GetCellOrCreate(row + firstColumn, firstRow + column + 1);
                    // The value slot stores the cell's computed value without NormalizeValue, so
                    // it keeps its original type.
                    record[2] = cell != null ? cell.ComputedValue : null;
                    if (pageIndexes != null)
                    {
                        for (int page = 0; page < pageIndexes.Length; page++)
                        {
                            record[3 + page] = (int)pageIndexes[page];
                        }
                    }
                    recordIndex++;
                }
            }
        }
    }

    internal bool OptionFlag
    {
        get { return HasFlag(4); }
        set { SetFlag(value, 4); }
    }

    /// <summary>
    /// Clears the mask bits and then sets them when value is true. Example: Flags 37 with
    /// SetFlag(false, 4) becomes 33, and SetFlag(true, 4) brings it back to 37.
    /// </summary>
    internal void SetFlag(bool value, int mask)
    {
        Flags &= (ushort)~mask;
        Flags = (ushort)(Flags | (value ? (ushort)mask : 0));
    }

    internal bool HasFlag(int mask)
    {
        return (Flags & mask) != 0;
    }

    /// <summary>
    /// Byte size of the definition Serialize writes: 12 for the stream id and source type records,
    /// plus the first area for a worksheet or ConsolidationSize for a consolidation. It is -1 when
    /// a worksheet cache has no Areas and throws for any other kind.
    /// </summary>
    internal int Size
    {
        get
        {
            int size = 12;
            if (SourceKind == SourceKind.Worksheet)
            {
                if (Areas == null)
                {
                    return -1;
                }
                size += Areas[0].GetSize();
                return size;
            }
            if (SourceKind == SourceKind.Consolidation)
            {
                size += ConsolidationSize;
                return size;
            }
            throw new ArgumentException(RecordTableEnumerator.b("", 18));
        }
    }

    /// <summary>
    /// Writes preset ExtraRecords when present and stops. Otherwise it writes the definition bytes,
    /// skipped when Serialize returns null, then Writer's entries as raw packets, or the flag
    /// records when Writer is empty.
    /// </summary>
    internal void WriteTo(BinaryStreamWriter writer)
    {
        if (ExtraRecords != null)
        {
            for (int i = 0; i < ExtraRecords.Count; i++)
            {
                writer.Write((byte[])ExtraRecords[i]);
            }
            return;
        }

        byte[] data = Serialize();
        if (data != null)
        {
            writer.Write(data);
        }

        if (Writer.Count <= 0)
        {
            PacketWriter2.WriteFlagRecords(writer, this);
            return;
        }
        for (int i = 0; i < Writer.Count; i++)
        {
            PacketWriter2.WriteRawPacket(writer, Writer.GetBytes(i));
        }
    }

    /// <summary>
    /// The buffer is exactly Size bytes, so the record helpers must write exactly what Size and
    /// ConsolidationSize count, or the copies run past the end and throw.
    /// </summary>
    internal byte[] Serialize()
    {
        if (Size < 0)
        {
            return null;
        }
        byte[] buffer = new byte[Size];
        int offset = 0;
        offset += WriteStreamIdRecord(buffer, offset, SourceId);
        offset += WriteSourceTypeRecord(buffer, offset, SourceKind);
        if (SourceKind == SourceKind.Worksheet)
        {
            offset += Areas[0].Serialize(buffer, offset);
        }
        else if (SourceKind == SourceKind.Consolidation)
        {
            offset += WriteConsolidation(buffer, offset);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        }
        return buffer;
    }

    /// <summary>
    /// Writes the cache stream in a fixed order: a text record, a stats packet, then for each item
    /// its data packet, area and span records, property and format records and connect request,
    /// then every field and finally the record store. Preset ExtraItems replace all of this.
    /// </summary>
    internal void WriteCacheStream(MemoryStream stream)
    {
        BinaryStreamWriter writer = new BinaryStreamWriter(stream);
        if (ExtraItems != null)
        {
            foreach (byte[] data in ExtraItems)
            {
                writer.Write(data);
            }
            return;
        }

        TextRecord2 textRecord = new TextRecord2(this);
        textRecord.WriteTo(writer);
        StatsPacket stats = new StatsPacket(this);
        stats.WriteTo(writer);

        if (Items != null)
        {
            foreach (FormulaCell4 formula in Items)
            {
                DataPacket packet = new DataPacket(formula);
                packet.WriteTo(writer);
                if (formula.Areas != null)
                {
                    for (int i = 0; i < formula.Areas.Count; i++)
                    {
                        CellReference3 reference = formula.Areas.GetItem(i);
                        AnswerRecord answer = new AnswerRecord(reference);
                        answer.WriteTo(writer);
                        for (int j = 0; j < reference.EnsureCoordinates().Count; j++)
                        {
                            GridSpan span = reference.EnsureCoordinates()[j];
                            FormulaPairRecord dimension = new FormulaPairRecord(span);
                            dimension.WriteTo(writer);
                        }
                    }
                }

                PropertyRecord4 property = new PropertyRecord4(formula.Tokens);
                property.WriteTo(writer);
                if (formula.Tokens.items != null)
                {
                    for (int i = 0; i < formula.Tokens.items.Count; i++)
                    {
                        CellFormat6 format = (CellFormat6)formula.Tokens.items[i];
                        SheetHeaderRecord header = new SheetHeaderRecord(format);
                        header.WriteTo(writer);
                        // Uses the same six-byte layout as the Write helpers below: a two-byte
                        // type, a two-byte length of 2, and a two-byte value. The buffer is
                        // reused, and only bytes 4 and 5 change for each item.
                        byte[] record = new byte[6];
                        record[0] = 245;
                        record[2] = 2;
                        for (int j = 0; j < format.Items.Count; j++)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(int)format.Items[j]), 0, record, 4, 2);
                            writer.Write(record);
                        }
                    }
                }

                ConnectRequest request = new ConnectRequest(formula);
                request.WriteTo(writer);
            }
        }

        if (Fields != null)
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                SheetRecord field = (SheetRecord)Fields[i];
                field.WriteTo(writer);
            }
        }

        if (ItemStoreData != null)
        {
            ItemStoreData.WriteRecord(writer);
        }
        writer.Write(10);
    }

    /// <summary>
    /// Must add up to what WriteConsolidation writes: a 10-byte header, each area, one page index
    /// record per area (4 bytes plus 2 per index) or an empty 4-byte record per area, and for each
    /// page a 6-byte count record plus each name's string record. Example: two areas with one index
    /// each give 2 * (4 + 2) = 12 bytes for index records.
    /// </summary>
    internal int ConsolidationSize
    {
        get
        {
            int size = 10;
            for (int i = 0; i < Areas.Length; i++)
            {
                size += Areas[i].GetSize();
            }
            if (ItemIndexes != null)
            {
                for (int i = 0; i < ItemIndexes.Length; i++)
                {
                    size += 4 + 2 * ItemIndexes[i].Length;
                }
            }
            else
            {
                size += 4 * Areas.Length;
            }
            if (ItemNames == null)
            {
                return size;
            }
            for (int i = 0; i < ItemNames.Length; i++)
            {
                int count = ItemNames[i].Length;
                size += 6;
                for (int j = 0; j < count; j++)
                {
                    size += 6 + SpreadsheetUtilities.GetUnicodeStringSize(ItemNames[i][j]);
                }
            }
            return size;
        }
    }

    /// <summary>
    /// Counts data rows as width minus the header row for each area, skipping tokens with no range;
    /// it is 0 when Areas is null.
    /// </summary>
    internal int DataRowCount
    {
        get
        {
            int count = 0;
            if (Areas == null)
            {
                return 0;
            }
            ReferenceToken2[] areas = Areas;
            for (int i = 0; i < areas.Length; i++)
            {
                ReferenceToken2 token = areas[i];
                if (token.Area != null)
                {
                    count += token.Area.Width() - 1;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Formatted text of each area, which CopyFrom passes to LoadConsolidation to rebuild another
    /// cache's areas.
    /// </summary>
    internal string[] GetReferences()
    {
        if (Areas == null)
        {
            return null;
        }
        string[] references = new string[Areas.Length];
        for (int i = 0; i < Areas.Length; i++)
        {
            references[i] = Areas[i].FormatRange();
        }
        return references;
    }

    internal int WriteConsolidation(byte[] buffer, int offset)
    {
        int start = offset;
        offset += WriteConsolidationHeader(buffer, offset);
        for (int i = 0; i < Areas.Length; i++)
        {
            offset += Areas[i].Serialize(buffer, offset);
        }
        offset += WritePageIndexes(buffer, offset);
        if (ItemNames != null)
        {
            offset += WriteItemNames(buffer, offset);
        }
        return offset - start;
    }

    /// <summary>
    /// Writes a 4-byte record header and then three shorts: area count, index row count, and an
    /// options word holding the page count with bit 15 set when RetainItems is on. Example: 3 pages
    /// with RetainItems give options 0x8003. It reads ItemNames and ItemIndexes directly, so both
    /// must be set.
    /// </summary>
    internal int WriteConsolidationHeader(byte[] buffer, int offset)
    {
        short options = (short)(ItemNames.Length | (RetainItems ? 32768 : 0));
        buffer[offset++] = 208;
        buffer[offset++] = 0;
        buffer[offset++] = 6;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)Areas.Length), 0, buffer, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)ItemIndexes.Length), 0, buffer, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(options), 0, buffer, offset + 4, 2);
        return 10;
    }

    /// <summary>
    /// Each area gets a record holding its page indexes as shorts, with -1 written as 0xFFFF;
    /// without page indexes each area gets an empty record whose length is 0.
    /// </summary>
    internal int WritePageIndexes(byte[] buffer, int offset)
    {
        int start = offset;
        if (ItemIndexes != null)
        {
            for (int i = 0; i < ItemIndexes.Length; i++)
            {
                buffer[offset++] = 210;
                buffer[offset++] = 0;
                int count = ItemIndexes[i].Length;
                Array.Copy(BitConverter.GetBytes((short)(count * 2)), 0, buffer, offset, 2);
                offset += 2;
                for (int j = 0; j < count; j++)
                {
                    Array.Copy(BitConverter.GetBytes((short)ItemIndexes[i][j]), 0, buffer, offset, 2);
                    offset += 2;
                }
            }
            return offset - start;
        }
        for (int i = 0; i < Areas.Length; i++)
        {
            buffer[offset++] = 210;
            buffer[offset++] = 0;
            buffer[offset++] = 0;
            buffer[offset++] = 0;
        }
        return offset - start;
    }

    /// <summary>
    /// For each page, writes a count record followed by one string record per name, in ItemNames
    /// order.
    /// </summary>
    internal int WriteItemNames(byte[] buffer, int offset)
    {
        int start = offset;
        for (int i = 0; i < ItemNames.Length; i++)
        {
            int count = ItemNames[i].Length;
            offset += WriteItemCountRecord(buffer, offset, count);
            for (int j = 0; j < count; j++)
            {
                offset += SheetRecord.WriteString(buffer, offset, ItemNames[i][j]);
            }
        }
        return offset - start;
    }

    internal static int WriteItemCountRecord(byte[] buffer, int offset, int count)
    {
        buffer[offset++] = 209;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)count), 0, buffer, offset, 2);
        return 6;
    }

    /// <summary>
    /// The id is truncated to a short, so 70000 is written as 4464.
    /// </summary>
    internal static int WriteStreamIdRecord(byte[] buffer, int offset, int streamId)
    {
        buffer[offset++] = 213;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        Array.Copy(BitConverter.GetBytes((short)streamId), 0, buffer, offset, 2);
        return 6;
    }

    internal static int WriteSourceTypeRecord(byte[] buffer, int offset, SourceKind kind)
    {
        buffer[offset++] = 227;
        buffer[offset++] = 0;
        buffer[offset++] = 2;
        buffer[offset++] = 0;
        // The one-byte kind widens to the short overload of GetBytes, so the two bytes copied are
        // the kind and a zero byte.
        Array.Copy(BitConverter.GetBytes((byte)kind), 0, buffer, offset, 2);
        return 6;
    }

    /// <summary>
    /// Splits the reference into sheet and address and tries three lookups in order. A named region
    /// returns a two-element array of region and sheet. A column-name match in a region on any
    /// sheet returns four elements: the region, its sheet data and the two column indexes. Failing
    /// both, ResolveReference is tried, and a null result throws ArgumentException.
    /// </summary>
    internal static object[] ResolveSource(WorkbookContext context, string reference)
    {
        string[] parts = SpreadsheetUtilities.SplitSheetReference(reference);
        string sheetName = parts[0];
        string address = parts[1];
        Worksheet2 sheet = null;
        if (sheetName != null)
        {
            sheet = context.FindByName(sheetName);
        }

        object target = null;
        object[] result = new object[2];
        SheetRegion namedRegion = context.FindRegion(address);
        if (namedRegion != null)
        {
            result[0] = namedRegion;
            result[1] = sheet;
            return result;
        }

        object[] regionResult = new object[4];
        for (int i = 0; i < context.Count; i++)
        {
            Worksheet2 candidate = context.rgm(i);
            if (candidate.jwh().Count <= 0)
            {
                continue;
            }
            for (int j = 0; j < candidate.jwh().Count; j++)
            {
                SheetRegion region = candidate.jwh().rpb(j);
                // Addresses shorter than the region's display name are skipped before Substring
                // could throw.
                if (address.Length < region.DisplayName().Length)
                {
                    continue;
                }
                if (address.IndexOf(':') == -1)
                {
                    continue;
                }
                if (!address.EndsWith(RecordTableEnumerator.b("", 6)))
                {
                    continue;
                }
                address = address.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6)).Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                string prefix = address.Substring(0, region.DisplayName().Length);
                if (!(prefix == region.DisplayName()))
                {
                    continue;
                }
                int separator = address.IndexOf(':');
                // The first name starts two characters after the display name and stops one
                // character before the colon; the second starts two characters after the colon and
                // drops the last two characters.
                string firstName = address.Substring(prefix.Length + 2, separator - prefix.Length - 3);
                string lastName = address.Substring(separator + 2, address.Length - separator - 4);
                int firstIndex = region.Cells().IndexOfName(firstName);
                int lastIndex = region.Cells().IndexOfName(lastName);
                // Both names must be found in the region's cells, or the next region is tried.
                if (firstIndex == -1 || lastIndex == -1)
                {
                    continue;
                }
                regionResult[0] = region;
                regionResult[1] = region.CreateRangeInfo().SheetData;
                regionResult[2] = firstIndex;
                regionResult[3] = lastIndex;
                return regionResult;
            }
        }

        // When no sheet is named or found, -1 is passed as the row count.
        int rowCount = sheet == null ? -1 : sheet.RowCount();
        target = SpreadsheetUtilities.ResolveReference(context, rowCount, address.ToCharArray());
        if (target == null)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 6));
        }
        result[0] = target;
        result[1] = sheet;
        return result;
    }
}
