/*
 * Reads binary sheet records from a BinaryStreamReader into this.Target. It handles three kinds of
 * data: row settings, raw record runs that are stored with their id and length, and conditional
 * format blocks. LoadCellRecords reads a block header and the cell ranges it covers. It then
 * passes each following 0x87a record to ReadCellFormula, which reads layout tokens, two formula
 * byte arrays and a level. ReadTokenRecord then picks the rule kind from a template number and
 * fills in color scale, data bar, top/bottom or icon set details. All methods share the payload
 * buffer filled by ReadPayload, so each record must be used before the next read replaces it.
 */
using System;

internal partial class SheetRecordParser
{
    /// <summary>
    /// Copies fixed fields of one row record into Target; the payload offsets must match the record
    /// layout read here.
    /// </summary>
    private void LoadRowRecord(BinaryStreamReader reader)
    {
        this.ReadPayload(reader);
        // Only the low 10 bits of the first word are kept, so 0x0C05 gives 0x005.
        this.Target.jsk((ushort)(BitConverter.ToUInt16(this.payload, 0) & 0x3ff));
        // Bit 3 of byte 1 is bit 11 of the first word; when set, the value just stored is replaced
        // by AlignmentKind3.Auto.
        if ((this.payload[1] & 8) != 0)
        {
            this.Target.jsk(AlignmentKind3.Auto);
        }
        this.Target.jsl(BitConverter.ToUInt16(this.payload, 2));
        // Masking a byte with 0xff leaves it unchanged, so the full byte is passed.
        this.Target.jsj(this.payload[4] & 0xff);
        this.Target.jta(this.payload[6]);
        // The two trailing words exist only in records longer than 10 bytes, so shorter records
        // skip them without reading past the data.
        if (this.recordLength > 10)
        {
            int value = BitConverter.ToUInt16(this.payload, 10);
            // A zero word counts as absent and leaves the existing entry in jvg() untouched.
            if (value != 0)
            {
                this.Target.jvg()[1] = value;
            }
            // The word at offset 12 goes to slot 0, while the word at offset 10 went to slot 1.
            value = BitConverter.ToUInt16(this.payload, 12);
            if (value != 0)
            {
                this.Target.jvg()[0] = value;
            }
        }
    }

    /// <summary>
    /// Stores a run of raw records: first the current record as id 0x1aa, then each following
    /// record, up to and including the first one with id 0x1ab.
    /// </summary>
    private void WriteRecordEntry(BinaryStreamReader reader)
    {
        // The current record's id was already consumed, so 0x1aa is passed explicitly instead of
        // being read from the stream.
        this.WriteRecordHeader(reader, 0x1aa);
        this.Target.juc().Add(this.payload);
        do
        {
            // The do/while body runs before the test, so the closing 0x1ab record is added to the
            // list too.
            this.recordId = reader.ReadUInt16(this.headerBuffer);
            this.WriteRecordHeader(reader, this.recordId);
            this.Target.juc().Add(this.payload);
        }
        while (this.recordId != 0x1ab);
    }

    /// <summary>
    /// Reads the next record id from the stream, then loads and wraps that record's body the same
    /// way WriteRecordHeader does.
    /// </summary>
    internal void WriteRecordId(BinaryStreamReader reader)
    {
        this.recordId = reader.ReadUInt16(this.headerBuffer);
        this.WriteRecordHeader(reader, this.recordId);
    }

