/*
 * Parses the run of binary records that describe one pivot-style view into a CellRangeScanner,
 * which is registered in the sheet's Colors2 collection. Process reads the leading view record
 * through ReadView and then loops on two-byte record types, sending each one to a reader that
 * parses the payload left in the shared data field by ReadRecord. When ReadView reports that the
 * cache stream was removed, the view record and the records after it are kept as raw blobs
 * instead. ReadView must run first, because it sets the field and line counts and the synthetic
 * dataField that ReadFieldIds, ReadLineItems and ReadDataItem use later. Any reader that peeks at
 * a following type and finds an unexpected one rewinds two bytes, so the stream is left positioned
 * for the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads the pivot table records that follow a view record.
/// </summary>
internal class WorkbookRecordParser
{
    #region Fields
    /// <summary>
    /// Supplies record payloads, flags and the compound document that RemoveCacheStream edits.
    /// </summary>
    private RecordParser4 recordParser;
    /// <summary>
    /// Two-byte scratch buffer that every record-type read reuses.
    /// </summary>
    private byte[] headerBuffer;
    private BinaryRecordReader reader;
    /// <summary>
    /// Type of the record most recently read; StoreUnparsedRecords and ReadRawRecord use it to
    /// rebuild the record header.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Payload of the most recently read record. Every reader, ReadString and ReadUnicodeString
    /// parse from it, so each call to ReadRecord replaces what the previous parse saw.
    /// </summary>
    private byte[] data;
    private ushort recordFlags;
    private CellRangeScanner view;
    private WorkbookContext workbook;
    private Worksheet2 sheet;
    /// <summary>
    /// Synthetic data field, created by ReadView only when the view has more than one data field;
    /// it stays null otherwise.
    /// </summary>
    private PivotField2 dataField;
    /// <summary>
    /// Line counts from ReadView; they set how many lines ReadLineItems reads for rows and for
    /// columns.
    /// </summary>
    private int rowLineCount;
    private int columnLineCount;
    /// <summary>
    /// Per-axis field counts from ReadView. The row and column counts set the width of each line
    /// item and choose the target list in ReadFieldIds.
    /// </summary>
    private int rowFieldCount;
    private int columnFieldCount;
    private int pageFieldCount;
    private int dataFieldCount;
    #endregion

    internal WorkbookRecordParser()
    {
        // Allocated once and reused for every type read on this instance.
        headerBuffer = new byte[2];
    }

    #region IMPLEMENTATION
    internal void Process(WorkbookContext workbook, Worksheet2 sheet, RecordParser4 recordParser, BinaryRecordReader reader)
    {
        this.sheet = sheet;
        this.workbook = workbook;
        this.reader = reader;
        this.recordParser = recordParser;
        // The view is registered in the sheet before any parsing, so it stays there even when its
        // records are only stored raw.
        view = new CellRangeScanner(sheet.Colors2());
        view.IsLocked = true;
        sheet.Colors2().Add(view);

        // A false result means the cache's stream was dropped; the view is then kept only as
        // unparsed bytes.
        if (!ReadView())
        {
            // Resets the type to 176 so that StoreUnparsedRecords writes the view record, whose
            // payload is still in data, under that type.
            recordType = 176;
            StoreUnparsedRecords();
            return;
        }

        // Only the first type-180 and first type-181 records are treated specially (see
        // ReadFieldIds and ReadLineItems); later ones take the other branch.
        bool firstFieldIds = true;
        bool firstLineItems = true;
        while (true)
        {
            // Reads only the type; each case's reader then reads the payload itself through
            // ReadRecord or ReadRawRecord.
            recordType = reader.ReadUInt16(headerBuffer);
            switch (recordType)
            {
                case 177:
                    ReadField();
                    break;
                case 180:
                    ReadFieldIds(firstFieldIds);
                    firstFieldIds = false;
                    break;
                case 181:
                    ReadLineItems(firstLineItems);
                    firstLineItems = false;
                    break;
                case 182:
                    ReadPageFields();
                    break;
                case 197:
                    ReadDataItem();
                    break;
                case 241:
                    ReadExtension();
                    break;
                case 2050:
                    ReadTag();
                    break;
                case 2064:
                    ReadViewExtension();
                    break;
                case 2148:
                    ReadAdditionalInfo();
                    break;
                default:
                    // An unrecognized type ends the view; rewinding two bytes lets the caller read
                    // this record again. This is the only way out of the loop.
                    reader.SkipBytes(-2);
                    return;
            }
        }
    }

    /// <summary>
    /// Called from ReadExtension on type 251. It expects the chain 240, then one 242 per filter
    /// (each followed by 245 when it has items), then 244. Any mismatch rewinds and returns before
    /// the cursor is added to view.Items.
    /// </summary>
    private void ReadFormatRule()
    {
        ReadRecord();
        SheetCursor cursor = new SheetCursor(view.Items);
        // Keeps the low nibble of the first byte; for example, 0x1A gives state 10.
        cursor.State = (byte)(data[0] & 15);

        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 240)
        {
            reader.SkipBytes(-2);
            return;
        }
        ReadRecord();
        RecordFlags2 rule = new RecordFlags2();
        cursor.flags = rule;
        rule.kind = data[0];
        rule.index = data[1];
        rule.flags = BitConverter.ToUInt16(data, 2);
        int filterCount = BitConverter.ToUInt16(data, 6);
        // The four extra bytes are read only when the rule reports itself expanded and its payload
        // is exactly 12 bytes long.
        if (rule.IsExpanded() && data.Length == 12)
        {
            rule.mode = data[8];
            rule.group = data[9];
            rule.slot = data[10];
            rule.state = data[11];
        }

        for (int filter = 0; filter < filterCount; filter++)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 242)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecord();
            CellFormat6 item = new CellFormat6();
            rule.items.Add(item);
            item.Packed = BitConverter.ToUInt16(data, 0);
            item.Options = BitConverter.ToUInt16(data, 2);
            item.ApplyFlags(BitConverter.ToUInt16(data, 4));
            // Reads up to itemCount 16-bit values, stopping at the end of the 245 payload, so a
            // short record yields fewer items.
            int itemCount = BitConverter.ToUInt16(data, 6);
            if (itemCount > 0)
            {
                recordType = reader.ReadUInt16(headerBuffer);
                if (recordType != 245)
                {
                    reader.SkipBytes(-2);
                    return;
                }
                ReadRecord();
                for (int offset = 0, count = 0; count < itemCount && offset < data.Length; offset += 2, count++)
                    item.Items.Add((int)BitConverter.ToUInt16(data, offset));
            }
        }

        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 244)
        {
            reader.SkipBytes(-2);
            return;
        }
        ReadRecord();
        int position = 0;
        CellFormat7 format = new CellFormat7(workbook);
        // The differential format is parsed from offset 0 of the 244 payload and attached through
        // Locate. The cursor is added to the view in either case.
        if (data != null)
        {
            ReadDifferentialFormat(data, ref position, format);
            cursor.Locate(format);
        }
        view.Items.AddItem(cursor);
    }

    /// <summary>
    /// Layout is a 32-bit flag word and 16-bit options, then optional blocks in a fixed order:
    /// number format (bit 25), font (bit 26, 118 bytes), alignment (bit 27, 8 bytes), border (bit
    /// 28, 8 bytes), fill (bit 29, 4 bytes) and protection (bit 30, 2 bytes). The offset moves past
    /// each block that is present, so later blocks are found. Within a block, a low flag bit that
    /// is set means that property is skipped.
    /// </summary>
    private void ReadDifferentialFormat(byte[] buffer, ref int offset, CellFormat7 format)
    {
        uint flags = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(buffer, offset);
        // userFormat is the low bit of the first options byte.
        bool userFormat = (buffer[offset] & 1) != 0;
        offset += 2;
        // A zero flag word means only the 6-byte header is present.
        if (flags == 0)
            return;

        if ((flags & 0x2000000) != 0)
        {
            if (userFormat)
            {
                // A user format holds a size and then a length, each 16 bits, followed by a
                // flagged string read through ReadString.
                int size = BitConverter.ToInt16(data, offset);
                offset += 2;
                if (size > 0)
                {
                    int length = BitConverter.ToInt16(data, offset);
                    offset += 2;
                    if (length > 0)
                        format.Name2(ReadString(ref offset, length));
                }
            }
            else
            {
                // For a built-in format the index is the second byte. The first NumberFormats
                // entry with that Index supplies the name if its name is non-empty.
                int formatIndex = buffer[offset + 1];
                for (int i = 0; i < workbook.NumberFormats().Count; i++)
                {
                    DefinedNameRecord3 name = (DefinedNameRecord3)workbook.NumberFormats()[i];
                    if (name.Index != formatIndex)
                        continue;
                    if (name.Name() != null && name.Name() != "")
                        format.Name2(name.Name());
                    break;
                }
                // The index is stored whether or not a match was found; index 14 gets its name
                // from RecordTableEnumerator.b instead.
                format.OutlineLevel(formatIndex);
                if (format.OutlineLevel() == 14)
                    format.Name2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                offset += 2;
            }
        }

        if ((flags & 0x4000000) != 0)
        {
            // The name length sits in the first byte of the block and the characters follow.
            // nameOffset is a copy, so the fixed 118-byte block size is unaffected.
            int nameLength = buffer[offset];
            if (nameLength > 0)
            {
                int nameOffset = offset + 1;
                format.Rules().SetFontName(ReadString(ref nameOffset, nameLength));
            }
            // These tests are inverted: a zero 32-bit word, or a clear bit in byte +88, marks the
            // matching property as present.
            bool escapementSet = BitConverter.ToInt32(buffer, offset + 92) == 0;
            bool underlineSet = BitConverter.ToInt32(buffer, offset + 96) == 0;
            bool weightSet = BitConverter.ToInt32(buffer, offset + 100) == 0;
            bool italicSet = (buffer[offset + 88] & 2) == 0;
            bool strikeoutSet = (buffer[offset + 88] & 128) == 0;

            // The height is stored in twentieths of a point and -1 means unset; for example, 240
            // gives size 12.
            int height = BitConverter.ToInt32(buffer, offset + 64);
            if (height != -1)
                format.Rules().SetIntegerSize((short)(height / 20));
            if (italicSet)
                format.Rules().SetItalic((buffer[offset + 68] & 2) != 0);
            if (weightSet)
                format.Rules().SetWeight(BitConverter.ToUInt16(buffer, offset + 72));
            if (strikeoutSet)
                format.Rules().SetStrikeout((buffer[offset + 68] & 128) != 0);
            if (escapementSet)
            {
                short escapement = BitConverter.ToInt16(buffer, offset + 74);
                // Escapement 1 sets superscript and 2 sets subscript; any other value leaves both
                // alone.
                if (escapement == 1)
                    format.Rules().SetSuperscript(true);
                else if (escapement == 2)
                    format.Rules().SetSubscript(true);
            }
            if (underlineSet)
            {
                // Only codes 0, 1, 2, 33 and 34 map to an underline type; other codes leave
                // underline unset.
                switch (buffer[offset + 76])
                {
                    case 0:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.None);
                        break;
                    case 1:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.Single);
                        break;
                    case 2:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.Double);
                        break;
                    case 33:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.SingleAccounting);
                        break;
                    case 34:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.DoubleAccounting);
                        break;
                }
            }
            int color = BitConverter.ToInt32(buffer, offset + 80);
            // A color index of -1 means unset; any other value is resolved through the workbook
            // palette.
            if (color != -1)
                format.Rules().SetColor(workbook.Palette().GetColor(color));
            offset += 118;
        }

        if ((flags & 0x8000000) != 0)
        {
            // Byte 0 holds the vertical alignment in bits 0-2, shrink in bit 3 and the horizontal
            // alignment in bits 4-6. For example, 0x21 gives vertical 1 and horizontal 2.
            if ((flags & 1) == 0)
                format.VerticalAlignment(CodeConverter.ResolveSpecial(buffer[offset] & 7, false));
            if ((flags & 2) == 0)
                format.Alignment(CodeConverter.ResolveSpecial((buffer[offset] & 112) >> 4, true));
            if ((flags & 4) == 0)
                format.IsShrunk((buffer[offset] & 8) != 0);
            if ((flags & 8) == 0)
                format.Rotation(buffer[offset + 1]);
            if ((flags & 32) == 0)
            {
                // Byte 4 holds a relative indent; the value 255 means it is absent, and the low
                // nibble of byte 2 is used instead.
                int indent = buffer[offset + 2] & 15;
                int relativeIndent = buffer[offset + 4];
                if (relativeIndent == 255)
                    format.Indent(indent);
                else
                    format.Indent(relativeIndent);
            }
            if ((flags & 64) == 0)
                format.IsUnderlined((buffer[offset + 2] & 16) != 0);
            if ((flags & 0x80000000) == 0)
            {
                // The reading order is in bits 6-7 of byte 2; the value 3 leaves it unset.
                switch ((buffer[offset + 2] & 192) >> 6)
                {
                    case 0:
                        format.ReadingOrder(LockMode.Context);
                        break;
                    case 1:
                        format.ReadingOrder(LockMode.LeftToRight);
                        break;
                    case 2:
                        format.ReadingOrder(LockMode.RightToLeft);
                        break;
                }
            }
            offset += 8;
        }

        if ((flags & 0x10000000) != 0)
        {
            // Option bit 2 marks the border collection as changed, even if no edge is applied.
            if ((options & 4) != 0)
                format.Annotation2().HasChanges = true;
            // Each of the four nibbles of lineStyles is one edge, from the low nibble up: left,
            // right, top, bottom. For example, 0x1234 gives left 4, right 3, top 2 and bottom 1.
            ushort lineStyles = BitConverter.ToUInt16(buffer, offset);
            uint colors = BitConverter.ToUInt16(buffer, offset + 2);
            int colorIndex;
            if ((flags & 1024) == 0)
            {
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle((ImageLayer)(lineStyles & 15));
                // In the first 16-bit word, bits 0-6 hold the left color, bits 7-13 the right
                // color, bit 14 diagonal-down and bit 15 diagonal-up.
                colorIndex = (int)colors & 127;
                format.Annotation2().GetBorder(BorderEdge.Left).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 2048) == 0)
            {
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle((ImageLayer)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                format.Annotation2().GetBorder(BorderEdge.Right).Color = workbook.Palette().GetColor(colorIndex);
            }
            bool diagonalDown = (colors & 16384) != 0;
            bool diagonalUp = (colors & 32768) != 0;
            // The word is reloaded as 32 bits: top color in bits 0-6, bottom in bits 7-13,
            // diagonal color in bits 14-20 and diagonal style in bits 21-24.
            colors = BitConverter.ToUInt32(buffer, offset + 4);
            if ((flags & 4096) == 0)
            {
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle((ImageLayer)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                format.Annotation2().GetBorder(BorderEdge.Top).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 8192) == 0)
            {
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle((ImageLayer)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                format.Annotation2().GetBorder(BorderEdge.Bottom).Color = workbook.Palette().GetColor(colorIndex);
            }
            // Both diagonals share the same style and color bits; each is applied only when its
            // presence bit from the first word is set.
            if ((flags & 16384) == 0 && diagonalDown)
            {
                format.Annotation2().GetBorder(BorderEdge.DiagonalDown).SetLineStyle((ImageLayer)(int)((colors & 31457280) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                format.Annotation2().GetBorder(BorderEdge.DiagonalDown).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 32768) == 0 && diagonalUp)
            {
                format.Annotation2().GetBorder(BorderEdge.DiagonalUp).SetLineStyle((ImageLayer)(int)((colors & 31457280) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                format.Annotation2().GetBorder(BorderEdge.DiagonalUp).Color = workbook.Palette().GetColor(colorIndex);
            }
            offset += 8;
        }

        if ((flags & 0x20000000) != 0)
        {
            // The pattern is the top six bits of byte 1.
            if ((flags & 65536) == 0)
                format.PatternKind((FillPattern3)(buffer[offset + 1] >> 2));
            int colorIndex;
            if ((flags & 131072) == 0)
            {
                // The BackColor index is in bits 0-6 and the FontColor index in bits 7-13 of the
                // 16-bit value at offset +2.
                colorIndex = buffer[offset + 2] & 127;
                format.BackColor(workbook.Palette().GetColor(colorIndex));
            }
            if ((flags & 262144) == 0)
            {
                colorIndex = (BitConverter.ToUInt16(buffer, offset + 2) & 16256) >> 7;
                format.FontColor(workbook.Palette().GetColor(colorIndex));
            }
            offset += 4;
        }

        if ((flags & 0x40000000) != 0)
        {
            // Bit 0 feeds IsItalic and bit 1 feeds IsLocked.
            if ((flags & 256) == 0)
                format.IsItalic((buffer[offset] & 1) != 0);
            if ((flags & 512) == 0)
                format.IsLocked((buffer[offset] & 2) != 0);
            offset += 2;
        }
    }

    /// <summary>
    /// Handles type 2148. Every payload after its first four bytes is stored in BinaryBlockStore
    /// whatever is parsed from it. The pair data[4] and data[5] then decides what, if anything, is
    /// read.
    /// </summary>
    private void ReadAdditionalInfo()
    {
        ReadRecord();
        byte[] block = new byte[data.Length - 4];
        Array.Copy(data, 4, block, 0, block.Length);
        view.BinaryBlockStore.Add(block);

        if (data[4] == 0)
        {
            if (data[5] == 30)
            {
                // Subtype 0/30 holds a UTF-16 description whose length is at offset 14; the text
                // starts at 16 with no flag byte.
                int offset = 14;
                int length = BitConverter.ToInt16(data, offset);
                if (length > 0)
                {
                    offset += 2;
                    view.SetDescription(ReadUnicodeString(ref offset, length));
                }
            }
            else if (data[5] == 2)
            {
                // Subtype 0/2 makes the view bordered when bit 2 of data[7] is clear.
                view.SetBordered((data[7] & 4) == 0);
            }
            return;
        }

        // Subtype 23 names a field through a flagged string at offset 12. It is followed by a
        // second 2148 record that is also stored, and that record's flags are applied only when
        // its data[5] is 25 and the name matched a field.
        if (data[4] == 23)
        {
            PivotField2 field = null;
            if (data[5] != 0)
                return;
            int offset = 12;
            int length = BitConverter.ToInt16(data, offset);
            if (length > 0)
            {
                offset += 2;
                string name = ReadString(ref offset, length);
                field = (PivotField2)view.Cells().FindByName(name);
            }

            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 2148)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecord();
            block = new byte[data.Length - 4];
            Array.Copy(data, 4, block, 0, block.Length);
            view.BinaryBlockStore.Add(block);
            if (data[5] != 25 || field == null)
                return;
            field.SetIsCustom((data[6] & 32) == 0);
            field.SetIsFrozen((data[6] & 8) != 0);
            return;
        }

        if (data[4] == 29)
        {
            // Subtype 29/56 sets Anchor2 by a 32-bit field index. Subtype 29/60 truncates a double
            // at offset 26 to an int limit, and only takes effect after a 56 record has set
            // Anchor2.
            if (data[5] == 56)
            {
                int fieldIndex = BitConverter.ToInt32(data, 6);
                view.Anchor2 = view.Cells().GetAt(fieldIndex);
            }
            else if (data[5] == 60)
            {
                double limit = BitConverter.ToDouble(data, 26);
                if (view.Anchor2 != null)
                    view.Anchor2.limit = (int)limit;
            }
        }
    }

    /// <summary>
    /// Handles type 2050. It copies 14 header bytes from offset 2 and reads a flagged name whose
    /// length is at 16. Visibility follows the string directly; for example, a 3-character ASCII
    /// name ends at 22, so Visibility is read there.
    /// </summary>
    private void ReadTag()
    {
        ReadRecord();
        FormatSpec tag = new FormatSpec();
        view.Attributes = tag;
        tag.Header = new byte[14];
        Array.Copy(data, 2, tag.Header, 0, 14);
        int offset = 16;
        int length = BitConverter.ToInt16(data, offset);
        offset += 2;
        tag.Name = ReadString(ref offset, length);
        tag.Visibility = BitConverter.ToUInt16(data, offset);
    }

    /// <summary>
    /// Handles type 2064. The flags are at 8, the kind code at 12 goes through
    /// ConversionHelpers.FromCode, and an optional flagged name has its length at 14 and its text
    /// at 16.
    /// </summary>
    private void ReadViewExtension()
    {
        ReadRecord();
        CellFormat5 style = view.CellStyles;
        style.Flags = BitConverter.ToInt32(data, 8);
        style.AssignKind(ConversionHelpers.FromCode(BitConverter.ToUInt16(data, 12)));
        int length = BitConverter.ToInt16(data, 14);
        if (length > 0)
        {
            int offset = 16;
            style.Name = ReadString(ref offset, length);
        }
    }

    /// <summary>
    /// The first 181 record fills the row lines and later ones fill the column lines.
    /// </summary>
    private void ReadLineItems(bool rows)
    {
        ReadRecord();
        int lineCount;
        ArrayList lines;
        int fieldCount;
        if (rows)
        {
            lineCount = rowLineCount;
            view.Lines = lines = new ArrayList(lineCount);
            fieldCount = rowFieldCount;
        }
        else
        {
            lineCount = columnLineCount;
            view.ColumnFields = lines = new ArrayList(lineCount);
            fieldCount = columnFieldCount;
        }

        int offset = 0;
        // Each line is 4 plus fieldCount signed 16-bit values. For example, 2 row fields give 6
        // values (12 bytes) per line, so 3 lines need 36 bytes.
        int size = 4 + fieldCount;
        for (int line = 0; line < lineCount; line++)
        {
            int[] items = new int[size];
            lines.Add(items);
            if (offset + size * 2 <= data.Length)
            {
                for (int n = 0; n < items.Length; n++)
                {
                    items[n] = BitConverter.ToInt16(data, offset);
                    offset += 2;
                }
            }
            else
            {
                // When a line runs past the payload, the remaining bytes are used, and the rest of
                // the line comes from the start of a type-60 continuation record. Later lines keep
                // reading from that continuation.
                int filled = 0;
                while (offset < data.Length)
                {
                    items[filled++] = BitConverter.ToInt16(data, offset);
                    offset += 2;
                }
                recordType = reader.ReadUInt16(headerBuffer);
                // Without a continuation, the partly filled line keeps zeros and no further lines
                // are added.
                if (recordType != 60)
                {
                    reader.SkipBytes(-2);
                    return;
                }
                ReadRecord();
                offset = 0;
                while (filled < size)
                {
                    items[filled] = BitConverter.ToInt16(data, offset);
                    offset += 2;
                    filled++;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the current record as a 4-byte header (type, then payload length, both in
    /// BitConverter byte order) followed by the payload. It then collects whole raw records until
    /// type 10, 176 or 574, which is rewound for the caller.
    /// </summary>
    private void StoreUnparsedRecords()
    {
        byte[] record = new byte[data.Length + 4];
        Array.Copy(BitConverter.GetBytes(recordType), 0, record, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)data.Length), 0, record, 2, 2);
        Array.Copy(data, 0, record, 4, data.Length);
        ArrayList records = new ArrayList();
        records.Add(record);
        view.BlobList = records;

        while (true)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType == 10 || recordType == 176 || recordType == 574)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRawRecord();
            records.Add(data);
        }
    }

    /// <summary>
    /// The cache index is at offset 14. When the workbook has caches, the matching cache's
    /// ChangeCount is raised and its records are read. With no caches at all the method returns
    /// true and view.Data stays unset.
    /// </summary>
    private bool ReadView()
    {
        ReadRecord();
        bool sourceRemoved = false;
        int cacheIndex = BitConverter.ToUInt16(data, 14);
        if (workbook.PivotCaches().Count > 0)
        {
            PivotCache2 cache = workbook.PivotCaches().FindEntryById(cacheIndex);
            cache.ChangeCount++;
            SourceKind kind = cache.SourceKind;
            // Worksheet and Consolidation caches are attached to the view. Other kinds are read,
            // their stream is removed and the method reports false.
            if (kind == SourceKind.Worksheet || kind == SourceKind.Consolidation)
            {
                SheetRecordReader2 cacheReader = new SheetRecordReader2();
                cacheReader.ReadSheetBody(cache, sheet, recordParser);
                view.Data = cache;
                view.Data.Offset = cacheIndex;
            }
            else
            {
                SheetRecordReader2 cacheReader = new SheetRecordReader2();
                cacheReader.ReadSheet(cache, sheet, recordParser);
                RemoveCacheStream(cache);
                sourceRemoved = true;
            }
        }

        // Fixed layout: position and anchor values occupy bytes 0-12, the per-axis counts bytes
        // 24-35, and the option flags, format version and two name lengths bytes 36-43.
        view.BaseIndex = BitConverter.ToUInt16(data, 0);
        view.FirstRow = BitConverter.ToUInt16(data, 2);
        view.BaseColumn = data[4];
        view.ColumnSpan = data[6];
        view.AnchorLeft = BitConverter.ToUInt16(data, 8);
        view.AnchorRight = BitConverter.ToUInt16(data, 10);
        view.AnchorBottom = data[12];
        rowFieldCount = BitConverter.ToUInt16(data, 24);
        columnFieldCount = BitConverter.ToUInt16(data, 26);
        pageFieldCount = BitConverter.ToUInt16(data, 28);
        dataFieldCount = BitConverter.ToUInt16(data, 30);
        rowLineCount = BitConverter.ToUInt16(data, 32);
        columnLineCount = BitConverter.ToUInt16(data, 34);
        view.CacheFields.OptionFlags = BitConverter.ToUInt16(data, 36);
        view.CacheFields.FormatVersion = BitConverter.ToInt16(data, 38);
        int tableNameLength = BitConverter.ToUInt16(data, 40);
        int dataNameLength = BitConverter.ToUInt16(data, 42);
        int offset = 44;

        // Each name starts with a flag byte: nonzero means UTF-16 at 2 bytes per character, zero
        // means 1 byte per character. For example, a 5-character compressed name advances the
        // offset by 6.
        if (data[offset] != 0)
        {
            view.CacheFields.Caption = Encoding.Unicode.GetString(data, offset + 1, tableNameLength * 2);
            offset += tableNameLength * 2 + 1;
        }
        else
        {
            // Each compressed byte becomes the low byte of a UTF-16 unit, so byte values keep
            // their code points. The Label below is decoded as ASCII instead.
            byte[] wide = new byte[2 * tableNameLength];
            for (int i = 0; i < tableNameLength; i++)
                wide[2 * i] = data[offset + 1 + i];
            view.CacheFields.Caption = Encoding.Unicode.GetString(wide, 0, wide.Length);
            offset += tableNameLength + 1;
        }

        if (data[offset] != 0)
        {
            view.CacheFields.Label = Encoding.Unicode.GetString(data, offset + 1, dataNameLength * 2);
            offset += dataNameLength * 2 + 1;
        }
        else
        {
            view.CacheFields.Label = Encoding.ASCII.GetString(data, offset + 1, dataNameLength);
            offset += dataNameLength + 1;
        }

        if (dataFieldCount > 1)
        {
            // The synthetic field gets index -2 and is its own parent; it becomes view.Anchor.
            // ReadFieldIds appends it for negative indices, and ReadDataItem lists each data item
            // in it.
            dataField = new PivotField2();
            dataField.index = -2;
            dataField.book = view;
            dataField.sheet = view.Cells();
            dataField.parent = dataField;
            view.Anchor = dataField;
        }

        return !sourceRemoved;
    }

    /// <summary>
    /// Looks up a root container named by RecordTableEnumerator.b, then a stream named after the
    /// cache's SourceId; the stream is removed only when both are found.
    /// </summary>
    private void RemoveCacheStream(PivotCache2 cache)
    {
        CompoundDocument2 document = recordParser.compoundDocument;
        StreamStore storage = document.Root().FindContainer(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        if (storage == null)
            return;
        string streamName = ValueConverter2.IntegerToTrimmedString(cache.SourceId);
        MemoryStream stream = storage.FindStream(streamName);
        if (stream == null)
            return;
        storage.Remove(streamName);
    }

    /// <summary>
    /// Reads a flag byte then the characters, and moves the offset past both. For example, offset
    /// 16 with length 4 reads bytes 17-20 and leaves 21 when the flag is 0, or reads bytes 17-24
    /// and leaves 25 when it is nonzero.
    /// </summary>
    private string ReadString(ref int offset, int length)
    {
        string text = null;
        if (data[offset] != 0)
        {
            text = Encoding.Unicode.GetString(data, offset + 1, length * 2);
            offset += length * 2 + 1;
        }
        else
        {
            text = Encoding.ASCII.GetString(data, offset + 1, length);
            offset += length + 1;
        }
        return text;
    }

    /// <summary>
    /// Has no flag byte; it always reads length UTF-16 units.
    /// </summary>
    private string ReadUnicodeString(ref int offset, int length)
    {
        string text = Encoding.Unicode.GetString(data, offset, length * 2);
        offset += length * 2;
        return text;
    }

    /// <summary>
    /// Handles type 241. Six string lengths in a 24-byte header are followed by the strings back to
    /// back, in order; a length of -1 means that string is absent and takes no bytes.
    /// </summary>
    private void ReadExtension()
    {
        ReadRecord();
        PropertyRecord5 settings = view.Charts;
        settings.Version = BitConverter.ToInt16(data, 0);
        short titleLength = BitConverter.ToInt16(data, 2);
        short authorLength = BitConverter.ToInt16(data, 4);
        short companyLength = BitConverter.ToInt16(data, 6);
        settings.Revision = BitConverter.ToInt16(data, 8);
        settings.Options = BitConverter.ToUInt16(data, 14);
        settings.Attributes = BitConverter.ToUInt16(data, 16);
        short commentsLength = BitConverter.ToInt16(data, 18);
        short keywordsLength = BitConverter.ToInt16(data, 20);
        short subjectLength = BitConverter.ToInt16(data, 22);
        int offset = 24;

        if (titleLength != -1)
            settings.Title = ReadString(ref offset, titleLength);
        if (authorLength != -1)
            settings.Author = ReadString(ref offset, authorLength);
        if (companyLength != -1)
            settings.Company = ReadString(ref offset, companyLength);
        if (commentsLength != -1)
            settings.Comments = ReadString(ref offset, commentsLength);
        if (keywordsLength != -1)
            settings.Keywords = ReadString(ref offset, keywordsLength);
        if (subjectLength != -1)
            settings.Subject = ReadString(ref offset, subjectLength);

        // When Version plus Revision is zero, no following records belong to this extension.
        if (settings.Version + settings.Revision == 0)
            return;

        ArrayList chunks = new ArrayList();
        settings.Chunks = chunks;
        while (true)
        {
            // Type 251 records are parsed by ReadFormatRule. Types 10, 176, 574 and 2050 end the
            // extension and are rewound, so Process can dispatch 2050 to ReadTag. Every other
            // record is kept raw in Chunks.
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType == 251)
            {
                ReadFormatRule();
                continue;
            }
            if (recordType == 10 || recordType == 176 || recordType == 574 || recordType == 2050)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRawRecord();
            chunks.Add(data);
        }
    }

    private void ReadFieldIds(bool first)
    {
        ReadRecord();
        RecordList2 list = null;
        // The first 180 record goes to Rows when there are no row fields and to Columns otherwise;
        // every later 180 record goes to Rows.
        if (first)
        {
            if (rowFieldCount == 0)
                list = view.Rows();
            else
                list = view.Columns();
        }
        else
        {
            list = view.Rows();
        }

        for (int offset = 0; offset < data.Length; offset += 2)
        {
            // Each signed 16-bit entry is a field index; any negative entry appends the synthetic
            // dataField and gives it that list's kind.
            int fieldIndex = BitConverter.ToInt16(data, offset);
            if (fieldIndex >= 0)
            {
                PivotField2 field = view.Cells().GetAt(fieldIndex);
                list.Append(field);
            }
            else
            {
                list.Append(dataField);
                dataField.kind = list.Kind();
            }
        }
    }

    private void ReadPageFields()
    {
        ReadRecord();
        // Each 6-byte entry holds a field index, page flags and an item index. The field joins
        // Names with a new SheetSpan, and the item index is removed from the sheet's Sorting by
        // id.
        for (int offset = 0; offset < data.Length; offset += 6)
        {
            PivotField2 field = view.Cells().GetAt(BitConverter.ToUInt16(data, offset));
            view.Names().Append(field);
            field.extension = new SheetSpan(field);
            field.extension.Flags = BitConverter.ToInt16(data, offset + 2);
            int itemIndex = BitConverter.ToUInt16(data, offset + 4);
            sheet.Sorting().RemoveById(itemIndex);
        }
    }

    private void ReadDataItem()
    {
        ReadRecord();
        RecordList2 values = view.Values();
        // Handles type 197. The new value's index is the current count of Values, so indices
        // follow record order from 0; its parent is the source field whose index is at offset 0.
        PivotField2 field = new PivotField2();
        field.sheet = values;
        field.SetIndex(values.Count());
        values.Append(field);
        int fieldIndex = BitConverter.ToUInt16(data, 0);
        field.parent = view.Cells().GetAt(fieldIndex);
        NameIdentity identity = new NameIdentity();
        field.attributes = identity;
        identity.Source = field;

        byte function = data[2];
        // Function codes above 10 leave Scope unset.
        if (function <= 10)
            identity.Scope = (CellKind2)function;

        identity.Reference = (Alignment8)data[4];
        identity.Ordinal = BitConverter.ToInt16(data, 6);
        identity.Rank = BitConverter.ToInt16(data, 8);
        identity.Kind = BitConverter.ToInt16(data, 10);
        identity.alias = workbook.GetFieldName(identity.Kind);
        ushort nameLength = BitConverter.ToUInt16(data, 12);
        // A name length of 65535 means no name; otherwise a flag byte at 14 selects UTF-16 or
        // ASCII for the text from 15.
        if (nameLength != 65535)
        {
            if (data[14] != 0)
                identity.BaseName = Encoding.Unicode.GetString(data, 15, nameLength * 2);
            else
                identity.BaseName = Encoding.ASCII.GetString(data, 15, nameLength);
        }

        if (dataField != null)
        {
            // With more than one data field, each value also becomes an item of the synthetic
            // field, whose item index equals the value's index.
            CellRecord4 item = new CellRecord4(dataField.items);
            dataField.items.Add(item);
            item.SetItemIndex(field.GetIndex());
            item.Record = field;
        }
    }

    private void ReadField()
    {
        // A field's index is the number of fields already read, so the order of the 177 records
        // defines the indices.
        PivotField2 field = new PivotField2(view.Cells());
        field.book = view;
        field.index = view.Cells().Count();
        // The cache field at the same position is attached when the cache has that many fields.
        if (view.Data != null && view.Data.Fields != null && field.index < view.Data.Fields.Count)
            field.sxCache = (SheetRecord)view.Data.Fields[view.Cells().Count()];
        view.Cells().Append(field);

        ReadRecord();
        field.SetSelected((data[0] & 8) != 0);
        int axis = data[0] & 15;
        // The lowest set bit of the low nibble picks the axis; for example, 0x03 gives Row and
        // 0x0C gives Page. The selected flag reads bit 3, which is also the Data bit.
        if ((axis & 1) != 0)
            field.kind = MellaRio.AxisTypes.Row;
        else if ((axis & 2) != 0)
            field.kind = MellaRio.AxisTypes.Column;
        else if ((axis & 4) != 0)
            field.kind = MellaRio.AxisTypes.Page;
        else if ((axis & 8) != 0)
            field.kind = MellaRio.AxisTypes.Data;

        field.flagSet.Flags = BitConverter.ToUInt16(data, 4);
        int itemCount = BitConverter.ToUInt16(data, 6);
        ushort nameLength = BitConverter.ToUInt16(data, 8);
        if (nameLength != 65535)
        {
            if (data[10] != 0)
                field.flagSet.Label = Encoding.Unicode.GetString(data, 11, nameLength * 2);
            else
                field.flagSet.Label = Encoding.ASCII.GetString(data, 11, nameLength);
        }

        // Reads up to itemCount type-178 records. A record whose first byte is nonzero is consumed
        // but adds no item, and a record of another type ends the loop early.
        for (int i = 0; i < itemCount; i++)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 178)
            {
                reader.SkipBytes(-2);
                break;
            }
            ReadRecord();
            if (data[0] != 0)
                continue;
            CellRecord4 item = new CellRecord4(field.GetItems());
            field.GetItems().Add(item);
            item.Flags = BitConverter.ToUInt16(data, 2);
            item.SetItemIndex(BitConverter.ToUInt16(data, 4));
            ushort textLength = BitConverter.ToUInt16(data, 6);
            if (textLength != 65535)
            {
                if (data[8] != 0)
                    item.SharedText = Encoding.Unicode.GetString(data, 9, textLength * 2);
                else
                    item.SharedText = Encoding.ASCII.GetString(data, 9, textLength);
            }
        }

        // An optional type-256 record follows the items and fills optionSet.
        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 256)
        {
            reader.SkipBytes(-2);
            return;
        }
        ReadRecord();
        UnitInfo info = field.optionSet;
        info.Flags = BitConverter.ToUInt16(data, 0);
        info.Kind = data[2];
        info.Tier = data[3];
        info.RawOrder = BitConverter.ToInt16(data, 4);
        info.RawPriority = BitConverter.ToInt16(data, 6);
        info.Weight = BitConverter.ToInt16(data, 8);
        info.Label = workbook.GetFieldName(info.Weight);
        if (data.Length <= 10)
            return;
        short subNameLength = BitConverter.ToInt16(data, 10);
        if (subNameLength == -1)
            return;
        // When the declared length plus 21 exceeds the payload, the text is read as UTF-16 from
        // offset 20; otherwise one byte per character from offset 21 is widened.
        if (subNameLength + 21 > data.Length)
        {
            info.Notes = Encoding.Unicode.GetString(data, 20, subNameLength * 2);
            return;
        }
        byte[] wide = new byte[2 * subNameLength];
        for (int i = 0; i < subNameLength; i++)
            wide[2 * i] = data[21 + i];
        info.Notes = Encoding.Unicode.GetString(wide, 0, wide.Length);
        // A leading '?' is replaced by the field label; for example, label "Region" and notes "?
        // total" give "Region total".
        if (info.Notes[0] == '?')
            info.Notes = field.flagSet.Label + info.Notes.Substring(1);
    }

    /// <summary>
    /// Reads the payload of the record whose type was just read, replacing data and recordFlags.
    /// </summary>
    private void ReadRecord()
    {
        recordParser.ReadRecordPayload(reader);
        data = recordParser.RecordData();
        recordFlags = recordParser.Flags;
    }

    /// <summary>
    /// Reads the current record with its header, rebuilt from recordType, placed before the
    /// payload, so raw blobs keep their type and length.
    /// </summary>
    private void ReadRawRecord()
    {
        recordParser.PrependRecordHeader(reader, recordType);
        data = recordParser.RecordData();
    }
    #endregion
}
