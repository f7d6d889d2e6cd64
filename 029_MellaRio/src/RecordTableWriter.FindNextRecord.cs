/*
 * Rewrites a flat buffer of cell records in which each record is a 2-byte type code, a 2-byte data
 * length and then the data. One group of methods steps from record to record by adding 4 plus the
 * stored length. WriteRecords swaps one stored record, along with any ARRAY and STRING records
 * after it, for a new one. ResolveRecordOffset drives two passes through callbacks: one sums the
 * size the buffer would have if runs were packed (IndexPair), and one packs them in place by
 * moving a read offset Start and a write offset End (IndexBounds). ComputeRowOffsets and
 * ShiftRecordOffsets do the reverse and unpack multi-cell records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
    /// <summary>
    /// Gets the record that follows the current cell run, or null when no record follows.
    /// </summary>
    private BiffRecord3 FindNextRecord(int iRow, BiffRecord3 currRec, ref int iNdx, bool bBlank)
    {
        // Starting from iRow means that when bBlank is false, the check below fails and the method
        // always moves on to the next record.
        int iLastCol = iRow;

        // When bBlank is set, the last two bytes of the record hold the end of the range it
        // covers. For iRow 5 and a tail value of 7, 7 >= 6, so the same record is returned again.
        if (bBlank)
            iLastCol = ReadRecordTail(iNdx);

        if (iLastCol >= iRow + 1)
            return currRec;

        // With no current record, iNdx already points at the candidate and is not advanced.
        if (currRec != null)
            iNdx = iNdx + (4 + dataProvider.ReadInt16(iNdx + 2));

        if (iNdx >= dataLength)
            return null;

        int iNextCol = ReadRowIndex(iNdx);

        // A record is returned only if ReadRowIndex gives exactly iRow + 1. A gap returns null
        // even when more records follow.
        if (iNextCol != iRow + 1)
            return null;

        return (BiffRecord3)GetRecordAt(iNdx);
    }

    /// <summary>
    /// Reads the last two bytes of the record at the specified offset.
    /// </summary>
    private int ReadRecordTail(int iOffset)
    {
        // The data ends at iOffset + 4 + length, so its last two bytes start two bytes earlier.
        // For a length of 10 it reads at iOffset + 12.
        int length = dataProvider.ReadInt16(iOffset + 2);
        return dataProvider.ReadInt16(iOffset + 4 + length - 2);
    }

    /// <summary>
    /// Replaces the stored record (with its trailing ARRAY and STRING records) by the given record.
    /// </summary>
    private void WriteRecords(int iRow, BiffRecord3 currRec, int iIndex)
    {
        // HasRkBlank is only ever set here, never cleared. It records that single RK or Blank
        // records exist and could be packed later.
        if (currRec != null && !HasRkBlank)
        {
            TBIFFRecord code = currRec.TypeCode;

            if (code == TBIFFRecord.RK || code == TBIFFRecord.Blank)
                HasRkBlank = true;
        }

        bool bFound;
        int iOffset = SeekRecord(iRow, out bFound);
        int iLength = 0;

        // When the row has no record, iLength stays 0, so the replace below inserts at iOffset.
        // The cached LastColIndex/LastRowIndex are reset because the data after it moves.
        if (!bFound)
        {
            LastColIndex = -1;
            LastRowIndex = -1;
        }
        else
        {
            iLength = dataProvider.ReadInt16(iOffset + 2) + 4;
            int iNext = iOffset + iLength;

            if (iNext < dataLength)
            {
                TBIFFRecord codeNext = (TBIFFRecord)dataProvider.ReadInt16(iNext);

                // A following ARRAY record is removed together with the record being replaced.
                if (codeNext == TBIFFRecord.Array)
                {
                    int arrayLength = dataProvider.ReadInt16(iNext + 2) + 4;
                    iNext += arrayLength;
                    iLength += arrayLength;

                    // If the ARRAY reaches the end of the data, codeNext keeps the ARRAY code, so
                    // the STRING check below fails.
                    if (iNext < dataLength)
                        codeNext = (TBIFFRecord)dataProvider.ReadInt16(iNext);
                }

                // A trailing STRING is removed too, except when the new record is a Formula. In
                // that case the STRING stays after it.
                if (codeNext == TBIFFRecord.String
                    && (currRec == null || currRec.TypeCode != TBIFFRecord.Formula))
                {
                    int strLen = dataProvider.ReadInt16(iNext + 2);
                    iLength += strLen + 4;
                }
            }
        }

        BiffRecordRaw recRaw = (BiffRecordRaw)currRec;
        // A null currRec gives a new length of 0, so the old record and its trailers are deleted.
        int iNewLength = recRaw != null ? recRaw.GetStoreSize(ExcelVersion) + 4 : 0;

        ReplaceRecordData(iOffset, iLength, iNewLength, recRaw, iIndex);
        UpdateRange(iRow, currRec);
    }

    /// <summary>
    /// Walks all records and lets the selector that matches each record type advance the offset.
    /// </summary>
    private int ResolveRecordOffset(KeySelector rkSelector, KeySelector blankSelector, KeySelector otherSelector, object state)
    {
        // The selectors get only state, not i, so state must begin at offset 0 as i does. Each
        // selector must return an offset past the record it handled, or the loop never ends.
        int i = 0;

        while (i < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(i);

            if (code == TBIFFRecord.RK)
                i = rkSelector.Invoke(state);
            else if (code == TBIFFRecord.Blank)
                i = blankSelector.Invoke(state);
            else
                i = otherSelector.Invoke(state);
        }

        return i;
    }

    /// <summary>
    /// Skips the current record and adds its size to the total length.
    /// </summary>
    private int AdvanceReadCursor(object stateObj)
    {
        IndexPair state = (IndexPair)stateObj;

        int iNextIndex = state.First;

        int iRecLen = dataProvider.ReadInt16(iNextIndex + 2);
        iRecLen += 4;

        // Last holds the running byte total. A record that is not packed adds its full size,
        // header included.
        state.Last += iRecLen;
        iNextIndex += iRecLen;

        state.First = iNextIndex;

        return iNextIndex;
    }

    /// <summary>
    /// Skips a run of adjacent RK cells and adds the size of the packed MULRK record to the total length.
    /// </summary>
    private int ScanCellRun(object stateObj)
    {
        IndexPair state = (IndexPair)stateObj;

        int iCurrIndex = state.First;
        int iCurrRow = ReadRowIndex(iCurrIndex);
        int iNextRow = iCurrRow;
        // The first record is not type-checked here, because ResolveRecordOffset calls this only
        // for an RK record.
        int iRecLen = 4 + dataProvider.ReadInt16(iCurrIndex + 2);
        iCurrIndex += iRecLen;

        int iTotalLength = state.Last;

        while (iCurrIndex < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iCurrIndex);

            if (code != TBIFFRecord.RK)
                break;

            int iRow = ReadRowIndex(iCurrIndex);

            // The run ends at the first record that is not RK or whose ReadRowIndex value is not
            // one more than the previous one.
            if (iNextRow + 1 != iRow)
                break;

            iCurrIndex += 4 + dataProvider.ReadInt16(iCurrIndex + 2);
            iNextRow = iRow;
        }

        int iCount = iNextRow - iCurrRow + 1;

        // The packed size is a 4-byte header, 6 fixed bytes and 6 bytes per cell. Three cells give
        // 6*3 + 6 + 4 = 28 bytes. A single cell keeps its own size.
        if (iCount <= 1)
            iTotalLength += iRecLen;
        else
            iTotalLength += 6 * iCount + 6 + 4;

        state.Last = iTotalLength;
        state.First = iCurrIndex;

        return iCurrIndex;
    }

    /// <summary>
    /// Skips a run of adjacent blank cells and adds the size of the packed MULBLANK record to the total length.
    /// </summary>
    private int ScanBlankRun(object stateObj)
    {
        IndexPair state = (IndexPair)stateObj;

        int iCurrIndex = state.First;
        int iCurrRow = ReadRowIndex(iCurrIndex);
        int iNextRow = iCurrRow;
        int iRecLen = 4 + dataProvider.ReadInt16(iCurrIndex + 2);
        iCurrIndex += iRecLen;

        int iTotalLength = state.Last;

        while (iCurrIndex < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iCurrIndex);

            if (code != TBIFFRecord.Blank)
                break;

            int iRow = ReadRowIndex(iCurrIndex);

            if (iNextRow + 1 != iRow)
                break;

            iNextRow = iRow;
            iCurrIndex += 4 + dataProvider.ReadInt16(iCurrIndex + 2);
        }

        int iCount = iNextRow - iCurrRow + 1;

        if (iCount <= 1)
            iTotalLength += iRecLen;
        else
            iTotalLength += 2 * iCount + 6 + 4;

        state.Last = iTotalLength;
        state.First = iCurrIndex;

        return iCurrIndex;
    }

    /// <summary>
    /// Moves the current record to the write position.
    /// </summary>
    private int CopyRecordHeader(object stateObj)
    {
        IndexBounds state = (IndexBounds)stateObj;

        int iCurrIndex = state.Start;

        int iRecLen = dataProvider.ReadInt16(iCurrIndex + 2);
        iRecLen += 4;

        // The whole record, header included, is moved from Start to End, and both offsets then
        // advance by its size.
        dataProvider.MoveMemory(state.End, iCurrIndex, iRecLen);

        state.End += iRecLen;
        iCurrIndex += iRecLen;

        state.Start = iCurrIndex;

        return iCurrIndex;
    }

    /// <summary>
    /// Packs a run of adjacent RK cells into a MULRK record, or moves a single record.
    /// </summary>
    private int CopyRecordRange(object stateObj)
    {
        IndexBounds state = (IndexBounds)stateObj;

        int iCurrIndex = state.Start;
        int iCurrRow = ReadRowIndex(iCurrIndex);
        int iNextRow = iCurrRow;
        int iRecLen = 4 + dataProvider.ReadInt16(iCurrIndex + 2);
        iCurrIndex += iRecLen;

        while (iCurrIndex < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iCurrIndex);

            if (code != TBIFFRecord.RK)
                break;

            int iRow = ReadRowIndex(iCurrIndex);

            if (iNextRow + 1 != iRow)
                break;

            iCurrIndex += 4 + dataProvider.ReadInt16(iCurrIndex + 2);
            iNextRow = iRow;
        }

        // The run is scanned exactly as in ScanCellRun, so this pass writes the sizes that pass
        // counted.
        int iRows = iNextRow - iCurrRow + 1;

        if (iRows <= 1)
        {
            iCurrIndex = CopyRecordHeader(stateObj);
            return iCurrIndex;
        }

        // WriteMulRkRecord advances state.Start and state.End itself. The scanned iCurrIndex is
        // returned to ResolveRecordOffset.
        WriteMulRkRecord(state, iRows);
        HasMultiRkBlank = true;

        return iCurrIndex;
    }

    /// <summary>
    /// Group a run of adjacent blank cells into a MULBLANK record, or moves a single record.
    /// </summary>
    /// <returns>Current index</returns>
    private int EmitRecordRange(object stateObj)
    {
        IndexBounds state = (IndexBounds)stateObj;

        int iCurrIndex = state.Start;
        // The packed record is written at End, which is captured before state changes.
        int iPackedIndex = state.End;
        int iFirstRow = ReadRowIndex(iCurrIndex);
        int iLastRow = iFirstRow;
        int iRecLen = 4 + dataProvider.ReadInt16(iCurrIndex + 2);
        iCurrIndex += iRecLen;

        while (iCurrIndex < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iCurrIndex);

            if (code != TBIFFRecord.Blank)
                break;

            int iNextRow = ReadRowIndex(iCurrIndex);

            if (iLastRow + 1 != iNextRow)
                break;

            iCurrIndex += 4 + dataProvider.ReadInt16(iCurrIndex + 2);
            iLastRow = iNextRow;
        }

        int iRows = iLastRow - iFirstRow + 1;

        if (iRows <= 1)
        {
            iCurrIndex = CopyRecordHeader(stateObj);
            return iCurrIndex;
        }

        // The data length excludes the 4-byte header. It is added to End only after the body is
        // written.
        int iLength = 2 * iRows + 6;
        BiffRecordRaw reRecord = ReadMulBlankRecord(state.Start, iRows);

        dataProvider.WriteInt16(iPackedIndex, (short)reRecord.RecordCode);
        iPackedIndex += 2;

        dataProvider.WriteInt16(iPackedIndex, (short)iLength);
        iPackedIndex += 2;

        // InfillInternalData writes the record body directly after the header just written.
        reRecord.InfillInternalData(dataProvider, iPackedIndex, ExcelVersion);

        iLength += 4;
        state.End += iLength;
        state.Start = iCurrIndex;

        HasMultiRkBlank = true;

        return iCurrIndex;
    }

    /// <summary>
    /// Writes a MULRK record built from a run of RK records in place.
    /// </summary>
    private MulRkRecord WriteMulRkRecord(IndexBounds state, int iCols)
    {
        // Packing is supported only for ExcelVersion.Version97to2003. Any other version throws
        // NotSupportedException.
        if (ExcelVersion != ExcelVersion.Version97to2003)
            throw new NotSupportedException(RecordTableEnumerator.GetText("", 9));

        int iNextIndex = state.Start;
        int iPackedIndex = state.End;

        // If the run starts before LastColIndex, both cached values are reset to -1.
        if (iNextIndex < LastColIndex)
        {
            LastColIndex = -1;
            LastRowIndex = -1;
        }

        dataProvider.WriteInt16(iPackedIndex, 189);
        iNextIndex += 2;
        iPackedIndex += 2;

        // For 3 cells the data length is 6 + 18 = 24, and 28 bytes are written in total with the
        // header.
        int iLength = 6 + 6 * iCols;
        dataProvider.WriteInt16(iPackedIndex, (short)iLength);
        iNextIndex += 2;
        iPackedIndex += 2;

        byte[] recData = new byte[6];
        // The first 4 data bytes of the first record are copied once as the shared prefix of the
        // packed record.
        dataProvider.ReadArray(iNextIndex, recData, 4);

        short firstCol = dataProvider.ReadInt16(iNextIndex + 2);
        // The end value is derived, not read. It assumes the run's second fields increase by one
        // per record.
        short lastCol = (short)(firstCol + iCols - 1);

        dataProvider.WriteBytes(iPackedIndex, recData, 0, 4);
        iPackedIndex += 4;

        // Each source record is taken to be 14 bytes long, and 6 bytes are copied from offset 8 of
        // each.
        iNextIndex = state.Start + 4 + 4;

        for (int i = 0; i < iCols; i++)
        {
            dataProvider.ReadArray(iNextIndex, recData);
            dataProvider.WriteBytes(iPackedIndex, recData, 0, 6);
            iNextIndex += 14;
            iPackedIndex += 6;
        }

        dataProvider.WriteInt16(iPackedIndex, lastCol);
        iPackedIndex += 2;

        state.End = iPackedIndex;
        // Undoing the 8-byte start offset leaves Start at state.Start + 14 * iCols. This matches
        // the scanned end only when every RK record is 14 bytes.
        state.Start = iNextIndex - 4 - 4;

        // The record is written only into the buffer, and null is always returned.
        return null;
    }

    /// <summary>
    /// Builds a MULRK record from a run of RK records.
    /// </summary>
    private MulRkRecord ReadMulRkRecord(int iOffset, int iCount)
    {
        if (iOffset < LastColIndex)
        {
            LastColIndex = -1;
            LastRowIndex = -1;
        }

        MulRkRecord cellsMulRK = (MulRkRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);
        cellsMulRK.FirstValue = ReadXfIndex(iOffset);
        cellsMulRK.FirstRow = ReadRowIndex(iOffset);
        // LastRow is computed from the count rather than read from the last record.
        cellsMulRK.LastRow = cellsMulRK.FirstRow + iCount - 1;

        List<MulRkRecord.RkEntry> rkList = new List<MulRkRecord.RkEntry>(iCount);

        for (int noOfList = 0; noOfList < iCount; noOfList++)
        {
            ushort col = ReadRecordCode(iOffset, false);
            // The 4-byte value at offset 10 of each 14-byte record is stored with the value
            // ReadRecordCode returns for that record.
            int k = dataProvider.ReadInt32(iOffset + 10);
            MulRkRecord.RkEntry tempRKInfo = new MulRkRecord.RkEntry(col, k);
            rkList.Add(tempRKInfo);
            iOffset += 14;
        }

        cellsMulRK.Cells = rkList;
        return cellsMulRK;
    }

    /// <summary>
    /// Builds a MULBLANK record from a run of blank records.
    /// </summary>
    private MulBlankRecord ReadMulBlankRecord(int iOffset, int iCount)
    {
        if (iOffset < LastColIndex)
        {
            LastColIndex = -1;
            LastRowIndex = -1;
        }

        MulBlankRecord cellsMulBlank = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        cellsMulBlank.FirstValue = ReadXfIndex(iOffset);
        cellsMulBlank.SetFirstColumn(ReadRowIndex(iOffset));
        cellsMulBlank.SetLastColumn(cellsMulBlank.GetFirstColumn() + iCount - 1);

        List<ushort> blankList = new List<ushort>(iCount);

        for (int noOfList = 0; noOfList < iCount; noOfList++)
        {
            ushort col = ReadRecordCode(iOffset, false);
            blankList.Add(col);
            // Blank records are read with a fixed stride of 10 bytes.
            iOffset += 10;
        }

        cellsMulBlank.SetIndexes(blankList);
        return cellsMulBlank;
    }

    /// <summary>
    /// Collects the offsets of all MULRK and MULBLANK records and the number of bytes their expansion adds.
    /// </summary>
    private List<int> ComputeRowOffsets(MulBlankRecord blank, MulRkRecord mulRk, out int iAddLength)
    {
        iAddLength = 0;
        int offset = 0;
        List<int> offsets = new List<int>();

        while (offset < dataLength)
        {
            int offsetOfRec;
            BiffRecord4 recMul = ParseCellRecord(offset, blank, mulRk, out offsetOfRec);

            if (recMul != null)
            {
                // Expansion adds (Size - Offset + 1) cell records of GetCellSize bytes and removes
                // the packed record. Three cells of 10 bytes replacing a 16-byte record add 14.
                iAddLength = iAddLength + ((recMul.Size - recMul.Offset + 1) *
                    recMul.GetCellSize(ExcelVersion) - offsetOfRec);
                offsets.Add(offset);
            }

            offset += offsetOfRec;
        }

        return offsets;
    }

    /// <summary>
    /// Expands the MULRK and MULBLANK records at the given offsets, moving the following data.
    /// </summary>
    private void ShiftRecordOffsets(List<int> offsets, int iShift, MulBlankRecord blank, MulRkRecord mulRk, bool bOption)
    {
        // dataLength grows by the full shift before any data moves. recordLength then marks the
        // end of the region still to be shifted.
        dataLength += iShift;
        int recordLength = dataLength;

        // Records are processed from the last offset back to the first. Moving the tail therefore
        // never shifts an offset still waiting in the list.
        for (int i = offsets.Count - 1; i >= 0; i--)
        {
            int offset = offsets[i];
            int byteOffsetRec;
            BiffRecord4 rec = ParseCellRecord(offset, blank, mulRk, out byteOffsetRec);

            int iAddr = offset + byteOffsetRec;
            int shiftNextRec = recordLength - iShift;
            // The bytes between the end of this multi record and the old end of the region are
            // moved up by the shift still left to apply.
            int restDataLength = shiftNextRec - iAddr;

            if (restDataLength > 0)
                dataProvider.MoveMemory(iAddr + iShift, iAddr, restDataLength);

            int cellsLength = (rec.Size - rec.Offset + 1) * rec.GetCellSize(ExcelVersion);
            BiffRecordRaw[] cells = rec.GetRawRecords(bOption);
            // The single cell records fill the space from offset over the old record and the gap
            // just opened.
            WriteRawRecords(offset, cells);

            recordLength = iAddr + iShift;
            // This record's growth is taken off the shift, so each earlier record moves its tail
            // by the sum of the growth of records before it.
            iShift -= cellsLength - byteOffsetRec;
        }
    }

    /// <summary>
    /// Parses the MULRK or MULBLANK record at the offset into the given instance.
    /// </summary>
    private BiffRecord4 ParseCellRecord(int iOffset, MulBlankRecord blank, MulRkRecord mulRk, out int iRecLength)
    {
        BiffRecord4 rec = null;

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(iOffset);
        int iLen = dataProvider.ReadInt16(iOffset + 2);
        // iRecLength is always the full record size, even for other types, so callers can step
        // past any record.
        iRecLength = iLen + 4;

        if (code == TBIFFRecord.MulRK)
        {
            // The two given instances are reused and reparsed on each call. A returned record is
            // valid only until the next call.
            mulRk.Length = iLen;
            mulRk.ParseStructure(dataProvider, iOffset + 4, 0, ExcelVersion);
            rec = mulRk;
        }
        else if (code == TBIFFRecord.MulBlank)
        {
            blank.Length = iLen;
            blank.ParseStructure(dataProvider, iOffset + 4, 0, ExcelVersion);
            rec = blank;
        }

        return rec;
    }

    /// <summary>
    /// Writes the single cell records of a multi-cell record at the offset.
    /// </summary>
    private void WriteRecordData(int iOffset, BiffRecord4 record, bool bOption)
    {
        BiffRecordRaw[] cells = record.GetRawRecords(bOption);
        WriteRawRecords(iOffset, cells);
    }
}