    /// <summary>
    /// Reads the record body and rebuilds payload as a 4-byte header followed by the body: the id
    /// in bytes 0-1 and the body length in bytes 2-3, in the machine byte order used by
    /// BitConverter.
    /// </summary>
    internal void WriteRecordHeader(BinaryStreamReader reader, int id)
    {
        this.ReadPayload(reader);
        // With no body, the result is just 4 bytes; the length bytes stay zero because new arrays
        // are zero-filled.
        if ((this.payload == null) || (this.payload.Length == 0))
        {
            this.payload = new byte[4];
            Array.Copy(BitConverter.GetBytes((ushort)id), 0, this.payload, 0, 2);
            return;
        }
        // For example, id 0x1aa with a 6-byte body gives a 10-byte buffer: id, the length 6, then
        // the 6 body bytes.
        byte[] buffer = new byte[this.payload.Length + 4];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)this.payload.Length), 0, buffer, 2, 2);
        Array.Copy(this.payload, 0, buffer, 4, this.payload.Length);
        this.payload = buffer;
    }

    /// <summary>
    /// Reads one conditional format block header, including the ranges it applies to, into a new
    /// format list, then reads the rule records that follow it.
    /// </summary>
    private void LoadCellRecords(BinaryStreamReader reader)
    {
        this.ReadPayload(reader);
        FormatList formats = this.Target.jvs();
        RecordList list = null;
        // The list is taken back by index, and that index is also recorded in entryIndex.
        int listIndex = formats.amln();
        list = formats[listIndex];
        int position = 12;
        int ruleCount = BitConverter.ToUInt16(this.payload, position);
        // Bit 0 of byte 14 is a flag; the remaining 15 bits of that word form the key, so a word
        // of 0x0007 gives flag true and key 3.
        list.aydq = (this.payload[14] & 1) != 0;
        int key = BitConverter.ToUInt16(this.payload, position + 2) >> 1;
        this.entryIndex[key] = listIndex;
        position += 12;
        // The count is capped by how many 8-byte ranges fit before the record end; with
        // recordLength 42 the cap is (42 - 24 - 2) / 8 = 2, even if the stored count is larger.
        int rangeCount = Math.Min(BitConverter.ToUInt16(this.payload, position), (this.recordLength - position - 2) / 8);
        position += 2;
        for (int i = 0; i < rangeCount; i++)
        {
            // Each range is four consecutive words: start row, start column, end row, end column.
            CellRange7 range = default(CellRange7);
            range.StartRow = BitConverter.ToUInt16(this.payload, position);
            range.StartColumn = BitConverter.ToUInt16(this.payload, position + 2);
            range.EndRow = BitConverter.ToUInt16(this.payload, position + 4);
            range.EndColumn = BitConverter.ToUInt16(this.payload, position + 6);
            list.aydp.Add(range);
            position += 8;
        }
        for (int i = 0; i < ruleCount; i++)
        {
            // Reads ahead one id per expected rule; ruleCount comes from offset 12 of the header.
            this.recordId = reader.ReadUInt16(this.headerBuffer);
            if (this.recordId != 0x87a)
            {
                // A record other than 0x87a ends the rules early; stepping back 2 bytes leaves its
                // id unread for the caller.
                reader.SeekRelative(-2);
                return;
            }
            // The rule is added to the list before it is parsed, so it belongs to the list even if
            // parsing fills only part of it.
            FormulaRecord2 item = new FormulaRecord2(list);
            list.aydu(item);
            this.ReadCellFormula(reader, item);
        }
    }

    /// <summary>
    /// Parses tokens at offset into shape. If they used exactly expectedLength bytes, it stops
    /// there; otherwise it reads a trailing drawing object block and returns the offset after it.
    /// </summary>
    private int ParseTokenSequence(int offset, SheetShape shape, int expectedLength)
    {
        int start = offset;
        offset = this.ParseRecord(this.payload, offset, shape);
        int len = offset - start;
        if (expectedLength == len)
        {
            return offset;
        }
        // The 6 bytes before the length word are skipped without being read.
        offset += 6;
        len = BitConverter.ToUInt16(this.payload, offset);
        offset += 2;
        RecordCollection3 objects = this.ReadDrawingObject(this.payload, ref offset, len);
        objects.ApplyTo(shape);
        return offset;
    }

    /// <summary>
    /// Reads a token block prefixed by a length word and 2 more header bytes, parses it into shape,
    /// and returns the offset past the block.
    /// </summary>
    private int ParseTokenList(int offset, SheetShape shape)
    {
        int remaining = BitConverter.ToUInt16(this.payload, offset);
        int length = remaining;
        int start = offset;
        offset += 4;
        // An empty block still takes 6 bytes, so the result is offset + 6.
        if (remaining == 0)
        {
            offset += 2;
            return offset;
        }
        int before = offset;
        offset = this.ParseRecord(this.payload, offset, shape);
        // remaining drops by the bytes ParseRecord used; zero means the tokens filled the whole
        // block.
        remaining -= offset - before;
        if (remaining == 0)
        {
            return offset;
        }
        // The remainder holds a drawing object: 6 skipped bytes, a length word, then that many
        // bytes passed to ReadDrawingObject.
        offset += 6;
        remaining = BitConverter.ToUInt16(this.payload, offset);
        offset += 2;
        RecordCollection3 objects = this.ReadDrawingObject(this.payload, ref offset, remaining);
        objects.ApplyTo(shape);
        // If parsing did not end at start + 4 + length, the offset is set to start + 6 + length;
        // for start 18 and length 40 that gives 64 unless parsing ended at exactly 62.
        if ((start + 4) + length != offset)
        {
            offset = (start + 6) + length;
        }
        return offset;
    }

    /// <summary>
    /// Reads one rule record into record: its kind, layout tokens, two formula byte arrays, a flag,
    /// a level and template details.
    /// </summary>
    private void ReadCellFormula(BinaryStreamReader reader, FormulaRecord2 record)
    {
        this.ReadPayload(reader);
        record.KindValue = ErrorConverter.vyi(this.payload[13]);
        // Variable data starts at offset 0x12, just after the two formula length words at 14 and
        // 16.
        int location = 0x12;
        location = this.ParseTokenList(location, record.EnsureLayout());
        // The first formula follows the token list immediately, and its length is the word at
        // offset 14.
        int len = BitConverter.ToUInt16(this.payload, 14);
        if (len != 0)
        {
            // Each formula array starts with a 2-byte copy of its length; GetBytes on an int gives
            // 4 bytes, and only the first 2 are copied.
            byte[] formula = new byte[len + 2];
            Array.Copy(BitConverter.GetBytes(len), 0, formula, 0, 2);
            Array.Copy(this.payload, location, formula, 2, len);
            record.ParsedFormula(formula);
        }
        // The second formula, with its length word at 0x10, starts directly after the first.
        location += len;
        len = BitConverter.ToUInt16(this.payload, 0x10);
        if (len != 0)
        {
            byte[] altFormula = new byte[len + 2];
            Array.Copy(BitConverter.GetBytes(len), 0, altFormula, 0, 2);
            Array.Copy(this.payload, location, altFormula, 2, len);
            record.AltParsedFormula(altFormula);
        }
        location += len;
        // A length-prefixed block after the formulas is skipped whole: 2 bytes plus its length.
        len = BitConverter.ToUInt16(this.payload, location);
        location += 2 + len;
        // Bit 1 of the next byte sets IsMarked; the rest of that byte is not used.
        record.IsMarked((this.payload[location] & 2) != 0);
        location++;
        record.Depth(BitConverter.ToUInt16(this.payload, location));
        location += 2;
        // When the level is above the sheet's current value, the sheet value is raised to level +
        // 1.
        if (record.Depth() > record.Sheet.ayds.jst())
        {
            record.Sheet.ayds.jsu(record.Depth() + 1);
        }
        // Byte 12 sets a preliminary token: 1 for cell value, 2 for formula. ReadTokenRecord may
        // change it, and it also receives the same byte as ruleType.
        switch (this.payload[12])
        {
            case 1:
                record.Token = TokenKind.CellValue;
                break;

            case 2:
                record.Token = TokenKind.Formula;
                break;
        }
        // The template word picks the rule subtype; ReadTokenRecord starts reading one byte after
        // the end of this word.
        int template = BitConverter.ToUInt16(this.payload, location);
        location += 2;
        this.ReadTokenRecord(record, template, location, true, this.payload[12]);
    }

    /// <summary>
    /// Sets record.Token from template, reading template parameters at offset + 1. When readDetails
    /// is true, it then reads the detail block chosen by ruleType from 16 bytes further on.
    /// </summary>
    private void ReadTokenRecord(FormulaRecord2 record, int template, int offset, bool readDetails, int ruleType)
    {
        offset++;
        switch (template)
        {
            case 0:
                // Template 0 keeps Formula if byte 12 already chose it; any other token becomes
                // CellValue.
                if (record.Token != TokenKind.Formula)
                {
                    record.Token = TokenKind.CellValue;
                }
                break;

            case 1:
                record.Token = TokenKind.Formula;
                break;

            case 2:
                {
                    record.Token = TokenKind.ColorScale;
                    ChartElement scale = new ChartElement(this.aeny.rdq(), record);
                    record.FunctionNode(scale);
                    break;
                }

            case 3:
                {
                    record.Token = TokenKind.DataBar;
                    ArrayToken bar = new ArrayToken(this.aeny.rdq(), record);
                    record.ReferenceNode(bar);
                    break;
                }

            case 4:
                {
                    record.Token = TokenKind.IconSet;
                    ColorLegend icons = new ColorLegend(record);
                    record.Nodes(icons);
                    break;
                }

            case 5:
                {
                    record.Token = TokenKind.TopBottom;
                    ViewSettings settings = new ViewSettings();
                    record.Options(settings);
                    // Bit 0 clear means IsVisible and bit 1 set means IsEnabled; the limit word
                    // follows the flag byte.
                    settings.IsVisible = (this.payload[offset] & 1) == 0;
                    settings.IsEnabled = (this.payload[offset] & 2) != 0;
                    settings.Limit = BitConverter.ToUInt16(this.payload, offset + 1);
                    break;
                }

            case 7:
                record.Token = TokenKind.UniqueValues;
                break;

            case 8:
                // The parameter byte picks the text test; 0 and 1 use the first "DNC" match, and 2
                // and 3 use the last one.
                switch (this.payload[offset])
                {
                    case 0:
                    case 1:
                        {
                            string containedText = null;
                            if (record.ParsedFormula() != null)
                            {
                                string formula = record.FormulaText();
                                if (formula != null)
                                {
                                    // The search and the comma lookup use the upper-cased text,
                                    // but the slice is taken from the original text at the same
                                    // indexes.
                                    string upper = formula.ToUpper();
                                    int index = upper.IndexOf("DNC");
                                    if (index != -1)
                                    {
                                        int end = upper.IndexOf(',', index);
                                        if (end != -1)
                                        {
                                            // The text starts 7 characters after the match and
                                            // ends before the next comma, with a leading quote; a
                                            // match at 5 with a comma at 20 gives a quote plus
                                            // characters 12 to 19.
                                            containedText = "'" + formula.Substring(index + 7, end - (index + 7));
                                        }
                                    }
                                }
                            }
                            // With no match or no comma, the token is left as byte 12 or the
                            // template set it.
                            if (containedText != null)
                            {
                                record.AltFormulaTextAlias(containedText);
                                switch (this.payload[offset])
                                {
                                    case 0:
                                        record.Token = TokenKind.ContainsText;
                                        break;

                                    case 1:
                                        record.Token = TokenKind.NotContainsText;
                                        break;
                                }
                            }
                            break;
                        }

                    case 2:
                    case 3:
                        {
                            string affixText = null;
                            if (record.ParsedFormula() != null)
                            {
                                string formula = record.FormulaText();
                                if (formula != null)
                                {
                                    // LastIndexOf here is case-sensitive, unlike the upper-cased
                                    // search above, and a match at index 0 or 1 is ignored.
                                    int index = formula.LastIndexOf("DNC");
                                    if (index > 1)
                                    {
                                        // The alias keeps everything from the match to the end of
                                        // the formula text.
                                        affixText = formula.Substring(index);
                                    }
                                }
                            }
                            if (affixText != null)
                            {
                                record.AltFormulaTextAlias(affixText);
                                switch (this.payload[offset])
                                {
                                    case 2:
                                        record.Token = TokenKind.BeginsWith;
                                        break;

                                    case 3:
                                        record.Token = TokenKind.EndsWith;
                                        break;
                                }
                            }
                            break;
                        }
                }
                break;

            case 9:
                record.Token = TokenKind.ContainsBlanks;
                break;

            case 10:
                record.Token = TokenKind.NotContainsBlanks;
                break;

            case 11:
                record.Token = TokenKind.ContainsErrors;
                break;

            case 12:
                record.Token = TokenKind.NotContainsErrors;
                break;

            // Templates 15 to 24 all use TimePeriod and differ only in the period passed to
            // ValueType.
            case 15:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.Today);
                break;

            case 16:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.Tomorrow);
                break;

            case 17:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.Yesterday);
                break;

            case 18:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.Last7Days);
                break;

            case 19:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.LastMonth);
                break;

            case 20:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.NextMonth);
                break;

            case 21:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.ThisWeek);
                break;

            case 22:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.NextWeek);
                break;

            case 23:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.LastWeek);
                break;

            case 24:
                record.Token = TokenKind.TimePeriod;
                record.ValueType(AlignmentStyle.ThisMonth);
                break;

            // Templates 25, 26, 29 and 30 give the four combinations of the two koe and koc flags,
            // then pass the word at offset to koc.
            case 25:
                record.Token = TokenKind.AboveBelowAverage;
                record.Attributes().koe(true);
                record.Attributes().koc(false);
                record.Attributes().koc(BitConverter.ToUInt16(this.payload, offset));
                break;

            case 26:
                record.Token = TokenKind.AboveBelowAverage;
                record.Attributes().koe(false);
                record.Attributes().koc(false);
                record.Attributes().koc(BitConverter.ToUInt16(this.payload, offset));
                break;

            case 27:
                record.Token = TokenKind.DuplicateValues;
                break;

            case 29:
                record.Token = TokenKind.AboveBelowAverage;
                record.Attributes().koe(true);
                record.Attributes().koc(true);
                record.Attributes().koc(BitConverter.ToUInt16(this.payload, offset));
                break;

            case 30:
                record.Token = TokenKind.AboveBelowAverage;
                record.Attributes().koe(false);
                record.Attributes().koc(true);
                record.Attributes().koc(BitConverter.ToUInt16(this.payload, offset));
                break;
        }
        // Skips the fixed 16-byte template parameter area, so the detail block starts at the
        // original offset + 17.
        offset += 16;
        if (!readDetails)
        {
            return;
        }
        // Only rule types 3 to 6 have a detail block; other values leave record as the template
        // set it.
        switch (ruleType)
        {
            case 3:
                {
                    ChartElement scale = null;
                    // The node made by template 2 is reused; otherwise the token is forced to
                    // ColorScale and a new node is attached.
                    if (record.TokenKind() == TokenKind.ColorScale)
                    {
                        scale = record.FunctionNode();
                    }
                    else
                    {
                        record.Token = TokenKind.ColorScale;
                        scale = new ChartElement(this.aeny.rdq(), record);
                        record.FunctionNode(scale);
                    }
                    // The point count is the byte 3 bytes into the block; the points start 6 bytes
                    // in.
                    int count = this.payload[offset + 3];
                    offset += 6;
                    for (int i = 0; i < count; i++)
                    {
                        CellData3 value = new CellData3(record);
                        offset = this.WriteFormulaTokens(offset, value);
                        // Point 0 goes to avba and point 2 to avbc. Point 1 goes to avbb in a
                        // three-point scale, but to avbc when count is 2, so two points fill the
                        // first and last slots.
                        if (i == 0)
                        {
                            scale.avba = value;
                        }
                        else if (i == 2)
                        {
                            scale.avbc = value;
                        }
                        else if (count != 2)
                        {
                            scale.avbb = value;
                        }
                        else
                        {
                            scale.avbc = value;
                        }
                        // Each point is followed by 8 bytes that are not read.
                        offset += 8;
                    }
                    // Colors follow all the points in the same order and use the same slot
                    // mapping; each color is 8 skipped bytes and then 16 bytes read by
                    // ReadCellValue.
                    for (int i = 0; i < count; i++)
                    {
                        offset += 8;
                        ColorSpec color = this.ReadCellValue(this.payload, offset);
                        offset += 16;
                        if (i == 0)
                        {
                            scale.avbd = color;
                        }
                        else if (i == 2)
                        {
                            scale.avbf = color;
                        }
                        else if (count != 2)
                        {
                            scale.avbe = color;
                        }
                        else
                        {
                            scale.avbf = color;
                        }
                    }
                    break;
                }

            case 4:
                {
                    ArrayToken bar = null;
                    if (record.TokenKind() == TokenKind.DataBar)
                    {
                        bar = record.ReferenceNode();
                    }
                    else
                    {
                        record.Token = TokenKind.DataBar;
                        bar = new ArrayToken(this.aeny.rdq(), record);
                        record.ReferenceNode(bar);
                    }
                    // Bit 1 of the flag byte, tested clear, gives the first pif value; the next
                    // two bytes go to pie and pif as integers.
                    offset += 3;
                    bar.pif((this.payload[offset] & 2) == 0);
                    offset++;
                    bar.pie((int)this.payload[offset]);
                    bar.pif((int)this.payload[offset + 1]);
                    offset += 2;
                    // The 16-byte color comes before the two value entries.
                    bar.pie(this.ReadCellValue(this.payload, offset));
                    offset += 16;
                    CellData3 firstValue = new CellData3(record);
                    offset = this.WriteFormulaTokens(offset, firstValue);
                    CellData3 secondValue = new CellData3(record);
                    offset = this.WriteFormulaTokens(offset, secondValue);
                    // The entries are applied in reverse order of reading: the second one read
                    // goes to pie and the first one read goes to pif.
                    bar.pie(secondValue);
                    bar.pif(firstValue);
                    break;
                }

            case 5:
                // Keeps the settings made by template 5, or creates them when the template set
                // another kind.
                if (record.TokenKind() != TokenKind.TopBottom)
                {
                    record.Token = TokenKind.TopBottom;
                    ViewSettings settings = new ViewSettings();
                    record.Options(settings);
                }
                offset += 3;
                // Uses the same flag bits as template 5, but the limit word starts right after the
                // flag byte, one byte later than in the template case.
                record.Options().IsVisible = (this.payload[offset] & 1) == 0;
                record.Options().IsEnabled = (this.payload[offset] & 2) != 0;
                offset++;
                record.Options().Limit = BitConverter.ToUInt16(this.payload, offset);
                break;

            case 6:
                {
                    if (record.TokenKind() != TokenKind.IconSet)
                    {
                        record.Token = TokenKind.IconSet;
                        ColorLegend icons = new ColorLegend(record);
                        record.Nodes(icons);
                    }
                    offset += 3;
                    // Byte 3 of the block gives the icon count, byte 4 the icon kind and byte 5
                    // the flags: bit 0 clear sets IsReversed and bit 2 sets IsDirty.
                    int iconCount = this.payload[offset];
                    offset++;
                    record.Nodes().ApplyKind(ValueConverter2.ParseVerticalAlignment(this.payload[offset]));
                    offset++;
                    record.Nodes().IsReversed = (this.payload[offset] & 1) == 0;
                    record.Nodes().IsDirty = (this.payload[offset] & 4) != 0;
                    offset++;
                    for (int i = 0; i < iconCount; i++)
                    {
                        CellData3 threshold = new CellData3(record);
                        // Each threshold is added to Items before its value is parsed, so Items
                        // follows file order.
                        record.Nodes().Items.arhs(threshold);
                        offset = this.WriteFormulaTokens(offset, threshold);
                        // A threshold is enabled only when the byte after its value is exactly 1;
                        // that byte and the next 4 are then skipped.
                        threshold.IsEnabled = this.payload[offset] == 1;
                        offset += 5;
                    }
                    break;
                }
        }
    }
}
