/*
 * Reads a chart sheet's binary part into the sheet and its item index. Each record starts with a
 * var-int type. The main loop dispatches on that type until end record 130, and record types it
 * does not handle are skipped by their var-uint length. The helper readers share the reader,
 * buffer and recordType fields. They depend on ReadObjects having set the sheet and the reader
 * first. The auto-filter helper runs its own nested loop over the same stream.
 */
using System;

internal class ObjectReader
{
    private Workbook2 workbook;
    private WorkbookPackageReader packageReader;
    private BinaryBufferReader reader;
    private Worksheet2 sheet;
    private ItemIndex index;
    private RecordIndex recordIndex;
    /// <summary>
    /// These three fields are scratch state, overwritten by every record; any helper may replace
    /// the buffer.
    /// </summary>
    private int recordType;
    private byte[] buffer;
    private int recordLength;
    private bool printerSettingsSkipped;
    private bool firstPageNumberUsed;
    private Allocator allocator;

    internal ObjectReader(WorkbookPackageReader packageReader)
    {
        this.packageReader = packageReader;
        this.workbook = packageReader.Workbook;
        this.recordIndex = packageReader.Model;
    }

    internal void ReadObjects(ItemIndex index, BinaryBufferReader reader)
    {
        this.index = index;
        this.sheet = index.Schema;
        this.allocator = this.sheet.Context();
        // Runs before the loop, so the sheet is marked a chart sheet and has its chart context even when
        // the part holds no records.
        this.sheet.SetPrintMode(BoundSheetType.Chart);
        this.sheet.Children().Add(new SheetContext(this.sheet));
        this.reader = reader;
        while (true)
        {
            // Each handled case must consume its own payload, or the next var-int type is read
            // from the middle of a record.
            this.recordType = this.reader.ReadVarInt();
            switch (this.recordType)
            {
            case 130:
                // Skips the single byte that follows the end type, leaving the reader just past
                // this part.
                this.reader.Skip(1L);
                return;
            case 139:
                this.ReadAutoFilter();
                break;
            case 476:
                this.ReadMargins();
                break;
            case 479:
                this.ReadHeaderFooter();
                break;
            case 550:
                // Records 550, 551, 552 and 562 each carry a sized string at offset 0. That string
                // is stored as-is on the index, and a repeated record overwrites the earlier
                // value.
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                index.Extension = BinaryCodec.ReadSizedString(this.buffer, 0);
                break;
            case 551:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                index.Prefix = BinaryCodec.ReadSizedString(this.buffer, 0);
                break;
            case 552:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                index.Suffix = BinaryCodec.ReadSizedString(this.buffer, 0);
                break;
            case 562:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                index.Directory = BinaryCodec.ReadSizedString(this.buffer, 0);
                break;
            case 651:
                this.ReadTabInfo();
                break;
            case 652:
                this.ReadPrintOptions();
                break;
            case 669:
                this.ReadSheetFlags();
                break;
            default:
                // An unhandled record is stepped over by its length, so new record types do not
                // break the loop.
                this.recordLength = this.reader.ReadVarUInt();
                this.reader.Skip(this.recordLength);
                break;
            }
        }
    }

