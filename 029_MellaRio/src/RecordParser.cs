/*
 * Reads one worksheet's part of a binary spreadsheet package, one record at a time, and fills the
 * worksheet model: cells and rows, column formats, views, page setup, breaks, merged ranges,
 * hyperlinks, protection, auto filters, conditional formats and data validations. Each record
 * starts with a variable-length type number; most are followed by a length-prefixed payload, which
 * `packageReader.ReadPrefixedBytes` returns. `ReadRecord` dispatches on the type, and nested
 * blocks such as sheet data, filters or validations are read by methods that loop until their own
 * closing type and then return to the caller's loop. All readers share the `data` and `recordType`
 * fields as scratch space, so each method takes what it needs from `data` before it calls a nested
 * reader. Types a reader does not handle are skipped using their length.
 */
using System;
using System.Collections;

internal class RecordParser
{
    /// <summary>
    /// Workbook taken from the package reader; it supplies sheet-level tables such as differential
    /// formats, defined names, the palette and digit-width metrics.
    /// </summary>
    private Workbook2 workbook;
    private WorkbookPackageReader packageReader;
    /// <summary>
    /// Stream positioned at the next record type; set on each `ReadRecord` call and advanced by
    /// every reader below.
    /// </summary>
    private BinaryBufferReader reader;
    private Worksheet2 worksheet;
    /// <summary>
    /// Part index of the sheet now being read; it resolves relationship ids into target paths and
    /// linked items.
    /// </summary>
    private ItemIndex itemIndex;
    /// <summary>
    /// Package model whose `Sheets` table maps the style index stored in cell, row and column
    /// records to the style value set on the model.
    /// </summary>
    private RecordIndex recordIndex;
    /// <summary>
    /// Type of the record most recently read. Nested loops overwrite it, so it only holds the
    /// current record inside the loop that read it.
    /// </summary>
    private int recordType;
    /// <summary>
    /// Scratch buffer holding the payload of the record most recently read. Every reader replaces
    /// it, so a method that reads header fields and then calls a nested reader must read those
    /// fields first.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Payload length of the last skipped record; it is only meaningful inside `SkipRecord`.
    /// </summary>
    private int recordLength;
    /// <summary>
    /// Set by the sheet-properties record and read later by the page-setup record, so it only
    /// affects page setup when the properties record comes first in the stream.
    /// </summary>
    private bool fitToPage;
    private bool syncHorizontal;
    /// <summary>
    /// Per-sheet storage context from `worksheet.Context()`; cells, rows, breaks and shared strings
    /// are all reached through it.
    /// </summary>
    private Allocator allocator;

    /// <summary>
    /// Takes the workbook and the package model from the package reader once; the per-sheet state
    /// is set on each `ReadRecord` call.
    /// </summary>
    internal RecordParser(WorkbookPackageReader packageReader)
    {
        this.packageReader = packageReader;
        workbook = packageReader.Workbook;
        recordIndex = packageReader.Model;
    }

