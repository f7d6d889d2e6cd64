/*
 * Walks a packed buffer of BIFF-style records, where each record is a 16-bit type code, a 16-bit
 * body length and then that many body bytes, so every scan steps by length plus 4. The methods
 * rewrite index codes and string-table indexes inside records, append or insert raw records,
 * gather shared strings and shared formulas, and move row-level settings to and from RowRecord
 * objects. They share dataLength (bytes in use), the dataProvider buffer, the row bounds minOffset
 * and lastIndex, and the HasMultiRkBlank and HasRkBlank flags. Appending writes at dataLength and
 * then advances it, so ReserveCapacity must run before any write.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// File data holder
/// </summary>
internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
    #region Methods

    /// <summary>
    /// Rewrites the code of every record other than Array and String when indexMap has an entry for
    /// it; codes with no entry stay as they are. For example, with map {15→21}, a record holding 15
    /// ends up holding 21 and one holding 16 is untouched. The table's format index is then
    /// remapped by the same lookup.
    /// </summary>
    public void RemapRecordIndexes(Dictionary<int, int> indexMap, int secondaryDataSize)
    {
        int offset, index;
        TBIFFRecord recordType;

        // With an empty buffer the method returns at once, so the format index is not remapped
        // either.
        if (this.dataLength <= 0)
        {
            return;
        }

        offset = 0;

        // Termination relies on SkipRecord returning an offset past the current record.
        while (offset < this.dataLength)
        {
            recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);

            switch (recordType)
            {
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    {
                        throw new NotImplementedException();
                    }
                case TBIFFRecord.Array:
                case TBIFFRecord.String:
                    {
                        break;
                    }
                default:
                    {
                        int oldIndex = this.ReadRecordCode(offset, false);

                        if (indexMap.TryGetValue(oldIndex, out index))
                        {
                            this.WriteRecordCode(offset, (ushort)index);
                        }
                        break;
                    }
            }

            //Move to the next records
            offset = this.SkipRecord(offset);
        }

        // Remapped after the record pass, through the same dictionary, so a missing entry leaves
        // the format index unchanged.
        int formatIndex = this.GetFormatIndex();

        if (indexMap.TryGetValue(formatIndex, out index))
        {
            this.SetFormatIndex((ushort)index);
        }
    }

    /// <summary>
    /// Unlike the dictionary version, every record other than Array and String is rewritten, and
    /// each stored code must be a valid position in indexMap or the lookup throws
    /// IndexOutOfRangeException. For example, indexMap[3] = 7 turns code 3 into 7.
    /// </summary>
    public void RemapRecordIndexesArray(int[] indexMap, int secondaryDataSize)
    {
        int offset, index;
        TBIFFRecord recordType;

        if (this.dataLength <= 0)
        {
            return;
        }

        offset = 0;

        while (offset < this.dataLength)
        {
            recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);

            switch (recordType)
            {
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    {
                        throw new NotImplementedException();
                    }
                case TBIFFRecord.Array:
                case TBIFFRecord.String:
                    {
                        break;
                    }
                default:
                    {
                        index = this.ReadRecordCode(offset, false);
                        index = indexMap[index];
                        this.WriteRecordCode(offset, (ushort)index);
                        break;
                    }
            }

            //Move to the next records
            offset = this.SkipRecord(offset);
        }

        int formatIndex = this.GetFormatIndex();
        // The format index must also lie inside indexMap; the mapped value is cast to ushort, so
        // values above 65535 wrap.
        this.SetFormatIndex((ushort)indexMap[formatIndex]);
    }

    /// <summary>
    /// Sets every record other than Array and String whose code is at least minIndex to the single
    /// value newIndex, without shifting. For example, with minIndex 5 and newIndex 2, codes 5 and 9
    /// both become 2 while code 4 stays.
    /// </summary>
    public void CopyRecordRange(int minIndex, int newIndex)
    {
        int offset = 0;

        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            // The length is read as a signed 16-bit value and drives the step to the next record.
            int length = this.dataProvider.ReadInt16(offset + 2);

            if (recordType != TBIFFRecord.Array && recordType != TBIFFRecord.String)
            {
                int index = this.ReadRecordCode(offset, false);

                if (index >= minIndex)
                {
                    this.WriteRecordCode(offset, (ushort)newIndex);
                }
            }

            offset += length + 4;
        }
    }

    /// <summary>
    /// For each LabelSST record whose string index has an entry in the map, writes the mapped index
    /// back in the version's layout and reports the new index through indexChanged. For example,
    /// map {4→0} turns index 4 into 0 and calls indexChanged(0). A null map throws; an empty map
    /// returns without scanning.
    /// </summary>
    public void ForEachMappedRecord(Dictionary<int, int> secondaryStrings, IndexChangedHandler indexChanged)
    {
        if (secondaryStrings == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetResourceString("LSXLSID_EXPT_NOT_NULL", 13));
        }

        if (secondaryStrings.Count == 0)
        {
            return;
        }

        int offset = 0;
        int index;

        while (offset < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);

            if (record == TBIFFRecord.LabelSST)
            {
                int sstIndex = LabelSstRecord.ReadIndex(this.dataProvider, offset, this.ExcelVersion);

                if (secondaryStrings.TryGetValue(sstIndex, out index))
                {
                    sstIndex = index;
                    LabelSstRecord.WriteIndex(this.dataProvider, offset, sstIndex, this.ExcelVersion);
                    indexChanged(sstIndex);
                }
            }

            offset += length + 4;
        }
    }

    /// <summary>
    /// Appends a header and body: with dataLength 100 and length 10, the code goes at 100, the
    /// length at 102, the body at 104, and dataLength ends at 114. dataLength grows by the declared
    /// length, so it must match what InfillInternalData writes.
    /// </summary>
    public void WriteRecord(short code, short length, BiffRecordRaw data, int extraCapacity)
    {
        this.ReserveCapacity(this.dataLength + 4 + length, extraCapacity);
        this.dataProvider.WriteInt16(this.dataLength, code);
        this.dataLength += 2;

        this.dataProvider.WriteInt16(this.dataLength, length);
        this.dataLength += 2;

        data.InfillInternalData(this.dataProvider, this.dataLength, this.ExcelVersion);
        this.dataLength += length;
    }

    [CLSCompliant(false)]
    public void WriteRawRecord(short code, short length, byte[] data, int extraCapacity)
    {
        this.ReserveCapacity(this.dataLength + 4 + length, extraCapacity);
        this.dataProvider.WriteInt16(this.dataLength, code);
        this.dataLength += 2;

        this.dataProvider.WriteInt16(this.dataLength, length);
        this.dataLength += 2;

        this.dataProvider.WriteBytes(this.dataLength, data, 0, length);
        this.dataLength += length;
    }

    /// <summary>
    /// Appends maxSize bytes with no header of its own, so data must already contain complete
    /// record headers for later scans to stay aligned.
    /// </summary>
    public void WriteBytesRecord(int maxSize, byte[] data, int extraCapacity)
    {
        this.ReserveCapacity(this.dataLength + maxSize, extraCapacity);
        this.dataProvider.WriteBytes(this.dataLength, data, 0, maxSize);
        this.dataLength += maxSize;
    }

    /// <summary>
    /// SeekRecord locates the record position for offset. When that is the last record, it is
    /// removed and the method calls itself with the same arguments, so the search runs again on the
    /// shortened buffer.
    /// </summary>
    public void InsertBytes(int offset, int maxSize, byte[] data, int extraCapacity)
    {
        ReserveCapacity(this.dataLength + maxSize, extraCapacity);

        bool isLastRecord;
        int recordPos = SeekRecord(offset, out isLastRecord);

        if (isLastRecord)
        {
            RemoveRecord(recordPos);
            this.InsertBytes(offset, maxSize, data, extraCapacity);
            return;
        }
        else
        {
            // The tail is moved up by maxSize before the write, so the inserted bytes do not
            // overwrite existing records.
            this.dataProvider.MoveMemory(recordPos + maxSize, recordPos, this.dataLength - recordPos);
            this.dataProvider.WriteBytes(recordPos, data, 0, maxSize);

            this.dataLength += maxSize;
        }
    }

    /// <summary>
    /// Sums 4 plus the store size of each record first, so one reservation covers the whole batch.
    /// For example, two records of 6 and 10 bytes reserve 24 bytes. Each WriteRecord call then
    /// reserves again for its own record.
    /// </summary>
    [CLSCompliant(false)]
    public void WriteRecordArray(BiffRecordRaw[] data, byte[] extraData, bool check, int extraCapacity)
    {
        int i;
        int length = data.Length;
        int summarySize = 0;

        //Count data length
        for (i = 0; i < length; i++)
        {
            BiffRecordRaw record = data[i];
            summarySize += 4 +
                record.GetStoreSize(this.ExcelVersion);
        }

        ReserveCapacity(this.dataLength + summarySize, extraCapacity);

        for (i = 0; i < length; i++)
        {
            BiffRecordRaw record = data[i];
            this.WriteRecord((short)record.RecordCode,
                (short)record.GetStoreSize(this.ExcelVersion),
                record, extraCapacity);
        }
    }

    /// <summary>
    /// Runs only while HasMultiRkBlank is set. ComputeRowOffsets, given template MulBlank and MulRK
    /// records, yields the offsets to rewrite and the extra bytes needed; when that is zero, the
    /// method returns and leaves the flags as they are. Otherwise it grows the buffer and shifts
    /// the records, then clears HasMultiRkBlank, sets HasRkBlank and resets the last row and column
    /// to -1, which leaves work for FlushPendingRecords.
    /// </summary>
    public void FlushBlock(bool shiftExisting, int extraCapacity)
    {
        if (!this.HasMultiRkBlank)
        {
            return;
        }

        MulBlankRecord mulBlank = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        MulRkRecord mulRk = (MulRkRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);
        int extraSize;
        List<int> offsets = this.ComputeRowOffsets(mulBlank, mulRk, out extraSize);

        if (extraSize == 0)
        {
            return;
        }

        this.ReserveCapacity(this.dataLength + extraSize, extraCapacity);
        this.ShiftRecordOffsets(offsets, extraSize, mulBlank, mulRk, shiftExisting);
        this.HasMultiRkBlank = false;
        this.HasRkBlank = true;
        this.LastRowIndex = -1;
        this.LastColIndex = -1;
    }

    /// <summary>
    /// Runs only on a non-empty buffer with HasRkBlank set. ResolveRecordOffset drives the three
    /// callbacks and records in bounds.End how far the result reaches; dataLength is cut to that
    /// value, and bounds.End starts at 0, so the buffer ends up empty if nothing is kept.
    /// </summary>
    public void FlushPendingRecords()
    {
        if (this.dataLength <= 0 || !this.HasRkBlank)
        {
            return;
        }

        IndexBounds bounds = new IndexBounds();
        bounds.End = 0;
        KeySelector copyRange = new KeySelector(this.CopyRecordRange);
        KeySelector emitRange = new KeySelector(this.EmitRecordRange);
        KeySelector copyHeader = new KeySelector(this.CopyRecordHeader);
        this.ResolveRecordOffset(copyRange, emitRange, copyHeader, bounds);
        this.dataLength = bounds.End;
        this.HasRkBlank = false;
    }

    /// <summary>
    /// Reads each 32-bit header with the type in the low half and the length in the high half. It
    /// counts LabelSST indexes into primaryStrings, parses SharedFormula2 records into
    /// sharedFormulas under the cell key of the last Formula record seen and notes their offsets,
    /// and sets the multi-RK/blank option when MulRK or MulBlank appear.
    /// </summary>
    public bool ReadCellRecords(SSTDictionary primaryStrings, ref Dictionary<long, SharedFormulaRecord2> sharedFormulas)
    {
        if (primaryStrings == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetResourceString("LSXLSID_EXPT_NOT_NULL", 19));
        }

        int count, column, row;
        List<int> strs;
        int len;
        bool result;

        column = -1;
        row = -1;
        count = 0;
        strs = new List<int>();
        result = true;

        while (count < this.dataLength)
        {
            // The right shift is signed, so a length field above 0x7FFF is negative and can move
            // count below zero; the scan then stops and the method returns false.
            if (count < 0)
            {
                result = false;
                break;
            }

            int header = this.dataProvider.ReadInt32(count);
            TBIFFRecord recordType = (TBIFFRecord)(header & 0xFFFF);
            len = header >> 16;

            switch (recordType)
            {
                case TBIFFRecord.LabelSST:
                    int sstIndex = this.dataProvider.ReadInt32(count + 6 + 4);
                    primaryStrings.AddIncrease(sstIndex);
                    break;
                case TBIFFRecord.SharedFormula2:
                    strs.Add(count);

                    // The dictionary is created only when a shared formula is found, so the caller
                    // gets null back when there are none.
                    if (sharedFormulas == null)
                    {
                        sharedFormulas = new Dictionary<long, SharedFormulaRecord2>();
                    }

                    SharedFormulaRecord2 formula = (SharedFormulaRecord2)RecordFactory.ParseRecord(this.dataProvider, count, this.ExcelVersion);
                    // Dictionary.Add throws ArgumentException when two shared formulas map to the
                    // same key. Before any Formula record the key is built from row and column -1.
                    sharedFormulas.Add(CellKeyHelper.GetCellKey(row, column), formula);
                    break;
                case TBIFFRecord.Formula:
                    column = this.ReadXfIndex(count);
                    row = this.ReadRowIndex(count);
                    break;
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    this.Options |= StorageOptions.HasMultiRKBlank;
                    break;
            }

            count += len + 4;
        }

        // Removed from the last to the first, so removing one record does not shift the offsets of
        // those still to be removed.
        for (int i = strs.Count - 1; i >= 0; i--)
        {
            this.RemoveRecord(strs[i]);
        }

        return result;
    }

    [CLSCompliant(false)]
    internal void LoadRowInfo(RowRecord row, bool withBounds)
    {
        if (withBounds)
        {
            this.minOffset = row.GetFirstColumn();
            this.lastIndex = row.GetLastColumn();
        }

        this.RowOptionFlags = (RowRecord.OptionFlags)row.GetOptions();
        this.DefaultRowHeight = row.GetHeight();
        this.DefaultXfIndex = row.GetXfIndex();
    }

    [CLSCompliant(false)]
    internal RowRecord CreateRowRecord(XlsWorkbook workbook)
    {
        RowRecord row = (RowRecord)RecordFactory.CreateRecord(TBIFFRecord.Row);
        row.SetFirstColumn((ushort)Math.Max(0, this.minOffset));
        row.SetLastColumn((ushort)Math.Max(0, this.lastIndex));
        row.SetHeight(this.DefaultRowHeight);
        row.SetOptions((int)this.RowOptionFlags);
        row.SetFormatIndex(this.DefaultXfIndex > workbook.MaxXFCount
            ? (ushort)workbook.DefaultXFIndex : this.DefaultXfIndex);

        return row;
    }

    /// <summary>
    /// Column bounds are not copied, and the format index comes through source.GetFormatIndex()
    /// rather than source's field.
    /// </summary>
    public void CopyRowSettings(RecordTableWriter source)
    {
        this.DefaultRowHeight = source.DefaultRowHeight;
        this.RowOptionFlags = source.RowOptionFlags;
        this.DefaultXfIndex = source.GetFormatIndex();
    }

    /// <summary>
    /// Replaces all option flags with ShowOutlineGroups alone, clearing any other bits.
    /// </summary>
    public void SetOutlineFlag()
    {
        this.RowOptionFlags = RowRecord.OptionFlags.ShowOutlineGroups;
    }

    /// <summary>
    /// An empty buffer or a negative minOffset means no bound yet, so first is taken as it is. For
    /// example, minOffset 3, first 1, last 9 and lastIndex 7 give 1 and 9.
    /// </summary>
    public void UpdateRowBounds(int first, int last)
    {
        if (this.dataLength != 0 && this.minOffset >= 0)
        {
            this.minOffset = Math.Min(this.minOffset, first);
        }
        else
        {
            this.minOffset = first;
        }

        this.lastIndex = Math.Max(last, this.lastIndex);
    }

    /// <summary>
    /// Does nothing when the header size already matches. A size of 4 rebuilds the table and 8
    /// compacts it; any other size throws before the version is changed.
    /// </summary>
    public void SetVersionRange(int headerSize, int extraCapacity, ExcelVersion version)
    {
        if (this.GetHeaderSize() == headerSize)
        {
            return;
        }

        switch (headerSize)
        {
            case 4:
                this.RebuildRecordTable();
                break;
            case 8:
                this.CompactRecordTable(extraCapacity);
                break;
            default:
                throw new NotSupportedException();
        }

        this.excelVersion = version;
    }

    /// <summary>
    /// int.MinValue marks a record that was not found; isExtended from FindRecord tells
    /// ReadRecordCode which layout to read.
    /// </summary>
    public int ResolveCellIndex(int index)
    {
        bool found, isExtended;
        int offset = this.FindRecord(index, out found, out isExtended, true);

        if (!found)
        {
            return int.MinValue;
        }

        return this.ReadRecordCode(offset, isExtended);
    }

    /// <summary>
    /// Reads each LabelSST index in the layout of the current version and counts it into
    /// primaryStrings.
    /// </summary>
    public void CollectSharedStrings(SSTDictionary primaryStrings)
    {
        int offset = 0;

        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);

            if (recordType == TBIFFRecord.LabelSST)
            {
                int sstIndex = LabelSstRecord.ReadIndex(this.dataProvider, offset, this.ExcelVersion);
                primaryStrings.AddIncrease(sstIndex);
            }

            offset += length + 4;
        }
    }

    /// <summary>
    /// 97-2003 rebuilds the table, 2007 through 2016 compact it, and other values throw before
    /// excelVersion is updated.
    /// </summary>
    public void SetWorkbookVersion(ExcelVersion version, int extraCapacity)
    {
        if (this.ExcelVersion == version)
        {
            return;
        }

        switch (version)
        {
            case ExcelVersion.Version97to2003:
                this.RebuildRecordTable();
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                this.CompactRecordTable(extraCapacity);
                break;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetResourceString("", 4));
        }

        this.excelVersion = version;
    }

    /// <summary>
    /// Resets both bounds to -1, then widens them with the index of each record other than Array
    /// and String.
    /// </summary>
    private void ScanRowBlocks()
    {
        this.minOffset = -1;
        this.lastIndex = -1;
        int pos = 0;

        while (pos < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(pos);
            int length = this.dataProvider.ReadInt16(pos + 2);
            int index = this.ReadRowIndex(pos);

            if (recordType != TBIFFRecord.Array && recordType != TBIFFRecord.String)
            {
                this.ExpandBounds(index);

                if (recordType == TBIFFRecord.MulRK || recordType == TBIFFRecord.MulBlank)
                {
                    // For MulRK and MulBlank, the last two bytes of the record also widen the
                    // bounds; a record at 20 with length 18 gives 20 + 18 + 4 - 2 = 40.
                    int lastIndexInRecord = this.dataProvider.ReadInt16(pos + length + 4 - 2);
                    this.ExpandBounds(lastIndexInRecord);
                }
            }

            //Move to the next records
            pos += length + 4;
        }
    }

    /// <summary>
    /// The length is read before the handler runs, so the step to the next record uses the length
    /// as it was before the call.
    /// </summary>
    public void ForEachRecord(RecordHandler handler, object state)
    {
        int pos = 0;

        while (pos < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(pos);
            int length = this.dataProvider.ReadInt16(pos + 2);
            handler(recordType, pos, state);

            //Move to the next records
            pos += length + 4;
        }
    }

    #endregion
}
