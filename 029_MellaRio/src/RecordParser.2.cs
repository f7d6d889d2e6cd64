/*
 * Reads a view definition from a binary record stream into a new Worksheet3 that is registered
 * with the sheet context, then dispatches on each two-byte record type until one it does not
 * handle appears. ReadHeader runs first and stores field and line counts in instance fields, which
 * ReadLineItems later uses to size its arrays. When the header's cache is neither a worksheet nor
 * a consolidation source, the rest of the view is kept as raw byte records instead. Every read
 * replaces the shared recordData buffer. Sub-readers peek at the next type and step back two bytes
 * when it is not the record they expect, which leaves the stream positioned for the caller.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser
{
    private SheetRecordParser sheetParser;
    /// <summary>
    /// Two-byte scratch buffer handed to ReadUInt16 for every record type read; it is allocated
    /// once in the constructor and reused for the parser's lifetime.
    /// </summary>
    private byte[] headerBuffer;
    private BinaryStreamReader reader;
    /// <summary>
    /// The type most recently read from the stream; ReadRawRecords writes it into its first item
    /// and ReadContinuedRecord passes it on, so it must be set before either is called.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Payload of the current record, replaced by each ReadRecord or ReadContinuedRecord; all
    /// offsets in the readers are relative to this buffer.
    /// </summary>
    private byte[] recordData;
    private ushort recordVersion;
    private Worksheet3 worksheet;
    private Workbook2 workbook;
    private SheetContext context;
    /// <summary>
    /// Extra field created by ReadHeader only when the header reports more than one data field; it
    /// stays null otherwise.
    /// </summary>
    private CellStyle2 dataField;
    /// <summary>
    /// Counts taken from the header record: the line counts give how many lines ReadLineItems
    /// reads, and the field counts give the width of each line.
    /// </summary>
    private int rowLineCount;
    private int columnLineCount;
    private int rowFieldCount;
    private int columnFieldCount;
    private int pageFieldCount;
    private int dataFieldCount;

    internal RecordParser()
    {
        this.headerBuffer = new byte[2];
    }

    internal void Parse(Workbook2 workbook, SheetContext context, SheetRecordParser sheetParser, BinaryStreamReader reader)
    {
        this.context = context;
        this.workbook = workbook;
        this.reader = reader;
        this.sheetParser = sheetParser;
        // The worksheet is created and registered with the context before anything is read, so it
        // is registered even on the raw-record path.
        this.worksheet = new Worksheet3(context.jss());
        this.worksheet.enp = true;
        context.jss().rln(this.worksheet);
        // A false result means the cache is external; the type is set to 176 so that the first raw
        // item carries that type ahead of the header payload already held in recordData.
        if (!this.ReadHeader())
        {
            this.recordType = 176;
            this.ReadRawRecords();
            return;
        }
        // The first 180 record is told it is first and later ones are not; the first 181 record
        // fills row lines and any later 181 record fills column lines.
        bool firstItems = true;
        bool firstLines = true;
        while (true)
        {
            // Each handled type consumes its own records and continues the loop; any other type
            // breaks out with that type's two bytes already consumed.
            this.recordType = reader.ReadUInt16(this.headerBuffer);
            switch (this.recordType)
            {
                case 177:
                    this.ReadField();
                    continue;
                case 180:
                    this.auah(firstItems);
                    firstItems = false;
                    continue;
                case 181:
                    this.ReadLineItems(firstLines);
                    firstLines = false;
                    continue;
                case 182:
                    this.auaq();
                    continue;
                case 197:
                    this.auar();
                    continue;
                case 241:
                    this.ReadViewExtras();
                    continue;
                case 2050:
                    this.ReadTagRecord();
                    continue;
                case 2064:
                    this.ReadViewExtension();
                    continue;
                case 2148:
                    this.auaj();
                    continue;
            }
            break;
        }
        // Steps back over the unhandled type so the caller reads it again as the start of its next
        // record.
        reader.SeekRelative(-2);
    }

    /// <summary>
    /// Handles a chain that starts with the current record and may be followed by a 240 record, a
    /// counted run of 242 records (each optionally followed by a 245 record) and a closing 244
    /// record. The cursor is appended to worksheet.eox only at the end, so a missing follower drops
    /// it.
    /// </summary>
    private void ReadFormatRule()
    {
        this.ReadRecord();
        EntryCursor cursor = new EntryCursor(this.worksheet.eox);
        // Only the low four bits of the first byte are kept; for example 0x3A gives 10.
        cursor.adam = (byte)(this.recordData[0] & 15);
        BitConverter.ToUInt16(this.recordData, 2);
        this.recordType = this.reader.ReadUInt16(this.headerBuffer);
        // A different type means the chain ends here; stepping back leaves that type for
        // ReadViewExtras' loop.
        if (this.recordType != 240)
        {
            this.reader.SeekRelative(-2);
            return;
        }
        this.ReadRecord();
        BorderSettings rule = new BorderSettings();
        cursor.adao = rule;
        rule.alsl = this.recordData[0];
        rule.alsm = this.recordData[1];
        rule.alsn = BitConverter.ToUInt16(this.recordData, 2);
        // The number of 242 records that should follow, read before the optional four-byte tail.
        int filterCount = BitConverter.ToUInt16(this.recordData, 6);
        // The four extra bytes are read only when alsy() is true and the payload is exactly 12
        // bytes; otherwise alsq through alst keep their defaults.
        if (rule.alsy() && this.recordData.Length == 12)
        {
            rule.alsq = this.recordData[8];
            rule.alsr = this.recordData[9];
            rule.alss = this.recordData[10];
            rule.alst = this.recordData[11];
        }
        for (int filter = 0; filter < filterCount; filter++)
        {
            this.recordType = this.reader.ReadUInt16(this.headerBuffer);
            // A mismatched type ends the whole rule, not just this entry, so the cursor is never
            // appended.
            if (this.recordType != 242)
            {
                this.reader.SeekRelative(-2);
                return;
            }
            this.ReadRecord();
            PivotGroupItem item = new PivotGroupItem();
            rule.alsp.Add((object)item);
            item.hzo = BitConverter.ToUInt16(this.recordData, 0);
            item.hzp = BitConverter.ToUInt16(this.recordData, 2);
            item.iaf(BitConverter.ToUInt16(this.recordData, 4));
            // Number of 16-bit values held in the following 245 record; when it is zero no 245
            // record is read.
            int valueCount = BitConverter.ToUInt16(this.recordData, 6);
            if (valueCount > 0)
            {
                this.recordType = this.reader.ReadUInt16(this.headerBuffer);
                if (this.recordType != 245)
                {
                    this.reader.SeekRelative(-2);
                    return;
                }
                this.ReadRecord();
                int offset = 0;
                // Stops at whichever comes first, the count or the end of the payload; for
                // example, a count of 5 with a 6-byte payload adds 3 values.
                for (int index = 0; index < valueCount && offset < this.recordData.Length; index++)
                {
                    item.hzq.Add((object)(int)BitConverter.ToUInt16(this.recordData, offset));
                    offset += 2;
                }
            }
        }
        this.recordType = this.reader.ReadUInt16(this.headerBuffer);
        // The closing record carries the formatting block that ReadFormatting decodes into a
        // SheetShape.
        if (this.recordType != 244)
        {
            this.reader.SeekRelative(-2);
            return;
        }
        this.ReadRecord();
        int position = 0;
        SheetShape shape = new SheetShape(this.workbook);
        if (this.recordData != null)
        {
            this.ReadFormatting(this.recordData, ref position, shape);
            // LocateIndex runs only when a payload was read, but the cursor is appended in either
            // case once this point is reached.
            cursor.LocateIndex(shape);
        }
        this.worksheet.eox.adas(cursor);
    }

    /// <summary>
    /// The block begins with 32-bit flags and 16-bit options. Flag bits 25 to 30 each enable a
    /// sub-block, read in a fixed order: text (bit 25), font (26, 118 bytes), alignment (27, 8
    /// bytes), border (28, 8 bytes), fill (29, 4 bytes) and the two booleans (30, 2 bytes). Inside
    /// a sub-block, a clear low flag bit means the matching property is applied. The offset
    /// advances by each sub-block's size, so the order must not change.
    /// </summary>
    private void ReadFormatting(byte[] data, ref int offset, SheetShape shape)
    {
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(data, offset);
        // Taken from the low bit of the first options byte before the offset moves past the
        // options.
        bool hasInlineText = (data[offset] & 1) != 0;
        offset += 2;
        // With no flags set, only the six header bytes are consumed.
        if (flags == 0u)
            return;
        if ((flags & 33554432u) != 0u)
        {
            if (hasInlineText)
            {
                // Inline text has two 16-bit lengths; a string is read only when both are
                // positive.
                int prefixLength = BitConverter.ToInt16(this.recordData, offset);
                offset += 2;
                if (prefixLength > 0)
                {
                    int textLength = BitConverter.ToInt16(this.recordData, offset);
                    offset += 2;
                    if (textLength > 0)
                        shape.Text = this.ReadFlaggedString(ref offset, textLength);
                }
            }
            else
            {
                // Otherwise the second byte is an index looked up in workbook.rfd(). The first
                // entry with that Index sets the text when its text is non-empty. Level is set
                // whether or not a match is found.
                int level = data[offset + 1];
                for (int index = 0; index < this.workbook.rfd().Count; index++)
                {
                    StringRecord6 entry = (StringRecord6)this.workbook.rfd()[index];
                    if (entry.Index != level)
                        continue;
                    if (entry.Text != null && entry.Text != "")
                        shape.Text = entry.Text;
                    break;
                }
                shape.Level = level;
                // For level byte 14 the text is replaced with the value from
                // RecordTableEnumerator.b, whatever the lookup found.
                if (shape.LevelByte == 14)
                    shape.Text = RecordTableEnumerator.b("", 11);
                offset += 2;
            }
        }
        if ((flags & 67108864u) != 0u)
        {
            int nameLength = data[offset];
            if (nameLength > 0)
            {
                // The name is read through a copy of the offset, because the rest of the font
                // block uses fixed positions from its start.
                int nameOffset = offset + 1;
                shape.ChildShapes.vgm(this.ReadFlaggedString(ref nameOffset, nameLength));
            }
            // The words at +92, +96 and +100 and bits 1 and 7 of byte +88 act as masks: a zero
            // word or a clear bit means the property is applied.
            bool applyScript = BitConverter.ToInt32(data, offset + 92) == 0;
            bool applyUnderline = BitConverter.ToInt32(data, offset + 96) == 0;
            bool applyWeight = BitConverter.ToInt32(data, offset + 100) == 0;
            bool applyItalic = (data[offset + 88] & 2) == 0;
            bool applyStrikeout = (data[offset + 88] & 128) == 0;
            int height = BitConverter.ToInt32(data, offset + 64);
            // -1 means the height is absent; otherwise it is divided by 20, so 240 becomes 12.
            if (height != -1)
                shape.ChildShapes.vgo((int)(short)(height / 20));
            if (applyItalic)
                shape.ChildShapes.vgm((data[offset + 68] & 2) != 0);
            if (applyWeight)
                shape.ChildShapes.vgm((int)BitConverter.ToUInt16(data, offset + 72));
            if (applyStrikeout)
                shape.ChildShapes.vgn((data[offset + 68] & 128) != 0);
            if (applyScript)
            {
                short script = BitConverter.ToInt16(data, offset + 74);
                // Only 1 and 2 change anything; any other value leaves both properties as they
                // are.
                if (script == 1)
                    shape.ChildShapes.vgs(true);
                else if (script == 2)
                    shape.ChildShapes.vgh(true);
            }
            if (applyUnderline)
            {
                // Values other than 0, 1, 2, 33 and 34 leave the underline unchanged.
                switch (data[offset + 76])
                {
                    case 0:
                        shape.ChildShapes.vgh(UnderlineStyle.None);
                        break;
                    case 1:
                        shape.ChildShapes.vgh(UnderlineStyle.Single);
                        break;
                    case 2:
                        shape.ChildShapes.vgh(UnderlineStyle.Double);
                        break;
                    case 33:
                        shape.ChildShapes.vgh(UnderlineStyle.SingleAccounting);
                        break;
                    case 34:
                        shape.ChildShapes.vgh(UnderlineStyle.DoubleAccounting);
                        break;
                }
            }
            int fontColor = BitConverter.ToInt32(data, offset + 80);
            // -1 means no color; any other value is resolved through the workbook's rdp().peq
            // table.
            if (fontColor != -1)
                shape.ChildShapes.vgh(this.workbook.rdp().peq(fontColor));
            offset += 118;
        }
        if ((flags & 134217728u) != 0u)
        {
            // Bits 0 to 2 of the first byte give Location; bits 4 to 6 give BackgroundLocation;
            // bit 3 gives HasShadow.
            if ((flags & 1u) == 0u)
                shape.Location = ErrorConverter.vyi(data[offset] & 7, false);
            if ((flags & 2u) == 0u)
                shape.BackgroundLocation = ErrorConverter.vyi((data[offset] & 112) >> 4, true);
            if ((flags & 4u) == 0u)
                shape.HasShadow = (data[offset] & 8) != 0;
            if ((flags & 8u) == 0u)
                shape.Rotation = (int)data[offset + 1];
            if ((flags & 32u) == 0u)
            {
                // When byte 4 is 255, Transparency comes from the low nibble of byte 2 instead;
                // for example, a byte 2 of 0x23 gives 3.
                int indent = data[offset + 2] & 15;
                int rotation = data[offset + 4];
                if (rotation == 255)
                    shape.Transparency = indent;
                else
                    shape.Transparency = rotation;
            }
            if ((flags & 64u) == 0u)
                shape.IsLinked = (data[offset + 2] & 16) != 0;
            if ((flags & 2147483648u) == 0u)
            {
                // Bits 6 and 7 of byte 2 select the mode; the value 3 leaves Mode unchanged.
                switch ((data[offset + 2] & 192) >> 6)
                {
                    case 0:
                        shape.Mode = BorderStyle6.Context;
                        break;
                    case 1:
                        shape.Mode = BorderStyle6.LeftToRight;
                        break;
                    case 2:
                        shape.Mode = BorderStyle6.RightToLeft;
                        break;
                }
            }
            offset += 8;
        }
        if ((flags & 268435456u) != 0u)
        {
            // Option bit 2 sets ypf even when every edge is masked out.
            if ((options & 4) != 0)
                shape.TextBody.ypf = true;
            // Four 4-bit edge styles: left in bits 0 to 3, right 4 to 7, top 8 to 11, bottom 12 to
            // 15. For example, 0x2101 gives left 1, right 0, top 1 and bottom 2.
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex;
            if ((flags & 1024u) == 0u)
            {
                shape.TextBody[BorderEdge.Left].aybr((BitField)(lineStyles & 15));
                // The first 16-bit color word holds the left color in bits 0 to 6 and the right
                // color in bits 7 to 13; for example, 0x0408 gives 8 for both.
                colorIndex = (int)colors & 127;
                shape.TextBody[BorderEdge.Left].aybs(this.workbook.rdp().peq(colorIndex));
            }
            if ((flags & 2048u) == 0u)
            {
                shape.TextBody[BorderEdge.Right].aybr((BitField)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                shape.TextBody[BorderEdge.Right].aybs(this.workbook.rdp().peq(colorIndex));
            }
            // Bits 14 and 15 must be read before colors is overwritten; they switch each diagonal
            // on, in addition to its mask bit.
            bool diagonalDown = (colors & 16384u) != 0u;
            bool diagonalUp = (colors & 32768u) != 0u;
            // The 32-bit word at +4 holds the top color in bits 0 to 6, the bottom color in bits 7
            // to 13, the diagonal color in bits 14 to 20 and the diagonal style in bits 21 to 24.
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 4096u) == 0u)
            {
                shape.TextBody[BorderEdge.Top].aybr((BitField)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                shape.TextBody[BorderEdge.Top].aybs(this.workbook.rdp().peq(colorIndex));
            }
            if ((flags & 8192u) == 0u)
            {
                shape.TextBody[BorderEdge.Bottom].aybr((BitField)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                shape.TextBody[BorderEdge.Bottom].aybs(this.workbook.rdp().peq(colorIndex));
            }
            if ((flags & 16384u) == 0u && diagonalDown)
            {
                // Both diagonals share one style and one color taken from the same word.
                shape.TextBody[BorderEdge.DiagonalDown].aybr((BitField)(int)((colors & 31457280u) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                shape.TextBody[BorderEdge.DiagonalDown].aybs(this.workbook.rdp().peq(colorIndex));
            }
            if ((flags & 32768u) == 0u && diagonalUp)
            {
                shape.TextBody[BorderEdge.DiagonalUp].aybr((BitField)(int)((colors & 31457280u) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                shape.TextBody[BorderEdge.DiagonalUp].aybs(this.workbook.rdp().peq(colorIndex));
            }
            offset += 8;
        }
        if ((flags & 536870912u) != 0u)
        {
            // The placement is the first byte after the block start shifted right by two, which
            // keeps its upper six bits.
            if ((flags & 65536u) == 0u)
                shape.Placement = (AlignmentCode)(data[offset + 1] >> 2);
            int fillColor;
            if ((flags & 131072u) == 0u)
            {
                // The 16-bit word at +2 holds the background color in bits 0 to 6 and the
                // foreground color in bits 7 to 13.
                fillColor = data[offset + 2] & 127;
                shape.BackgroundColor = this.workbook.rdp().peq(fillColor);
            }
            if ((flags & 262144u) == 0u)
            {
                fillColor = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                shape.ForegroundColor = this.workbook.rdp().peq(fillColor);
            }
            offset += 4;
        }
        if ((flags & 1073741824u) != 0u)
        {
            // IsEditable is bit 0 and IsEnabled is bit 1 of the first byte, each applied only when
            // its mask bit is clear.
            if ((flags & 256u) == 0u)
                shape.IsEditable = (data[offset] & 1) != 0;
            if ((flags & 512u) == 0u)
                shape.IsEnabled = (data[offset] & 2) != 0;
            offset += 2;
        }
    }

    /// <summary>
    /// Stores a 14-byte block from offset 2, then a flagged string whose length is at offset 16,
    /// then a 16-bit value that follows the string. For example, a 4-character single-byte string
    /// at 18 ends at 23, where aauj is read.
    /// </summary>
    private void ReadTagRecord()
    {
        this.ReadRecord();
        ProtectionRecord tag = new ProtectionRecord();
        this.worksheet.eor = tag;
        tag.aaui = new byte[14];
        Array.Copy((Array)this.recordData, 2, (Array)tag.aaui, 0, 14);
        int offset = 16;
        int length = BitConverter.ToInt16(this.recordData, offset);
        offset += 2;
        tag.aauh = this.ReadFlaggedString(ref offset, length);
        tag.aauj = BitConverter.ToUInt16(this.recordData, offset);
    }

    /// <summary>
    /// Fills the worksheet's existing end object in place. The 16-bit code at 12 is mapped through
    /// StatusCodeMapper, and the description is read from 16 only when its length is positive.
    /// </summary>
    private void ReadViewExtension()
    {
        this.ReadRecord();
        StyleFlags extension = this.worksheet.end;
        extension.flags = BitConverter.ToInt32(this.recordData, 8);
        extension.SetKind(StatusCodeMapper.FromRecordCode(BitConverter.ToUInt16(this.recordData, 12)));
        int length = BitConverter.ToInt16(this.recordData, 14);
        if (length > 0)
        {
            int offset = 16;
            extension.description = this.ReadFlaggedString(ref offset, length);
        }
    }

    /// <summary>
    /// Each line is an int array of 4 plus the axis field count, holding 16-bit values, and the
    /// header's line count says how many lines to read. For example, two row fields give 6 values,
    /// or 12 bytes, per line. A fresh list replaces the axis's previous list.
    /// </summary>
    private void ReadLineItems(bool isRows)
    {
        this.ReadRecord();
        int count;
        ArrayList lines;
        int fieldCount;
        if (isRows)
        {
            count = this.rowLineCount;
            this.worksheet.enf = lines = new ArrayList(count);
            fieldCount = this.rowFieldCount;
        }
        else
        {
            count = this.columnLineCount;
            this.worksheet.eng = lines = new ArrayList(count);
            fieldCount = this.columnFieldCount;
        }
        int offset = 0;
        int length = 4 + fieldCount;
        int[] line;
        for (int index = 0; index < count; index++)
        {
            // A line that would run past the end of the payload is started from the remaining
            // bytes and finished from a type 60 follower record.
            if (offset + length * 2 > this.recordData.Length)
            {
                line = new int[length];
                lines.Add((object)line);
                int filled = 0;
                while (offset < this.recordData.Length)
                {
                    line[filled++] = BitConverter.ToInt16(this.recordData, offset);
                    offset += 2;
                }
                this.recordType = this.reader.ReadUInt16(this.headerBuffer);
                // Without the follower the line keeps zeros in its unfilled slots and no more
                // lines are read.
                if (this.recordType != 60)
                {
                    this.reader.SeekRelative(-2);
                    return;
                }
                this.ReadRecord();
                // The follower's payload replaces recordData, so reading restarts at offset 0.
                offset = 0;
                while (filled < length)
                {
                    line[filled] = BitConverter.ToInt16(this.recordData, offset);
                    offset += 2;
                    filled++;
                }
            }
            line = new int[length];
            lines.Add((object)line);
            for (int item = 0; item < line.Length; item++)
            {
                line[item] = BitConverter.ToInt16(this.recordData, offset);
                offset += 2;
            }
        }
    }

    /// <summary>
    /// The first item rebuilds a full record, with a 2-byte type, a 2-byte length and the payload;
    /// for example, a 60-byte header payload becomes a 64-byte item. Later items hold only
    /// payloads. Reading stops at types 10, 176 or 574, which are left for the caller.
    /// </summary>
    private void ReadRawRecords()
    {
        byte[] itemBytes = new byte[this.recordData.Length + 4];
        Array.Copy((Array)BitConverter.GetBytes(this.recordType), 0, (Array)itemBytes, 0, 2);
        Array.Copy((Array)BitConverter.GetBytes((short)this.recordData.Length), 0, (Array)itemBytes, 2, 2);
        Array.Copy((Array)this.recordData, 0, (Array)itemBytes, 4, this.recordData.Length);
        ArrayList rawRecords = new ArrayList();
        rawRecords.Add((object)itemBytes);
        this.worksheet.eoq = rawRecords;
        while (true)
        {
            this.recordType = this.reader.ReadUInt16(this.headerBuffer);
            if (this.recordType == 10 || this.recordType == 176 || this.recordType == 574)
                break;
            this.ReadContinuedRecord();
            rawRecords.Add((object)this.recordData);
        }
        this.reader.SeekRelative(-2);
    }

    /// <summary>
    /// Reads the view header, attaches its cache and copies the fixed fields and the two names. It
    /// returns false only when the cache at offset 14 exists and is neither a worksheet nor a
    /// consolidation source. An index that is out of range, or an empty cache list, attaches
    /// nothing and returns true.
    /// </summary>
    private bool ReadHeader()
    {
        this.ReadRecord();
        bool isExternal = false;
        int cacheIndex = BitConverter.ToUInt16(this.recordData, 14);
        if (this.workbook.rgf().Count > 0 && cacheIndex < this.workbook.rgf().Count)
        {
            ArrayTable cache = this.workbook.rgf()[cacheIndex];
            // Each view that refers to a cache raises its ajku count, whatever the cache's source.
            ++cache.ajku;
            CacheSourceType sourceType = cache.ajkj;
            if (sourceType == CacheSourceType.Worksheet || sourceType == CacheSourceType.Consolidation)
            {
                CellFormatRecord4 cacheRecord = new CellFormatRecord4();
                cacheRecord.ajkf(cache, this.context, this.sheetParser);
                this.worksheet.enb = cache;
                this.worksheet.enb.ajla = cacheIndex;
            }
            else
            {
                CellFormatRecord4 cacheRecord = new CellFormatRecord4();
                cacheRecord.ajkd(cache, this.context, this.sheetParser);
                // For other sources the cache is processed by ajkd and its stream is removed, and
                // the caller switches to raw-record parsing.
                this.RemoveCachedStream(cache);
                isExternal = true;
            }
        }
        // The fixed fields are stored even when the cache is external, so the worksheet carries
        // them on the raw path too.
        this.worksheet.enh = BitConverter.ToUInt16(this.recordData, 0);
        this.worksheet.eni = BitConverter.ToUInt16(this.recordData, 2);
        this.worksheet.enj = this.recordData[4];
        this.worksheet.enk = this.recordData[6];
        this.worksheet.enl = BitConverter.ToUInt16(this.recordData, 8);
        this.worksheet.enm = BitConverter.ToUInt16(this.recordData, 10);
        this.worksheet.enn = this.recordData[12];
        // These counts feed ReadLineItems and decide whether the extra data field is created.
        this.rowFieldCount = BitConverter.ToUInt16(this.recordData, 24);
        this.columnFieldCount = BitConverter.ToUInt16(this.recordData, 26);
        this.pageFieldCount = BitConverter.ToUInt16(this.recordData, 28);
        this.dataFieldCount = BitConverter.ToUInt16(this.recordData, 30);
        this.rowLineCount = BitConverter.ToUInt16(this.recordData, 32);
        this.columnLineCount = BitConverter.ToUInt16(this.recordData, 34);
        this.worksheet.emz.kae = BitConverter.ToUInt16(this.recordData, 36);
        this.worksheet.emz.kaf = BitConverter.ToInt16(this.recordData, 38);
        ushort nameLength = BitConverter.ToUInt16(this.recordData, 40);
        ushort dataNameLength = BitConverter.ToUInt16(this.recordData, 42);
        int offset = 44;
        // A non-zero flag byte means UTF-16 text; zero means one byte per character.
        if (this.recordData[offset] != 0)
        {
            this.worksheet.emz.kac = Encoding.Unicode.GetString(this.recordData, offset + 1, nameLength * 2);
            offset += nameLength * 2 + 1;
        }
        else
        {
            // Each byte becomes the low byte of a UTF-16 code unit, so 0x41 0x42 turns into 41 00
            // 42 00 and decodes to "AB".
            byte[] buffer = new byte[2 * nameLength];
            for (int index = 0; index < nameLength; index++)
                buffer[2 * index] = this.recordData[offset + 1 + index];
            this.worksheet.emz.kac = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
            offset += nameLength + 1;
        }
        if (this.recordData[offset] != 0)
        {
            this.worksheet.emz.kad = Encoding.Unicode.GetString(this.recordData, offset + 1, dataNameLength * 2);
            offset += dataNameLength * 2 + 1;
        }
        else
        {
            // The second name's single-byte form is decoded as ASCII rather than widened byte by
            // byte.
            this.worksheet.emz.kad = Encoding.ASCII.GetString(this.recordData, offset + 1, (int)dataNameLength);
            offset += dataNameLength + 1;
        }
        // The extra field gets index -2, points to itself through ooq and is stored as the
        // worksheet's ene.
        if (this.dataFieldCount > 1)
        {
            this.dataField = new CellStyle2();
            this.dataField.ooz = -2;
            this.dataField.oor = this.worksheet;
            this.dataField.ooh = this.worksheet.eqd();
            this.dataField.ooq = this.dataField;
            this.worksheet.ene = this.dataField;
        }
        if (isExternal)
            return false;
        return true;
    }

    /// <summary>
    /// Removes the cache's entry from the XREF_PTGREF collection under the parser's compound file
    /// root, using a name built by NumberFormatter3.ardu from ajkx. It does nothing when either the
    /// collection or the stream is not found.
    /// </summary>
    private void RemoveCachedStream(ArrayTable cache)
    {
        CompoundFile3 file = this.sheetParser.aeon;
        StreamCollection collection = file.Root.FindCollection("XREF_PTGREF");
        if (collection == null)
            return;
        string streamName = NumberFormatter3.ardu(cache.ajkx);
        MemoryStream stream = collection.FindStream(streamName);
        if (stream == null)
            return;
        collection.Remove((object)streamName);
    }

    /// <summary>
    /// Reads a flag byte, then length characters: UTF-16 (2 bytes each) when the flag is non-zero,
    /// ASCII (1 byte each) when it is zero. The offset moves past the flag and the text; for
    /// example, offset 24 with flag 1 and length 3 reads bytes 25 to 30 and leaves the offset at
    /// 31.
    /// </summary>
    private string ReadFlaggedString(ref int offset, int length)
    {
        string text = null;
        if (this.recordData[offset] != 0)
        {
            text = Encoding.Unicode.GetString(this.recordData, offset + 1, length * 2);
            offset += length * 2 + 1;
        }
        else
        {
            text = Encoding.ASCII.GetString(this.recordData, offset + 1, length);
            offset += length + 1;
        }
        return text;
    }

    /// <summary>
    /// Like ReadFlaggedString but with no flag byte: always UTF-16, with length counted in
    /// characters.
    /// </summary>
    private string ReadUnicodeString(ref int offset, int length)
    {
        string str = Encoding.Unicode.GetString(this.recordData, offset, length * 2);
        offset += length * 2;
        return str;
    }

    /// <summary>
    /// Fills the worksheet's ena object. Six 16-bit lengths, where -1 means absent, control strings
    /// read one after another from offset 24. A skipped string consumes no bytes.
    /// </summary>
    private void ReadViewExtras()
    {
        this.ReadRecord();
        RecordData extras = this.worksheet.ena;
        extras.ajih = BitConverter.ToInt16(this.recordData, 0);
        short firstLength = BitConverter.ToInt16(this.recordData, 2);
        short secondLength = BitConverter.ToInt16(this.recordData, 4);
        short thirdLength = BitConverter.ToInt16(this.recordData, 6);
        extras.ajil = BitConverter.ToInt16(this.recordData, 8);
        extras.ajim = BitConverter.ToUInt16(this.recordData, 14);
        extras.ajin = BitConverter.ToUInt16(this.recordData, 16);
        short fourthLength = BitConverter.ToInt16(this.recordData, 18);
        short fifthLength = BitConverter.ToInt16(this.recordData, 20);
        short sixthLength = BitConverter.ToInt16(this.recordData, 22);
        int offset = 24;
        if (firstLength != -1)
            extras.ajii = this.ReadFlaggedString(ref offset, (int)firstLength);
        if (secondLength != -1)
            extras.ajij = this.ReadFlaggedString(ref offset, (int)secondLength);
        if (thirdLength != -1)
            extras.ajik = this.ReadFlaggedString(ref offset, (int)thirdLength);
        if (fourthLength != -1)
            extras.ajio = this.ReadFlaggedString(ref offset, (int)fourthLength);
        if (fifthLength != -1)
            extras.ajip = this.ReadFlaggedString(ref offset, (int)fifthLength);
        if (sixthLength != -1)
            extras.ajiq = this.ReadFlaggedString(ref offset, (int)sixthLength);
        // When both counts are zero, no trailing records are collected.
        if (extras.ajih + extras.ajil == 0)
            return;
        ArrayList records = new ArrayList();
        extras.ajis = records;
        while (true)
        {
            this.recordType = this.reader.ReadUInt16(this.headerBuffer);
            // A 251 record starts a rule chain handled by ReadFormatRule, which leaves the stream
            // at the next unconsumed type.
            if (this.recordType == 251)
            {
                this.ReadFormatRule();
                continue;
            }
            // 2050 also ends collection, so that Parse can send it to ReadTagRecord; the other
            // three types end the view entirely.
            if (this.recordType == 10 || this.recordType == 176 || this.recordType == 574 || this.recordType == 2050)
                break;
            this.ReadContinuedRecord();
            records.Add((object)this.recordData);
        }
        this.reader.SeekRelative(-2);
    }

    /// <summary>
    /// Creates and registers the field before reading its record. It links the cache entry with the
    /// field's index when a cache is attached and the index is in range, reads the axis, name and
    /// item records, then an optional 256 format record.
    /// </summary>
    private void ReadField()
    {
        CellStyle2 field = new CellStyle2(this.worksheet.eqd());
        field.oor = this.worksheet;
        field.ooz = this.worksheet.eqd().anwf();
        if (this.worksheet.enb != null && this.worksheet.enb.ajkv != null && field.ooz < this.worksheet.enb.ajkv.Count)
            field.oon = (SharedFormulaRecord)this.worksheet.enb.ajkv[this.worksheet.eqd().anwf()];
        this.worksheet.eqd().anwj(field);
        this.ReadRecord();
        BitConverter.ToUInt16(this.recordData, 2);
        field.opl((this.recordData[0] & 8) != 0);
        int axis = this.recordData[0] & 15;
        // The lowest set bit wins, so 0x0A selects Column; bit 3 of that same byte also turned opl
        // on above.
        if ((axis & 1) != 0)
            field.oos = AxisKind2.Row;
        else if ((axis & 2) != 0)
            field.oos = AxisKind2.Column;
        else if ((axis & 4) != 0)
            field.oos = AxisKind2.Page;
        else if ((axis & 8) != 0)
            field.oos = AxisKind2.Data;
        field.ooi.aqem = BitConverter.ToUInt16(this.recordData, 4);
        int itemCount = BitConverter.ToUInt16(this.recordData, 6);
        ushort nameLength = BitConverter.ToUInt16(this.recordData, 8);
        // 65535 means the field has no name; otherwise a flag byte at 10 picks UTF-16 or ASCII
        // text starting at 11.
        if (nameLength != 65535)
        {
            if (this.recordData[10] != 0)
                field.ooi.aqen = Encoding.Unicode.GetString(this.recordData, 11, nameLength * 2);
            else
                field.ooi.aqen = Encoding.ASCII.GetString(this.recordData, 11, (int)nameLength);
        }
        // Up to itemCount 178 records are read; a different type ends the items early and is left
        // for the next reader.
        for (int index = 0; index < itemCount; index++)
        {
            this.recordType = this.reader.ReadUInt16(this.headerBuffer);
            if (this.recordType != 178)
            {
                this.reader.SeekRelative(-2);
                break;
            }
            this.ReadRecord();
            // Records with a non-zero first byte count toward itemCount but create no item.
            if (this.recordData[0] != 0)
                continue;
            ValueCell item = new ValueCell(field.opc());
            field.opc().ooe(item);
            item.Flags = BitConverter.ToUInt16(this.recordData, 2);
            item.SetIndex((int)BitConverter.ToUInt16(this.recordData, 4));
            ushort itemNameLength = BitConverter.ToUInt16(this.recordData, 6);
            // An item with name length 65535 keeps its flags and index but no text.
            if (itemNameLength == 65535)
                continue;
            if (this.recordData[8] != 0)
                item.Text = Encoding.Unicode.GetString(this.recordData, 9, itemNameLength * 2);
            else
                item.Text = Encoding.ASCII.GetString(this.recordData, 9, (int)itemNameLength);
        }
        this.recordType = this.reader.ReadUInt16(this.headerBuffer);
        if (this.recordType != 256)
        {
            this.reader.SeekRelative(-2);
            return;
        }
        this.ReadRecord();
        CellFormat7 format = field.ooj;
        format.Flags = BitConverter.ToUInt16(this.recordData, 0);
        format.HorizontalAlign = this.recordData[2];
        format.IndentLevel = this.recordData[3];
        format.ParentId = BitConverter.ToInt16(this.recordData, 4);
        format.StyleId = BitConverter.ToInt16(this.recordData, 6);
        format.FontId = BitConverter.ToInt16(this.recordData, 8);
        // The format name is looked up through the workbook using the FontId just read.
        format.FormatName = this.workbook.rcx((int)format.FontId);
        if (this.recordData.Length <= 10)
            return;
        int formatLength = BitConverter.ToInt16(this.recordData, 10);
        if (formatLength == -1)
            return;
        // When the payload is too short to hold formatLength single bytes after offset 21, the
        // text is read as UTF-16 from offset 20 instead and no substitution follows.
        if (formatLength + 21 > this.recordData.Length)
        {
            format.NumberFormat = Encoding.Unicode.GetString(this.recordData, 20, formatLength * 2);
            return;
        }
        byte[] buffer = new byte[2 * formatLength];
        for (int index = 0; index < formatLength; index++)
            buffer[2 * index] = this.recordData[21 + index];
        format.NumberFormat = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
        // A leading '?' is replaced by the field's name; for example, the name "Sales" with "?
        // total" gives "Sales total".
        if (format.NumberFormat.Length > 0 && format.NumberFormat[0] == '?')
            format.NumberFormat = field.ooi.aqen + format.NumberFormat.Substring(1);
    }

    /// <summary>
    /// Index 0 returns null without searching; otherwise it returns the text of the first rfd()
    /// entry with that Index, which may be null, or null when none matches.
    /// </summary>
    private string FindStringText(int index)
    {
        if (index == 0)
            return null;
        foreach (StringRecord6 entry in this.workbook.rfd())
        {
            if (entry.Index == index)
                return entry.Text;
        }
        return null;
    }

    private void ReadRecord()
    {
        // The sheet parser reads the payload; recordData and recordVersion are then replaced, so
        // callers must finish with the previous payload first.
        this.sheetParser.ReadPayload(this.reader);
        this.recordData = this.sheetParser.GetData();
        this.recordVersion = this.sheetParser.GetVersion();
    }

    private void ReadContinuedRecord()
    {
        // Passes on the type already taken from the stream, because here the type is read before
        // the record is known to be kept as a whole payload.
        this.sheetParser.WriteRecordHeader(this.reader, (int)this.recordType);
        this.recordData = this.sheetParser.GetData();
    }
}
