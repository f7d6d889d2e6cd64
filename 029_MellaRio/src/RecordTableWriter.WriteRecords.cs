/*
 * Keeps cell records packed back to back in one growable byte buffer, each with a four-byte header
 * of a 16-bit type code and a 16-bit data size, ordered by an index read from the record data.
 * FindRecord scans that buffer for a given index, starting from a cached index and byte position
 * when the request is not before it, and TryAdvanceRecord resolves indexes that fall inside MulRK
 * and MulBlank ranges. WriteRecords and RemoveRecord splice bytes in and out by shifting the tail,
 * while ExpandBounds and UpdateRange keep minOffset and lastIndex, with -1 for empty, in step with
 * the content. Array and String records carry no index of their own and are treated as trailing
 * parts of the record before them.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Handles in-memory stored records.
/// </summary>
internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
    #region Methods
    /// <summary>
    /// Replaces the bytes at the given position with the given records.
    /// </summary>
    /// <param name="position">Byte offset where the records are written.</param>
    /// <param name="oldSize">Number of bytes that are replaced.</param>
    /// <param name="recordsToAdd">Records to write.</param>
    /// <param name="blockSize">Block size used when the buffer grows.</param>
    private void WriteRecords(int position, int oldSize, IList recordsToAdd, int blockSize)
    {
        int totalSize;
        int recToAddCount;

        int i;

        if (recordsToAdd == null)
            throw new ArgumentNullException("recordsToAdd");

        // Each record takes its stored data size plus the 4-byte header; for two records of 10 and
        // 6 bytes totalSize is 24, so replacing 20 bytes gives growth 4.
        totalSize = 0;
        recToAddCount = recordsToAdd.Count;
        for (i = 0; i < recToAddCount; i++)
        {
            BiffRecordRaw r = (BiffRecordRaw)recordsToAdd[i];
            int recSize = r.GetStoreSize(ExcelVersion);

            totalSize += recSize + 4;
        }

        int growth = totalSize - oldSize;
        // Capacity is only grown here, not shrunk, when the new records are smaller than the
        // replaced bytes.
        if (growth > 0)
            ReserveCapacity(growth + dataLength, blockSize);

        // Bytes after the replaced span are moved to start right after the new records before
        // dataLength changes, so the moved length is computed from the old length.
        if (oldSize != totalSize)
        {
            int tailSize = dataLength - position - oldSize;
            if (tailSize > 0)
                dataProvider.MoveMemory(position + totalSize, position + oldSize, tailSize);

            dataLength += totalSize - oldSize;
        }

        // Each header is written here, then the record fills its own data after it at the same
        // position; the position steps by the record's Length plus the header.
        for (i = 0; i < recToAddCount; i++)
        {
            BiffRecordRaw rToCopy = (BiffRecordRaw)recordsToAdd[i];

            dataProvider.WriteInt16(position, (short)rToCopy.TypeCode);
            dataProvider.WriteInt16(position + 2, (short)rToCopy.GetStoreSize(ExcelVersion));
            rToCopy.InfillInternalData(dataProvider, position, ExcelVersion);

            position += rToCopy.Length + 4;
        }
    }

    /// <summary>
    /// Finds the byte position for an index without stepping into a multiple-cell record, so a hit
    /// inside one returns that record's start.
    /// </summary>
    private int SeekRecord(int index, out bool isExists)
    {
        bool isInMulRecord;
        return FindRecord(index, out isExists, out isInMulRecord, false);
    }

    /// <summary>
    /// Returns the byte position of the record holding the index, or of the first record past it
    /// (dataLength when none), with isExists true only on a hit. Returns 0 for an index below
    /// minOffset or an empty buffer.
    /// </summary>
    private int FindRecord(int index, out bool isExists, out bool isInMulRecord, bool advanceInMulRecord)
    {
        int recordPos;
        int recordIndex;

        isExists = false;
        isInMulRecord = false;

        if (index < minOffset)
            return 0;

        if (dataLength <= 0)
            return 0;

        if (index > lastIndex)
        {
            recordPos = dataLength;
            recordIndex = int.MaxValue;
        }
        else
        {
            recordPos = 0;

            // The cache of the last hit (index in LastRowIndex, byte position in LastColIndex) is
            // only a valid start when the requested index is not before it, since the scan runs
            // forward only.
            bool useLastPosition = index >= LastRowIndex && LastRowIndex >= 0;
            // Starting at -4 makes the first step add zero, so the scan examines the start record
            // itself.
            int recordSize = -4;
            bool hasMulRecords = HasMultiRkBlank;

            if (useLastPosition)
            {
                recordPos = LastColIndex;
                recordIndex = LastRowIndex;
            }
            else
                recordIndex = minOffset;

            while (true)
            {
                recordPos += recordSize + 4;

                if (recordPos >= dataLength)
                {
                    recordIndex = int.MaxValue;
                    break;
                }

                // One 8-byte read covers the header and the first four data bytes: bits 0-15 give
                // the type, 16-31 the size, and after shifting by 32 more the low 16 bits are data
                // bytes 2-3, which hold the index for a 4-byte cell header.
                long nextRecordData = dataProvider.ReadInt64(recordPos);
                TBIFFRecord recordType = (TBIFFRecord)(nextRecordData & 0xFFFF);
                nextRecordData >>= 16;
                recordSize = (int)(nextRecordData & 0xFFFF);

                // String and Array records keep the index of the record before them, which was
                // below the request, so the scan steps past them.
                if (recordType != TBIFFRecord.String && recordType != TBIFFRecord.Array)
                {
                    nextRecordData >>= 32;

                    if (GetHeaderSize() != 4)
                        recordIndex = dataProvider.ReadInt32(recordPos + 4 + 4);
                    else
                        recordIndex = (int)(nextRecordData & 0xFFFF);

                    bool isMulRecord = recordType == TBIFFRecord.MulRK || recordType == TBIFFRecord.MulBlank;

                    // For a multiple-cell record whose range covers the index the scan stops
                    // there; recordIndex then holds its first index, so isExists becomes true.
                    if (hasMulRecords && isMulRecord &&
                        TryAdvanceRecord(ref recordPos, recordSize, recordIndex, index, ref isInMulRecord, recordType, advanceInMulRecord))
                        break;
                }

                if (recordIndex >= index)
                    break;
            }
        }

        // The loop stops at the first index not below the request, so this holds for an exact
        // match or a covering multiple-cell record.
        isExists = recordIndex <= index;

        // Hits inside a multiple-cell record skip this cache update; TryAdvanceRecord stores the
        // record start itself when it advances into one.
        if (isExists && !isInMulRecord)
        {
            LastRowIndex = recordIndex;
            LastColIndex = recordPos;
        }

        return recordPos;
    }

    /// <summary>
    /// Returns true when index lies between firstIndex and the last index stored at the record's
    /// end, and with advance set moves recordPos to that item's data.
    /// </summary>
    private bool TryAdvanceRecord(ref int recordPos, int recordSize, int firstIndex, int index, ref bool isInMulRecord, TBIFFRecord recordType, bool advance)
    {
        int headerSize = GetHeaderSize();
        // The last index sits in the final headerSize/2 bytes of the record: 16 bits for a 4-byte
        // header, 32 bits otherwise.
        int lastIndexPos = recordPos + 4 + recordSize - headerSize / 2;
        int endIndex;

        if (headerSize == 4)
            endIndex = dataProvider.ReadInt16(lastIndexPos);
        else
            endIndex = dataProvider.ReadInt32(lastIndexPos);

        if (firstIndex > index)
            return false;

        if (endIndex < index)
            return false;

        isInMulRecord = true;

        // Each MulRK item is 6 bytes and each MulBlank item 2 bytes; with a 4-byte header, first
        // index 3 and index 5 in a MulRK the item starts at recordPos + 4 + 4 + 2 * 6 = recordPos
        // + 20.
        int itemSize = recordType == TBIFFRecord.MulRK ? 6 : 2;

        if (advance)
        {
            LastRowIndex = firstIndex;
            LastColIndex = recordPos;
            int offset = index - firstIndex;
            recordPos = recordPos + 4 + headerSize + offset * itemSize;
        }

        return true;
    }

    /// <summary>
    /// Grows the buffer to a whole number of blocks that holds the given size.
    /// </summary>
    /// <param name="size">Required size.</param>
    /// <param name="blockSize">Block size.</param>
    private void ReserveCapacity(int size, int blockSize)
    {
        // Rounds down to a block boundary and adds one block, so the result is always above size:
        // size 100 with block 64 gives 128, and size 128 gives 192. blockSize must not be zero.
        int reqSize = size / blockSize * blockSize + blockSize;
        dataProvider.EnsureCapacity(reqSize);
    }

    /// <summary>
    /// Extends the stored index range with the given index.
    /// </summary>
    /// <param name="index">Index to include.</param>
    private void ExpandBounds(int index)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException("row", "row");

        // A negative minOffset marks an empty range, so the first index becomes the lower bound
        // directly.
        minOffset = (minOffset >= 0) ? Math.Min(minOffset, index) : index;
        lastIndex = Math.Max(lastIndex, index);
    }

    /// <summary>
    /// Updates the stored index range after a record was set or removed.
    /// </summary>
    /// <param name="index">Index of the changed record.</param>
    /// <param name="record">The new record, or null when it was removed.</param>
    private void UpdateRange(int index, BiffRecord3 record)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException("index", "index");

        // A set record only widens the range, the same way as ExpandBounds.
        if (record != null)
        {
            minOffset = (minOffset >= 0) ? Math.Min(minOffset, index) : index;
            lastIndex = Math.Max(lastIndex, index);
            return;
        }

        // Removing the only index empties the store; removing the lowest one takes the new lower
        // bound from the first record, which needs the removed bytes to be gone already.
        if (index == minOffset)
        {
            if (index == lastIndex)
            {
                minOffset = lastIndex = -1;
                dataLength = 0;
            }
            else
                minOffset = ReadRowIndex(0);

            return;
        }

        // Removing an index strictly inside the range leaves both bounds unchanged.
        if (index != lastIndex)
            return;

        int newLastIndex = -1;
        int curPos = 0;

        // The whole buffer is scanned and the last indexed record wins, relying on ascending
        // order; a multiple-cell record contributes the last index stored at its end.
        while (curPos < dataLength)
        {
            TBIFFRecord curKind = (TBIFFRecord)dataProvider.ReadInt16(curPos);
            int curDataSize = dataProvider.ReadInt16(curPos + 2);

            if (curKind != TBIFFRecord.Array && curKind != TBIFFRecord.String)
            {
                if (curKind == TBIFFRecord.MulBlank || curKind == TBIFFRecord.MulRK)
                    newLastIndex = ReadValueAtEnd(curPos, curDataSize);
                else
                    newLastIndex = ReadRowIndex(curPos);
            }

            curPos += 4 + curDataSize;
        }

        // No indexed record left means the store is reset to empty.
        if (newLastIndex < 0)
        {
            minOffset = -1;
            lastIndex = -1;
            dataLength = 0;
        }
        else
            lastIndex = newLastIndex;
    }

    /// <summary>
    /// Same as FindRecordOffset without the formula position; the trailing String record is still
    /// removed.
    /// </summary>
    private int FindRecordEnd(int index)
    {
        int formulaPos;
        return FindRecordOffset(index, out formulaPos);
    }

    /// <summary>
    /// For a Formula record at the index, returns the position after it and any Array record that
    /// follows, deleting a String record found there so the result points to where it stood.
    /// Returns -1 when the index is out of range, missing, or not a formula.
    /// </summary>
    private int FindRecordOffset(int index, out int formulaPos)
    {
        bool isExists;
        TBIFFRecord recordType;

        formulaPos = -1;

        if (index < minOffset)
            return -1;

        if (index > lastIndex)
            return -1;

        // A hit inside a multiple-cell record returns that record's start, whose type is not
        // Formula, so it yields -1.
        int pos = SeekRecord(index, out isExists);

        if (!isExists)
            return -1;

        recordType = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (recordType != TBIFFRecord.Formula)
            return -1;

        formulaPos = pos;
        pos = SkipRecord(pos);

        if (pos >= dataLength)
            return pos;

        recordType = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (recordType == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);

            if (pos >= dataLength)
                return pos;

            recordType = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }

        if (recordType == TBIFFRecord.String)
            RemoveRecord(pos);

        return pos;
    }

    private void RemoveRecord(int pos)
    {
        // A cached position after the removed record would shift, so the cache is dropped.
        if (pos < LastColIndex)
        {
            LastColIndex = -1;
            LastRowIndex = -1;
        }

        int recordSize = dataProvider.ReadInt16(pos + 2) + 4;
        int tailSize = dataLength - pos - recordSize;

        if (tailSize > 0)
            dataProvider.MoveMemory(pos, pos + recordSize, tailSize);

        dataLength -= recordSize;
    }

    private int SkipRecord(int pos)
    {
        int dataSize = dataProvider.ReadInt16(pos + 2);
        return pos + 4 + dataSize;
    }

    /// <summary>
    /// Gets the byte range of the records between the given indexes.
    /// </summary>
    /// <param name="firstIndex">First index.</param>
    /// <param name="lastIndexToFind">Last index.</param>
    /// <param name="firstFound">First index found.</param>
    /// <param name="lastFound">Last index found.</param>
    /// <returns>Start and end byte offsets.</returns>
    private Point GetBounds(int firstIndex, int lastIndexToFind, out int firstFound, out int lastFound)
    {
        bool isExists;

        firstFound = -1;
        lastFound = -1;

        // An empty store gives Point.Empty with both found indexes -1.
        if (minOffset < 0)
            return Point.Empty;

        // The request is clamped to the stored range, e.g. 2..50 over stored 5..20 becomes 5..20,
        // which is the whole buffer.
        firstIndex = Math.Max(minOffset, firstIndex);
        lastIndexToFind = Math.Min(lastIndex, lastIndexToFind);

        if (firstIndex > lastIndexToFind)
            return Point.Empty;

        if (firstIndex == minOffset && lastIndexToFind == lastIndex)
        {
            firstFound = firstIndex;
            lastFound = lastIndexToFind;
            return new Point(0, dataLength);
        }

        int startPos = SeekRecord(firstIndex, out isExists);

        if (startPos >= dataLength)
            return Point.Empty;

        // The first record at or after the requested index may have a higher index, which is what
        // firstFound reports.
        firstIndex = ReadRowIndex(startPos);
        firstFound = firstIndex;
        lastFound = firstIndex;
        int endPos = startPos;

        // A single index needs only its record and any Array and String records after it.
        if (lastFound == lastIndexToFind)
        {
            endPos = SkipRecordGroup(endPos);
            return new Point(startPos, endPos);
        }

        // Each pass takes one record whose index is within range, records its last index (for a
        // multiple-cell record, its final 16 bits) and then steps over an Array and a String
        // record that follow.
        while (lastFound < lastIndexToFind && endPos < dataLength)
        {
            TBIFFRecord curKind = (TBIFFRecord)dataProvider.ReadInt16(endPos);
            int curDataSize = dataProvider.ReadInt16(endPos + 2);
            int curIndex = ReadRowIndex(endPos);

            // If the first found record lies past the requested end, the result is an empty span
            // at startPos while firstFound still holds its index.
            if (curIndex > lastIndexToFind)
                break;

            endPos += 4 + curDataSize;

            bool isMulRecord = curKind == TBIFFRecord.MulRK || curKind == TBIFFRecord.MulBlank;

            if (isMulRecord)
                lastFound = dataProvider.ReadInt16(endPos - 2);
            else
                lastFound = curIndex;

            if (endPos < dataLength)
            {
                curKind = (TBIFFRecord)dataProvider.ReadInt16(endPos);

                if (curKind == TBIFFRecord.Array)
                {
                    endPos = SkipRecord(endPos);

                    if (endPos < dataLength)
                        curKind = (TBIFFRecord)dataProvider.ReadInt16(endPos);
                }

                if (curKind == TBIFFRecord.String)
                    endPos = SkipRecord(endPos);
            }
        }

        // X is the start offset and Y the end offset, exclusive.
        return new Point(startPos, endPos);
    }

    /// <summary>
    /// Skips a record together with the Array and String records that follow it.
    /// </summary>
    /// <param name="pos">Position of the record.</param>
    /// <returns>Position after the skipped records.</returns>
    private int SkipRecordGroup(int pos)
    {
        TBIFFRecord recordType;

        // A group is the record, then an optional Array, then an optional String, in that order.
        if (pos >= dataLength)
            return pos;

        pos = SkipRecord(pos);

        if (pos >= dataLength)
            return pos;

        recordType = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (recordType == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);

            if (pos < dataLength)
                recordType = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }

        if (recordType == TBIFFRecord.String)
            pos = SkipRecord(pos);

        return pos;
    }

    /// <summary>
    /// Creates the multiple-cell record that matches the given cell record type.
    /// </summary>
    /// <param name="recordType">Type of the single cell record.</param>
    /// <returns>MulRK record for RK cells, MulBlank record otherwise.</returns>
    private BiffRecord4 CreateRecord(TBIFFRecord recordType)
    {
        // RK maps to MulRK and every other type to MulBlank.
        TBIFFRecord mulType = recordType == TBIFFRecord.RK ? TBIFFRecord.MulRK : TBIFFRecord.MulBlank;
        return (BiffRecord4)RecordFactory.CreateRecord(mulType);
    }
    #endregion
}
