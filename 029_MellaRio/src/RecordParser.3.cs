/*
 * Walks a stream of typed binary records for one worksheet and copies what it finds into the
 * workbook's worksheet model: cells and rows, column widths, views and panes, page setup and
 * margins, merged ranges, breaks, protection, hyperlinks, auto filters, conditional formats, data
 * validations, embedded objects and controls. ParseRecords is the entry point; it reads a record
 * type, hands off to a reader, and returns at its end marker. Nested readers loop the same way
 * until their own end type, and they skip records they do not know by the stored length. All
 * readers share one payload buffer field, so a record's bytes are only valid until the next
 * ReadRecord call. Page setup also depends on a fit-to-page flag set earlier by the
 * sheet-properties reader.
 */
using System;
using System.Collections;

/// <summary>
/// Holds the parse state for one ParseRecords call in fields rather than passing it around, so each
/// reader works on the current stream, record type and payload buffer through these members.
/// </summary>
internal class RecordParser {
    private EvaluationContext evaluationContext;
    private RecordSource source;
    private ByteStream2 stream;
    private WorkbookContext workbook;
    private Context parseContext;
    private LookupRegistry registry;
    /// <summary>
    /// Type of the record just read; every nested reader loop overwrites it, so a caller must not
    /// rely on its value after calling a reader.
    /// </summary>
    private int recordType;
    /// <summary>
    /// Payload of the most recent record read through source.ReadRecord; CheckLength,
    /// ReadValidationFlags and ReadHeaderFooterText all read this field, so they only see the last
    /// record loaded.
    /// </summary>
    private byte[] data;
    private int recordLength;
    /// <summary>
    /// Set by ReadSheetProperties and read by ReadNumberFormat to choose between a scale and
    /// fit-to-width/height values, so the sheet-properties record has to come first for the fit
    /// values to be taken.
    /// </summary>
    private bool fitToPage;
    private bool conditionalFormatCalc;
    /// <summary>
    /// Worksheet of the current workbook, captured at the start of ParseRecords and used by the
    /// cell, row and break readers.
    /// </summary>
    private Worksheet2 worksheet;

    /// <summary>
    /// Keeps the evaluation context and the registry whose codes table maps stored style numbers to
    /// the style indexes set on cells, rows and columns.
    /// </summary>
    internal RecordParser(RecordSource recordSource) {
        source = recordSource;
        evaluationContext = recordSource.EvaluationContext;
        registry = recordSource.Registry;
    }

