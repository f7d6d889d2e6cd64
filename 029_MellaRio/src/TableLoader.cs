/*
 * Fills a pivot cache's item store from a stream of binary records, each led by a variable-length
 * type number. ReadRecords loops until record 194. Record 193 builds a CellBlock sized from
 * MaxItemIndex and FieldCount and sets its flags. Record 34 starts a new row for the typed value
 * records, and record 33 hands a whole row to ReadItemRow. Two row counters are kept apart: the
 * local row in ReadRecords, moved by record 34, and the rowIndex field, moved by record 33.
 * HasCell checks both before a value is stored.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableLoader
{

    private WorkbookPackageReader packageReader;
    private Workbook2 workbook;
    private RecordTable6 recordTable;
    private RecordIndex recordIndex;
    private PivotCache2 pivotCache;
    private ReferenceCollection references;


    private int recordType;


    /// <summary>
    /// Payload of the most recent record read through ReadPrefixedBytes, reused by each case and by
    /// ReadItemRow.
    /// </summary>
    private byte[] buffer;


    private int length;


    private string name;

    private BinaryBufferReader reader;


    /// <summary>
    /// Row written by ReadItemRow; it advances once per record 33 and never resets, so it counts
    /// item rows across the whole stream.
    /// </summary>
    private int rowIndex;

    internal TableLoader(WorkbookPackageReader packageReader, RecordIndex recordIndex, PivotCache2 pivotCache, string name, RecordTable6 recordTable)
    {
        this.packageReader = packageReader;
        this.recordIndex = recordIndex;
        this.name = name;
        // The pivot cache collection is taken from the workbook's sheets before the workbook
        // itself is stored, so recordIndex.Context must already be set.
        this.references = recordIndex.Context.Sheets().PivotCaches();
        this.pivotCache = pivotCache;
        this.workbook = recordIndex.Context;
        this.recordTable = recordTable;
    }

    /// <summary>
    /// Reads records until type 194. Each value record fills the cell at (row, column) and moves
    /// column right only when HasCell accepts the position. Its payload is read either way, so the
    /// stream stays in step even when a value is dropped.
    /// </summary>
    internal void ReadRecords(BinaryBufferReader reader)
    {
        int column = 0;
        this.reader = reader;
        // Starts at -1 so value records seen before the first record 34 fail HasCell's row >= 0
        // test and are not stored.
        int row = -1;
        while (true)
        {
            this.recordType = this.reader.ReadVarInt();
            switch (this.recordType)
            {
                case 20:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    if (this.HasCell(row, column))
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = null;
                        column++;
                    }
                    break;

                case 21:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    // Needs 8 bytes for a double; BitConverter reads them in the machine's byte
                    // order. A shorter payload is consumed but neither stored nor counted as a
                    // column.
                    if (this.HasCell(row, column) && this.buffer.Length >= 8)
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = BitConverter.ToDouble(this.buffer, 0);
                        column++;
                    }
                    break;

                case 22:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    if (this.HasCell(row, column) && this.buffer.Length >= 1)
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = this.buffer[0] != 0;
                        column++;
                    }
                    break;

                case 23:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    if (this.HasCell(row, column) && this.buffer.Length >= 1)
                    {
                        // Only the first-byte codes listed below write the cell. Any other code
                        // leaves the cell as it was, yet column still advances, so later values
                        // keep their positions.
                        switch (this.buffer[0])
                        {
                            case 0:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 7:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 15:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 23:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 29:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 36:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;

                            case 42:
                                ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = RecordTableEnumerator.b("", 0x10);
                                break;
                        }
                        column++;
                    }
                    break;

                case 24:
                    {
                        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                        if (this.HasCell(row, column))
                        {
                            // ReadString takes the offset by reference; it starts at 0 because the
                            // payload holds just this one string.
                            int index = 0;
                            ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = BinaryCodec.ReadString(this.buffer, ref index);
                            column++;
                        }
                        break;
                    }

                case 25:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    if (this.HasCell(row, column) && this.buffer.Length >= 8)
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = BinaryCodec.ReadDate(this.buffer, 0);
                        column++;
                    }
                    break;

                case 26:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    if (this.HasCell(row, column) && this.buffer.Length >= 4)
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = BitConverter.ToInt32(this.buffer, 0);
                        column++;
                    }
                    break;

                case 31:
                    {
                        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                        if (this.HasCell(row, column))
                        {
                            int index = 0;
                            ((object[])this.pivotCache.ItemStoreData.rows[row])[column] = BinaryCodec.ReadString(this.buffer, ref index);
                            column++;
                        }
                        break;
                    }

                case 33:
                    // rowIndex is advanced after the call, so ReadItemRow fills the row the
                    // counter points at now.
                    this.ReadItemRow();
                    this.rowIndex++;
                    break;

                case 34:
                    this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                    // Record 34 begins a new row: its payload is consumed, column returns to 0 and
                    // row moves down one.
                    column = 0;
                    row++;
                    break;

                case 193:
                    {
                        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                        // The value and item-row records index into this block's rows, so it must
                        // come before them; replacing ItemStoreData drops any earlier block.
                        CellBlock block = new CellBlock(this.pivotCache, this.pivotCache.MaxItemIndex, this.pivotCache.FieldCount);
                        this.pivotCache.ItemStoreData = block;
                        block.FillFlags();
                        break;
                    }

                case 194:
                    // The only exit from the loop: one trailing byte is skipped and control
                    // returns to the caller.
                    this.reader.Skip(1L);
                    return;

                case 27:
                case 28:
                case 29:
                case 30:
                case 32:
                default:
                    // Records without a handler carry a length, and skipping that many bytes
                    // leaves the reader at the next type number.
                    this.length = this.reader.ReadVarUInt();
                    this.reader.Skip(this.length);
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes one packed row field by field. Flagged fields hold a 4-byte item index. Unflagged
    /// fields hold an 8-byte double if IsHighlighted, an 8-byte date if IsProtected, or a string
    /// otherwise. For example, with flags [true, false, true] and field 1 highlighted, the payload
    /// is 16 bytes at offsets 0, 4 and 12.
    /// </summary>
    private void ReadItemRow()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        _ = this.pivotCache.ItemStoreData.FlaggedCount;
        int fieldCount = this.pivotCache.FieldCount;
        bool[] flagged = this.pivotCache.ItemStoreData.flagged;
        int offset = 0;
        for (int field = 0; field < fieldCount; field++)
        {
            if (flagged[field])
            {
                // Stops the whole row as soon as fewer than 4 bytes remain. Fields after that
                // point keep their earlier values.
                if (offset < 0 || offset > this.buffer.Length - 4)
                {
                    break;
                }
                int itemIndex = BitConverter.ToInt32(this.buffer, offset);
                // A row or field outside the block is not written, but the 4 bytes are still
                // stepped over so later fields line up.
                if (this.rowIndex < this.pivotCache.ItemStoreData.rows.Count && field < ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex]).Length)
                {
                    ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex])[field] = itemIndex;
                }
                offset += 4;
            }
            else if (field < this.pivotCache.Fields.Count)
            {
                SheetRecord cacheField = (SheetRecord)this.pivotCache.Fields[field];
                if (this.rowIndex < this.pivotCache.ItemStoreData.rows.Count && field < ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex]).Length)
                {
                    if (cacheField.IsHighlighted())
                    {
                        if (offset < 0 || offset > this.buffer.Length - 8)
                        {
                            break;
                        }
                        ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex])[field] = BitConverter.ToDouble(this.buffer, offset);
                        offset += 8;
                    }
                    else if (cacheField.IsProtected())
                    {
                        if (offset < 0 || offset > this.buffer.Length - 8)
                        {
                            break;
                        }
                        ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex])[field] = BinaryCodec.ReadDate(this.buffer, offset);
                        offset += 8;
                    }
                    else
                    {
                        ((object[])this.pivotCache.ItemStoreData.rows[this.rowIndex])[field] = BinaryCodec.ReadString(this.buffer, ref offset);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepts a position only if rowIndex and row both lie inside the row list and column fits
    /// both rows. For example, with 5 rows of length 3, (2, 3) fails and (2, 2) passes while
    /// rowIndex is below 5.
    /// </summary>
    private bool HasCell(int row, int column)
    {
        var rows = this.pivotCache.ItemStoreData.rows;
        return this.rowIndex < rows.Count && column < ((object[])rows[this.rowIndex]).Length
            && row >= 0 && row < rows.Count && column < ((object[])rows[row]).Length;
    }

}
