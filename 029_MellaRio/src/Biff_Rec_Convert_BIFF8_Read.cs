/*
 * Reads one pivot table view and its follow-on records from a BIFF8 record stream into a new
 * ChunkInfo, which is added to the context's pivot table list before parsing starts. Convert first
 * parses the view header through ReadView. If the view's cache has an unsupported source, the
 * header and the records after it are kept as raw bytes. Otherwise Convert loops: it reads a
 * two-byte id, hands it to the matching reader, and stops at the first id it does not handle,
 * stepping back so the caller can read that record. All readers share the current id, the body
 * buffer and the counts captured by ReadView. Axis, page and data records look up fields by
 * position, so they depend on the fields that earlier SxVd records added.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads a BIFF8 pivot table view and the records that belong to it
/// </summary>
internal class Biff_Rec_Convert_BIFF8_Read
{
    #region Constants
    /// <summary>
    /// Record ids are compared with the two-byte id read before each body. Eof, SxView and Window2
    /// (plus QsiSxTag in ReadExtendedInfo) act as stop ids that end the raw-copy loops.
    /// </summary>
    private const ushort RecordEof = 0x000A;
    private const ushort RecordContinue = 0x003C;
    private const ushort RecordSxView = 0x00B0;
    private const ushort RecordSxVd = 0x00B1;
    private const ushort RecordSxVi = 0x00B2;
    private const ushort RecordSxIvd = 0x00B4;
    private const ushort RecordSxLi = 0x00B5;
    private const ushort RecordSxPi = 0x00B6;
    private const ushort RecordSxDi = 0x00C5;
    private const ushort RecordSxRule = 0x00F0;
    private const ushort RecordSxEx = 0x00F1;
    private const ushort RecordSxFilt = 0x00F2;
    private const ushort RecordSxDxf = 0x00F4;
    private const ushort RecordSxItm = 0x00F5;
    private const ushort RecordSxFormat = 0x00FB;
    private const ushort RecordSxVdEx = 0x0100;
    private const ushort RecordWindow2 = 0x023E;
    private const ushort RecordQsiSxTag = 0x0802;
    private const ushort RecordSxViewEx9 = 0x0810;
    private const ushort RecordSxAddl = 0x0864;
    #endregion

    #region Fields
    /// <summary>
    /// Reads record bodies from m_sr and exposes the last body through GetData and GetLength. Its
    /// Stream also gives RemoveCacheStream access to the compound storage.
    /// </summary>
    private ByteReader m_recordReader;
    /// <summary>
    /// Two-byte scratch buffer reused by every ReadUInt16 call that reads a record id.
    /// </summary>
    private byte[] m_idBuffer;
    private ByteStreamReader m_sr;
    /// <summary>
    /// Id of the record being handled. It is overwritten by each peek, and StoreRawRecords and
    /// ReadRecordBody read it.
    /// </summary>
    private ushort m_recordId;
    /// <summary>
    /// Body of the last record read. Every parser and both string helpers index into it at fixed
    /// offsets.
    /// </summary>
    private byte[] m_recordData;
    private ushort m_recordLength;
    private ChunkInfo m_pivot;
    private Workbook2 m_workbook;
    private WorkbookContext m_context;
    /// <summary>
    /// Synthetic data field, created by ReadView only when the view has more than one data field
    /// and null otherwise. ReadAxisFields places it for negative indexes, and ReadDataItem appends
    /// one item to it per data field.
    /// </summary>
    private SheetEntry m_dataField;
    /// <summary>
    /// Counts taken from the SxView header. ReadLineItems uses them to size entries, ReadAxisFields
    /// uses the row field count, and ReadView uses the data field count.
    /// </summary>
    private int m_rowItemCount;
    private int m_columnItemCount;
    private int m_rowFieldCount;
    private int m_columnFieldCount;
    private int m_pageFieldCount;
    private int m_dataFieldCount;
    #endregion

    #region Constructors

    internal Biff_Rec_Convert_BIFF8_Read()
    {
        // The id buffer is allocated once here so id reads do not allocate.
        this.m_idBuffer = new byte[2];
    }
    #endregion

    #region internal method

    /// <summary>
    /// Entry
    /// </summary>
    internal void Convert(Workbook2 workbook, WorkbookContext context, ByteReader recordReader, ByteStreamReader sr)
    {
        // These references are stored before ReadView runs, because it and every record reader
        // read them through fields.
        this.m_context = context;
        this.m_workbook = workbook;
        this.m_sr = sr;
        this.m_recordReader = recordReader;
        // The pivot is registered in the context list before parsing, so it stays registered even
        // when the view ends up stored as raw records.
        this.m_pivot = new ChunkInfo(context.GetPivotTables());
        this.m_pivot.FromFile = true;
        context.GetPivotTables().Add(this.m_pivot);

        // ReadView returns false when the cache source is neither worksheet nor consolidation. The
        // view body already in m_recordData then becomes the first raw record.
        if (!ReadView())
        {
            // ReadView does not set m_recordId, so it is set here; StoreRawRecords writes it into
            // the header it builds for the first raw record.
            this.m_recordId = RecordSxView;
            StoreRawRecords();
            return;
        }

        // The first SxIvd record is routed to row fields and the first SxLi to row items; later
        // ones go to columns. These flags record whether a first record has been seen.
        bool firstAxis = true;
        bool firstLines = true;
        while (true)
        {
            // Only the id is read here. The called reader then reads the length and body through
            // ReadRecord.
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            switch (this.m_recordId)
            {
                case RecordSxVd:
                    ReadViewField();
                    break;
                case RecordSxIvd:
                    ReadAxisFields(firstAxis);
                    firstAxis = false;
                    break;
                case RecordSxLi:
                    ReadLineItems(firstLines);
                    firstLines = false;
                    break;
                case RecordSxPi:
                    ReadPageFields();
                    break;
                case RecordSxDi:
                    ReadDataItem();
                    break;
                case RecordSxEx:
                    ReadExtendedInfo();
                    break;
                case RecordQsiSxTag:
                    ReadQueryTag();
                    break;
                case RecordSxViewEx9:
                    ReadViewEx9();
                    break;
                case RecordSxAddl:
                    ReadAdditionalInfo();
                    break;
                default:
                    // For an id with no handler, the stream steps back over the two id bytes, so
                    // the caller resumes at that record and the pivot ends here.
                    this.m_sr.SeekRelative(-2);
                    return;
            }
        }
    }
    #endregion

    #region ReadFormat
    /// <summary>
    /// Reads one SxFormat record and its optional chain: an SxRule, then up to the rule's filter
    /// count of SxFilt records (each optionally followed by one SxItm), then an SxDxf. At any
    /// missing link it seeks back and returns before the cursor is added to m_pivot.Formats, so
    /// only a chain that reaches SxDxf becomes a format entry. Records it rejects are then read by
    /// the loop in ReadExtendedInfo.
    /// </summary>
    private void ReadFormat()
    {
        ReadRecord();
        ItemCursor cursor = new ItemCursor(this.m_pivot.Formats);
        // The low four bits of the first byte are kept as the cursor state.
        cursor.state = (byte)(this.m_recordData[0] & 15);

        this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
        if (this.m_recordId != RecordSxRule)
        {
            this.m_sr.SeekRelative(-2);
            return;
        }
        ReadRecord();
        CellPropertySet rule = new CellPropertySet();
        cursor.items = rule;
        rule.Field = this.m_recordData[0];
        rule.Item = this.m_recordData[1];
        rule.Flags = BitConverter.ToUInt16(this.m_recordData, 2);
        // The filter count at offset 6 bounds the SxFilt loop. Area bounds are read only when the
        // rule reports an area and the body is exactly 12 bytes.
        int filterCount = BitConverter.ToUInt16(this.m_recordData, 6);
        if (rule.HasArea() && this.m_recordData.Length == 12)
        {
            rule.AreaRow = this.m_recordData[8];
            rule.AreaColumn = this.m_recordData[9];
            rule.AreaRowCount = this.m_recordData[10];
            rule.AreaColumnCount = this.m_recordData[11];
        }

        for (int filterIndex = 0; filterIndex < filterCount; filterIndex++)
        {
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            if (this.m_recordId != RecordSxFilt)
            {
                this.m_sr.SeekRelative(-2);
                return;
            }
            ReadRecord();
            ColumnRange filter = new ColumnRange();
            rule.Filters.Add(filter);
            filter.AxisFlags = BitConverter.ToUInt16(this.m_recordData, 0);
            filter.FieldIndex = BitConverter.ToUInt16(this.m_recordData, 2);
            filter.SetSubtotalFlags(BitConverter.ToUInt16(this.m_recordData, 4));
            int itemCount = BitConverter.ToUInt16(this.m_recordData, 6);
            // One SxItm holds the item indexes as 16-bit values. The loop also stops at the body's
            // end: for example, an itemCount of 3 with a 4-byte body yields 2 items.
            if (itemCount > 0)
            {
                this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
                if (this.m_recordId != RecordSxItm)
                {
                    this.m_sr.SeekRelative(-2);
                    return;
                }
                ReadRecord();
                int position = 0;
                for (int itemIndex = 0; itemIndex < itemCount && position < this.m_recordData.Length; itemIndex++)
                {
                    filter.Items.Add((int)BitConverter.ToUInt16(this.m_recordData, position));
                    position += 2;
                }
            }
        }

        this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
        if (this.m_recordId != RecordSxDxf)
        {
            this.m_sr.SeekRelative(-2);
            return;
        }
        ReadRecord();
        // The offset is passed by reference so that ReadDifferentialFormat advances it through
        // each block that is present.
        int offset = 0;
        CellFormat7 format = new CellFormat7(this.m_workbook);
        if (this.m_recordData != null)
        {
            ReadDifferentialFormat(this.m_recordData, ref offset, format);
            cursor.SelectItem(format);
        }
        this.m_pivot.Formats.Add(cursor);
    }
    #endregion

    #region ReadDifferentialFormat
    /// <summary>
    /// Decodes a differential format into format. The first 32-bit word holds presence bits for the
    /// number format, font, alignment, border, pattern and protection blocks (0x02000000 up to
    /// 0x40000000). The blocks follow in that order, and offset is advanced past each present block
    /// so the next one is found. Lower bits of the same word, when set, suppress individual
    /// properties. The user-format and string reads use m_recordData, which is the same array as
    /// data at the call in ReadFormat.
    /// </summary>
    private void ReadDifferentialFormat(byte[] data, ref int offset, CellFormat7 format)
    {
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort flags2 = BitConverter.ToUInt16(data, offset);
        // The user-format flag is bit 0 of the first byte of the second word.
        bool userFormat = (data[offset] & 1) != 0;
        offset += 2;
        // When no block bits are set, nothing is applied; offset has already moved past the 6-byte
        // header.
        if (flags == 0)
            return;

        // number format
        if ((flags & 0x02000000) != 0)
        {
            // A user format holds a 16-bit size, then a 16-bit character count, then a flag-byte
            // string read by ReadString.
            if (userFormat)
            {
                int size = BitConverter.ToInt16(this.m_recordData, offset);
                offset += 2;
                if (size > 0)
                {
                    int length = BitConverter.ToInt16(this.m_recordData, offset);
                    offset += 2;
                    if (length > 0)
                        format.SetNumberFormat(ReadString(ref offset, length));
                }
            }
            else
            {
                // For a built-in format, the index is the block's second byte. The workbook format
                // records are searched for that index, and non-empty text is applied. The index
                // itself is stored whether or not a record matched, and index 14 then gets an
                // empty format string.
                int formatIndex = data[offset + 1];
                for (int i = 0; i < this.m_workbook.GetFormatRecords().Count; i++)
                {
                    StringRecord3 record = (StringRecord3)this.m_workbook.GetFormatRecords()[i];
                    if (record.Index() == formatIndex)
                    {
                        if (record.Text() != null && record.Text() != "")
                            format.SetNumberFormat(record.Text());
                        break;
                    }
                }
                format.SetNumberFormatIndex(formatIndex);
                if (format.GetNumberFormatIndex() == 14)
                    format.SetNumberFormat("");
                offset += 2;
            }
        }

        // font
        if ((flags & 0x04000000) != 0)
        {
            // The first byte of the font block is the name length, and the name follows as a
            // flag-byte string. A copy of offset is passed, so the block start stays fixed for the
            // property reads at fixed offsets below and for the 118-byte skip.
            int nameLength = data[offset];
            if (nameLength > 0)
            {
                int nameOffset = offset + 1;
                format.GetFont().SetName(ReadString(ref nameOffset, nameLength));
            }
            // A zero in these words, or a cleared bit at offset 88, marks the property as set.
            // Italic and strikeout values are then taken from the matching bits of the byte at
            // offset 68.
            bool scriptSet = BitConverter.ToInt32(data, offset + 92) == 0;
            bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
            bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
            bool italicSet = (data[offset + 88] & 2) == 0;
            bool strikeoutSet = (data[offset + 88] & 128) == 0;
            // The height is divided by 20; for example, 240 becomes size 12. A value of -1 leaves
            // the size unchanged.
            int height = BitConverter.ToInt32(data, offset + 64);
            if (height != -1)
                format.GetFont().SetSize((short)(height / 20));
            if (italicSet)
                format.GetFont().SetItalic((data[offset + 68] & 2) != 0);
            if (weightSet)
                format.GetFont().SetWeight((int)BitConverter.ToUInt16(data, offset + 72));
            if (strikeoutSet)
                format.GetFont().SetStrikeout((data[offset + 68] & 128) != 0);
            if (scriptSet)
            {
                short script = BitConverter.ToInt16(data, offset + 74);
                // A script value of 1 sets superscript and 2 sets subscript. Any other value sets
                // neither.
                switch (script)
                {
                    case 1:
                        format.GetFont().SetSuperscript(true);
                        break;
                    case 2:
                        format.GetFont().SetSubscript(true);
                        break;
                }
            }
            if (underlineSet)
            {
                // Underline byte values other than 0, 1, 2, 33 and 34 leave the underline
                // unchanged.
                switch (data[offset + 76])
                {
                    case 0:
                        format.GetFont().SetUnderline(BorderKind3.None);
                        break;
                    case 1:
                        format.GetFont().SetUnderline(BorderKind3.Single);
                        break;
                    case 2:
                        format.GetFont().SetUnderline(BorderKind3.Double);
                        break;
                    case 33:
                        format.GetFont().SetUnderline(BorderKind3.SingleAccounting);
                        break;
                    case 34:
                        format.GetFont().SetUnderline(BorderKind3.DoubleAccounting);
                        break;
                }
            }
            int color = BitConverter.ToInt32(data, offset + 80);
            // A colour of -1 means no font colour; any other value is looked up in the workbook
            // palette.
            if (color != -1)
                format.GetFont().SetColor(this.m_workbook.GetPalette().GetColor(color));
            offset += 118;
        }

        // alignment
        if ((flags & 0x08000000) != 0)
        {
            // Each alignment property is applied only when its suppress bit is clear. Byte 0 holds
            // horizontal alignment in bits 0-2, wrap in bit 3 and vertical alignment in bits 4-6.
            // For example, 0x21 gives horizontal 1, vertical 2 and no wrap.
            if ((flags & 1) == 0)
                format.SetHorizontalAlignment(AddressEncoder.DecodeAlignment(data[offset] & 7, false));
            if ((flags & 2) == 0)
                format.SetVerticalAlignment(AddressEncoder.DecodeAlignment((data[offset] & 112) >> 4, true));
            if ((flags & 4) == 0)
                format.SetWrapText((data[offset] & 8) != 0);
            if ((flags & 8) == 0)
                format.SetRotation((int)data[offset + 1]);
            if ((flags & 32) == 0)
            {
                int indent = data[offset + 2] & 15;
                int indentLevel = data[offset + 4];
                // When the byte at offset+4 is 255, the 4-bit indent from offset+2 is used
                // instead. For example, 255 with a low nibble of 3 gives indent 3.
                if (indentLevel == 255)
                    format.SetIndent(indent);
                else
                    format.SetIndent(indentLevel);
            }
            if ((flags & 64) == 0)
                format.SetShrinkToFit((data[offset + 2] & 16) != 0);
            if ((flags & 0x80000000) == 0)
            {
                // The reading order is in bits 6-7 of the byte at offset+2. A value of 3 leaves it
                // unchanged.
                switch ((data[offset + 2] & 192) >> 6)
                {
                    case 0:
                        format.SetReadingOrder(AlignmentKind5.Context);
                        break;
                    case 1:
                        format.SetReadingOrder(AlignmentKind5.LeftToRight);
                        break;
                    case 2:
                        format.SetReadingOrder(AlignmentKind5.RightToLeft);
                        break;
                }
            }
            offset += 8;
        }

        // borders
        if ((flags & 0x10000000) != 0)
        {
            // The 16-bit lineStyles word holds 4 bits per edge: left, right, top, bottom. For
            // example, 0x2101 gives left 1, right 0, top 1, bottom 2. The first colour word holds
            // the left colour (bits 0-6), the right colour (bits 7-13) and the two diagonal flags
            // (bits 14 and 15).
            if ((flags2 & 4) != 0)
                format.GetBorders().NewBorder = true;
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex = 0;
            bool diagonalDown = false;
            bool diagonalUp = false;
            if ((flags & 1024) == 0)
            {
                format.GetBorders().GetBorder(BorderEdge.Left).SetLineStyle((AlignmentKind4)(lineStyles & 15));
                colorIndex = (int)colors & 127;
                format.GetBorders().GetBorder(BorderEdge.Left).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            if ((flags & 2048) == 0)
            {
                format.GetBorders().GetBorder(BorderEdge.Right).SetLineStyle((AlignmentKind4)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                format.GetBorders().GetBorder(BorderEdge.Right).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            // The diagonal flags must be taken before colors is replaced by the 32-bit word at
            // offset+4. That word holds the top colour (bits 0-6), the bottom colour (bits 7-13),
            // the diagonal colour (bits 14-20) and the diagonal style (bits 21-24).
            diagonalDown = (colors & 16384) != 0;
            diagonalUp = (colors & 32768) != 0;
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 4096) == 0)
            {
                format.GetBorders().GetBorder(BorderEdge.Top).SetLineStyle((AlignmentKind4)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                format.GetBorders().GetBorder(BorderEdge.Top).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            if ((flags & 8192) == 0)
            {
                format.GetBorders().GetBorder(BorderEdge.Bottom).SetLineStyle((AlignmentKind4)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                format.GetBorders().GetBorder(BorderEdge.Bottom).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            // Both diagonals share the same style and colour bits. Each one is applied only when
            // its flag from the first word is set and its suppress bit is clear.
            if ((flags & 16384) == 0 && diagonalDown)
            {
                format.GetBorders().GetBorder(BorderEdge.DiagonalDown).SetLineStyle((AlignmentKind4)(int)((colors & 31457280) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                format.GetBorders().GetBorder(BorderEdge.DiagonalDown).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            if ((flags & 32768) == 0 && diagonalUp)
            {
                format.GetBorders().GetBorder(BorderEdge.DiagonalUp).SetLineStyle((AlignmentKind4)(int)((colors & 31457280) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                format.GetBorders().GetBorder(BorderEdge.DiagonalUp).SetColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            offset += 8;
        }

        // pattern
        if ((flags & 0x20000000) != 0)
        {
            // The pattern style is the top six bits of the block's second byte. The 16-bit word at
            // offset+2 carries the pattern colour in bits 0-6 and the background colour in bits
            // 7-13.
            if ((flags & 65536) == 0)
                format.SetFillPattern((FillPattern4)(data[offset + 1] >> 2));
            int colorIndex = 0;
            if ((flags & 131072) == 0)
            {
                colorIndex = data[offset + 2] & 127;
                format.SetPatternColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            if ((flags & 262144) == 0)
            {
                colorIndex = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                format.SetBackgroundColor(this.m_workbook.GetPalette().GetColor(colorIndex));
            }
            offset += 4;
        }

        // protection
        if ((flags & 0x40000000) != 0)
        {
            // In the 2-byte protection block, bit 0 is locked and bit 1 is hidden.
            if ((flags & 256) == 0)
                format.SetLocked((data[offset] & 1) != 0);
            if ((flags & 512) == 0)
                format.SetHidden((data[offset] & 2) != 0);
            offset += 2;
        }
    }
    #endregion

    #region ReadAdditionalInfo
    /// <summary>
    /// Reads an SxAddl record. Whatever its type, the body after the first four bytes is appended
    /// to AdditionalData. Bytes 4 and 5 then select what is parsed: type 0 with subtype 30 gives
    /// the table style name, and subtype 2 gives field-list visibility. Type 23 identifies a field
    /// by name and uses the next SxAddl for its options. Type 29 with subtype 56 or 60 sets the
    /// filter field or its value.
    /// </summary>
    private void ReadAdditionalInfo()
    {
        ReadRecord();
        byte[] data = new byte[this.m_recordData.Length - 4];
        Array.Copy(this.m_recordData, 4, data, 0, data.Length);
        this.m_pivot.AdditionalData.Add(data);

        if (this.m_recordData[4] == 0)
        {
            if (this.m_recordData[5] == 30)
            {
                // The style name length is at offset 14, and its UTF-16 characters start at 16
                // with no flag byte, so ReadUnicodeString is used.
                int position = 14;
                int length = BitConverter.ToInt16(this.m_recordData, position);
                if (length > 0)
                {
                    position += 2;
                    this.m_pivot.SetTableStyleName(ReadUnicodeString(ref position, length));
                }
            }
            else if (this.m_recordData[5] == 2)
            {
                // The field list is shown when bit 2 of byte 7 is clear.
                this.m_pivot.SetShowFieldList((this.m_recordData[7] & 4) == 0);
            }
            return;
        }

        // Only subtype 0 is parsed. The field name (length at 12, flag-byte string from 14) is
        // matched by name against the pivot's fields; no match leaves field null.
        if (this.m_recordData[4] == 23)
        {
            SheetEntry field = null;
            if (this.m_recordData[5] != 0)
                return;
            int position = 12;
            int length = BitConverter.ToInt16(this.m_recordData, position);
            if (length > 0)
            {
                position += 2;
                string name = ReadString(ref position, length);
                field = this.m_pivot.GetFields().Find(name);
            }

            // The next record is consumed only if it is another SxAddl. It is stored too, and its
            // options apply when its subtype is 25 and the field was found.
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            if (this.m_recordId != RecordSxAddl)
            {
                this.m_sr.SeekRelative(-2);
                return;
            }
            ReadRecord();
            data = new byte[this.m_recordData.Length - 4];
            Array.Copy(this.m_recordData, 4, data, 0, data.Length);
            this.m_pivot.AdditionalData.Add(data);
            if (this.m_recordData[5] != 25 || field == null)
                return;
            field.SetFilterExclusive((this.m_recordData[6] & 32) == 0);
            field.SetCompact((this.m_recordData[6] & 8) != 0);
            return;
        }

        if (this.m_recordData[4] == 29)
        {
            if (this.m_recordData[5] == 56)
            {
                // A 32-bit field index at offset 6 picks the filter field.
                int index = BitConverter.ToInt32(this.m_recordData, 6);
                this.m_pivot.FilterField = this.m_pivot.GetFields().GetAt(index);
                return;
            }
            if (this.m_recordData[5] == 60)
            {
                // The double at offset 26 is truncated to int. It is applied only when an earlier
                // subtype-56 record has already set FilterField.
                double value = BitConverter.ToDouble(this.m_recordData, 26);
                if (this.m_pivot.FilterField != null)
                    this.m_pivot.FilterField.FilterValue = (int)value;
            }
        }
    }
    #endregion

    #region ReadQueryTag
    /// <summary>
    /// Reads the query tag: 14 header bytes after the first two, a 16-bit name length at 16, a
    /// flag-byte name from 18, and a 16-bit value right after the name. For example, a 4-character
    /// single-byte name occupies bytes 18-22, so Versions is read at 23.
    /// </summary>
    private void ReadQueryTag()
    {
        ReadRecord();
        PictureInfo tag = new PictureInfo();
        this.m_pivot.QueryTag = tag;
        tag.Header = new byte[14];
        Array.Copy(this.m_recordData, 2, tag.Header, 0, 14);
        int position = 16;
        int length = BitConverter.ToInt16(this.m_recordData, position);
        position += 2;
        tag.Name = ReadString(ref position, length);
        tag.Versions = BitConverter.ToUInt16(this.m_recordData, position);
    }
    #endregion

    #region ReadViewEx9
    /// <summary>
    /// Fills the pivot's existing ExtendedView. Flags are at offset 8, and the auto-format id at 12
    /// is mapped through RecordTypeTable. The caption has a length at 14 and a flag-byte string
    /// from 16, and is left unchanged when that length is not positive.
    /// </summary>
    private void ReadViewEx9()
    {
        ReadRecord();
        SummaryInfo info = this.m_pivot.ExtendedView;
        info.Flags = BitConverter.ToInt32(this.m_recordData, 8);
        info.SetAutoFormat(RecordTypeTable.GetAutoFormat(BitConverter.ToUInt16(this.m_recordData, 12)));
        int length = BitConverter.ToInt16(this.m_recordData, 14);
        if (length > 0)
        {
            int position = 16;
            info.GrandTotalCaption = ReadString(ref position, length);
        }
    }
    #endregion

    #region ReadLineItems
    /// <summary>
    /// Reads an SxLi record into row items (first call) or column items. It builds count entries of
    /// 4 + fieldCount signed 16-bit values, with count and fieldCount taken from the SxView header.
    /// For example, 2 row fields and 3 row items give 6-value entries of 12 bytes each, 36 bytes in
    /// total.
    /// </summary>
    private void ReadLineItems(bool isRowItems)
    {
        ReadRecord();
        int count = 0;
        ArrayList items = null;
        int fieldCount;
        if (isRowItems)
        {
            count = this.m_rowItemCount;
            this.m_pivot.RowItems = items = new ArrayList(count);
            fieldCount = this.m_rowFieldCount;
        }
        else
        {
            count = this.m_columnItemCount;
            this.m_pivot.ColumnItems = items = new ArrayList(count);
            fieldCount = this.m_columnFieldCount;
        }

        int position = 0;
        int entrySize = 4 + fieldCount;
        for (int i = 0; i < count; i++)
        {
            int[] entry;
            // An entry that runs past the end of the body takes its remaining values from a
            // following Continue record. Later entries are then read from that Continue body. For
            // example, with a 20-byte body and 12-byte entries, the second entry gets 4 values
            // here and 2 from the Continue record. If no Continue follows, the partial entry
            // stays, zero-padded, and reading stops.
            if (position + entrySize * 2 > this.m_recordData.Length)
            {
                entry = new int[entrySize];
                items.Add(entry);
                int filled = 0;
                while (position < this.m_recordData.Length)
                {
                    entry[filled++] = BitConverter.ToInt16(this.m_recordData, position);
                    position += 2;
                }
                this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
                if (this.m_recordId != RecordContinue)
                {
                    this.m_sr.SeekRelative(-2);
                    return;
                }
                ReadRecord();
                position = 0;
                while (filled < entrySize)
                {
                    entry[filled] = BitConverter.ToInt16(this.m_recordData, position);
                    position += 2;
                    filled++;
                }
            }
            else
            {
                entry = new int[entrySize];
                items.Add(entry);
                for (int n = 0; n < entry.Length; n++)
                {
                    entry[n] = BitConverter.ToInt16(this.m_recordData, position);
                    position += 2;
                }
            }
        }
    }
    #endregion

    #region StoreRawRecords
    /// <summary>
    /// Keeps the pivot as raw records. The first record is rebuilt as a 2-byte id and 2-byte length
    /// from m_recordId and the current body, followed by the body. Each later record is appended as
    /// ReadRecordBody returns it, until Eof, SxView or Window2. The stream steps back over that id,
    /// so the caller reads it next.
    /// </summary>
    private void StoreRawRecords()
    {
        byte[] record = new byte[this.m_recordData.Length + 4];
        Array.Copy(BitConverter.GetBytes(this.m_recordId), 0, record, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)this.m_recordData.Length), 0, record, 2, 2);
        Array.Copy(this.m_recordData, 0, record, 4, this.m_recordData.Length);
        ArrayList records = new ArrayList();
        records.Add(record);
        this.m_pivot.RawRecords = records;

        while (true)
        {
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            ushort id = this.m_recordId;
            if (id == RecordEof || id == RecordSxView || id == RecordWindow2)
            {
                this.m_sr.SeekRelative(-2);
                return;
            }
            ReadRecordBody();
            records.Add(this.m_recordData);
        }
    }
    #endregion

    #region ReadView
    /// <summary>
    /// Parses the SxView header. When the workbook has caches, the cache at the index stored at
    /// offset 14 gets its reference count increased. A worksheet or consolidation cache is loaded
    /// and attached to the pivot. Any other source type is loaded raw, its stream is removed from
    /// storage, and false is returned. With no caches, nothing is attached and true is returned.
    /// </summary>
    private bool ReadView()
    {
        ReadRecord();
        bool unsupported = false;
        int cacheIndex = BitConverter.ToUInt16(this.m_recordData, 14);
        if (this.m_workbook.GetPivotCaches().Count > 0)
        {
            FormatDescriptor cache = this.m_workbook.GetPivotCaches().GetCache(cacheIndex);
            cache.ReferenceCount++;
            FormatKind sourceType = cache.SourceType;
            if (sourceType == FormatKind.Worksheet || sourceType == FormatKind.Consolidation)
            {
                ChartEntry cacheReader = new ChartEntry();
                cacheReader.Load(cache, this.m_context, this.m_recordReader);
                this.m_pivot.Cache = cache;
                this.m_pivot.Cache.Index = cacheIndex;
            }
            else
            {
                ChartEntry cacheReader = new ChartEntry();
                cacheReader.LoadRaw(cache, this.m_context, this.m_recordReader);
                RemoveCacheStream(cache);
                unsupported = true;
            }
        }

        // The range, header and data start positions, the field and item counts, the flags and the
        // two name lengths are all read at fixed offsets. Only the row and column bounds and
        // FirstDataColumn are single bytes.
        this.m_pivot.FirstRow = BitConverter.ToUInt16(this.m_recordData, 0);
        this.m_pivot.LastRow = BitConverter.ToUInt16(this.m_recordData, 2);
        this.m_pivot.FirstColumn = this.m_recordData[4];
        this.m_pivot.LastColumn = this.m_recordData[6];
        this.m_pivot.FirstHeaderRow = BitConverter.ToUInt16(this.m_recordData, 8);
        this.m_pivot.FirstDataRow = BitConverter.ToUInt16(this.m_recordData, 10);
        this.m_pivot.FirstDataColumn = this.m_recordData[12];
        this.m_rowFieldCount = BitConverter.ToUInt16(this.m_recordData, 24);
        this.m_columnFieldCount = BitConverter.ToUInt16(this.m_recordData, 26);
        this.m_pageFieldCount = BitConverter.ToUInt16(this.m_recordData, 28);
        this.m_dataFieldCount = BitConverter.ToUInt16(this.m_recordData, 30);
        this.m_rowItemCount = BitConverter.ToUInt16(this.m_recordData, 32);
        this.m_columnItemCount = BitConverter.ToUInt16(this.m_recordData, 34);
        this.m_pivot.Header.Flags = BitConverter.ToUInt16(this.m_recordData, 36);
        this.m_pivot.Header.AutoFormat = BitConverter.ToInt16(this.m_recordData, 38);
        ushort tableNameLength = BitConverter.ToUInt16(this.m_recordData, 40);
        ushort dataNameLength = BitConverter.ToUInt16(this.m_recordData, 42);
        int position = 44;

        // A non-zero flag byte means UTF-16 with two bytes per character. A zero flag means one
        // byte per character, which is widened by placing each byte in the low half of a UTF-16
        // unit. For example, a 3-character single-byte name uses 3 bytes, and position advances by
        // 4.
        if (this.m_recordData[position] != 0)
        {
            this.m_pivot.Header.TableName = Encoding.Unicode.GetString(this.m_recordData, position + 1, tableNameLength * 2);
            position += tableNameLength * 2 + 1;
        }
        else
        {
            byte[] chars = new byte[2 * tableNameLength];
            for (int i = 0; i < tableNameLength; i++)
            {
                chars[2 * i] = this.m_recordData[position + 1 + i];
            }
            this.m_pivot.Header.TableName = Encoding.Unicode.GetString(chars, 0, chars.Length);
            position += tableNameLength + 1;
        }

        // The data caption uses the same layout, except that its single-byte form is decoded as
        // ASCII.
        if (this.m_recordData[position] != 0)
        {
            this.m_pivot.Header.DataCaption = Encoding.Unicode.GetString(this.m_recordData, position + 1, dataNameLength * 2);
            position += dataNameLength * 2 + 1;
        }
        else
        {
            this.m_pivot.Header.DataCaption = Encoding.ASCII.GetString(this.m_recordData, position + 1, (int)dataNameLength);
            position += dataNameLength + 1;
        }

        // With more than one data field, a synthetic field with index -2 that is its own source is
        // attached as the pivot's DataField. Axis and data records then refer to it.
        if (this.m_dataFieldCount > 1)
        {
            this.m_dataField = new SheetEntry();
            this.m_dataField.Index = -2;
            this.m_dataField.Pivot = this.m_pivot;
            this.m_dataField.Collection = this.m_pivot.GetFields();
            this.m_dataField.SourceField = this.m_dataField;
            this.m_pivot.DataField = this.m_dataField;
        }

        return !unsupported;
    }
    #endregion

    #region RemoveCacheStream
    /// <summary>
    /// Looks up a storage through the root storage and, when one is found, removes the stream whose
    /// name is the cache's StreamId formatted by ColorHexFormatter. If either the storage or the
    /// stream is missing, nothing changes.
    /// </summary>
    private void RemoveCacheStream(FormatDescriptor cache)
    {
        SerialStream stream = this.m_recordReader.Stream;
        StorageDirectory storage = stream.GetRootStorage().FindStorage("");
        if (storage == null)
            return;
        string streamName = ColorHexFormatter.Format(cache.StreamId);
        MemoryStream cacheStream = storage.FindStream(streamName);
        if (cacheStream != null)
            storage.Remove(streamName);
    }
    #endregion

    #region ReadString
    /// <summary>
    /// Reads a flag-byte string from m_recordData at position. A non-zero flag means length UTF-16
    /// characters, and a zero flag means length single-byte characters decoded as ASCII. position
    /// moves past the flag and the characters; for example, length 5 with the flag set advances it
    /// by 11.
    /// </summary>
    private string ReadString(ref int position, int length)
    {
        string value = null;
        if (this.m_recordData[position] != 0)
        {
            value = Encoding.Unicode.GetString(this.m_recordData, position + 1, length * 2);
            position += length * 2 + 1;
        }
        else
        {
            value = Encoding.ASCII.GetString(this.m_recordData, position + 1, length);
            position += length + 1;
        }
        return value;
    }

    /// <summary>
    /// Has no flag byte and always reads two bytes per character, so length 5 advances position by
    /// 10.
    /// </summary>
    private string ReadUnicodeString(ref int position, int length)
    {
        string value = Encoding.Unicode.GetString(this.m_recordData, position, length * 2);
        position += length * 2;
        return value;
    }
    #endregion

    #region ReadExtendedInfo
    /// <summary>
    /// Reads an SxEx record. Counts and flags are at fixed offsets, followed by six string lengths.
    /// The strings follow from offset 24 in the order they are read, and a length of -1 skips a
    /// string without moving the position. When the format and selection counts are both zero it
    /// returns. Otherwise it consumes records until Eof, SxView, Window2 or QsiSxTag, passing each
    /// SxFormat to ReadFormat and storing every other body in Records.
    /// </summary>
    private void ReadExtendedInfo()
    {
        ReadRecord();
        CellDescriptor extension = this.m_pivot.Extension;
        extension.FormatCount = BitConverter.ToInt16(this.m_recordData, 0);
        short errorLength = BitConverter.ToInt16(this.m_recordData, 2);
        short nullLength = BitConverter.ToInt16(this.m_recordData, 4);
        short tagLength = BitConverter.ToInt16(this.m_recordData, 6);
        extension.SelectionCount = BitConverter.ToInt16(this.m_recordData, 8);
        extension.Flags = BitConverter.ToUInt16(this.m_recordData, 14);
        extension.Flags2 = BitConverter.ToUInt16(this.m_recordData, 16);
        short pageStyleLength = BitConverter.ToInt16(this.m_recordData, 18);
        short tableStyleLength = BitConverter.ToInt16(this.m_recordData, 20);
        short vacateStyleLength = BitConverter.ToInt16(this.m_recordData, 22);
        int position = 24;

        if (errorLength != -1)
            extension.ErrorString = ReadString(ref position, (int)errorLength);
        if (nullLength != -1)
            extension.NullString = ReadString(ref position, (int)nullLength);
        if (tagLength != -1)
            extension.Tag = ReadString(ref position, (int)tagLength);
        if (pageStyleLength != -1)
            extension.PageFieldStyle = ReadString(ref position, (int)pageStyleLength);
        if (tableStyleLength != -1)
            extension.TableStyle = ReadString(ref position, (int)tableStyleLength);
        if (vacateStyleLength != -1)
            extension.VacateStyle = ReadString(ref position, (int)vacateStyleLength);

        if (extension.FormatCount + extension.SelectionCount == 0)
            return;

        ArrayList records = new ArrayList();
        extension.Records = records;
        while (true)
        {
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            ushort id = this.m_recordId;
            if (id == RecordSxFormat)
            {
                ReadFormat();
                continue;
            }
            if (id == RecordEof || id == RecordSxView || id == RecordWindow2 || id == RecordQsiSxTag)
            {
                this.m_sr.SeekRelative(-2);
                return;
            }
            ReadRecordBody();
            records.Add(this.m_recordData);
        }
    }
    #endregion

    #region ReadAxisFields
    /// <summary>
    /// Reads an SxIvd record as signed 16-bit field indexes. The first such record fills row fields
    /// only when the header reported row fields; otherwise it fills column fields, as do later
    /// records. For example, a body of 1 followed by -2 adds field 1, then the synthetic data
    /// field, and sets that data field's axis to the collection's axis.
    /// </summary>
    private void ReadAxisFields(bool isFirst)
    {
        ReadRecord();
        CellCollection fields = null;
        if (isFirst && this.m_rowFieldCount != 0)
            fields = this.m_pivot.GetRowFields();
        else
            fields = this.m_pivot.GetColumnFields();

        for (int position = 0; position < this.m_recordData.Length; position += 2)
        {
            int index = BitConverter.ToInt16(this.m_recordData, position);
            if (index >= 0)
            {
                SheetEntry field = this.m_pivot.GetFields().GetAt(index);
                fields.Add(field);
            }
            else
            {
                fields.Add(this.m_dataField);
                this.m_dataField.Axis = fields.Axis;
            }
        }
    }
    #endregion

    #region ReadPageFields
    /// <summary>
    /// Reads an SxPi record as 6-byte entries: a field index, a signed selected item, and an object
    /// id that is passed to Reserve on the context's drawing ids. For example, a 12-byte body adds
    /// two page fields, each given new PageInfo.
    /// </summary>
    private void ReadPageFields()
    {
        ReadRecord();
        int position = 0;
        while (position < this.m_recordData.Length)
        {
            SheetEntry field = this.m_pivot.GetFields().GetAt((int)BitConverter.ToUInt16(this.m_recordData, position));
            this.m_pivot.GetPageFields().Add(field);
            field.PageInfo = new ColumnProperties(field);
            field.PageInfo.SelectedItem = BitConverter.ToInt16(this.m_recordData, position + 2);
            int objectId = BitConverter.ToUInt16(this.m_recordData, position + 4);
            this.m_context.GetDrawingIds().Reserve(objectId);
            position += 6;
        }
    }
    #endregion

    #region ReadDataItem
    /// <summary>
    /// Reads an SxDi record into a new data field. Its order is the number of data fields already
    /// present, so fields are numbered in record order. The source field is found by the index at
    /// offset 0, and byte 2 selects the summary function. Values above 10 leave the kind at its
    /// default.
    /// </summary>
    private void ReadDataItem()
    {
        ReadRecord();
        CellCollection dataFields = this.m_pivot.GetDataFields();
        SheetEntry field = new SheetEntry();
        field.Collection = dataFields;
        field.SetOrder(dataFields.GetCount());
        dataFields.Add(field);
        int sourceIndex = BitConverter.ToUInt16(this.m_recordData, 0);
        field.SourceField = this.m_pivot.GetFields().GetAt(sourceIndex);
        SheetNameEntry info = new SheetNameEntry();
        field.DataInfo = info;
        info.source = field;

        switch (this.m_recordData[2])
        {
            case 0:
                info.kind = ChartPointKind.Sum;
                break;
            case 1:
                info.kind = ChartPointKind.Count;
                break;
            case 2:
                info.kind = ChartPointKind.Average;
                break;
            case 3:
                info.kind = ChartPointKind.Max;
                break;
            case 4:
                info.kind = ChartPointKind.Min;
                break;
            case 5:
                info.kind = ChartPointKind.Product;
                break;
            case 6:
                info.kind = ChartPointKind.CountNums;
                break;
            case 7:
                info.kind = ChartPointKind.StdDev;
                break;
            case 8:
                info.kind = ChartPointKind.StdDevP;
                break;
            case 9:
                info.kind = ChartPointKind.Var;
                break;
            case 10:
                info.kind = ChartPointKind.VarP;
                break;
        }

        // The value at offset 10 is stored as level and also used to look up a workbook format
        // code. The name length is at 12, where 65535 means no name; the flag byte is at 14 and
        // the characters start at 15.
        info.owner = (CellValueType)this.m_recordData[4];
        info.rowIndex = BitConverter.ToInt16(this.m_recordData, 6);
        info.columnIndex = BitConverter.ToInt16(this.m_recordData, 8);
        info.level = BitConverter.ToInt16(this.m_recordData, 10);
        info.baseName = this.m_workbook.GetFormatCode((int)info.level);
        ushort nameLength = BitConverter.ToUInt16(this.m_recordData, 12);
        if (nameLength != 65535)
        {
            if (this.m_recordData[14] != 0)
                info.name = Encoding.Unicode.GetString(this.m_recordData, 15, nameLength * 2);
            else
                info.name = Encoding.ASCII.GetString(this.m_recordData, 15, (int)nameLength);
        }

        // When a synthetic data field exists, each data field gets an item in its list, indexed by
        // the field's order and pointing back to the field.
        if (this.m_dataField != null)
        {
            CellEntry5 item = new CellEntry5(this.m_dataField.ItemList);
            this.m_dataField.ItemList.Add(item);
            item.ItemIndex(field.GetOrder());
            item.Field = field;
        }
    }
    #endregion

    #region ReadViewField
    /// <summary>
    /// The field is created and added before its record is read, so its index is the field count
    /// before adding. When the cache has that many fields, the cache field at the same position is
    /// attached; GetCount() at that point still equals field.Index.
    /// </summary>
    private void ReadViewField()
    {
        SheetEntry field = new SheetEntry(this.m_pivot.GetFields());
        field.Pivot = this.m_pivot;
        field.Index = this.m_pivot.GetFields().GetCount();
        if (this.m_pivot.Cache != null && this.m_pivot.Cache.Fields != null && field.Index < this.m_pivot.Cache.Fields.Count)
        {
            field.CacheField = (CellEntryRef)this.m_pivot.Cache.Fields[this.m_pivot.GetFields().GetCount()];
        }
        this.m_pivot.GetFields().Add(field);

        ReadRecord();
        // Bit 8 of byte 0 also marks the field as a data field. The axis is the first set bit
        // checked in the order 1, 2, 4, 8; for example, 0x05 gives Row.
        field.SetIsDataField((this.m_recordData[0] & 8) != 0);
        int axis = this.m_recordData[0] & 15;
        if ((axis & 1) != 0)
            field.Axis = CellOptionFlags.Row;
        else if ((axis & 2) != 0)
            field.Axis = CellOptionFlags.Column;
        else if ((axis & 4) != 0)
            field.Axis = CellOptionFlags.Page;
        else if ((axis & 8) != 0)
            field.Axis = CellOptionFlags.Data;

        // The subtotal flags are at offset 4 and the item count at 6. The name length is at 8,
        // where 65535 means no name, with the flag byte at 10 and the characters from 11.
        field.Info.SubtotalFlags = BitConverter.ToUInt16(this.m_recordData, 4);
        int itemCount = BitConverter.ToUInt16(this.m_recordData, 6);
        ushort nameLength = BitConverter.ToUInt16(this.m_recordData, 8);
        if (nameLength != 65535)
        {
            if (this.m_recordData[10] != 0)
                field.Info.Name = Encoding.Unicode.GetString(this.m_recordData, 11, nameLength * 2);
            else
                field.Info.Name = Encoding.ASCII.GetString(this.m_recordData, 11, (int)nameLength);
        }

        // Up to itemCount SxVi records are read. A different id ends the loop early and is pushed
        // back. A record whose first byte is non-zero is consumed but not added as an item.
        for (int i = 0; i < itemCount; i++)
        {
            this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
            if (this.m_recordId != RecordSxVi)
            {
                this.m_sr.SeekRelative(-2);
                break;
            }
            ReadRecord();
            if (this.m_recordData[0] != 0)
                continue;

            CellEntry5 item = new CellEntry5(field.GetItems());
            field.GetItems().Add(item);
            item.Flags = BitConverter.ToUInt16(this.m_recordData, 2);
            item.ItemIndex((int)BitConverter.ToUInt16(this.m_recordData, 4));
            ushort itemNameLength = BitConverter.ToUInt16(this.m_recordData, 6);
            if (itemNameLength != 65535)
            {
                if (this.m_recordData[8] != 0)
                    item.Name = Encoding.Unicode.GetString(this.m_recordData, 9, itemNameLength * 2);
                else
                    item.Name = Encoding.ASCII.GetString(this.m_recordData, 9, (int)itemNameLength);
            }
        }

        // An optional SxVdEx record supplies display options, a number format index (resolved to a
        // format code) and a subtotal name.
        this.m_recordId = this.m_sr.ReadUInt16(this.m_idBuffer);
        if (this.m_recordId != RecordSxVdEx)
        {
            this.m_sr.SeekRelative(-2);
            return;
        }
        ReadRecord();
        FormatInfo3 extension = field.Extension;
        extension.options = BitConverter.ToUInt16(this.m_recordData, 0);
        extension.alignment = this.m_recordData[2];
        extension.fontIndex = this.m_recordData[3];
        extension.leftIndent = BitConverter.ToInt16(this.m_recordData, 4);
        extension.rightIndent = BitConverter.ToInt16(this.m_recordData, 6);
        extension.numberFormat = BitConverter.ToInt16(this.m_recordData, 8);
        extension.formatCode = this.m_workbook.GetFormatCode((int)extension.numberFormat);
        // A body of 10 bytes or fewer carries no name, and a name length of -1 means none.
        if (this.m_recordData.Length <= 10)
            return;

        short subNameLength = BitConverter.ToInt16(this.m_recordData, 10);
        if (subNameLength == -1)
            return;
        // When the name does not fit after byte 21, it is decoded as UTF-16 from byte 20.
        // Otherwise each single byte from 21 is widened. A leading '?' is replaced by the field
        // name; for example, field "Sales" with "? Total" becomes "Sales Total".
        if (subNameLength + 21 > this.m_recordData.Length)
        {
            extension.name = Encoding.Unicode.GetString(this.m_recordData, 20, subNameLength * 2);
            return;
        }
        byte[] chars = new byte[2 * subNameLength];
        for (int i = 0; i < subNameLength; i++)
        {
            chars[2 * i] = this.m_recordData[21 + i];
        }
        extension.name = Encoding.Unicode.GetString(chars, 0, chars.Length);
        if (extension.name.Length > 0 && extension.name[0] == '?')
        {
            extension.name = field.Info.Name + extension.name.Substring(1);
        }
    }
    #endregion

    #region ReadRecord
    /// <summary>
    /// Reads the length and body of the record whose id was just read, and refreshes m_recordData
    /// and m_recordLength. Each reader calls this only after confirming the id.
    /// </summary>
    private void ReadRecord()
    {
        this.m_recordReader.ReadRecord(this.m_sr);
        this.m_recordData = this.m_recordReader.GetData();
        this.m_recordLength = this.m_recordReader.GetLength();
    }

    /// <summary>
    /// Passes the already-read id to the record reader and refreshes only m_recordData. The
    /// raw-copy loops use it.
    /// </summary>
    private void ReadRecordBody()
    {
        this.m_recordReader.ReadRecord(this.m_sr, (int)this.m_recordId);
        this.m_recordData = this.m_recordReader.GetData();
    }
    #endregion
}