    /// <summary>
    /// Reads every record of one sheet part until the sheet's closing record (type 130). It binds
    /// the worksheet, allocator and reader to the given index first, because every reader below
    /// uses these fields.
    /// </summary>
    internal void ReadRecord(ItemIndex index, BinaryBufferReader input)
    {
        itemIndex = index;
        worksheet = index.Schema;
        allocator = worksheet.Context();
        reader = input;
        // The loop ends only at the closing record or when a reader throws. Any unknown type is
        // skipped by its length, so new record types don't stop the parse.
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            string target;
            switch (type)
            {
                case 60:
                    ReadColumnInfo();
                    break;
                case 130:
                    // Consumes the one byte that follows the closing type before the method
                    // returns.
                    reader.Skip(1L);
                    return;
                case 133:
                    ReadSheetViews();
                    break;
                case 145:
                    ReadSheetData();
                    break;
                case 147:
                    ReadSheetProperties();
                    break;
                case 161:
                    ReadAutoFilter();
                    break;
                case 177:
                    ReadColorPalette();
                    break;
                case 392:
                    ReadRowBreaks();
                    break;
                case 394:
                    ReadColumnBreaks();
                    break;
                case 461:
                    ReadConditionalFormatting();
                    break;
                case 476:
                    ReadPageMargins();
                    break;
                case 477:
                    ReadFlagsRecord();
                    break;
                case 478:
                    ReadCellStyle();
                    break;
                case 479:
                    ReadHeaderFooter();
                    break;
                case 485:
                    ReadFormatInfo();
                    break;
                case 494:
                    ReadHyperlink();
                    break;
                case 535:
                    ReadProtection();
                    break;
                // Drawing relationship: the payload holds a sized relationship id. It is stored on
                // the index and resolved to a target path. The stored drawing target is a prefix
                // plus the resolved path without its first two characters.
                case 550:
                    data = packageReader.ReadPrefixedBytes(reader);
                    index.Extension = BinaryCodec.ReadSizedString(data, 0);
                    if (index.Extension == null)
                    {
                        throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1));
                    }
                    target = index.GetTargetPath(index.Extension);
                    worksheet.Pictures.DrawingTarget = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1) + target.Substring(2);
                    break;
                // VML drawing relationship. As for the drawing case, the resolved path is trimmed
                // before the prefix is added. A path starting with '/' loses three characters
                // instead of two, so both forms end up trimmed to the same remainder.
                case 551:
                    data = packageReader.ReadPrefixedBytes(reader);
                    index.Prefix = BinaryCodec.ReadSizedString(data, 0);
                    if (index.Prefix == null)
                    {
                        throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1));
                    }
                    target = index.GetTargetPath(index.Prefix);
                    if (target[0] != '/')
                    {
                        worksheet.Pictures.VmlDrawingTarget = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1) + target.Substring(2);
                    }
                    else
                    {
                        worksheet.Pictures.VmlDrawingTarget = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1) + target.Substring(3);
                    }
                    break;
                case 552:
                    // These two relationship ids are stored on the index without a null check or
                    // path resolution.
                    data = packageReader.ReadPrefixedBytes(reader);
                    index.Suffix = BinaryCodec.ReadSizedString(data, 0);
                    break;
                case 562:
                    data = packageReader.ReadPrefixedBytes(reader);
                    index.Directory = BinaryCodec.ReadSizedString(data, 0);
                    break;
                case 573:
                    ReadDataValidations();
                    break;
                case 639:
                    ReadOleObject();
                    break;
                case 644:
                    ReadReferenceEntry();
                    break;
                case 1054:
                    ReadExtendedValidations();
                    break;
                // Unknown or unhandled types are skipped by their declared length so the stream
                // stays aligned on the next type.
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the unsigned variable-length payload size and skips that many bytes. This keeps the
    /// reader aligned for any record whose content is not needed.
    /// </summary>
    private void SkipRecord()
    {
        recordLength = reader.ReadVarUInt();
        reader.Skip(recordLength);
    }

    /// <summary>
    /// Reads a 32-bit block length at `offset` in `data` and checks that the block plus `trailing`
    /// more bytes fits in the payload. For example, with a 100-byte payload, offset 46 and trailing
    /// 8, lengths from 0 to 46 pass and 47 throws.
    /// </summary>
    private int ReadBlockLength(int offset, int trailing)
    {
        int length = BitConverter.ToInt32(data, offset);
        if (length < 0 || length > data.Length - offset - trailing)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 1));
        }
        return length;
    }

    /// <summary>
    /// Reads an embedded or linked object entry and adds it to the part index's link list. The
    /// fixed header holds two 32-bit codes at 0 and 8 and flag bytes at 4 and 12, so variable data
    /// starts at byte 14.
    /// </summary>
    private void ReadOleObject()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        PackageInfo2 info = new PackageInfo2();
        int offset = 14;
        info.WebUrl = EnumTextConverter2.ToInvariantString(BitConverter.ToInt32(data, 0));
        info.IsEncrypted = (data[4] & 1) == 1;
        info.Product = EnumTextConverter2.ToInvariantString(BitConverter.ToInt32(data, 8));
        info.IsSigned = (data[12] & 1) == 1;
        info.Company = BinaryCodec.ReadString(data, ref offset);
        // When bit 0 of byte 12 is clear, the next string names a part. Its path and share values
        // are copied when the index finds it; otherwise those fields stay unset.
        if (!info.IsSigned)
        {
            string name = BinaryCodec.ReadString(data, ref offset);
            FilePathInfo file = itemIndex.FindItem(name);
            if (file != null)
            {
                info.Version = file.Path;
                info.Copyright = file.Share;
            }
        }
        else
        {
            // The inline block is copied together with its 4-byte length prefix and 4 bytes that
            // follow it, so the copy is length + 8 bytes. ReadBlockLength with trailing 8 checks
            // that these bytes exist. For example, a length of 20 at offset 30 copies bytes 30 to
            // 57.
            int length = ReadBlockLength(offset, 8);
            info.Data = new byte[length + 8];
            Array.Copy(data, offset, info.Data, 0, info.Data.Length);
        }
        itemIndex.Links.Add(info);
    }

    /// <summary>
    /// Reads a reference entry: a 32-bit key at 0, then a relationship id string from byte 4
    /// (resolved to a target path through the part index), then a source string. The entry is added
    /// to the sheet's picture references.
    /// </summary>
    private void ReadReferenceEntry()
    {
        ReferenceEntry entry = new ReferenceEntry();
        data = packageReader.ReadPrefixedBytes(reader);
        int offset = 4;
        entry.Key = EnumTextConverter2.ToInvariantString(BitConverter.ToInt32(data, 0));
        entry.Suffix = BinaryCodec.ReadString(data, ref offset);
        entry.Target = itemIndex.GetTargetPath(entry.Suffix);
        entry.Source = BinaryCodec.ReadString(data, ref offset);
        worksheet.Pictures.References.Add(entry);
    }

    /// <summary>
    /// Reads the row-break block. The opening record's payload is read and not used; each break
    /// record (396) is read until the closing type 393.
    /// </summary>
    private void ReadRowBreaks()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            if (type == 393)
            {
                reader.Skip(1L);
                return;
            }
            if (type == 396)
            {
                ReadBreak(false);
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Column breaks use the same break record type (396) as row breaks, and only the closing type
    /// (395) differs. The caller's context decides whether a break is a row or a column break.
    /// </summary>
    private void ReadColumnBreaks()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            if (type == 395)
            {
                reader.Skip(1L);
                return;
            }
            if (type == 396)
            {
                ReadBreak(true);
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Reads one break record: an id at 0 and a first/last pair at 4 and 8. A reversed pair is
    /// swapped, so the stored range always has first &lt;= last; for example, 9 and 3 become 3 to
    /// 9.
    /// </summary>
    private void ReadBreak(bool isColumn)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int id = BitConverter.ToInt32(data, 0);
        int first = BitConverter.ToInt32(data, 4);
        int last = BitConverter.ToInt32(data, 8);
        if (last < first)
        {
            int swap = first;
            first = last;
            last = swap;
        }
        // The two targets take their arguments in different orders: column ranges pass (first,
        // last, id), while row entries pass (id, first, last).
        if (isColumn)
        {
            RangeCollection2 breaks = allocator.Items;
            breaks.AppendRange(first, last, id);
            return;
        }
        EntryList8 rowBreaks = allocator.Rows();
        rowBreaks.AppendEntry(id, first, last);
    }

    /// <summary>
    /// Reads the sheet's auto filter header and then its filter columns until the closing type 162.
    /// </summary>
    private void ReadAutoFilter()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        CellRangeState filter = worksheet.Filters();
        // Filter state is first loaded from the matching defined name when there is one. The range
        // from this record is applied afterwards, so the record's values override the name's.
        CellRecord name = workbook.Sheets().DefinedNames().Find(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", 3), worksheet.RowCount());
        if (name != null)
        {
            filter.LoadFrom(name);
        }
        // Three 32-bit values are read, at 0, 8 and 12, and passed as they are. Bytes 4 to 7 are
        // not read.
        int first = BitConverter.ToInt32(data, 0);
        int second = BitConverter.ToInt32(data, 8);
        int third = BitConverter.ToInt32(data, 12);
        filter.SetRangeAt(first, second, third);
        // Only filter-column records (163) are handled inside the block; anything else is skipped.
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 162:
                    reader.Skip(1L);
                    return;
                case 163:
                    ReadFilterColumn(filter);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one filter column. Byte 4 holds two button flags: bit 0 set means the hidden-button
    /// flag is true, and bit 1 clear means the show-button flag is true. These and the column index
    /// are passed to every entry built here.
    /// </summary>
    private void ReadFilterColumn(CellRangeState filter)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int column = BitConverter.ToInt32(data, 0);
        bool hiddenButton = (data[4] & 1) == 1;
        bool showButton = (data[4] & 2) == 0;
        StyleEntry2 entry = null;
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                // An entry is stored only at the column's closing record. Each sub-record replaces
                // `entry`, so when several filter kinds appear, only the last one built is added.
                // A column with no filter sub-record adds nothing.
                case 164:
                    reader.Skip(1L);
                    if (entry != null)
                    {
                        filter.CellStore().AddRecord(entry);
                    }
                    return;
                // Value filter: the nested block of values and date groups is read by ReadFilters
                // into the conditions object that is already attached to the entry.
                case 165:
                {
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Values);
                    ConditionCollection conditions = new ConditionCollection();
                    entry.SetValue(conditions);
                    ReadFilters(conditions);
                    break;
                }
                // Colour filter: byte 4 equal to 1 sets Visible, and the 32-bit value at 0 is
                // passed to ColumnIndex.
                case 168:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Color);
                    CellStyle10 colorFilter = new CellStyle10(entry);
                    entry.SetValue(colorFilter);
                    colorFilter.Visible(data[4] == 1);
                    colorFilter.ColumnIndex(BitConverter.ToInt32(data, 0));
                    break;
                }
                // Icon filter: the icon set code at 0 is mapped through the catalog, and the icon
                // index at 4 is stored as it is.
                case 169:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    int iconSet = BitConverter.ToInt32(data, 0);
                    int icon = BitConverter.ToInt32(data, 4);
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Icon);
                    ViewSlot slot = new ViewSlot(entry);
                    entry.SetValue(slot);
                    slot.Target(ContentTypeCatalog.FontFamilyFromCode(iconSet));
                    slot.Index(icon);
                    break;
                }
                // Top-10 filter: byte 0 holds three flags (bit 0 top, bit 1 percent, bit 2 count
                // present). Two doubles follow at 1 and 9.
                case 170:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Top10);
                    bool top = (data[0] & 1) != 0;
                    bool percent = (data[0] & 2) != 0;
                    bool hasCount = (data[0] & 4) != 0;
                    double count = BitConverter.ToDouble(data, 1);
                    double threshold = BitConverter.ToDouble(data, 9);
                    // Without the count flag the item count defaults to 10. With it, the double is
                    // truncated, so 5.9 becomes 5.
                    int itemCount = 10;
                    if (hasCount)
                    {
                        itemCount = (int)count;
                    }
                    ItemState state = new ItemState(top, percent, itemCount);
                    entry.SetValue(state);
                    // Any exception from setting the threshold is swallowed, so the filter is kept
                    // without a threshold.
                    try
                    {
                        state.Tag = threshold;
                    }
                    catch
                    {
                    }
                    break;
                }
                // Dynamic filter: a function code at 0, a byte at 4 that says whether the second
                // double is present, and doubles at 5 and 13.
                case 171:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Dynamic);
                    PeriodWindow period = new PeriodWindow();
                    entry.SetValue(period);
                    int function = BitConverter.ToInt32(data, 0);
                    period.FilterType = ContentTypeCatalog.FunctionIdFromCode(function);
                    // End is set only when byte 4 equals exactly 1. Start is always taken from the
                    // double at 5.
                    bool hasMaxValue = data[4] == 1;
                    double value = BitConverter.ToDouble(data, 5);
                    double maxValue = BitConverter.ToDouble(data, 13);
                    if (hasMaxValue)
                    {
                        period.End = maxValue;
                    }
                    period.Start = value;
                    break;
                }
                // Custom filter: the criteria collection is attached before ReadCustomFilters
                // fills it from the nested block.
                case 172:
                {
                    entry = new StyleEntry2(filter.CellStore(), column, hiddenButton, showButton);
                    entry.SetKind(ChartType2.Custom);
                    CriteriaCollection criteria = new CriteriaCollection();
                    entry.SetValue(criteria);
                    ReadCustomFilters(criteria);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads custom filter criteria. Byte 0 equal to 1 makes the collection match any criterion.
    /// Each criterion record (174) is added until the closing type 173.
    /// </summary>
    private void ReadCustomFilters(CriteriaCollection criteria)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        criteria.MatchAny(data[0] == 1);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 173:
                    reader.Skip(1L);
                    return;
                case 174:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    byte valueType = data[0];
                    byte comparison = data[1];
                    Binding binding = new Binding();
                    criteria.AddCriteria(binding);
                    binding.Mode = ContentTypeCatalog.BorderEdgeFromCode(comparison);
                    // The value-type byte chooses how the value is read. Type 6 reads a sized
                    // string at byte 10. Any other type reads a double at byte 2, so a non-numeric
                    // type other than 6 is still read as a number.
                    if (valueType != 6)
                    {
                        binding.Value = BitConverter.ToDouble(data, 2);
                    }
                    else
                    {
                        string text = BinaryCodec.ReadSizedString(data, 10);
                        binding.Value = text;
                    }
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the values of a value filter. Byte 0 equal to 1 marks the conditions as dirty (blank
    /// entries). The 32-bit code at 4 is mapped to a lookup name. Value strings (167) and date
    /// groups (175) are then added until the closing type 166.
    /// </summary>
    private void ReadFilters(ConditionCollection conditions)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        bool includeBlank = data[0] == 1;
        if (includeBlank)
        {
            conditions.IsDirty = true;
        }
        int calendar = BitConverter.ToInt32(data, 4);
        conditions.name = ContentTypeCatalog.GetLookupName(calendar);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 166:
                    reader.Skip(1L);
                    return;
                case 167:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    string value = BinaryCodec.ReadSizedString(data, 0);
                    conditions.AddName(value);
                    break;
                }
                // Date group: six 16-bit fields from year to second at offsets 0 to 10, then a
                // 32-bit grouping code at 20. Bytes 12 to 19 are not read.
                case 175:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    DateSpec date = new DateSpec();
                    conditions.AddItem(date);
                    date.Year(BitConverter.ToInt16(data, 0));
                    date.Month(BitConverter.ToInt16(data, 2));
                    date.Day(BitConverter.ToInt16(data, 4));
                    date.Hour(BitConverter.ToInt16(data, 6));
                    date.Minute(BitConverter.ToInt16(data, 8));
                    date.Second(BitConverter.ToInt16(data, 10));
                    date.Kind(ContentTypeCatalog.ErrorCodeFromCode(BitConverter.ToInt32(data, 20)));
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one conditional-format block. A new table row is appended first so that every rule in
    /// the block attaches to it. The block header holds a flag byte at 4 and the covered regions
    /// from byte 8.
    /// </summary>
    private void ReadConditionalFormatting()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int index = worksheet.Subtotals2().AppendRow();
        RecordTable table = worksheet.Subtotals2()[index];
        table.IsFiltered = data[4] == 1;
        FormulaCell3 rule = null;
        table.Ranges = BinaryCodec.ReadRegions(data, 8);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 462:
                    reader.Skip(1L);
                    return;
                // Rule header. The rule is added to the table before its fields are filled. The
                // catalog first fills it from the type byte, the template code at 4 and the kind
                // code at 16, and Kind is then set again from the same code at 16.
                case 463:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    rule = new FormulaCell3(table);
                    table.AddRecordItem(rule);
                    int ruleType = data[0];
                    int template = BitConverter.ToInt32(data, 4);
                    int kind = BitConverter.ToInt32(data, 16);
                    ContentTypeCatalog.WriteCellRecord(data, ruleType, template, kind, rule);
                    rule.Kind = ContentTypeCatalog.ChartKindFromCode(BitConverter.ToInt32(data, 16));
                    int styleIndex = BitConverter.ToInt32(data, 8);
                    // A style index of -1 or past the end of the differential formats list leaves
                    // the rule's format unset instead of failing.
                    if (styleIndex != -1 && styleIndex < workbook.Sheets().DifferentialFormats().Count)
                    {
                        rule.Encoder.CopyFrom(workbook.Sheets().DifferentialFormats().GetItem(styleIndex));
                    }
                    rule.IsShared = (data[28] & 2) != 0;
                    rule.Position = BitConverter.ToInt16(data, 12);
                    int formulaLength = BitConverter.ToInt32(data, 30);
                    int valueLength = BitConverter.ToInt32(data, 34);
                    rule.Text = BinaryCodec.ReadSizedString(data, 42);
                    // The rule text is a sized string at 42, and the variable blocks begin after
                    // its UTF-16 characters. With text "abc" the offset is 46 + 3 * 2 = 52; with
                    // no text it is 46.
                    int offset = rule.Text == null ? 46 : 46 + rule.Text.Length * 2;
                    // Each non-zero length from the header only signals that a block is present.
                    // The real length is read again at the current offset, and the copy keeps the
                    // 4-byte prefix and 4 more bytes, so length + 8 bytes move and the offset
                    // advances past them.
                    if (formulaLength != 0)
                    {
                        formulaLength = ReadBlockLength(offset, 8);
                        rule.FormulaBytes = new byte[formulaLength + 8];
                        Array.Copy(data, offset, rule.FormulaBytes, 0, rule.FormulaBytes.Length);
                        offset += rule.FormulaBytes.Length;
                    }
                    if (valueLength != 0)
                    {
                        valueLength = ReadBlockLength(offset, 8);
                        rule.ValueBytes = new byte[valueLength + 8];
                        Array.Copy(data, offset, rule.ValueBytes, 0, rule.ValueBytes.Length);
                        offset += rule.ValueBytes.Length;
                    }
                    break;
                }
                // These nested blocks attach to `rule`, the rule most recently read in this table.
                // If one comes before any rule header, null is passed.
                case 465:
                    ReadIconSet(rule);
                    break;
                case 467:
                    ReadDataBar(rule);
                    break;
                case 469:
                    ReadColorScale(rule);
                    break;
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads an icon-set definition for a rule. The set type at 0 is mapped through the catalog.
    /// Byte 4 bit 1 set hides the cell value, and bit 2 marks the set as custom. Each threshold
    /// record (471) is added in stream order until the closing type 466.
    /// </summary>
    private void ReadIconSet(FormulaCell3 rule)
    {
        ColorScaleFormat iconSet = new ColorScaleFormat(rule);
        data = packageReader.ReadPrefixedBytes(reader);
        int setType = BitConverter.ToInt32(data, 0);
        iconSet.SetValueType(ContentTypeCatalog.FontFamilyFromCode(setType));
        // ShowValue is set explicitly either way, so a cleared bit 1 always enables it.
        if ((data[4] & 2) != 0)
        {
            iconSet.ShowValue(false);
        }
        else
        {
            iconSet.ShowValue(true);
        }
        if ((data[4] & 4) != 0)
        {
            iconSet.IsCustom(true);
        }
        rule.Rules = iconSet;
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            if (type == 466)
            {
                reader.Skip(1L);
                return;
            }
            if (type == 471)
            {
                CellValue3 value = ReadConditionValue(rule);
                iconSet.CfValues().AddEntry(value);
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Reads one threshold value for an icon set, data bar or colour scale: a type code at 0, a
    /// double at 4, an optional flag at 16 used only when byte 12 is 1, and a formula length at 20.
    /// </summary>
    private CellValue3 ReadConditionValue(FormulaCell3 rule)
    {
        CellValue3 value = new CellValue3(rule);
        data = packageReader.ReadPrefixedBytes(reader);
        int valueType = BitConverter.ToInt32(data, 0);
        value.Kind(ContentTypeCatalog.ScaleTypeFromCode(valueType));
        double number = BitConverter.ToDouble(data, 4);
        value.SetNumber(number);
        if (data[12] == 1)
        {
            value.IsEnabled = data[16] == 1;
        }
        int formulaLength = BitConverter.ToInt32(data, 20);
        // When a formula is present, everything from byte 24 to the end of the payload is copied,
        // not just the declared length. A length of 0 or less leaves the data empty.
        if (formulaLength > 0)
        {
            value.Data(new byte[data.Length - 24]);
            Array.Copy(data, 24, value.Data(), 0, value.Data().Length);
        }
        return value;
    }

    /// <summary>
    /// Reads a data bar for a rule. Bytes 0 and 1 are the minimum and maximum bar lengths, and byte
    /// 2 equal to 1 shows the value. The bar is attached to the rule only when the closing type 468
    /// arrives.
    /// </summary>
    private void ReadDataBar(FormulaCell3 rule)
    {
        CellValue3 value = null;
        DataBarFormat dataBar = new DataBarFormat(workbook, rule);
        data = packageReader.ReadPrefixedBytes(reader);
        dataBar.MinimumLength(data[0]);
        dataBar.MaximumLength(data[1]);
        dataBar.ShowValue(data[2] == 1);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 468:
                    reader.Skip(1L);
                    rule.Criteria = dataBar;
                    return;
                case 471:
                    value = ReadConditionValue(rule);
                    // The first threshold becomes the minimum. Every later one is written to the
                    // maximum, so with three thresholds the third replaces the second.
                    if (dataBar.MinimumRuleValue != null)
                    {
                        dataBar.MaximumRuleValue = value;
                    }
                    else
                    {
                        dataBar.MinimumRuleValue = value;
                    }
                    break;
                // The bar fill colour is decoded from the colour payload; the more-data flag is
                // not checked.
                case 564:
                {
                    bool hasMoreData;
                    data = packageReader.ReadPrefixedBytes(reader);
                    dataBar.FillColorObject(SheetRecordReader.ReadBoxedValue(data, 0, out hasMoreData));
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a colour scale. Thresholds (471) and colours (564) are collected in stream order until
    /// the closing type 470 and then assigned by position.
    /// </summary>
    private void ReadColorScale(FormulaCell3 rule)
    {
        CellStyle4 colorScale = new CellStyle4(workbook, rule);
        EntryList values = new EntryList(rule);
        ArrayList colors = new ArrayList(3);
        data = packageReader.ReadPrefixedBytes(reader);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 470:
                    reader.Skip(1L);
                    // Two thresholds fill the first and last slots; three fill first, middle and
                    // last. The colour list is indexed at the same positions, so it must hold at
                    // least as many colours as there are thresholds. With any other count no slot
                    // is filled, but the scale is still attached to the rule.
                    if (values.Count == 2)
                    {
                        colorScale.NormalStyleValue = values[0];
                        colorScale.TotalStyleValue = values[1];
                        colorScale.ForeColorStore = (ColorValue2)colors[0];
                        colorScale.BorderColorRecords = (ColorValue2)colors[1];
                    }
                    else if (values.Count == 3)
                    {
                        colorScale.NormalStyleValue = values[0];
                        colorScale.HeaderStyleValue = values[1];
                        colorScale.TotalStyleValue = values[2];
                        colorScale.ForeColorRecords = (ColorValue2)colors[0];
                        colorScale.BackColorRecords = (ColorValue2)colors[1];
                        colorScale.BorderColorRecords = (ColorValue2)colors[2];
                    }
                    rule.Ranges = colorScale;
                    return;
                case 471:
                {
                    CellValue3 value = ReadConditionValue(rule);
                    values.AddEntry(value);
                    break;
                }
                case 564:
                {
                    bool hasMoreData;
                    data = packageReader.ReadPrefixedBytes(reader);
                    ColorValue2 color = SheetRecordReader.ReadBoxedValue(data, 0, out hasMoreData);
                    colors.Add(color);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the data validation block. Each validation record (64) is appended to the sheet's
    /// validation collection before its fields are filled, until the closing type 574.
    /// </summary>
    private void ReadDataValidations()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        CellRangeCollection3 validations = worksheet.Rows2();
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            if (type == 64)
            {
                data = packageReader.ReadPrefixedBytes(reader);
                SharedFormula validation = new SharedFormula(validations);
                validations.AppendMerged(validation);
                // Flags sit at the start of the payload. They are applied first, so ValueKind is
                // already set when DecodeValidationFormulas passes it to the formula decoder at
                // the end.
                ApplyValidationFlags(0, validation);
                int offset = 4;
                int count = BitConverter.ToInt32(data, offset);
                offset += 4;
                // The range count at byte 4 is followed by 16-byte ranges laid out as FirstX,
                // LastX, FirstY, LastY. For example, a count of 2 puts the first string at byte 8
                // + 32 = 40.
                for (int i = 0; i < count; i++)
                {
                    RangeBounds range = default(RangeBounds);
                    range.FirstX = BitConverter.ToInt32(data, offset);
                    range.LastX = BitConverter.ToInt32(data, offset + 4);
                    range.FirstY = BitConverter.ToInt32(data, offset + 8);
                    range.LastY = BitConverter.ToInt32(data, offset + 12);
                    validation.Ranges.Add(range);
                    offset += 16;
                }
                validation.Note = BinaryCodec.ReadString(data, ref offset);
                validation.Description = BinaryCodec.ReadString(data, ref offset);
                validation.Alias = BinaryCodec.ReadString(data, ref offset);
                validation.Label = BinaryCodec.ReadString(data, ref offset);
                // Two length-prefixed blocks follow the four strings. Each is checked to fit with
                // 4 more bytes after its prefix, copied without the prefix, and then skipped along
                // with the 4 bytes after it.
                int length = ReadBlockLength(offset, 4);
                validation.TextBytes = new byte[length];
                offset += 4;
                Array.Copy(data, offset, validation.TextBytes, 0, length);
                offset += length + 4;
                length = ReadBlockLength(offset, 4);
                validation.FormulaBytes = new byte[length];
                offset += 4;
                Array.Copy(data, offset, validation.FormulaBytes, 0, length);
                offset += length + 4;
                DecodeValidationFormulas(validation);
            }
            else if (type == 574)
            {
                reader.Skip(1L);
                return;
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Reads the extended validation block. Records of type 1053 are added until the closing type
    /// 1154. Here the range count is at byte 12, and the flag bytes come after the formulas, not at
    /// the start.
    /// </summary>
    private void ReadExtendedValidations()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        CellRangeCollection3 validations = worksheet.Rows2();
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            if (type == 1053)
            {
                data = packageReader.ReadPrefixedBytes(reader);
                SharedFormula validation = new SharedFormula(validations);
                validations.AppendMerged(validation);
                byte flags = data[0];
                // Bit 2 of byte 0 says whether the formula blocks are present; without it only the
                // ranges and flags are read.
                bool hasFormulas = (flags & 4) != 0;
                int offset = 12;
                int count = BitConverter.ToInt32(data, offset);
                offset += 4;
                for (int i = 0; i < count; i++)
                {
                    RangeBounds range = default(RangeBounds);
                    range.FirstX = BitConverter.ToInt32(data, offset);
                    range.LastX = BitConverter.ToInt32(data, offset + 4);
                    range.FirstY = BitConverter.ToInt32(data, offset + 8);
                    range.LastY = BitConverter.ToInt32(data, offset + 12);
                    validation.Ranges.Add(range);
                    offset += 16;
                }
                // Layout after the ranges: 8 skipped bytes, a text length, a formula length, then
                // the text bytes and the formula bytes back to back. Each length is checked
                // against the bytes that must still follow it: the text check needs its own 8
                // bytes of lengths, and the formula check needs 4 plus the text length.
                if (hasFormulas)
                {
                    offset += 4;
                    offset += 4;
                    int textLength = ReadBlockLength(offset, 8);
                    offset += 4;
                    int formulaLength = ReadBlockLength(offset, 4 + textLength);
                    offset += 4;
                    validation.TextBytes = new byte[textLength];
                    validation.FormulaBytes = new byte[formulaLength];
                    Array.Copy(data, offset, validation.TextBytes, 0, textLength);
                    offset += textLength;
                    Array.Copy(data, offset, validation.FormulaBytes, 0, formulaLength);
                    offset += formulaLength;
                    DecodeValidationFormulas(validation);
                }
                // The flags begin right after the last block read, or right after the ranges when
                // there are no formulas.
                ApplyValidationFlags(offset, validation);
            }
            else if (type == 1154)
            {
                reader.Skip(1L);
                return;
            }
            else
            {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Decodes the validation's text and formula bytes relative to an anchor cell taken from its
    /// ranges. The anchor affects any relative references that the decoder resolves.
    /// </summary>
    private void DecodeValidationFormulas(SharedFormula validation)
    {
        // Starting the search at 1048575 means a validation with no ranges, or with every FirstX
        // at 1048575 or more, is decoded at row 1048575, column 0.
        int row = 1048575;
        int column = 0;
        for (int i = validation.Ranges.Count - 1; i >= 0; i--)
        {
            RangeBounds range = (RangeBounds)validation.Ranges[i];
            // The range with the smallest FirstX gives the anchor, with its FirstY as the column.
            // The scan runs backwards with a strict comparison, so on a tie the range listed last
            // wins. For example, ranges starting at (5, 2) and (3, 7) give anchor row 3, column 7.
            if (range.FirstX < row)
            {
                row = range.FirstX;
                column = range.FirstY;
            }
        }
        string text = SharedFormula.DecodeText(workbook.Sheets(), validation.TextBytes, 0, validation.ValueKind, row, column);
        string formula = SharedFormula.DecodeText(workbook.Sheets(), validation.FormulaBytes, 0, validation.ValueKind, row, column);
        validation.SetTextOnly(text);
        validation.SetFormulaOnly(formula);
    }

    /// <summary>
    /// Decodes the validation flag bytes at `offset` in `data`. A value that matches no case leaves
    /// the corresponding property unchanged.
    /// </summary>
    private void ApplyValidationFlags(int offset, SharedFormula validation)
    {
        // The low four bits give the value type 0 to 7; the values 8 to 15 match no case.
        switch (data[offset] & 15)
        {
            case 0:
                validation.ValueKind = HorizontalAlign.Any;
                break;
            case 1:
                validation.ValueKind = HorizontalAlign.WholeNumber;
                break;
            case 2:
                validation.ValueKind = HorizontalAlign.Decimal;
                break;
            case 3:
                validation.ValueKind = HorizontalAlign.List;
                break;
            case 4:
                validation.ValueKind = HorizontalAlign.Date;
                break;
            case 5:
                validation.ValueKind = HorizontalAlign.Time;
                break;
            case 6:
                validation.ValueKind = HorizontalAlign.TextLength;
                break;
            case 7:
                validation.ValueKind = HorizontalAlign.Custom;
                break;
        }
        // Bits 4 to 6 give the error style. Only 0, 16 and 32 are mapped.
        switch (data[offset] & 112)
        {
            case 0:
                validation.ResultMode = AccessMode.Stop;
                break;
            case 16:
                validation.ResultMode = AccessMode.Warning;
                break;
            case 32:
                validation.ResultMode = AccessMode.Information;
                break;
        }
        validation.IsShared = (data[offset + 1] & 1) != 0;
        // Recalculation is needed when bit 1 is clear, which is the inverse of the other flags
        // here.
        validation.NeedsRecalculation = (data[offset + 1] & 2) == 0;
        // A code is assembled from bits 0 and 1 of byte 2 (shifted left by 6) and bits 2 to 7 of
        // byte 1 (shifted right by 2). For example, byte 1 = 0x08 and byte 2 = 0 give 2, which
        // maps to Off.
        int imeMode = ((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 252) >> 2);
        // Codes 1 and 2 map to On and Off. Codes 4 to 10 leave the style as it was. Every other
        // code, including 0 and 3, maps to NoControl.
        switch (imeMode)
        {
            case 1:
                validation.Style = CellStyle13.On;
                break;
            case 2:
                validation.Style = CellStyle13.Off;
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                break;
            default:
                validation.Style = CellStyle13.NoControl;
                break;
        }
        validation.IsEnabled = (data[offset + 2] & 4) != 0;
        validation.IsReadOnly = (data[offset + 2] & 8) != 0;
        // The high four bits of byte 2 give the comparison operator in steps of 16. Values of 128
        // and above match no case.
        switch (data[offset + 2] & 240)
        {
            case 0:
                validation.Mode = PhaseKind.Between;
                break;
            case 16:
                validation.Mode = PhaseKind.NotBetween;
                break;
            case 32:
                validation.Mode = PhaseKind.Equal;
                break;
            case 48:
                validation.Mode = PhaseKind.NotEqual;
                break;
            case 64:
                validation.Mode = PhaseKind.GreaterThan;
                break;
            case 80:
                validation.Mode = PhaseKind.LessThan;
                break;
            case 96:
                validation.Mode = PhaseKind.GreaterOrEqual;
                break;
            case 112:
                validation.Mode = PhaseKind.LessOrEqual;
                break;
        }
    }

    /// <summary>
    /// Reads the header/footer record. Byte 0 holds the flags, and six strings follow from byte 2:
    /// header, footer, even-page header, even-page footer, first-page header, first-page footer.
    /// </summary>
    private void ReadHeaderFooter()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        PageSetup2 setup = worksheet.ActiveCell();
        setup.HeaderFooterFlags = data[0];
        int offset = 2;
        string[] parts;
        // Every string is read even when it is empty, so the offset always moves on to the next
        // one. Empty or null strings set nothing. Within a string, null sections are skipped so
        // that only the sections present are set by position.
        string text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetHeader(i, parts[i]);
                }
            }
        }
        text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetFooter(i, parts[i]);
                }
            }
        }
        text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetEvenPageHeader(i, parts[i]);
                }
            }
        }
        text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetEvenPageFooter(i, parts[i]);
                }
            }
        }
        text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetFirstPageHeader(i, parts[i]);
                }
            }
        }
        text = BinaryCodec.ReadString(data, ref offset);
        if (text != null && text != "")
        {
            parts = StringSplitter.SplitSections(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    setup.SetFirstPageFooter(i, parts[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reads a hyperlink: a 16-byte cell range, then the relationship id, location and tooltip
    /// strings.
    /// </summary>
    private void ReadHyperlink()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        RangeBounds range = BinaryCodec.ReadRegion(data, 0);
        int offset = 16;
        string relationId = BinaryCodec.ReadString(data, ref offset);
        string location = BinaryCodec.ReadString(data, ref offset);
        string tooltip = BinaryCodec.ReadString(data, ref offset);
        // A relationship id found in the part index supplies the link target only when the
        // location string is null or empty. An explicit location is kept.
        if (relationId != null)
        {
            Hashtable items = itemIndex.ItemsByName;
            if (items != null && items.ContainsKey(relationId))
            {
                FilePathInfo file = (FilePathInfo)items[relationId];
                if (location == null || location == "")
                {
                    location = file.Path;
                }
            }
        }
        // The range is passed as a start and a size. For example, FirstX 2 and LastX 4 give a size
        // of 3. Any existing link is looked up or a new one added, and the tooltip is applied only
        // when it is non-empty.
        int linkIndex = worksheet.Workbook().AddOrFindRange(range.FirstX, range.FirstY, range.LastX - range.FirstX + 1, range.LastY - range.FirstY + 1, location);
        Hyperlink link = worksheet.Workbook().GetHyperlink(linkIndex);
        if (tooltip != null && tooltip.Length != 0)
        {
            link.ScreenTip(tooltip);
        }
    }

    /// <summary>
    /// Reads the page-setup record into the sheet's page setup. Byte 32 and the low bits of byte 33
    /// hold the flags.
    /// </summary>
    internal void ReadCellStyle()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        PageSetup2 setup = worksheet.ActiveCell();
        // Bit 2 of byte 32 set skips paper size, scaling, print quality, resolution and
        // orientation; the other settings below are still read.
        if ((data[32] & 4) == 0)
        {
            setup.PaperSize((PaperSize3)BitConverter.ToInt32(data, 0));
            // This depends on the fit-to-page flag stored by an earlier sheet-properties record.
            // When it is set, the fit width and height at 24 and 28 are used; otherwise the zoom
            // at 4 is used.
            if (fitToPage)
            {
                setup.SetFitToPagesWide(BitConverter.ToInt32(data, 24));
                setup.SetFitToPagesTall(BitConverter.ToInt32(data, 28));
            }
            else
            {
                setup.SetZoom(BitConverter.ToInt32(data, 4));
            }
            setup.PrintQuality = BitConverter.ToInt32(data, 8);
            setup.VerticalResolution = BitConverter.ToInt32(data, 12);
            // Orientation is set only when bit 6 is clear; bit 1 then chooses landscape.
            if ((data[32] & 64) == 0)
            {
                setup.Orientation((data[32] & 2) != 0 ? FlagKind.Landscape : FlagKind.Portrait);
            }
        }
        // Bit 7 gives an explicit first page number and turns off automatic numbering.
        if ((data[32] & 128) != 0)
        {
            setup.FirstPageNumber(BitConverter.ToInt32(data, 20));
            setup.AutoFirstPageNumber = false;
        }
        setup.Order = (data[32] & 1) == 0 ? PrintOrder.DownThenOver : PrintOrder.OverThenDown;
        setup.BlackAndWhite((data[32] & 8) != 0);
        setup.Draft((data[32] & 16) != 0);
        if ((data[32] & 32) != 0)
        {
            setup.PrintComments = Alignment5.InPlace;
        }
        // This check comes after the in-place check, so when both bits are set, comments print at
        // the end.
        if ((data[33] & 1) != 0)
        {
            setup.PrintComments = Alignment5.AtEnd;
        }
        // Bits 1 and 2 of byte 33 choose how cell errors print (0 to 3).
        switch ((data[33] & 6) >> 1)
        {
            case 0:
                setup.PrintErrors = HAlign.Displayed;
                break;
            case 1:
                setup.PrintErrors = HAlign.Blank;
                break;
            case 2:
                setup.PrintErrors = HAlign.Dash;
                break;
            case 3:
                setup.PrintErrors = HAlign.NotAvailable;
                break;
        }
    }

    /// <summary>
    /// Reads print option flags from byte 0: bit 0 centres horizontally, bit 1 centres vertically,
    /// and bit 2 prints headings.
    /// </summary>
    internal void ReadFlagsRecord()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        PageSetup2 setup = worksheet.ActiveCell();
        setup.CenterHorizontally((data[0] & 1) != 0);
        setup.CenterVertically((data[0] & 2) != 0);
        setup.PrintHeadings = (data[0] & 4) != 0;
        // Gridlines are printed only when bits 3 and 4 (mask 24) are both set; either bit alone
        // gives false.
        setup.PrintGridlines = (data[0] & 24) == 24;
    }

    /// <summary>
    /// Reads six margins as consecutive doubles at 8-byte steps, in the order left, right, top,
    /// bottom, header, footer.
    /// </summary>
    internal void ReadPageMargins()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        PageSetup2 setup = worksheet.ActiveCell();
        setup.LeftMargin(BitConverter.ToDouble(data, 0));
        setup.RightMargin(BitConverter.ToDouble(data, 8));
        setup.TopMargin(BitConverter.ToDouble(data, 16));
        setup.BottomMargin(BitConverter.ToDouble(data, 24));
        setup.HeaderMargin(BitConverter.ToDouble(data, 32));
        setup.FooterMargin(BitConverter.ToDouble(data, 40));
    }

    /// <summary>
    /// Reads a count and then up to that many range records (176), each added to the collection
    /// from `Notifier()` on the sheet context.
    /// </summary>
    internal void ReadColorPalette()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int count = BitConverter.ToInt32(data, 0);
        CellRangeCollection mergedRanges = worksheet.Context().Notifier();
        for (int i = 0; i < count; i++)
        {
            recordType = reader.ReadVarInt();
            // Any other record type ends the loop early, and fewer ranges are added than the count
            // declared.
            if (recordType != 176)
            {
                return;
            }
            data = packageReader.ReadPrefixedBytes(reader);
            mergedRanges.Add(BinaryCodec.ReadRegion(data, 0));
        }
    }

    /// <summary>
    /// Reads sheet protection: a 16-bit hash at 0, then one flag at each 4-byte step from byte 2 to
    /// byte 62.
    /// </summary>
    private void ReadProtection()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        EntryRecord protection = worksheet.Format();
        protection.SetChecksum(BitConverter.ToUInt16(data, 0));
        // Only this first flag is inverted: byte 2 equal to 0 sets it. Every other flag is set
        // when its byte equals 1.
        protection.SetIsVisibleFlag(data[2] == 0);
        protection.SetIsEnabled(data[6] == 1);
        protection.SetIsPinned(data[10] == 1);
        protection.SetIsSealed(data[14] == 1);
        protection.SetIsLocked(data[18] == 1);
        protection.SetIsHidden(data[22] == 1);
        protection.SetIsArchived(data[26] == 1);
        protection.SetIsSystem(data[30] == 1);
        protection.SetIsTemporary(data[34] == 1);
        protection.SetIsCompressed(data[38] == 1);
        protection.SetIsEncrypted(data[42] == 1);
        protection.SetIsFavorite(data[46] == 1);
        protection.SetIsDeleted(data[50] == 1);
        protection.SetIsSigned(data[54] == 1);
        protection.SetHasExtra(data[58] == 1);
        protection.SetIsMarked(data[62] == 1);
    }

    /// <summary>
    /// Reads the sheet-data block of row headers and cell records until the closing type 146. The
    /// one byte after the opening type is skipped rather than read as a payload.
    /// </summary>
    private void ReadSheetData()
    {
        reader.Skip(1L);
        // The current row comes from the last row-header record, and `cell` is the last cell read.
        // Both carry over to later records in this loop.
        int row = 0;
        Cell cell = null;
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                // Types 1 to 11 give an explicit column and a style index in their first 8 bytes,
                // with the value from byte 8. Type 1 carries no value.
                case 0:
                    row = ReadRowHeader();
                    break;
                case 1:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    break;
                case 2:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    cell.Bind(ReadRkNumber(data, 8));
                    break;
                case 3:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    cell.Bind(CodeConverter.ByteToText(data[8]));
                    break;
                case 4:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    cell.Bind(data[8] != 0 ? ExcelConstants.TrueValue : ExcelConstants.FalseValue);
                    break;
                case 5:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    cell.Bind(BitConverter.ToDouble(data, 8));
                    break;
                case 6:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    cell.ParseAndSetText(BinaryCodec.ReadSizedString(data, 8));
                    break;
                case 7:
                {
                    // Shared-string cell: an index not below the shared-string count is ignored,
                    // and the cell keeps only its style.
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    int stringIndex = BitConverter.ToInt32(data, 8);
                    if (stringIndex < allocator.Host.Count)
                    {
                        allocator.Host.ReportEntry(cell, stringIndex);
                    }
                    break;
                }
                case 8:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    // The cell's cached string value is followed by 2 more bytes and then the
                    // formula bytes. Their length is the payload minus 14 fixed bytes and two
                    // bytes per character of the value.
                    int offset = 8;
                    string value = BinaryCodec.ReadString(data, ref offset);
                    offset += 2;
                    byte[] formula = new byte[data.Length - 10 - 4 - value.Length * 2];
                    Array.Copy(data, offset, formula, 0, formula.Length);
                    cell.LoadRecord(formula);
                    cell.Bind(value);
                    break;
                }
                case 9:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    // Numeric formula cell: the double at 8 is the cached value, and the formula
                    // bytes start at 18 and run to the end of the payload.
                    byte[] formula = new byte[data.Length - 18];
                    Array.Copy(data, 18, formula, 0, data.Length - 18);
                    cell.LoadRecord(formula);
                    cell.Bind(BitConverter.ToDouble(data, 8));
                    break;
                }
                case 10:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    // Boolean and error formula cells keep their value byte at 8, and their
                    // formula bytes start at 11.
                    byte[] formula = new byte[data.Length - 11];
                    Array.Copy(data, 11, formula, 0, data.Length - 11);
                    cell.LoadRecord(formula);
                    cell.Bind(data[8] == 1 ? ExcelConstants.TrueValue : ExcelConstants.FalseValue);
                    break;
                }
                case 11:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadCell(data, 0, row);
                    byte[] formula = new byte[data.Length - 11];
                    Array.Copy(data, 11, formula, 0, data.Length - 11);
                    cell.LoadRecord(formula);
                    cell.Bind(CodeConverter.ByteToText(data[8]));
                    break;
                }
                // Types 12 to 18 leave out the column and only carry a style. The cell goes one
                // column to the right of the previous cell in the same row, so one of these needs
                // an earlier cell record in the block.
                case 12:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    break;
                case 13:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    cell.Bind(ReadRkNumber(data, 4));
                    break;
                case 14:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    cell.Bind(CodeConverter.ByteToText(data[4]));
                    break;
                case 15:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    cell.Bind(data[4] != 0 ? ExcelConstants.TrueValue : ExcelConstants.FalseValue);
                    break;
                case 16:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    cell.Bind(BitConverter.ToDouble(data, 4));
                    break;
                case 17:
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    cell.ParseAndSetText(BinaryCodec.ReadSizedString(data, 4));
                    break;
                case 18:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    cell = ReadNextCell(data, 0, cell);
                    int stringIndex = BitConverter.ToInt32(data, 4);
                    if (stringIndex < allocator.Host.Count)
                    {
                        allocator.Host.ReportEntry(cell, stringIndex);
                    }
                    break;
                }
                case 146:
                    reader.Skip(1L);
                    return;
                // This formula record applies to the cell just read. Its range takes 16 bytes and
                // a flag byte follows, so the formula starts at 17. The record is marked as
                // loaded.
                case 426:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    RangeBounds range = BinaryCodec.ReadRegion(data, 0);
                    byte[] formula = new byte[data.Length - 17];
                    Array.Copy(data, 17, formula, 0, formula.Length);
                    cell.SetHandle(new ShapeRecord(range, true, formula));
                    cell.GetRecord().IsLoaded = true;
                    break;
                }
                // This variant has no flag byte, so its formula starts at 16, and the record is
                // created with the flag false and not marked as loaded.
                case 427:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    RangeBounds range = BinaryCodec.ReadRegion(data, 0);
                    byte[] formula = new byte[data.Length - 16];
                    Array.Copy(data, 16, formula, 0, formula.Length);
                    cell.SetHandle(new ShapeRecord(range, false, formula));
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes a packed 32-bit number. Bit 0 divides the result by 100, and bit 1 chooses between
    /// an integer and the top 32 bits of a double.
    /// </summary>
    private double ReadRkNumber(byte[] bytes, int offset)
    {
        int value = BitConverter.ToInt32(bytes, offset);
        double result = 0d;
        // Double form: the two flag bits are cleared, and the remaining bits become the high half
        // of a little-endian double whose low half is zero. For example, 0x3FF00000 decodes to
        // 1.0.
        if ((value & 2) == 0)
        {
            int bits = value - (value & 3);
            byte[] buffer = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
            result = BitConverter.ToDouble(buffer, 0);
        }
        else
        {
            // Integer form: an arithmetic shift keeps the sign. For example, 402 (0x192) gives
            // 100, and 403 (0x193) gives 100 / 100 = 1.0.
            result = value >> 2;
        }
        if ((value & 1) != 0)
        {
            result /= 100d;
        }
        return result;
    }

    /// <summary>
    /// Creates or fetches the cell one column to the right of `previous` in the same row, then sets
    /// its style.
    /// </summary>
    private Cell ReadNextCell(byte[] bytes, int offset, Cell previous)
    {
        // Only the low 24 bits of the first 32-bit value are the style index; for example,
        // 0x01000005 gives index 5.
        int style = (int)recordIndex.Sheets[(BitConverter.ToInt32(bytes, offset) & 16777215)];
        Cell cell = allocator.Cells().GetOrCreateCell(previous.Row(), previous.Column() + 1, false, false, false);
        cell.SetState(style);
        return cell;
    }

    /// <summary>
    /// Creates or fetches the cell at the given row and the column read at `offset`. Its style
    /// comes from the low 24 bits of the next 32-bit value, mapped through the model's style table.
    /// </summary>
    private Cell ReadCell(byte[] bytes, int offset, int row)
    {
        int column = BitConverter.ToInt32(bytes, offset);
        int style = (int)recordIndex.Sheets[(BitConverter.ToInt32(bytes, offset + 4) & 16777215)];
        Cell cell = allocator.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(style);
        return cell;
    }

    /// <summary>
    /// Reads a row header, applies its height and flags to the row block, and returns the row
    /// number so that later cell records in the block use it.
    /// </summary>
    private int ReadRowHeader()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int row = BitConverter.ToInt32(data, 0);
        Track track = allocator.Cells().FindOrInsertBlock(row, false, false);
        track.SetWidth(BitConverter.ToUInt16(data, 8));
        // Byte 11 holds packed flags. The low three bits set the pitch value, bits 3 and 4 set
        // locked and selected, and bit 5 set disables the row. For example, 0x22 gives pitch 2 and
        // disables the row.
        track.SetPitch((byte)(data[11] & 7));
        track.SetLocked((data[11] & 8) != 0);
        track.SetSelected((data[11] & 16) != 0);
        track.SetEnabled((data[11] & 32) >> 5 != 1);
        track.SetPitchFlag((data[11] & 64) != 0);
        // The style at byte 4 is mapped and applied only when the row already reports a pitch
        // through HasPitch.
        if (track.HasPitch())
        {
            track.SetVelocity((int)recordIndex.Sheets[BitConverter.ToInt32(data, 4)]);
        }
        return row;
    }

    /// <summary>
    /// Reads one column-info record. The same style, width, visibility and level values are applied
    /// to every column from first to last.
    /// </summary>
    private void ReadColumnInfo()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int first = BitConverter.ToInt32(data, 0);
        int last = BitConverter.ToInt32(data, 4);
        int width = BitConverter.ToInt32(data, 8);
        int style = BitConverter.ToInt32(data, 12);
        style = (int)recordIndex.Sheets[style];
        bool hidden = (data[16] & 1) != 0;
        // Byte 17 holds the level in bits 0 to 2 and the collapsed flag in bit 4.
        bool collapsed = (data[17] & 16) != 0;
        int level = data[17] & 7;
        EntryList3 columns = worksheet.Context().FormatTable();
        for (int column = first; column <= last; column++)
        {
            AttributeValue info;
            // A range that ends before column 16383 gets one entry per column. A range that
            // reaches 16383 or beyond updates only the shared head entry, coded with the first
            // column, and the loop stops after one pass.
            if (last < 16383)
            {
                info = columns.GetOrAddEntry(column);
            }
            else
            {
                info = columns.Head;
                info.SetCode(column);
            }
            info.SetHandle(style);
            int standardWidth = workbook.Sheets().rie();
            workbook.Sheets().GetPadding();
            // Width is stored as an amount above the standard width in 1/256 units. For example,
            // width 2560 with a standard width of 2304 gives 1.0.
            info.SetAmount((width - standardWidth) / 256d);
            // Hiding is only ever turned on here; a record without the hidden bit does not clear
            // it.
            if (hidden)
            {
                info.SetEnabled(true);
            }
            info.SetFlagNibble((byte)level);
            info.SetLocked(collapsed);
            if (last >= 16383)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Reads sheet properties. Bit 0 of byte 1 is kept in `fitToPage` for the later page-setup
    /// record, and bit 2 sets the frozen state.
    /// </summary>
    private void ReadSheetProperties()
    {
        bool hasMoreData = false;
        data = packageReader.ReadPrefixedBytes(reader);
        fitToPage = (data[1] & 1) != 0;
        worksheet.SetFrozen((data[1] & 4) != 0);
        syncHorizontal = (data[2] & 1) != 0;
        ColorValue2 tabColor = ReadTokenValue(data, 3, out hasMoreData);
        // The tab colour is applied only when the colour type is fully handled and is not a system
        // colour.
        if (!hasMoreData && !tabColor.IsSystem())
        {
            worksheet.SetTabColor(tabColor.ResolveColor(workbook));
        }
        int value = BitConverter.ToInt32(data, 11);
        // The first row at 11 and the first column at 15 are applied only when they are not -1.
        if (value != -1)
        {
            worksheet.SetFirstRow(value);
        }
        value = BitConverter.ToInt32(data, 15);
        if (value != -1)
        {
            worksheet.SetFirstColumn(value);
        }
        // The sized string at byte 19 becomes the tab name.
        worksheet.SetTabName(BinaryCodec.ReadSizedString(data, 19));
    }

    /// <summary>
    /// Reads the sheet views block. A new selection list is attached to the worksheet before the
    /// loop, and selection records are added to it until the closing type 134.
    /// </summary>
    private void ReadSheetViews()
    {
        reader.Skip(1L);
        EntryList7 selections = new EntryList7(worksheet);
        worksheet.SetAutoFilter(selections);
        while (true)
        {
            recordType = reader.ReadVarInt();
            int type = recordType;
            switch (type)
            {
                case 134:
                    reader.Skip(1L);
                    return;
                // Sheet view flags: byte 0 bits 1 to 6 set display states and byte 1 bit 0 sets
                // frozen. The first row, first column, colour index and direction follow at 6, 10,
                // 14 and 18.
                case 137:
                    data = packageReader.ReadPrefixedBytes(reader);
                    worksheet.SetHidden((data[0] & 2) != 0);
                    worksheet.SetLocked((data[0] & 4) != 0);
                    worksheet.SetProtected((data[0] & 8) != 0);
                    worksheet.SetSelected((data[0] & 16) != 0);
                    worksheet.SetGridShown((data[0] & 32) != 0);
                    worksheet.SetMerged((data[0] & 64) != 0);
                    worksheet.SetFrozen((data[1] & 1) != 0);
                    worksheet.SetFirstRow(BitConverter.ToInt32(data, 6));
                    worksheet.SetFirstColumn(BitConverter.ToInt32(data, 10));
                    worksheet.SetTabColorIndex(BitConverter.ToInt32(data, 14));
                    worksheet.SetDirection(BitConverter.ToInt16(data, 18));
                    break;
                // Pane: the two doubles are truncated to integers, edges are read at 16 and 20,
                // and the alignment code at 24 is cut to its low byte.
                case 151:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    LineLayout pane = worksheet.Cells();
                    pane.SetHeight((int)BitConverter.ToDouble(data, 0));
                    pane.SetWidth((int)BitConverter.ToDouble(data, 8));
                    pane.SetLeftEdge(BitConverter.ToInt32(data, 16));
                    pane.SetTopEdge(BitConverter.ToInt32(data, 20));
                    pane.SetAlignment((byte)BitConverter.ToInt32(data, 24));
                    worksheet.SetPrinting((data[28] & 1) != 0);
                    break;
                }
                // Selection: an id at 0, the active row and column at 4 and 8, an index at 12, and
                // the selected regions from byte 16.
                case 152:
                {
                    data = packageReader.ReadPrefixedBytes(reader);
                    CellSelection selection = new CellSelection(BitConverter.ToInt32(data, 0));
                    selection.Row2 = BitConverter.ToInt32(data, 4);
                    selection.Column2 = BitConverter.ToInt32(data, 8);
                    selection.Index2 = BitConverter.ToInt32(data, 12);
                    selection.Ranges2 = BinaryCodec.ReadRegions(data, 16);
                    selections.Add(selection);
                    break;
                }
                default:
                    SkipRecord();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the sheet format record: base width, default row height and outline flags. It also
    /// sets the column table's scale from the workbook's digit metrics.
    /// </summary>
    private void ReadFormatInfo()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        ushort baseWidth = BitConverter.ToUInt16(data, 4);
        // A base width of 8 needs no change. Otherwise units = base * 8, and the width is units /
        // 12 below 12 units or (units - 5) / 7 at 12 or more. For example, base 10 gives (80 - 5)
        // / 7, about 10.71.
        if (baseWidth != 8)
        {
            int units = baseWidth * 8;
            double width;
            if (units < 12)
            {
                width = units / 12d;
            }
            else
            {
                width = (units - 5) / 7d;
            }
            worksheet.Context().MarkZoomChanged(width);
        }
        // Integer rounding of digit width times 8 plus padding to whole steps of 8. With digit
        // width 7 and padding 5: (56 + 5) / 8 = 7, then (7 + 1) * 8 = 64, so the scale is (64 - 5)
        // / 7, about 8.43.
        int padded = ((workbook.Sheets().GetMaxDigitWidth() * 8 + workbook.Sheets().GetPadding()) / 8 + 1) * 8;
        double scale = ((double)padded - (double)workbook.Sheets().GetPadding()) / workbook.Sheets().GetMaxDigitWidth();
        worksheet.Context().FormatTable().Scale = scale;
        int height = BitConverter.ToUInt16(data, 6);
        // Bit 1 of byte 8 forces the default row height to 0.
        if ((data[8] & 2) != 0)
        {
            height = 0;
        }
        worksheet.Context().RowHeight = height;
        worksheet.Context().OtherFlags(data[10]);
        worksheet.Context().LevelFlags(data[11]);
    }

    /// <summary>
    /// Decodes a colour token at `pos`. The first byte selects the kind; `hasMoreData` is set only
    /// for kinds not handled here, and callers use it to ignore the colour.
    /// </summary>
    internal ColorValue2 ReadTokenValue(byte[] bytes, int pos, out bool hasMoreData)
    {
        FormulaErrorKind streamType = FormulaErrorKind.Rgb;
        hasMoreData = false;
        ColorValue2 color = new ColorValue2(false);
        byte b = bytes[pos];
        switch (b)
        {
            case 0:
                color.IsSystem(true);
                break;
            // Palette colour: indexes below 64 are looked up in the workbook palette, and larger
            // ones fall back to a system colour.
            case 1:
                if (bytes[pos + 1] < 64)
                {
                    color.SetColor(streamType, workbook.Sheets().Palette().GetBgrValue(bytes[pos + 1]));
                }
                else
                {
                    color.IsSystem(true);
                }
                break;
            // Direct colour: three bytes starting 4 bytes after the kind byte are packed into one
            // value. For example, 0x12, 0x34, 0x56 give 0x123456.
            case 2:
                pos += 4;
                color.SetColor(streamType, (bytes[pos] << 16) + (bytes[pos + 1] << 8) + bytes[pos + 2]);
                break;
            case 3:
                color.IsSystem(true);
                break;
            // An unknown kind is flagged as system and sets `hasMoreData`, so the sheet-properties
            // reader does not apply it as a tab colour.
            default:
                hasMoreData = true;
                color.IsSystem(true);
                break;
        }
        return color;
    }
}