    /// <summary>
    /// Reads records until end type 130 and dispatches each known type to a reader; every other
    /// type is skipped by its length, which keeps the stream aligned on the next type. Context,
    /// workbook and worksheet are assigned first because the readers use them from their first
    /// record.
    /// </summary>
    internal void ParseRecords(Context context, ByteStream2 input) {
        parseContext = context;
        workbook = context.Workbook;
        worksheet = workbook.GetWorksheet();
        stream = input;
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 60:
                ReadColumnInfo();
                break;
            case 130:
                // The end marker is consumed by skipping a single byte instead of reading a
                // length.
                stream.Skip(1L);
                return;
            case 133:
                ReadViews();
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
                ReadPrintSetup();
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
                ReadDoubleRecord();
                break;
            case 477:
                ReadBoolFlags();
                break;
            case 478:
                ReadNumberFormat();
                break;
            case 479:
                ReadHeaderFooter();
                break;
            case 485:
                ReadSheetFormat();
                break;
            case 494:
                ReadHyperlink();
                break;
            case 535:
                ReadProtection();
                break;
            case 550: {
                data = source.ReadRecord(stream);
                // Stores the relationship id from the start of the record; a null id means the
                // record carried no string and is treated as invalid data.
                context.LegacyDrawingId = BinaryCodec.ReadUtf16String(data, 0);
                if (context.LegacyDrawingId == null) {
                    throw new FormulaException3(ErrorCode.InvalidData, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7));
                }
                string target = context.ResolveTarget(context.LegacyDrawingId);
                // The resolved target loses its first two characters before being appended to the
                // decoded prefix.
                workbook.Package.LegacyDrawingPath = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7) + target.Substring(2);
                break;
            }
            case 551: {
                data = source.ReadRecord(stream);
                context.HeaderFooterDrawingId = BinaryCodec.ReadUtf16String(data, 0);
                if (context.HeaderFooterDrawingId == null) {
                    throw new FormulaException3(ErrorCode.InvalidData, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7));
                }
                string target = context.ResolveTarget(context.HeaderFooterDrawingId);
                // Targets that start with '/' carry one more leading character, so three
                // characters are dropped instead of two.
                if (target[0] != '/') {
                    workbook.Package.HeaderFooterDrawingPath = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7) + target.Substring(2);
                } else {
                    workbook.Package.HeaderFooterDrawingPath = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7) + target.Substring(3);
                }
                break;
            }
            // The background picture and drawing ids are only stored; unlike the two cases above,
            // a null id is accepted without an exception.
            case 552:
                data = source.ReadRecord(stream);
                context.BackgroundPictureId = BinaryCodec.ReadUtf16String(data, 0);
                break;
            case 562:
                data = source.ReadRecord(stream);
                context.DrawingId = BinaryCodec.ReadUtf16String(data, 0);
                break;
            case 573:
                ReadDataValidations();
                break;
            case 639:
                ReadEmbeddedObject();
                break;
            case 644:
                ReadControl();
                break;
            case 1054:
                ReadDataValidationsExt();
                break;
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Reads the record's length and skips that many bytes, leaving the stream at the next record
    /// type.
    /// </summary>
    private void SkipRecord() {
        recordLength = stream.ReadLength();
        stream.Skip((long)recordLength);
    }

    /// <summary>
    /// Throws when the span from offset of the given length is not fully inside data. The last test
    /// is written as length &gt; data.Length - offset so the sum cannot overflow; a 50-byte buffer
    /// with offset 46 and length 8 fails because 8 &gt; 4.
    /// </summary>
    private void CheckLength(long offset, long length) {
        if (offset < 0 || length < 0 || offset > data.Length || length > data.Length - offset) {
            throw new FormulaException3(ErrorCode.InvalidData, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 7));
        }
    }

    /// <summary>
    /// Builds one embedded object entry from fixed fields at bytes 0, 4, 8 and 12 and a name string
    /// starting at byte 14, then either links it to a relationship or copies its inline data.
    /// </summary>
    private void ReadEmbeddedObject() {
        data = source.ReadRecord(stream);
        StyleEntry2 entry = new StyleEntry2();
        int offset = 14;
        entry.Kind = ValueConverter4.Convert(BitConverter.ToInt32(data, 0));
        entry.IsEnabled = (data[4] & 1) == 1;
        entry.SubKind = ValueConverter4.Convert(BitConverter.ToInt32(data, 8));
        entry.HasData = (data[12] & 1) == 1;
        entry.Name = BinaryCodec.ReadString(data, ref offset);
        // Without inline data the next string is a relationship id; if no relationship matches,
        // the entry keeps no target or mode but is still added.
        if (!entry.HasData) {
            string relationshipId = BinaryCodec.ReadString(data, ref offset);
            Cell5 relationship = parseContext.FindRelationship(relationshipId);
            if (relationship != null) {
                entry.Target = relationship.Target;
                entry.TargetMode = relationship.TargetMode;
            }
        } else {
            // The copied block starts at the length field itself and spans length + 8 bytes, so a
            // length of 100 copies 108 bytes; CheckLength throws before the copy if that runs past
            // the end.
            int length = BitConverter.ToInt32(data, offset);
            CheckLength(offset, (long)length + 8);
            entry.Data = new byte[length + 8];
            Array.Copy(data, offset, entry.Data, 0, entry.Data.Length);
        }
        parseContext.Objects.Add(entry);
    }

    /// <summary>
    /// Reads a converted label number at byte 0, then a relationship id string from byte 4 whose
    /// target is resolved at once, then the name, and appends the control to the package's list.
    /// </summary>
    private void ReadControl() {
        CellEntry2 control = new CellEntry2();
        data = source.ReadRecord(stream);
        int offset = 4;
        control.Label = ValueConverter4.Convert(BitConverter.ToInt32(data, 0));
        control.RelationshipId = BinaryCodec.ReadString(data, ref offset);
        control.Target = parseContext.ResolveTarget(control.RelationshipId);
        control.Name = BinaryCodec.ReadString(data, ref offset);
        workbook.Package.Controls.Add(control);
    }

    /// <summary>
    /// Row and column breaks share one layout: a header record, then break records of type 396
    /// until the block's own end type (393 here, 395 for columns); other types inside are skipped.
    /// </summary>
    private void ReadRowBreaks() {
        data = source.ReadRecord(stream);
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 393) {
                stream.Skip(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(false);
            } else {
                SkipRecord();
            }
        }
    }

    private void ReadColumnBreaks() {
        data = source.ReadRecord(stream);
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 395) {
                stream.Skip(1L);
                return;
            }
            if (recordType == 396) {
                ReadBreak(true);
            } else {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Each break holds an index at byte 0 and a span at bytes 4 and 8. The span is ordered so
    /// first is not after last, so 9 and 3 become 3 and 9. Row breaks take the index first while
    /// column breaks take it last, matching the two collection methods.
    /// </summary>
    private void ReadBreak(bool isColumn) {
        data = source.ReadRecord(stream);
        int index = BitConverter.ToInt32(data, 0);
        int first = BitConverter.ToInt32(data, 4);
        int last = BitConverter.ToInt32(data, 8);
        if (last < first) {
            int swap = first;
            first = last;
            last = swap;
        }
        if (!isColumn) {
            ColumnCollection breaks = worksheet.GetRowBreaks();
            breaks.AddEntry(index, first, last);
        } else {
            ColumnInfoCollection breaks = worksheet.GetColumnBreaks();
            breaks.AppendRange(first, last, index);
        }
    }

    /// <summary>
    /// A defined name found under the decoded string for this sheet index sets the filter range
    /// first; the record's own row and column bounds are then applied as well.
    /// </summary>
    private void ReadAutoFilter() {
        data = source.ReadRecord(stream);
        ElementNode filter = workbook.GetAutoFilter();
        CellFormulaSource range = evaluationContext.GetBook().GetNames().Find(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", 13), workbook.GetSheetIndex());
        if (range != null) {
            filter.SetRange(range);
        }
        // Only the first row and the two column bounds are used; bytes 4 to 7 are not read.
        int firstRow = BitConverter.ToInt32(data, 0);
        int firstColumn = BitConverter.ToInt32(data, 8);
        int lastColumn = BitConverter.ToInt32(data, 12);
        filter.SetRange(firstRow, firstColumn, lastColumn);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 162:
                stream.Skip(1L);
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
    /// Reads one filter column block. Byte 4 bit 0 sets the hidden flag, and the button is shown
    /// when bit 1 is clear. Each filter record inside replaces column with a new element, so when
    /// several appear only the last one is added at the end marker, and a block with none adds
    /// nothing.
    /// </summary>
    private void ReadFilterColumn(ElementNode filter) {
        data = source.ReadRecord(stream);
        int columnIndex = BitConverter.ToInt32(data, 0);
        bool hiddenButton = (data[4] & 1) == 1;
        bool showButton = (data[4] & 2) == 0;
        CellElement column = null;
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 164:
                stream.Skip(1L);
                if (column != null) {
                    filter.GetColumns().Add(column);
                }
                return;
            case 165: {
                // A values filter reads its item list from a nested block, which consumes records
                // up to its own end type before this loop resumes.
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Values);
                PieceCollection items = new PieceCollection();
                column.SetFilter(items);
                ReadFilters(items);
                break;
            }
            case 168: {
                data = source.ReadRecord(stream);
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Color);
                // The colour filter gets two values from the same record: a flag from byte 4 and
                // an integer from bytes 0 to 3.
                BooleanValue2 colorFilter = new BooleanValue2(column);
                column.SetFilter(colorFilter);
                colorFilter.SetValue(data[4] == 1);
                colorFilter.SetValue(BitConverter.ToInt32(data, 0));
                break;
            }
            case 169: {
                data = source.ReadRecord(stream);
                int iconSet = BitConverter.ToInt32(data, 0);
                int iconIndex = BitConverter.ToInt32(data, 4);
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Icon);
                PieceCursor iconFilter = new PieceCursor(column);
                column.SetFilter(iconFilter);
                iconFilter.Target(ValueConverter2.ParseVerticalAlignment(iconSet));
                iconFilter.Index(iconIndex);
                break;
            }
            case 170: {
                data = source.ReadRecord(stream);
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Top10);
                // Flags live in byte 0: bit 0 top or bottom, bit 1 percent, bit 2 whether the
                // count double at byte 1 is used. Without bit 2 the item count stays 10; with it a
                // count of 5.0 becomes 5.
                bool top = (data[0] & 1) != 0;
                bool percent = (data[0] & 2) != 0;
                bool hasCount = (data[0] & 4) != 0;
                double count = BitConverter.ToDouble(data, 1);
                double value = BitConverter.ToDouble(data, 9);
                int itemCount = 10;
                if (hasCount) {
                    itemCount = (int)count;
                }
                ErrorValue2 topFilter = new ErrorValue2(top, percent, itemCount);
                column.SetFilter(topFilter);
                // A value that SetValue rejects is dropped, so the filter is still kept with its
                // flags and item count.
                try {
                    topFilter.SetValue(value);
                } catch {
                }
                break;
            }
            case 171: {
                data = source.ReadRecord(stream);
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Dynamic);
                PeriodRange dynamicFilter = new PeriodRange();
                column.SetFilter(dynamicFilter);
                int filterType = BitConverter.ToInt32(data, 0);
                dynamicFilter.SetFilterType(ValueConverter2.ParseBuiltInFormat(filterType));
                // The maximum at byte 13 is applied only when byte 4 equals 1; the value at byte 5
                // is always applied.
                bool hasMaximum = data[4] == 1;
                double value = BitConverter.ToDouble(data, 5);
                double maximum = BitConverter.ToDouble(data, 13);
                if (hasMaximum) {
                    dynamicFilter.SetMaximum(maximum);
                }
                dynamicFilter.SetValue(value);
                break;
            }
            case 172: {
                column = new CellElement(filter.GetColumns(), columnIndex, hiddenButton, showButton);
                column.SetKind(ValueKind5.Custom);
                AttributeList2 customFilters = new AttributeList2();
                column.SetFilter(customFilters);
                ReadCustomFilters(customFilters);
                break;
            }
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Header byte 0 equal to 1 joins the conditions with AND. Each condition record is added to
    /// the list before its fields are set.
    /// </summary>
    private void ReadCustomFilters(AttributeList2 filters) {
        data = source.ReadRecord(stream);
        filters.SetAnd(data[0] == 1);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 173:
                stream.Skip(1L);
                return;
            case 174: {
                data = source.ReadRecord(stream);
                byte valueType = data[0];
                byte comparison = data[1];
                NamedValue2 condition = new NamedValue2();
                filters.Add(condition);
                condition.SetKind(ValueConverter2.ParseFillPattern(comparison));
                // Value type 6 means a UTF-16 string at byte 10; any other type reads a double at
                // byte 2.
                if (valueType != 6) {
                    condition.SetValue(BitConverter.ToDouble(data, 2));
                } else {
                    string text = BinaryCodec.ReadUtf16String(data, 10);
                    condition.SetValue(text);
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
    /// Header byte 0 equal to 1 turns on the filtered flag, and the integer at byte 4 is converted
    /// to the calendar type. Text items and date-group items then follow until type 166.
    /// </summary>
    private void ReadFilters(PieceCollection items) {
        data = source.ReadRecord(stream);
        if (data[0] == 1) {
            items.Filtered(true);
        }
        int calendarType = BitConverter.ToInt32(data, 4);
        items.CalendarType = ValueConverter2.FormatCellRef(calendarType);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 166:
                stream.Skip(1L);
                return;
            case 167:
                data = source.ReadRecord(stream);
                items.AddText(BinaryCodec.ReadUtf16String(data, 0));
                break;
            case 175: {
                data = source.ReadRecord(stream);
                BorderStyle2 dateItem = new BorderStyle2();
                items.AddPiece(dateItem);
                // Date parts are six 16-bit fields at bytes 0 to 11; the grouping level is an
                // integer at byte 20, and bytes 12 to 19 are not read.
                dateItem.SetYear(BitConverter.ToInt16(data, 0));
                dateItem.SetMonth(BitConverter.ToInt16(data, 2));
                dateItem.SetDay(BitConverter.ToInt16(data, 4));
                dateItem.SetHour(BitConverter.ToInt16(data, 6));
                dateItem.SetMinute(BitConverter.ToInt16(data, 8));
                dateItem.SetSecond(BitConverter.ToInt16(data, 10));
                dateItem.SetGrouping(ValueConverter2.ParseComparison(BitConverter.ToInt32(data, 20)));
                break;
            }
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Adds a new conditional format, reads its filtered flag from byte 4 and its ranges from byte
    /// 8, then reads rules and their extensions until type 462. The rule variable persists across
    /// records, so data bar, icon set and colour scale records attach to the rule from the latest
    /// preceding rule record.
    /// </summary>
    private void ReadConditionalFormatting() {
        data = source.ReadRecord(stream);
        int index = workbook.GetConditionalFormats().AddNew();
        CellCollection2 formats = workbook.GetConditionalFormats().Get(index);
        formats.IsFiltered = data[4] == 1;
        FormulaCell rule = null;
        formats.ranges = BinaryCodec.ReadBoxes(data, 8);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 462:
                stream.Skip(1L);
                return;
            case 463: {
                data = source.ReadRecord(stream);
                rule = new FormulaCell(formats);
                formats.AddItem(rule);
                // The operator field at byte 16 feeds both WriteCell and the alignment conversion
                // below.
                int ruleType = data[0];
                int subType = BitConverter.ToInt32(data, 4);
                int operatorCode = BitConverter.ToInt32(data, 16);
                ValueConverter2.WriteCell(data, ruleType, subType, operatorCode, rule);
                rule.SetAlignment(ValueConverter2.ParseTextAlignment(BitConverter.ToInt32(data, 16)));
                int styleIndex = BitConverter.ToInt32(data, 8);
                // A style index of -1, or one at or past the end of the differential format list,
                // leaves the rule without a style.
                if (styleIndex != -1 && styleIndex < evaluationContext.GetBook().GetDifferentialFormats().Count) {
                    rule.ParsedFormula().SetStyle(evaluationContext.GetBook().GetDifferentialFormats().Get(styleIndex));
                }
                rule.IsShared((data[28] & 2) != 0);
                rule.Offset(BitConverter.ToInt16(data, 12));
                int tokenLength = BitConverter.ToInt32(data, 30);
                int sharedLength = BitConverter.ToInt32(data, 34);
                rule.SetText(BinaryCodec.ReadUtf16String(data, 42));
                // A rule with text reads no formula bytes; only rules without text go on to the
                // token blocks from byte 46.
                if (rule.UnwrappedText() != null) {
                    break;
                }
                int offset = 46;
                // Each token block is copied with 8 bytes beyond its stored length, and the second
                // block starts right after the first, so a tokenLength of 20 puts the shared block
                // at byte 74.
                if (tokenLength != 0) {
                    CheckLength(offset, (long)tokenLength + 8);
                    rule.TokenBytes(new byte[tokenLength + 8]);
                    Array.Copy(data, offset, rule.TokenBytes(), 0, rule.TokenBytes().Length);
                    offset += rule.TokenBytes().Length;
                }
                if (sharedLength != 0) {
                    CheckLength(offset, (long)sharedLength + 8);
                    rule.SharedTokenBytes(new byte[sharedLength + 8]);
                    Array.Copy(data, offset, rule.SharedTokenBytes(), 0, rule.SharedTokenBytes().Length);
                }
                break;
            }
            case 465:
                ReadDataBar(rule);
                break;
            case 467:
                ReadIconSet(rule);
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
    /// Byte 4 holds the flags: the value is shown when bit 1 is clear and a gradient is set when
    /// bit 2 is set. The data bar is attached to the rule before its value objects are read, and
    /// each type-471 record adds one value until type 466.
    /// </summary>
    private void ReadDataBar(FormulaCell rule) {
        AddressSource dataBar = new AddressSource(rule);
        data = source.ReadRecord(stream);
        int direction = BitConverter.ToInt32(data, 0);
        dataBar.SetDirection(ValueConverter2.ParseVerticalAlignment(direction));
        dataBar.SetShowValue((data[4] & 2) == 0);
        if ((data[4] & 4) != 0) {
            dataBar.SetGradient(true);
        }
        rule.SetDataBar(dataBar);
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 466) {
                stream.Skip(1L);
                return;
            }
            if (recordType != 471) {
                SkipRecord();
            } else {
                CellWriter value = ReadValueObject(rule);
                dataBar.GetValueObjects().Add(value);
            }
        }
    }

    /// <summary>
    /// Reads a value object: a type at byte 0, a double at byte 4, a greater-or-equal flag at byte
    /// 16 that is applied only when byte 12 equals 1, and an optional formula.
    /// </summary>
    private CellWriter ReadValueObject(FormulaCell rule) {
        CellWriter value = new CellWriter(rule);
        data = source.ReadRecord(stream);
        int valueType = BitConverter.ToInt32(data, 0);
        value.SetType(ValueConverter2.ParseShadow(valueType));
        double number = BitConverter.ToDouble(data, 4);
        value.SetValue(number);
        if (data[12] == 1) {
            value.SetGreaterOrEqual(data[16] == 1);
        }
        int formulaLength = BitConverter.ToInt32(data, 20);
        // When the length at byte 20 is positive, the copy covers every byte from 24 to the end of
        // the record.
        if (formulaLength > 0) {
            value.SetFormula(new byte[data.Length - 24]);
            Array.Copy(data, 24, value.GetFormula(), 0, value.GetFormula().Length);
        }
        return value;
    }

    /// <summary>
    /// Icon type, icon index and reverse flag come from bytes 0 to 2; the icon set is attached to
    /// the rule only at end marker 468.
    /// </summary>
    private void ReadIconSet(FormulaCell rule) {
        ArrayFormulaBlock iconSet = new ArrayFormulaBlock(evaluationContext, rule);
        data = source.ReadRecord(stream);
        iconSet.SetIconType(data[0]);
        iconSet.SetIconIndex(data[1]);
        iconSet.SetReverse(data[2] == 1);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 468:
                stream.Skip(1L);
                rule.SetIconSet(iconSet);
                return;
            case 471: {
                CellWriter value = ReadValueObject(rule);
                // The first value object fills FirstValue and every later one overwrites
                // LastValue, so with three values the middle one is replaced by the third.
                if (iconSet.FirstValue != null) {
                    iconSet.LastValue = value;
                } else {
                    iconSet.FirstValue = value;
                }
                break;
            }
            case 564: {
                bool isUnknownType = false;
                data = source.ReadRecord(stream);
                // Each colour record replaces the icon set's colour, so only the last one is kept.
                iconSet.SetColor(StyleRecordParser.ReadTypedValue(data, 0, out isUnknownType));
                break;
            }
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Collects value objects and colours in arrival order, then at the end marker builds a two- or
    /// three-point scale. Any other count of values leaves the bounds unset but still attaches the
    /// scale to the rule.
    /// </summary>
    private void ReadColorScale(FormulaCell rule) {
        BorderList colorScale = new BorderList(evaluationContext, rule);
        BorderBuilder values = new BorderBuilder(rule);
        ArrayList colors = new ArrayList(3);
        data = source.ReadRecord(stream);
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 470:
                stream.Skip(1L);
                // Colours are taken by the same position as values, so the colour list needs at
                // least as many entries as there are values; three values and three colours map to
                // minimum, midpoint and maximum in order.
                if (values.Count == 2) {
                    colorScale.Minimum = values.Get(0);
                    colorScale.Maximum = values.Get(1);
                    colorScale.MinimumColor = (ColorFormat)colors[0];
                    colorScale.SetMaximumColor((ColorFormat)colors[1]);
                } else if (values.Count == 3) {
                    colorScale.Minimum = values.Get(0);
                    colorScale.Midpoint = values.Get(1);
                    colorScale.Maximum = values.Get(2);
                    colorScale.SetMinimumColor((ColorFormat)colors[0]);
                    colorScale.SetMidpointColor((ColorFormat)colors[1]);
                    colorScale.SetMaximumColor((ColorFormat)colors[2]);
                }
                rule.SetColorScale(colorScale);
                return;
            case 471: {
                CellWriter value = ReadValueObject(rule);
                values.Add(value);
                break;
            }
            case 564: {
                bool isUnknownType = false;
                data = source.ReadRecord(stream);
                ColorFormat color = StyleRecordParser.ReadTypedValue(data, 0, out isUnknownType);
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
    /// Reads the data validation block until type 574; each type-64 record creates one validation
    /// and appends it before its fields are parsed.
    /// </summary>
    private void ReadDataValidations() {
        data = source.ReadRecord(stream);
        GroupNode2 validations = workbook.GetDataValidations();
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 64) {
                data = source.ReadRecord(stream);
                CellDataSource item = new CellDataSource(validations);
                validations.Add(item);
                // The flags at bytes 0 to 2 are decoded from the shared buffer first, starting at
                // offset 0.
                ReadValidationFlags(0, item);
                int offset = 4;
                int rangeCount = BitConverter.ToInt32(data, offset);
                offset += 4;
                // Ranges are 16 bytes each, with first and last column before first and last row;
                // the count is multiplied as a long so a huge count fails the length check instead
                // of wrapping.
                CheckLength(offset, (long)rangeCount * 16);
                for (int i = 0; i < rangeCount; i++) {
                    CellRange5 range = default(CellRange5);
                    range.firstColumn = BitConverter.ToInt32(data, offset);
                    range.lastColumn = BitConverter.ToInt32(data, offset + 4);
                    range.firstRow = BitConverter.ToInt32(data, offset + 8);
                    range.lastRow = BitConverter.ToInt32(data, offset + 12);
                    item.GetRanges().Add(range);
                    offset += 16;
                }
                item.SetErrorTitle(BinaryCodec.ReadString(data, ref offset));
                item.SetErrorMessage(BinaryCodec.ReadString(data, ref offset));
                item.SetPromptTitle(BinaryCodec.ReadString(data, ref offset));
                item.SetPromptMessage(BinaryCodec.ReadString(data, ref offset));
                // Each formula is a 4-byte length followed by its bytes, and 4 more bytes are
                // passed over before the second length. With offset 100 and length 10, the body is
                // copied from 104 and the second length is read at 118.
                int length = BitConverter.ToInt32(data, offset);
                CheckLength((long)offset + 4, length);
                item.SetFormula1Bytes(new byte[length]);
                offset += 4;
                Array.Copy(data, offset, item.GetFormula1Bytes(), 0, length);
                offset += length + 4;
                length = BitConverter.ToInt32(data, offset);
                CheckLength((long)offset + 4, length);
                item.SetFormula2Bytes(new byte[length]);
                offset += 4;
                Array.Copy(data, offset, item.GetFormula2Bytes(), 0, length);
                // Finds the reference cell for decoding: the range with the smallest first column,
                // scanning from the last range back so that on a tie the later range wins. Ranges
                // at column 3, row 5 and column 1, row 9 give column 1, row 9.
                int topColumn = 1048575;
                int topRow = 0;
                for (int r = item.GetRanges().Count - 1; r >= 0; r--) {
                    CellRange5 range = (CellRange5)item.GetRanges()[r];
                    if (range.firstColumn < topColumn) {
                        topColumn = range.firstColumn;
                        topRow = range.firstRow;
                    }
                }
                string formula1 = CellDataSource.DecodeFormula(evaluationContext.GetBook(), item.GetFormula1Bytes(), 0, item.GetErrorTitle(), topColumn, topRow);
                string formula2 = CellDataSource.DecodeFormula(evaluationContext.GetBook(), item.GetFormula2Bytes(), 0, item.GetErrorTitle(), topColumn, topRow);
                item.SetFormula1(formula1);
                item.SetFormula2(formula2);
            } else if (recordType == 574) {
                stream.Skip(1L);
                return;
            } else {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Reads the extended validation block until type 1154. Here the flags follow the ranges and
    /// formulas instead of leading the record, so ReadValidationFlags gets the offset reached at
    /// the end.
    /// </summary>
    private void ReadDataValidationsExt() {
        data = source.ReadRecord(stream);
        GroupNode2 validations = workbook.GetDataValidations();
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 1053) {
                data = source.ReadRecord(stream);
                CellDataSource item = new CellDataSource(validations);
                validations.Add(item);
                byte flags = data[0];
                // Bit 2 of byte 0 says whether formulas are present; without it only the ranges
                // are read and the flags sit directly after them.
                bool hasFormulas = (flags & 4) != 0;
                int offset = 12;
                int rangeCount = BitConverter.ToInt32(data, offset);
                offset += 4;
                CheckLength(offset, (long)rangeCount * 16);
                for (int i = 0; i < rangeCount; i++) {
                    CellRange5 range = default(CellRange5);
                    range.firstColumn = BitConverter.ToInt32(data, offset);
                    range.lastColumn = BitConverter.ToInt32(data, offset + 4);
                    range.firstRow = BitConverter.ToInt32(data, offset + 8);
                    range.lastRow = BitConverter.ToInt32(data, offset + 12);
                    item.GetRanges().Add(range);
                    offset += 16;
                }
                if (hasFormulas) {
                    // Two 4-byte fields after the ranges are passed over, then both formula
                    // lengths come before both bodies. With offset 200 and lengths 6 and 10,
                    // formula 1 is copied from 216 and formula 2 from 222, leaving offset at 232.
                    offset += 4;
                    offset += 4;
                    int length1 = BitConverter.ToInt32(data, offset);
                    CheckLength((long)offset + 8, length1);
                    item.SetFormula1Bytes(new byte[length1]);
                    offset += 4;
                    int length2 = BitConverter.ToInt32(data, offset);
                    CheckLength((long)offset + 4 + length1, length2);
                    item.SetFormula2Bytes(new byte[length2]);
                    offset += 4;
                    Array.Copy(data, offset, item.GetFormula1Bytes(), 0, length1);
                    offset += length1;
                    Array.Copy(data, offset, item.GetFormula2Bytes(), 0, length2);
                    offset += length2;
                    int topColumn = 1048575;
                    int topRow = 0;
                    for (int r = item.GetRanges().Count - 1; r >= 0; r--) {
                        CellRange5 range = (CellRange5)item.GetRanges()[r];
                        if (range.firstColumn < topColumn) {
                            topColumn = range.firstColumn;
                            topRow = range.firstRow;
                        }
                    }
                    string formula1 = CellDataSource.DecodeFormula(evaluationContext.GetBook(), item.GetFormula1Bytes(), 0, item.GetErrorTitle(), topColumn, topRow);
                    string formula2 = CellDataSource.DecodeFormula(evaluationContext.GetBook(), item.GetFormula2Bytes(), 0, item.GetErrorTitle(), topColumn, topRow);
                    item.SetFormula1(formula1);
                    item.SetFormula2(formula2);
                }
                ReadValidationFlags(offset, item);
            } else if (recordType == 1154) {
                stream.Skip(1L);
                return;
            } else {
                SkipRecord();
            }
        }
    }

    /// <summary>
    /// Decodes three flag bytes at offset: the low four bits of the first byte pick the validation
    /// type and bits 4 to 6 the error style; unmatched values leave those settings as they were.
    /// </summary>
    private void ReadValidationFlags(int offset, CellDataSource item) {
        switch (data[offset] & 15) {
        case 0:
            item.SetValidationType(CellCategory.Any);
            break;
        case 1:
            item.SetValidationType(CellCategory.WholeNumber);
            break;
        case 2:
            item.SetValidationType(CellCategory.Decimal);
            break;
        case 3:
            item.SetValidationType(CellCategory.List);
            break;
        case 4:
            item.SetValidationType(CellCategory.Date);
            break;
        case 5:
            item.SetValidationType(CellCategory.Time);
            break;
        case 6:
            item.SetValidationType(CellCategory.TextLength);
            break;
        case 7:
            item.SetValidationType(CellCategory.Custom);
            break;
        }
        switch (data[offset] & 112) {
        case 0:
            item.SetErrorStyle(BorderKind.Stop);
            break;
        case 16:
            item.SetErrorStyle(BorderKind.Warning);
            break;
        case 32:
            item.SetErrorStyle(BorderKind.Information);
            break;
        }
        // Blank cells are allowed when bit 0 of the second byte is set; the drop-down is shown
        // when bit 1 is clear.
        item.SetAllowBlank((data[offset + 1] & 1) != 0);
        item.SetShowDropDown((data[offset + 1] & 2) == 0);
        // The IME mode is bits 2 to 7 of the second byte plus the low two bits of the third
        // shifted up six. A second byte of 4 gives 1 (On) and 8 gives 2 (Off); 0, 3 and anything
        // above 10 give NoControl, while 4 to 10 leave the mode unchanged.
        int imeMode = ((data[offset + 2] & 3) << 6) + ((data[offset + 1] & 252) >> 2);
        if (imeMode == 1) {
            item.SetImeMode(FillKind4.On);
        } else if (imeMode == 2) {
            item.SetImeMode(FillKind4.Off);
        } else if (imeMode < 4 || imeMode > 10) {
            item.SetImeMode(FillKind4.NoControl);
        }
        item.SetShowInput((data[offset + 2] & 4) != 0);
        item.SetShowError((data[offset + 2] & 8) != 0);
        // The top four bits of the third byte select the operator in steps of 16; values 0 to 112
        // are mapped, and when bit 7 is set no operator is assigned.
        switch (data[offset + 2] & 240) {
        case 0:
            item.SetOperator(ValueKind8.Between);
            break;
        case 16:
            item.SetOperator(ValueKind8.NotBetween);
            break;
        case 32:
            item.SetOperator(ValueKind8.Equal);
            break;
        case 48:
            item.SetOperator(ValueKind8.NotEqual);
            break;
        case 64:
            item.SetOperator(ValueKind8.GreaterThan);
            break;
        case 80:
            item.SetOperator(ValueKind8.LessThan);
            break;
        case 96:
            item.SetOperator(ValueKind8.GreaterOrEqual);
            break;
        case 112:
            item.SetOperator(ValueKind8.LessOrEqual);
            break;
        }
    }

    /// <summary>
    /// Reads the header/footer flags from byte 0 and then six strings from byte 2. The strings are
    /// consecutive and share one offset, so the six calls must stay in this order.
    /// </summary>
    private void ReadHeaderFooter() {
        data = source.ReadRecord(stream);
        StyleRecord4 pageSetup = workbook.GetPageSetup();
        pageSetup.SetHeaderFooterFlags(data[0]);
        int offset = 2;
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetOddHeader(i, text));
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetOddFooter(i, text));
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetEvenHeader(i, text));
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetEvenFooter(i, text));
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetFirstHeader(i, text));
        ReadHeaderFooterText(ref offset, (i, text) => pageSetup.SetFirstFooter(i, text));
    }

    /// <summary>
    /// Reads one string and splits it into sections, passing each non-null section with its
    /// position to assign. A null or empty string sets nothing, but the offset has still moved past
    /// it.
    /// </summary>
    private void ReadHeaderFooterText(ref int offset, Action<int, string> assign) {
        string text = BinaryCodec.ReadString(data, ref offset);
        if (text == null || text == "") {
            return;
        }
        string[] sections = ReferenceExpander.SplitSections(text);
        for (int i = 0; i < sections.Length; i++) {
            if (sections[i] != null) {
                assign(i, sections[i]);
            }
        }
    }

    /// <summary>
    /// Reads the cell box from bytes 0 to 15 and then three strings: relationship id, location and
    /// tooltip. When the location is empty and the id names a known relationship, the relationship
    /// target becomes the location.
    /// </summary>
    private void ReadHyperlink() {
        data = source.ReadRecord(stream);
        CellRange5 range = BinaryCodec.ReadBox(data, 0);
        int offset = 16;
        string relationshipId = BinaryCodec.ReadString(data, ref offset);
        string location = BinaryCodec.ReadString(data, ref offset);
        string tooltip = BinaryCodec.ReadString(data, ref offset);
        if (relationshipId != null) {
            Hashtable relationships = parseContext.Relationships;
            if (relationships != null && relationships.ContainsKey(relationshipId)) {
                Cell5 relationship = (Cell5)relationships[relationshipId];
                if (location == null || location == "") {
                    location = relationship.Target;
                }
            }
        }
        // The box is turned into a size: columns 2 to 4 give a width of 3, and rows are counted
        // the same way.
        int index = workbook.GetHyperlinks().Add(range.firstColumn, range.firstRow, range.lastColumn - range.firstColumn + 1, range.lastRow - range.firstRow + 1, location);
        CellReference2 link = workbook.GetHyperlinks().Get(index);
        if (tooltip != null && tooltip.Length != 0) {
            link.Qualifier(tooltip);
        }
    }

    /// <summary>
    /// Fills the page setup from one record whose flags sit in bytes 32 and 33.
    /// </summary>
    internal void ReadNumberFormat() {
        data = source.ReadRecord(stream);
        StyleRecord4 pageSetup = workbook.GetPageSetup();
        // When bit 2 of byte 32 is set, paper size, scale or fit values, resolutions and
        // orientation are all left unchanged.
        if ((data[32] & 4) == 0) {
            pageSetup.SetPaperSize((CellFormat14)BitConverter.ToInt32(data, 0));
            // fitToPage, set earlier from the sheet-properties record, decides whether the scale
            // at byte 4 or the fit width and height at bytes 24 and 28 are taken.
            if (!fitToPage) {
                pageSetup.SetScale(BitConverter.ToInt32(data, 4));
            } else {
                pageSetup.SetFitToWidth(BitConverter.ToInt32(data, 24));
                pageSetup.SetFitToHeight(BitConverter.ToInt32(data, 28));
            }
            pageSetup.SetHorizontalDpi(BitConverter.ToInt32(data, 8));
            pageSetup.SetVerticalDpi(BitConverter.ToInt32(data, 12));
            // Bit 6 set leaves the orientation unchanged; otherwise bit 1 chooses landscape.
            if ((data[32] & 64) == 0) {
                pageSetup.SetOrientation((data[32] & 2) != 0 ? ValueKind7.Landscape : ValueKind7.Portrait);
            }
        }
        // A first page number at byte 20 is used only when bit 7 is set, which also turns off
        // automatic numbering.
        if ((data[32] & 128) != 0) {
            pageSetup.SetFirstPageNumber(BitConverter.ToInt32(data, 20));
            pageSetup.SetAutoFirstPageNumber(false);
        }
        pageSetup.SetPageOrder((data[32] & 1) == 0 ? PatternKind2.DownThenOver : PatternKind2.OverThenDown);
        pageSetup.SetBlackAndWhite((data[32] & 8) != 0);
        pageSetup.SetDraft((data[32] & 16) != 0);
        // Bit 5 of byte 32 and bit 0 of byte 33 both set comment printing; the second is tested
        // later, so it wins when both are set.
        if ((data[32] & 32) != 0) {
            pageSetup.SetPrintComments(FillPattern2.InPlace);
        }
        if ((data[33] & 1) != 0) {
            pageSetup.SetPrintComments(FillPattern2.AtEnd);
        }
        // Bits 1 and 2 of byte 33 choose how errors print; a byte of 0x04 gives (4 & 6) >> 1 = 2,
        // which is Dash, and all four outcomes are handled.
        switch ((data[33] & 6) >> 1) {
        case 0:
            pageSetup.SetPrintErrors(BorderStyle5.Displayed);
            return;
        case 1:
            pageSetup.SetPrintErrors(BorderStyle5.Blank);
            return;
        case 2:
            pageSetup.SetPrintErrors(BorderStyle5.Dash);
            return;
        case 3:
            pageSetup.SetPrintErrors(BorderStyle5.NotAvailable);
            return;
        }
    }

    /// <summary>
    /// Sets centering and headings from bits 0 to 2 of byte 0. Gridlines print only when bits 3 and
    /// 4 are both set, so a value of 8 alone leaves them off.
    /// </summary>
    internal void ReadBoolFlags() {
        data = source.ReadRecord(stream);
        StyleRecord4 pageSetup = workbook.GetPageSetup();
        pageSetup.SetCenterHorizontally((data[0] & 1) != 0);
        pageSetup.SetCenterVertically((data[0] & 2) != 0);
        pageSetup.SetPrintHeadings((data[0] & 4) != 0);
        pageSetup.SetPrintGridlines((data[0] & 24) == 24);
    }

    /// <summary>
    /// Reads six doubles in a row from byte 0: left, right, top, bottom, header and footer margins.
    /// </summary>
    internal void ReadDoubleRecord() {
        data = source.ReadRecord(stream);
        StyleRecord4 pageSetup = workbook.GetPageSetup();
        pageSetup.SetLeftMargin(BitConverter.ToDouble(data, 0));
        pageSetup.SetRightMargin(BitConverter.ToDouble(data, 8));
        pageSetup.SetTopMargin(BitConverter.ToDouble(data, 16));
        pageSetup.SetBottomMargin(BitConverter.ToDouble(data, 24));
        pageSetup.SetHeaderMargin(BitConverter.ToDouble(data, 32));
        pageSetup.SetFooterMargin(BitConverter.ToDouble(data, 40));
    }

    /// <summary>
    /// Reads a count at byte 0 and then expects that many type-176 records, each holding one merged
    /// range box. Reading stops early at the first record of another type.
    /// </summary>
    internal void ReadPrintSetup() {
        data = source.ReadRecord(stream);
        int count = BitConverter.ToInt32(data, 0);
        ItemList2 mergedCells = workbook.GetWorksheet().GetMergedCells();
        for (int i = 0; i < count; i++) {
            recordType = stream.ReadRecordType();
            if (recordType != 176) {
                return;
            }
            data = source.ReadRecord(stream);
            mergedCells.Add(BinaryCodec.ReadBox(data, 0));
        }
    }

    /// <summary>
    /// The password hash is a 16-bit value at byte 0, and each option follows as a 4-byte field
    /// from byte 2. Contents protection is on when its field is 0; every other option is on only
    /// when its field is 1.
    /// </summary>
    private void ReadProtection() {
        data = source.ReadRecord(stream);
        ItemWriter protection = workbook.GetProtection();
        protection.SetPasswordHash(BitConverter.ToUInt16(data, 0));
        protection.SetContents(data[2] == 0);
        protection.SetObjects(data[6] == 1);
        protection.SetScenarios(data[10] == 1);
        protection.SetFormatCells(data[14] == 1);
        protection.SetFormatColumns(data[18] == 1);
        protection.SetFormatRows(data[22] == 1);
        protection.SetInsertColumns(data[26] == 1);
        protection.SetInsertRows(data[30] == 1);
        protection.SetInsertHyperlinks(data[34] == 1);
        protection.SetDeleteColumns(data[38] == 1);
        protection.SetDeleteRows(data[42] == 1);
        protection.SetSelectLockedCells(data[46] == 1);
        protection.SetSort(data[50] == 1);
        protection.SetAutoFilter(data[54] == 1);
        protection.SetPivotTables(data[58] == 1);
        protection.SetSelectUnlockedCells(data[62] == 1);
    }

    /// <summary>
    /// Reads row and cell records until type 146. Row records set the current row, and cell types 1
    /// to 11 carry their own column at byte 0 and style at byte 4 with any value from byte 8. Types
    /// 12 to 18 carry only the style at byte 0, take the column after the previous cell and hold
    /// their value from byte 4, so they need a cell record before them.
    /// </summary>
    private void ReadSheetData() {
        stream.Skip(1L);
        int row = 0;
        int offset = 0;
        EvaluationContext2 cell = null;
        while (true) {
            recordType = stream.ReadRecordType();
            switch (recordType) {
            case 0:
                row = ReadRow();
                break;
            case 1:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                break;
            case 2:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                // The value uses the packed number form decoded by ReadRkNumber.
                cell.SetValue(ReadRkNumber(data, 8));
                break;
            case 3:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                cell.SetValue(AddressEncoder.DecodeError(data[8]));
                break;
            case 4:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                cell.SetValue(data[8] != 0 ? UnitScale.On : UnitScale.Off);
                break;
            case 5:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                cell.SetValue(BitConverter.ToDouble(data, 8));
                break;
            case 6:
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                cell.SetString(BinaryCodec.ReadUtf16String(data, 8));
                break;
            case 7: {
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                // A shared string index past the end of the string table leaves the cell with its
                // style only.
                int stringIndex = BitConverter.ToInt32(data, 8);
                if (stringIndex < worksheet.GetStringTable().GetCount()) {
                    worksheet.GetStringTable().ApplyTo(cell, stringIndex);
                }
                break;
            }
            case 8: {
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                // The string value starts at byte 8 and 2 further bytes are passed over; the
                // formula is sized as the record length minus 14 bytes and two bytes per string
                // character.
                offset = 8;
                string text = BinaryCodec.ReadString(data, ref offset);
                offset += 2;
                byte[] formula = new byte[data.Length - 10 - 4 - text.Length * 2];
                Array.Copy(data, offset, formula, 0, formula.Length);
                cell.SetFormula(formula);
                cell.SetValue(text);
                break;
            }
            case 9: {
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                // The cached double sits at byte 8 and the formula fills the rest from byte 18.
                offset = 18;
                byte[] formula = new byte[data.Length - 18];
                Array.Copy(data, offset, formula, 0, data.Length - 18);
                cell.SetFormula(formula);
                cell.SetValue(BitConverter.ToDouble(data, 8));
                break;
            }
            case 10: {
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                // Boolean and error formula cells keep their one-byte value at byte 8, with the
                // formula from byte 11.
                offset = 11;
                byte[] formula = new byte[data.Length - 11];
                Array.Copy(data, offset, formula, 0, data.Length - 11);
                cell.SetFormula(formula);
                cell.SetValue(data[8] == 1 ? UnitScale.On : UnitScale.Off);
                break;
            }
            case 11: {
                data = source.ReadRecord(stream);
                cell = ReadCell(data, 0, row);
                offset = 11;
                byte[] formula = new byte[data.Length - 11];
                Array.Copy(data, offset, formula, 0, data.Length - 11);
                cell.SetFormula(formula);
                cell.SetValue(AddressEncoder.DecodeError(data[8]));
                break;
            }
            case 12:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                break;
            case 13:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                // Short number records use the same packed form as type 2, read from byte 4.
                cell.SetValue(ReadRkNumber(data, 4));
                break;
            case 14:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                cell.SetValue(AddressEncoder.DecodeError(data[4]));
                break;
            case 15:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                cell.SetValue(data[4] != 0 ? UnitScale.On : UnitScale.Off);
                break;
            case 16:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                cell.SetValue(BitConverter.ToDouble(data, 4));
                break;
            case 17:
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                cell.SetString(BinaryCodec.ReadUtf16String(data, 4));
                break;
            case 18: {
                data = source.ReadRecord(stream);
                cell = ReadShortCell(data, 0, cell);
                int stringIndex = BitConverter.ToInt32(data, 4);
                if (stringIndex < worksheet.GetStringTable().GetCount()) {
                    worksheet.GetStringTable().ApplyTo(cell, stringIndex);
                }
                break;
            }
            case 146:
                stream.Skip(1L);
                return;
            // Array formula records attach to the most recent cell. This type has one more byte
            // after its range, so its formula starts at byte 17 and it is marked shared; type 427
            // starts at byte 16.
            case 426: {
                data = source.ReadRecord(stream);
                CellRange5 range = BinaryCodec.ReadBox(data, 0);
                byte[] formula = new byte[data.Length - 17];
                Array.Copy(data, 17, formula, 0, formula.Length);
                cell.SetArrayFormula(new ArrayFormula(range, true, formula));
                cell.GetArrayFormula().SetShared(true);
                break;
            }
            case 427: {
                data = source.ReadRecord(stream);
                CellRange5 range = BinaryCodec.ReadBox(data, 0);
                byte[] formula = new byte[data.Length - 16];
                Array.Copy(data, 16, formula, 0, formula.Length);
                cell.SetArrayFormula(new ArrayFormula(range, false, formula));
                break;
            }
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Decodes a packed 32-bit number. With bit 1 clear, the upper 30 bits become the high half of
    /// a double, so on little-endian platforms 0x3FF00000 gives 1.0. With bit 1 set, the value is
    /// the integer shifted right by two with its sign kept, so 402 gives 100. Bit 0 then divides by
    /// 100, so 403 gives 1.0.
    /// </summary>
    private double ReadRkNumber(byte[] buffer, int offset) {
        int rk = BitConverter.ToInt32(buffer, offset);
        double value = 0d;
        if ((rk & 2) == 0) {
            int bits = rk - (rk & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        } else {
            value = rk >> 2;
        }
        if ((rk & 1) != 0) {
            value /= 100d;
        }
        return value;
    }

    /// <summary>
    /// The style number is masked to its low 24 bits before being mapped through the registry
    /// codes. The new cell goes in the same row, one column after previous, so previous must not be
    /// null.
    /// </summary>
    private EvaluationContext2 ReadShortCell(byte[] buffer, int offset, EvaluationContext2 previous) {
        int styleIndex = (int)registry.codes[BitConverter.ToInt32(buffer, offset) & 16777215];
        EvaluationContext2 cell = worksheet.GetCells().GetOrCreateCell(previous.GetRow(), previous.GetColumn() + 1, false, false, false);
        cell.SetStyleIndex(styleIndex);
        return cell;
    }

    /// <summary>
    /// Reads the column at offset and the style number at offset + 4, masked to 24 bits and mapped
    /// through the registry codes, then creates or reuses the cell at that row and column.
    /// </summary>
    private EvaluationContext2 ReadCell(byte[] buffer, int offset, int row) {
        int column = BitConverter.ToInt32(buffer, offset);
        int styleIndex = (int)registry.codes[BitConverter.ToInt32(buffer, offset + 4) & 16777215];
        EvaluationContext2 cell = worksheet.GetCells().GetOrCreateCell(row, column, false, false, false);
        cell.SetStyleIndex(styleIndex);
        return cell;
    }

    /// <summary>
    /// Reads a row index at byte 0, style at byte 4, height at byte 8 and flags in byte 11. The
    /// index is returned so later cell records in ReadSheetData use it.
    /// </summary>
    private int ReadRow() {
        data = source.ReadRecord(stream);
        int rowIndex = BitConverter.ToInt32(data, 0);
        Row2 row = worksheet.GetCells().GetOrCreateRow(rowIndex, false, false);
        row.SetHeight(BitConverter.ToUInt16(data, 8));
        // Byte 11 holds the outline level in bits 0 to 2, collapsed in bit 3, hidden in bit 4,
        // formatted in bit 6, and automatic height when bit 5 is clear.
        row.SetOutlineLevel((byte)(data[11] & 7));
        row.SetCollapsed((data[11] & 8) != 0);
        row.SetHidden((data[11] & 16) != 0);
        row.SetAutoHeight(((data[11] & 32) >> 5) != 1);
        row.SetFormatted((data[11] & 64) != 0);
        // Unlike cell styles, the row style number is mapped without masking.
        if (row.HasStyle()) {
            row.SetStyleIndex((int)registry.codes[BitConverter.ToInt32(data, 4)]);
        }
        return rowIndex;
    }

    /// <summary>
    /// Applies one column-info record to every column from first to last. Widths are stored in
    /// 1/256 units after removing the book's width padding: a raw width of 2816 with padding 256
    /// gives 10.
    /// </summary>
    private void ReadColumnInfo() {
        data = source.ReadRecord(stream);
        int firstColumn = BitConverter.ToInt32(data, 0);
        int lastColumn = BitConverter.ToInt32(data, 4);
        int rawWidth = BitConverter.ToInt32(data, 8);
        int styleIndex = (int)registry.codes[BitConverter.ToInt32(data, 12)];
        bool hidden = (data[16] & 1) != 0;
        bool collapsed = (data[17] & 16) != 0;
        int outlineLevel = data[17] & 7;
        ColumnFormat columns = workbook.GetWorksheet().GetColumns();
        for (int index = firstColumn; index <= lastColumn; index++) {
            CellEntry column;
            // A range whose last column is 16383 or more is applied once to the default column,
            // with its index set to the first column, and the loop then returns.
            if (lastColumn < 16383) {
                column = columns.GetOrCreate(index);
            } else {
                column = columns.GetDefaultColumn();
                column.SetIndex(index);
            }
            column.SetStyleIndex(styleIndex);
            int padding = evaluationContext.GetBook().GetWidthPadding();
            evaluationContext.GetBook().GetCellPadding();
            column.SetWidth((rawWidth - padding) / 256d);
            if (hidden) {
                column.SetHidden(true);
            }
            column.SetOutlineLevel((byte)outlineLevel);
            column.SetCollapsed(collapsed);
            if (lastColumn >= 16383) {
                return;
            }
        }
    }

    /// <summary>
    /// Reads sheet properties: byte 1 holds the fit-to-page flag kept for the page setup reader and
    /// the outline symbols flag, and an eight-byte colour starts at byte 3.
    /// </summary>
    private void ReadSheetProperties() {
        bool isUnknownType = false;
        data = source.ReadRecord(stream);
        fitToPage = (data[1] & 1) != 0;
        workbook.SetShowOutlineSymbols((data[1] & 4) != 0);
        conditionalFormatCalc = (data[2] & 1) != 0;
        ColorFormat tabColor = ReadRichText(data, 3, out isUnknownType);
        // The tab colour is set only when the colour type was known and ReadRichText left
        // IsSpecified unset, which happens only for palette indexes below 64 and direct RGB
        // values.
        if (!isUnknownType && !tabColor.IsSpecified()) {
            workbook.SetTabColor(tabColor.ResolveColor(evaluationContext));
        }
        int value = BitConverter.ToInt32(data, 11);
        // A value of -1 at byte 11 or 15 leaves the top row or left column unchanged.
        if (value != -1) {
            workbook.SetTopRow(value);
        }
        value = BitConverter.ToInt32(data, 15);
        if (value != -1) {
            workbook.SetLeftColumn(value);
        }
        // The code name is a UTF-16 string from byte 19.
        workbook.SetCodeName(BinaryCodec.ReadUtf16String(data, 19));
    }

    /// <summary>
    /// Creates a view list on the workbook and reads window records, panes and selections until
    /// type 134. The window record is handled before the switch and continues the loop, so it never
    /// reaches SkipRecord.
    /// </summary>
    private void ReadViews() {
        stream.Skip(1L);
        ResourceItem views = new ResourceItem(workbook);
        workbook.SetViews(views);
        while (true) {
            recordType = stream.ReadRecordType();
            if (recordType == 134) {
                stream.Skip(1L);
                return;
            }
            if (recordType == 137) {
                data = source.ReadRecord(stream);
                // Byte 0 bits 1 to 6 and byte 1 bit 0 are display flags; top row, left column,
                // grid colour and zoom follow at bytes 6, 10, 14 and 18.
                workbook.SetShowFormulas((data[0] & 2) != 0);
                workbook.SetShowGridlines((data[0] & 4) != 0);
                workbook.SetShowHeadings((data[0] & 8) != 0);
                workbook.SetShowZeros((data[0] & 16) != 0);
                workbook.SetRightToLeft((data[0] & 32) != 0);
                workbook.SetSelected((data[0] & 64) != 0);
                workbook.SetShowOutlineSymbols((data[1] & 1) != 0);
                workbook.SetTopRow(BitConverter.ToInt32(data, 6));
                workbook.SetLeftColumn(BitConverter.ToInt32(data, 10));
                workbook.SetGridColor(BitConverter.ToInt32(data, 14));
                workbook.SetZoom(BitConverter.ToInt16(data, 18));
                continue;
            }
            switch (recordType) {
            case 151: {
                data = source.ReadRecord(stream);
                ParagraphBorder pane = workbook.GetPane();
                // The first two values are stored as doubles and truncated to integers.
                pane.Padding((int)BitConverter.ToDouble(data, 0));
                pane.Gap((int)BitConverter.ToDouble(data, 8));
                pane.Offset(BitConverter.ToInt32(data, 16));
                pane.Width(BitConverter.ToInt32(data, 20));
                pane.Style((byte)BitConverter.ToInt32(data, 24));
                workbook.SetFrozen((data[28] & 1) != 0);
                break;
            }
            case 152: {
                data = source.ReadRecord(stream);
                // Each selection passes the integer at byte 0 to its constructor, then takes its
                // row, column, selected index and the ranges from byte 16.
                RangeSelection2 selection = new RangeSelection2(BitConverter.ToInt32(data, 0));
                selection.Row = BitConverter.ToInt32(data, 4);
                selection.Column = BitConverter.ToInt32(data, 8);
                selection.SelectedIndex = BitConverter.ToInt32(data, 12);
                selection.Ranges = BinaryCodec.ReadBoxes(data, 16);
                views.Add(selection);
                break;
            }
            default:
                SkipRecord();
                break;
            }
        }
    }

    /// <summary>
    /// Reads the default column width, default row height and outline levels. A stored width other
    /// than 8 sets the base width: 10 becomes 80, then (80 - 5) / 7 ≈ 10.71, while results under
    /// 12, such as 1 becoming 8, use width / 12.
    /// </summary>
    private void ReadSheetFormat() {
        data = source.ReadRecord(stream);
        ushort defaultColumnWidth = BitConverter.ToUInt16(data, 4);
        if (defaultColumnWidth != 8) {
            int width = defaultColumnWidth * 8;
            double baseWidth = 0d;
            if (width < 12) {
                baseWidth = width / 12d;
            } else {
                baseWidth = (width - 5) / 7d;
            }
            workbook.GetWorksheet().SetBaseWidth(baseWidth);
        }
        // Rounds the padded digit width up to the next multiple of 8 pixels: with digit width 7
        // and padding 5, (56 + 5) / 8 is 7, plus 1 is 8, times 8 is 64 pixels, and (64 - 5) / 7 ≈
        // 8.43 characters.
        int pixels = ((evaluationContext.GetBook().GetMaxDigitWidth() * 8 + evaluationContext.GetBook().GetCellPadding()) / 8 + 1) * 8;
        double standardWidth = ((double)pixels - (double)evaluationContext.GetBook().GetCellPadding()) / evaluationContext.GetBook().GetMaxDigitWidth();
        workbook.GetWorksheet().GetColumns().SetDefaultWidth(standardWidth);
        int rowHeight = BitConverter.ToUInt16(data, 6);
        // Bit 1 of byte 8 replaces the stored height with 0.
        if ((data[8] & 2) != 0) {
            rowHeight = 0;
        }
        workbook.GetWorksheet().DefaultRowHeight = rowHeight;
        workbook.GetWorksheet().SetRowOutlineLevel(data[10]);
        workbook.GetWorksheet().SetColumnOutlineLevel(data[11]);
    }

    /// <summary>
    /// Reads a colour whose type is the byte at offset. Type 1 uses the next byte as a palette
    /// index when below 64; type 2 reads red, green and blue from offset + 4 to + 6, so 0x12, 0x34,
    /// 0x56 give 0x123456. Types 0 and 3 and indexes of 64 or more only set the IsSpecified flag;
    /// other types also report isUnknownType.
    /// </summary>
    internal ColorFormat ReadRichText(byte[] buffer, int offset, out bool isUnknownType) {
        ColorKind kind = ColorKind.Rgb;
        isUnknownType = false;
        ColorFormat color = new ColorFormat(false);
        byte colorType = buffer[offset];
        switch (colorType) {
        case 0:
            color.IsSpecified(true);
            break;
        case 1:
            if (buffer[offset + 1] < 64) {
                color.SetColor(kind, evaluationContext.GetBook().GetPalette().GetColor(buffer[offset + 1]));
            } else {
                color.IsSpecified(true);
            }
            break;
        case 2:
            offset += 4;
            color.SetColor(kind, (buffer[offset] << 16) + (buffer[offset + 1] << 8) + buffer[offset + 2]);
            break;
        case 3:
            color.IsSpecified(true);
            break;
        default:
            isUnknownType = true;
            color.IsSpecified(true);
            break;
        }
        return color;
    }
}