    private void ReadTabInfo()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        bool isAutomatic = false;
        // The color is read at offset 2 and applied only when it is neither automatic nor a system
        // color. The tab name at offset 10 is read in every case.
        ColorValue2 color = SheetRecordReader.ReadBoxedValue(this.buffer, 2, out isAutomatic);
        if (!isAutomatic && !color.IsSystem())
        {
            this.sheet.SetTabColor(color.ResolveColor(this.workbook));
        }
        this.sheet.SetTabName(BinaryCodec.ReadSizedString(this.buffer, 10));
    }

    private void ReadAutoFilter()
    {
        // Called after the begin type 139. It skips one byte, then reads nested records until 142.
        // The writer emits 140 after 142, so 140 reaches the outer loop and is skipped there as
        // unknown.
        this.reader.Skip(1L);
        EntryList7 filter = new EntryList7(this.sheet);
        this.sheet.SetAutoFilter(filter);
        while (true)
        {
            this.recordType = this.reader.ReadVarInt();
            switch (this.recordType)
            {
            case 141:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                // Bit 0 of the first byte sets the merged state, and the int at offset 2 is the
                // direction.
                this.sheet.SetMerged((this.buffer[0] & 1) != 0);
                this.sheet.SetDirection(BitConverter.ToInt32(this.buffer, 2));
                break;
            case 142:
                this.reader.Skip(1L);
                return;
            default:
                this.recordLength = this.reader.ReadVarUInt();
                this.reader.Skip(this.recordLength);
                break;
            }
        }
    }

    private void ReadSheetFlags()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        EntryRecord format = this.sheet.Format();
        // The checksum is the ushort at offset 0. The visible and enabled flags are true when
        // bytes 2 and 6 are zero.
        format.SetChecksum(BitConverter.ToUInt16(this.buffer, 0));
        format.SetIsVisibleFlag(this.buffer[2] == 0);
        format.SetIsEnabled(this.buffer[6] == 0);
    }

    private void ReadMargins()
    {
        // The payload holds six 8-byte doubles in a fixed order, at offsets 0, 8, 16, 24, 32 and
        // 40.
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        PageSetup2 setup = this.sheet.ActiveCell();
        setup.LeftMargin(BitConverter.ToDouble(this.buffer, 0));
        setup.RightMargin(BitConverter.ToDouble(this.buffer, 8));
        setup.TopMargin(BitConverter.ToDouble(this.buffer, 16));
        setup.BottomMargin(BitConverter.ToDouble(this.buffer, 24));
        setup.HeaderMargin(BitConverter.ToDouble(this.buffer, 32));
        setup.FooterMargin(BitConverter.ToDouble(this.buffer, 40));
    }

    private void ReadPrintOptions()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        PageSetup2 setup = this.sheet.ActiveCell();
        // Byte 18 holds the option bits. If bit 2 is set, paper size, zoom, copies and orientation
        // are left unchanged, and bit 8 additionally keeps the orientation. For example, byte 18 =
        // 0x11 reads the paper fields, sets landscape, reads the first page number and turns
        // automatic numbering off.
        if ((this.buffer[18] & 2) == 0)
        {
            setup.PaperSize((PaperSize3)BitConverter.ToInt32(this.buffer, 0));
            setup.SetZoom(BitConverter.ToInt32(this.buffer, 4));
            setup.Copies = BitConverter.ToInt32(this.buffer, 8);
            if ((this.buffer[18] & 8) == 0)
            {
                setup.Orientation((this.buffer[18] & 1) != 0 ? FlagKind.Landscape : FlagKind.Portrait);
            }
        }
        if ((this.buffer[18] & 16) != 0)
        {
            setup.FirstPageNumber(BitConverter.ToInt16(this.buffer, 16));
            setup.AutoFirstPageNumber = false;
        }
        // The black-and-white bit (4) and the draft bit (32) are applied whatever the other bits
        // are.
        setup.BlackAndWhite((this.buffer[18] & 4) != 0);
        setup.Draft((this.buffer[18] & 32) != 0);
    }

    private void ReadHeaderFooter()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        PageSetup2 setup = this.sheet.ActiveCell();
        // Byte 0 holds the flags, and the strings start at offset 2. The six calls share the
        // offset, so their order must match the record layout: header, footer, even-page pair,
        // first-page pair.
        setup.HeaderFooterFlags = this.buffer[0];
        int offset = 2;
        this.ReadSections(ref offset, (i, s) => setup.SetHeader(i, s));
        this.ReadSections(ref offset, (i, s) => setup.SetFooter(i, s));
        this.ReadSections(ref offset, (i, s) => setup.SetEvenPageHeader(i, s));
        this.ReadSections(ref offset, (i, s) => setup.SetEvenPageFooter(i, s));
        this.ReadSections(ref offset, (i, s) => setup.SetFirstPageHeader(i, s));
        this.ReadSections(ref offset, (i, s) => setup.SetFirstPageFooter(i, s));
    }

    private void ReadSections(ref int offset, Action<int, string> apply)
    {
        // ReadString advances the offset even when the text is null or empty, so the later strings
        // stay aligned while this setter is not called.
        string text = BinaryCodec.ReadString(this.buffer, ref offset);
        if (text == null || text == "")
        {
            return;
        }
        // Index i is the section position; null sections are passed over but keep their position.
        string[] parts = StringSplitter.SplitSections(text);
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] != null)
            {
                apply(i, parts[i]);
            }
        }
    }
}
