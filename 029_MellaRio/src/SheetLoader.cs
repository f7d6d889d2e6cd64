/*
 * Reads a binary workbook record stream. ReadSheet reads a variable-length record type, hands
 * known types to handlers, skips unknown ones by their length, and stops at type 132. Each handler
 * loads its payload into the shared buffer through ReadPrefixedBytes and parses fields at fixed or
 * advancing byte offsets into the sheets context, the package model or individual sheets. The
 * styles, sheet-properties and externals sections run their own inner loops until their closing
 * record, and they throw CriteriaException on records that do not belong there. Every handler
 * reads from the stream field that ReadSheet sets.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;

internal class SheetLoader
{
    private Workbook2 workbook;
    private WorkbookContext context;
    /// <summary>
    /// The nested loops overwrite this value too, which is harmless because ReadSheet reads a new
    /// type on each pass.
    /// </summary>
    private int recordType;
    private int recordLength;
    /// <summary>
    /// Holds the payload of the record read most recently; each handler replaces it, so its
    /// contents are only valid inside the handler that filled it.
    /// </summary>
    private byte[] buffer;
    private WorkbookPackageReader packageReader;
    private BinaryBufferReader stream;
    private RecordTable6 table;
    internal SheetLoader(WorkbookPackageReader reader)
    {
        this.packageReader = reader;
        this.workbook = reader.Workbook;
        // Captured once here; several handlers call Sheets() again instead of using this field.
        this.context = this.workbook.Sheets();
    }
    /// <summary>
    /// Returns only on record 132; otherwise it loops until a handler or the stream throws.
    /// </summary>
    internal void ReadSheet(BinaryBufferReader reader, RecordTable6 partTable)
    {
        this.table = partTable;
        this.stream = reader;
        while (true)
        {
            this.recordType = this.stream.ReadVarInt();
            switch (this.recordType)
            {
                case 135:
                    this.ReadSheetProperties();
                    break;
                case 549:
                    this.ReadRegionRecord();
                    break;
                case 39:
                    this.ReadDefinedName();
                    break;
                case 143:
                    this.ReadStyles();
                    break;
                case 353:
                    this.ReadExternals();
                    break;
                case 153:
                    this.ReadCellFormat();
                    break;
                case 386:
                    this.ReadLookupEntry();
                    break;
                case 534:
                    this.ReadWorkbookFlags();
                    break;
                case 132:
                    // Skips the single byte that follows the end type, leaving the stream just
                    // past it.
                    this.stream.Skip(1L);
                    return;
                default:
                    // Unknown records are skipped by their unsigned length; a zero length needs no
                    // skip.
                    this.recordLength = this.stream.ReadVarUInt();
                    if (this.recordLength != 0)
                    {
                        this.stream.Skip(this.recordLength);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Payload bytes 0-1 are a UInt16 passed to SetProtectionPassword, bytes 2-3 are not read, and
    /// byte 4 holds the flags, so at least five bytes are required. For example, byte 4 = 0x02
    /// locks windows but not structure.
    /// </summary>
    private void ReadWorkbookFlags()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        WorkbookContext sheets = this.workbook.Sheets();
        sheets.SetProtectionPassword(BitConverter.ToUInt16(this.buffer, 0));
        bool first = (this.buffer[4] & 1) != 0;
        bool second = (this.buffer[4] & 2) != 0;
        sheets.SetStructureLocked(first);
        sheets.SetWindowsLocked(second);
    }
    /// <summary>
    /// The target name read at offset 4 must already be a key in the model's lookup table;
    /// otherwise loading stops with an exception before anything is added.
    /// </summary>
    private void ReadLookupEntry()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        LookupEntry entry = new LookupEntry();
        int kind = BitConverter.ToInt32(this.buffer, 0);
        entry.Name = EnumTextConverter2.ToInvariantString(kind);
        int num = 4;
        string text = BinaryCodec.ReadString(this.buffer, ref num);
        Hashtable hashtable = this.packageReader.Model.GetLookup();
        if (!hashtable.ContainsKey(text))
        {
            throw new CriteriaException(StatusCode.InvalidFormat, "Cannot find the bookmark " + text + "!");
        }
        entry.Target = text;
        this.packageReader.Model.Items.Add(entry);
    }
    private void ReadRegionRecord()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        // The whole payload is decoded as one region starting at offset 0.
        this.context.rfz(BinaryCodec.ReadRegion(this.buffer, 0));
    }
    /// <summary>
    /// Layout: Int32 flags at 0 (truncated to ushort), mode byte at 4, Int32 index at 5, name
    /// string at 9, two length-prefixed blocks, a note string, and four optional strings.
    /// </summary>
    private void ReadDefinedName()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        CellRecord record = new CellRecord(this.context);
        record.Flags = (ushort)BitConverter.ToInt32(this.buffer, 0);
        record.Mode = this.buffer[4];
        // Stored value plus one, so a stored -1 becomes 0 and is ignored by the sheet checks
        // below, while a stored 0 becomes 1 and maps to sheet position 0.
        record.Index(BitConverter.ToInt32(this.buffer, 5) + 1);
        int num = 9;
        // A nonzero Alignment sends the string to Caption and also skips the print-setup handling
        // at the end.
        if (record.Alignment != 0)
        {
            record.Caption(BinaryCodec.ReadString(this.buffer, ref num));
        }
        else
        {
            record.SetTextAndKind(BinaryCodec.ReadString(this.buffer, ref num));
        }
        int num2 = BitConverter.ToInt32(this.buffer, num);
        // The first block length must leave room for both 4-byte length fields; for example, with
        // a 40-byte payload and num at 15, num2 may be at most 17.
        if (num2 < 0 || num2 > this.buffer.Length - num - 8)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, "Invalid defined name record!");
        }
        int num3 = BitConverter.ToInt32(this.buffer, num + 4 + num2);
        // The second length may use only what remains; with num2 = 10 in that example, num3 may be
        // at most 7. Together the two checks keep the copy below in range.
        if (num3 < 0 || num3 > this.buffer.Length - num - 8 - num2)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, "Invalid defined name record!");
        }
        // The copied block keeps both length fields, so it spans num2 + 8 + num3 bytes.
        record.Data(new byte[num2 + 8 + num3]);
        Array.Copy(this.buffer, num, record.Data(), 0, num2 + 8 + num3);
        num += num2 + 8 + num3;
        record.Note(BinaryCodec.ReadString(this.buffer, ref num));
        // The four extra strings are present only when the record is protected and not locked.
        if (record.IsProtected && !record.IsLocked)
        {
            record.Title = BinaryCodec.ReadString(this.buffer, ref num);
            record.Comment = BinaryCodec.ReadString(this.buffer, ref num);
            record.Description = BinaryCodec.ReadString(this.buffer, ref num);
            record.Hint = BinaryCodec.ReadString(this.buffer, ref num);
        }
        // The record is registered with the context before its print settings are applied.
        this.context.rft().ouo(record, false);
        if (record.Alignment != 0)
        {
            return;
        }
        string text = record.Text();
        if (text == null)
        {
            return;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
        {
            // An Index() of zero or less has no sheet to map to, and hidden names are left out.
            if (record.Index() <= 0 || record.IsHidden)
            {
                return;
            }
            // Index() is one-based here, so Index() = 3 updates the sheet at position 2. Only the
            // first output of DispatchNames is used. Clearing IsPrintAreaChanged keeps the value
            // read from the file from counting as a change.
            PageSetup2 pageSetup = this.context.rgm(record.Index() - 1).ActiveCell();
            string sheetName;
            string cellRange;
            FormulaReaderDispatcher.DispatchNames(record, true, out sheetName, out cellRange);
            pageSetup.PrintArea = sheetName;
            pageSetup.IsPrintAreaChanged = false;
        }
        else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
        {
            if (record.Index() <= 0 || record.IsHidden)
            {
                return;
            }
            PageSetup2 pageSetup2 = this.context.rgm(record.Index() - 1).ActiveCell();
            string sheetName2;
            string cellRange2;
            // Called with false; the first output becomes the print title rows and the second the
            // print title columns.
            FormulaReaderDispatcher.DispatchNames(record, false, out sheetName2, out cellRange2);
            pageSetup2.PrintTitleRows(sheetName2);
            pageSetup2.PrintTitleColumns(cellRange2);
            pageSetup2.IsPrintTitlesChanged = false;
        }
    }
    /// <summary>
    /// Opens a one-byte section header and registers the collection before filling it. The book
    /// variable holds the entry added most recently so that 361 records attach to it. If no 357
    /// record appears, a Self entry is appended at the end. For example, records 355, 358 and 354
    /// give External, Same, Self, and rge(2).
    /// </summary>
    private void ReadExternals()
    {
        this.stream.Skip(1L);
        NameCollection names = new NameCollection();
        this.workbook.Sheets().rfo(names);
        Hyperlink3 book = null;
        bool flag = false;
        while (true)
        {
            this.recordType = this.stream.ReadVarInt();
            switch (this.recordType)
            {
                case 354:
                    this.stream.Skip(1L);
                    if (!flag)
                    {
                        book = new Hyperlink3(RecordKind2.Self);
                        names.AddEntry(book);
                        this.context.rge(names.Count - 1);
                    }
                    return;
                case 355:
                    {
                        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
                        string name = BinaryCodec.ReadSizedString(this.buffer, 0);
                        // The sized string at offset 0 is looked up in the model's LookupTable to
                        // find the file path.
                        FilePathInfo info = (FilePathInfo)this.packageReader.Model.LookupTable[name];
                        Hashtable hashtable = null;
                        string s = Path.GetFileName(info.Path);
                        // For Path "links/ext1.bin" the companion part is "_ext1.bin_￥"; it is
                        // read as XML only if the table contains it, otherwise hashtable stays
                        // null. The main part is "_links/ext1.bin".
                        string text = "_" + s + "_" + '￥';
                        if (this.table.fdp(text, false) != -1)
                        {
                            XmlTextReader xmlTextReader = WorkbookPackageReader.OpenPartReader(this.table, text);
                            hashtable = XmlEntryReader.ReadTable(xmlTextReader);
                            xmlTextReader.Close();
                        }
                        string text2 = "_" + info.Path;
                        book = new Hyperlink3(RecordKind2.External);
                        RecordReader2 recordReader = new RecordReader2(this.packageReader, book);
                        recordReader.Read(WorkbookPackageReader.ReadPartBytes(this.table, text2), hashtable);
                        names.AddEntry(book);
                        break;
                    }
                case 357:
                    this.stream.Skip(1L);
                    // Records that a Self entry exists, so the end record does not add a second
                    // one.
                    flag = true;
                    book = new Hyperlink3(RecordKind2.Self);
                    names.AddEntry(book);
                    // The index of the Self entry is recorded through rge.
                    this.context.rge(names.Count - 1);
                    break;
                case 358:
                    this.stream.Skip(1L);
                    book = new Hyperlink3(RecordKind2.Same);
                    names.AddEntry(book);
                    break;
                case 361:
                    {
                        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
                        string text3 = BinaryCodec.ReadSizedString(this.buffer, 0);
                        CellRecord3 cell = new CellRecord3(book);
                        cell.SetText(text3);
                        book.Entries().Add(cell);
                        break;
                    }
                case 362:
                    this.ReadSheetReferences();
                    break;
                case 667:
                    this.stream.Skip(1L);
                    book = new Hyperlink3(RecordKind2.AddIn);
                    names.AddEntry(book);
                    break;
                default:
                    this.recordLength = this.stream.ReadVarUInt();
                    this.stream.Skip(this.recordLength);
                    break;
            }
        }
    }
    private void ReadSheetReferences()
    {
        // Clearing first means only this record's triples remain afterwards.
        this.context.rgr().Clear();
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        int count = BitConverter.ToInt32(this.buffer, 0);
        // Each entry is 12 bytes after a 4-byte count; for example, a 40-byte payload allows at
        // most 3 entries.
        if (count < 0 || count > (this.buffer.Length - 4) / 12)
        {
            throw new CriteriaException(StatusCode.InvalidFormat, "Invalid sheet reference record!");
        }
        for (int i = 0; i < count; i++)
        {
            int num = BitConverter.ToInt32(this.buffer, 4 + i * 12);
            int num2 = BitConverter.ToInt32(this.buffer, 8 + i * 12);
            int num3 = BitConverter.ToInt32(this.buffer, 12 + i * 12);
            // Each Int32 is truncated to ushort.
            this.context.rgr().kly((ushort)num, (ushort)num2, (ushort)num3);
        }
    }
    /// <summary>
    /// Byte 0 bit 0 only ever turns the document flag on. The other bits become "0"/"1" strings, or
    /// "0"-"3" for the two-bit field. The Int32 at 4 is written as decimal, and a nonempty string
    /// at 8 is passed to rgc.
    /// </summary>
    internal void ReadCellFormat()
    {
        ReferenceUpdater updater = this.workbook.adae.glu;
        this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
        if ((this.buffer[0] & 1) != 0)
        {
            this.workbook.Document().xiq(true);
        }
        updater.SuffixText = ((this.buffer[0] & 8) >> 3).ToString();
        // Bits 7-8 of the Int16 at 0; on little-endian hosts bytes 0x80, 0x01 give 0x0180 & 384 =
        // 384, shifted right by 7 to give 3.
        updater.SecondText = ((BitConverter.ToInt16(this.buffer, 0) & 384) >> 7).ToString();
        updater.FirstText = ((this.buffer[1] & 4) >> 2).ToString();
        updater.ThirdText = ((this.buffer[1] & 8) >> 3).ToString();
        updater.PrefixText = BitConverter.ToInt32(this.buffer, 4).ToString();
        int num = 8;
        string text = BinaryCodec.ReadString(this.buffer, ref num);
        if (text.Length > 0)
        {
            this.workbook.Sheets().rgc(text);
        }
    }
    /// <summary>
    /// Accepts only 158 records until 136 closes the section. Each payload has seven Int32 values
    /// at offsets 0-24: five go to Document setters and two to the context. A flag byte at 28
    /// follows, and its bit 1 is not read.
    /// </summary>
    internal void ReadSheetProperties()
    {
        this.stream.Skip(1L);
        while (true)
        {
            this.recordType = this.stream.ReadVarInt();
            if (this.recordType == 136)
            {
                this.stream.Skip(1L);
                return;
            }
            if (this.recordType != 158)
            {
                throw new CriteriaException(StatusCode.InvalidFormat, "Invalid environment of PrintSetup! ");
            }
            this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
            int offset = 0;
            this.context.rgl().Document().xiy(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgl().Document().xkj(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgl().Document().xjb(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgl().Document().xjd(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgl().Document().xjh(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgr(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgj(BitConverter.ToInt32(this.buffer, offset));
            offset += 4;
            this.context.rgl().Document().xjb((this.buffer[offset] & 1) != 0);
            this.context.rgl().Document().xkg((this.buffer[offset] & 4) != 0);
            this.context.rgl().Document().xjp((this.buffer[offset] & 8) != 0);
            this.context.rgl().Document().xjr((this.buffer[offset] & 16) != 0);
            this.context.rgl().Document().xio((this.buffer[offset] & 32) != 0);
        }
    }
    /// <summary>
    /// Only 156 records may appear until 144 closes the section. Each payload has a mode byte at 0,
    /// an Int32 sheet id at 4, then a relation id string and a sheet name string. The index starts
    /// at 0 on every call and keys each ItemIndex by the record's position in the section.
    /// </summary>
    internal void ReadStyles()
    {
        this.stream.Skip(1L);
        this.workbook.Sheets().rhq();
        int index = 0;
        while (true)
        {
            this.recordType = this.stream.ReadVarInt();
            if (this.recordType == 144)
            {
                this.stream.Skip(1L);
                return;
            }
            if (this.recordType != 156)
            {
                throw new CriteriaException(StatusCode.InvalidFormat, "Invalid XF index defined in ROW Record!");
            }
            this.buffer = this.packageReader.ReadPrefixedBytes(this.stream);
            int offset = 4;
            int sheetId = BitConverter.ToInt32(this.buffer, offset);
            offset += 4;
            string relationId = BinaryCodec.ReadString(this.buffer, ref offset);
            string sheetName = BinaryCodec.ReadString(this.buffer, ref offset);
            Worksheet2 sheet = this.workbook.Sheets().rgr(sheetName);
            sheet.Pictures = new WorkbookRecordSet(sheet);
            // Mode values other than 1 and 2 leave the sheet as rgr returned it.
            if (this.buffer[0] == 1)
            {
                sheet.jvd(false, false);
            }
            else if (this.buffer[0] == 2)
            {
                sheet.jvd(false, true);
            }
            RecordIndex owner = null;
            ItemIndex item = new ItemIndex(owner, sheet);
            item.Schema = sheet;
            item.Revision = index;
            item.Name = sheetId.ToString();
            item.Label = relationId;
            this.packageReader.Model.Entries.Add(index, item);
            index++;
        }
    }
}
