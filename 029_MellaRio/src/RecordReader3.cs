/*
 * Reads one sheet's label records until end type 629, building cells on the sheet. Records of type
 * 632 append strings to a list. Type 635 appends a cell at a region's first corner and gives it
 * the string chosen by index. Type 637 resolves entries into the format of the cell from the
 * latest 635. Other types are skipped by length.
 */
using System;
using System.Collections;

internal class RecordReader3
{
    private WorkbookPackageReader packageReader;
    private Workbook2 workbook;
    private RecordIndex recordIndex;
    private BinaryBufferReader reader;
    private int recordType;
    private byte[] buffer;
    private int recordLength;
    /// <summary>
    /// The list is created once, in the constructor, and ReadRecords never clears it, so indexes in
    /// later calls count strings from earlier calls too.
    /// </summary>
    private ArrayList strings;
    private ItemIndex index;
    private Worksheet2 sheet;

    internal RecordReader3(WorkbookPackageReader packageReader)
    {
        this.packageReader = packageReader;
        this.workbook = packageReader.Workbook;
        this.recordIndex = packageReader.Model;
        this.strings = new ArrayList();
    }

    internal void ReadRecords(ItemIndex index, BinaryBufferReader reader)
    {
        this.reader = reader;
        this.index = index;
        this.sheet = index.Schema;
        CellEntry2 entry = null;
        while (true)
        {
            this.recordType = this.reader.ReadVarInt();
            int type = this.recordType;
            switch (type)
            {
            case 629:
                this.reader.Skip(1L);
                return;
            case 632:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                string text = BinaryCodec.ReadSizedString(this.buffer, 0);
                this.strings.Add(text);
                break;
            case 635:
            {
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                int stringIndex = BitConverter.ToInt32(this.buffer, 0);
                RangeBounds bounds = BinaryCodec.ReadRegion(this.buffer, 4);
                // Only the region's first corner places the cell; the cell is added even when its
                // string index is invalid.
                int position = this.sheet.Rows().AppendCell(bounds.FirstX, bounds.FirstY);
                entry = this.sheet.Rows().GetEntry(position);
                // An index that is negative or not yet collected leaves the label unset, and no
                // error is raised.
                if (stringIndex < this.strings.Count && stringIndex >= 0)
                {
                    entry.Label = (string)this.strings[stringIndex];
                }
                break;
            }
            case 637:
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                // Uses the cell from the most recent 635, so a 637 must follow one in the stream.
                BinaryCodec.ResolveEntries(this.workbook.Sheets(), this.recordIndex.Pending, entry.Format, this.buffer, 0);
                break;
            default:
                this.recordLength = this.reader.ReadVarUInt();
                this.reader.Skip(this.recordLength);
                break;
            }
        }
    }
}
