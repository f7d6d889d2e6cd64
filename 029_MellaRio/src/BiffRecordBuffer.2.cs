/*
 * Edits a buffer of cell records kept as raw bytes, where each record is a 2-byte type, a 2-byte
 * body size and the body, so one record spans size + 4 bytes. Most methods walk that stream from
 * offset 0. They rebuild Formula or Array records through RecordFactory.aqur, change their tokens
 * or fields, write them back with ReplaceRecord, then step on by the stored size. LocateRecord
 * gives the start offset for a given row when the work targets one row. The fields amdd and amde
 * hold the buffer's lowest and highest row, and amdd below zero marks it as holding no rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBuffer : IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage, IBiffRecordAccess
{
    /// <summary>
    /// Rewrites the two values of the shared-formula token in the Formula record at the given row.
    /// It does nothing if the row has no record, the record is not a Formula, or its first token is
    /// not an ExpTableToken.
    /// </summary>
    public void ProcessRecords(int row, int tokenRow, int tokenColumn, int blockSize)
    {
        bool found;
        int offset = this.LocateRecord(row, out found);
        if (!found)
        {
            return;
        }
        TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
        if (recordType != TBIFFRecord.Formula)
        {
            return;
        }
        FormulaRecord formula = RecordFactory.aqur(this.dataProvider, offset, this.Version()) as FormulaRecord;
        Ptg[] tokens = formula.Tokens();
        if (tokens == null || tokens.Length == 0)
        {
            return;
        }
        ExpTableToken expToken = tokens[0] as ExpTableToken;
        if (expToken == null)
        {
            return;
        }
        expToken.__nef2d127de37b942baad06145(tokenRow);
        expToken.__ne7f6c011776e8db7cd330b54(tokenColumn);
        formula.Tokens(tokens);
        // The store size is taken from the rewritten record, and the same value is passed as both
        // old and new length below.
        int size = formula.GetStoreSize(this.Version()) + 4;
        this.ReplaceRecord(offset, size, size, formula, blockSize);
    }

    /// <summary>
    /// Reports only whether LocateRecord found a record for the row, and ignores the offset it
    /// returns.
    /// </summary>
    public bool TryFindRecord(int row)
    {
        bool result;
        this.LocateRecord(row, out result);
        return result;
    }

    /// <summary>
    /// Splices the source buffer's bytes into this one at the offset where the source's first row
    /// belongs. If this buffer is empty, it takes a copy of the source instead.
    /// </summary>
    public void MergeFrom(BiffRecordBuffer source, int blockSize, nint provider)
    {
        if (source == null)
        {
            // The parameter name passed to the exception comes from CellsColor.b.
            throw new ArgumentNullException(CellsColor.b(string.Empty, 11));
        }
        if (source.dataLength <= 0)
        {
            return;
        }
        this.excelVersion = source.excelVersion;
        int firstRow = source.FirstRow();
        int lastRow = source.LastRow();
        if (this.dataProvider != null && this.dataLength > 0)
        {
            // Clears this buffer's records in the source's row span first, so the inserted bytes
            // do not sit beside cells for the same rows.
            this.CompactRange(firstRow, lastRow, blockSize);
            bool found;
            int insertOffset = this.LocateRecord(firstRow, out found);
            // Example: with dataLength 500, insertOffset 200 and a source of 80 bytes, the
            // 300-byte tail moves from 200 to 280. The source then fills 200 to 279, and
            // dataLength becomes 580.
            int tailLength = this.dataLength - insertOffset;
            int sourceLength = source.dataLength;
            this.EnsureBufferCapacity(this.dataLength + sourceLength, blockSize);
            if (tailLength > 0)
            {
                this.dataProvider.MoveMemory(insertOffset + sourceLength, insertOffset, tailLength);
            }
            source.dataProvider.CopyTo(0, this.dataProvider, insertOffset, sourceLength);
            this.dataLength += sourceLength;
        }
        else
        {
            this.dataLength = source.dataLength;
            // With no existing data, a provider is attached from the handle and the whole source
            // is copied to offset 0.
            this.AttachProvider(provider);
            this.EnsureBufferCapacity(this.dataLength, blockSize);
            source.dataProvider.CopyTo(0, this.dataProvider, 0, this.dataLength);
        }
        // Widens the row bounds to cover the merged rows. A negative amdd means no bounds were set
        // yet, so both are taken from the source.
        if (this.amdd < 0)
        {
            this.amdd = firstRow;
            this.amde = lastRow;
        }
        else
        {
            this.amdd = Math.Min(this.amdd, firstRow);
            this.amde = Math.Max(this.amde, lastRow);
        }
        // Byte positions changed, so cached lookup state is reset to -1.
        this.cachedOffset = -1;
        this.amdi = -1;
    }

    /// <summary>
    /// Moves references in every Formula and Array record between the given sheets and rectangles.
    /// Each record is rewritten in place, even when its length changes.
    /// </summary>
    public void UpdateFormulaReferences(int sourceSheet, int destSheet, Rectangle sourceRect, int sourceIndex, Rectangle destRect, int blockSize, XlsWorkbook workbook)
    {
        if (this.dataProvider == null || this.dataLength <= 0)
        {
            return;
        }
        if (this.amdd < 0)
        {
            return;
        }
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType == TBIFFRecord.Formula)
            {
                FormulaRecord formula = RecordFactory.aqur(this.dataProvider, offset, this.Version()) as FormulaRecord;
                Ptg[] tokens = formula.Tokens();
                formula.Tokens(workbook.FormulaUtil.OffsetTokensByRectangles(tokens, sourceSheet, destSheet, sourceRect, sourceIndex, destRect, formula.FirstValue + 1, formula.Priority + 1));
                this.ReplaceRecord(offset, size + 4, formula.GetStoreSize(this.Version()) + 4, formula, blockSize);
                // size must become the new body size, so the step below lands on the next record
                // rather than inside the resized one. For example, a 30-byte body that grows to 34
                // moves the offset by 38.
                size = formula.GetStoreSize(this.Version());
            }
            else if (recordType == TBIFFRecord.Array)
            {
                ArrayFormulaRecord arrayRecord = RecordFactory.aqur(this.dataProvider, offset, this.Version()) as ArrayFormulaRecord;
                Ptg[] tokens = arrayRecord.__nef2d127de37b942baad06145();
                arrayRecord.__n5feceb66ffc86f38d952786c(workbook.FormulaUtil.ckc(tokens, sourceSheet, destSheet, sourceRect, sourceIndex, destRect, arrayRecord.__n5feceb66ffc86f38d952786c() + 1, arrayRecord.__n2c624232cdd221771294dfbb() + 1));
                int oldSize = size + 4;
                this.ReplaceRecord(offset, oldSize, arrayRecord.GetStoreSize(this.Version()) + 4, arrayRecord, blockSize);
                size = arrayRecord.GetStoreSize(this.Version());
            }
            offset += size + 4;
        }
    }

    /// <summary>
    /// Adds the deltas to the row bounds and to every record except String. Array records are
    /// rebuilt through their setters. Other records have their position fields patched directly in
    /// the byte stream.
    /// </summary>
    public void ShiftRows(int columnDelta, int rowDelta, int blockSize)
    {
        int offset = 0;
        this.amdd += rowDelta;
        this.amde += rowDelta;
        while (offset < this.dataLength)
        {
            short code = this.dataProvider.ReadInt16(offset);
            TBIFFRecord recordType = (TBIFFRecord)code;
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType == TBIFFRecord.Array)
            {
                ArrayFormulaRecord arrayRecord = (ArrayFormulaRecord)RecordFactory.aqur(this.dataProvider, offset, this.Version());
                arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n2c624232cdd221771294dfbb() + rowDelta);
                arrayRecord.__n4e07408562bedb8b60ce05c1(arrayRecord.__n5feceb66ffc86f38d952786c() + rowDelta);
                arrayRecord.__nd4735e3a265e16eee03f5971(arrayRecord.__n5feceb66ffc86f38d952786c() + columnDelta);
                arrayRecord.__n5feceb66ffc86f38d952786c(arrayRecord.__n3fdba35f04dc8c462986c992() + columnDelta);
                int recordSize = size + 4;
                this.ReplaceRecord(offset, recordSize, recordSize, arrayRecord, blockSize);
            }
            else if (recordType != TBIFFRecord.String)
            {
                int column = this.ReadCellReference(offset);
                this.WriteRecordField(offset, column + columnDelta);
                int row = this.ReadRecordField(offset);
                this.WriteTrailingField(offset, row + rowDelta);
                if (recordType == TBIFFRecord.MulBlank || recordType == TBIFFRecord.MulRK)
                {
                    // MulBlank and MulRK records also get rowDelta passed to
                    // MulBlankRecord.AddToXfIndex along with their body size.
                    MulBlankRecord.AddToXfIndex(this.dataProvider, offset, size, this.Version(), rowDelta);
                }
            }
            offset += size + 4;
        }
    }

    /// <summary>
    /// Rewrites every Formula and Array record after passing its tokens to FormulaUtil.ckb with the
    /// index array. The tokens are stored back only when ckb returns true.
    /// </summary>
    public void UpdateFormulaIndexes(XlsWorkbook workbook, int[] indexes, int blockSize)
    {
        if (indexes == null)
        {
            throw new ArgumentNullException(CellsColor.b(string.Empty, 10));
        }
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
            {
                FormulaRecord6 record = (FormulaRecord6)RecordFactory.aqur(this.dataProvider, offset, this.Version());
                Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
                if (workbook.FormulaUtil.ckb(tokens, indexes))
                {
                    record.__n5feceb66ffc86f38d952786c(tokens);
                }
                BiffRecordRaw biffRecordRaw = record;
                // The record is written back and size refreshed whether or not the tokens changed.
                this.ReplaceRecord(offset, size + 4, biffRecordRaw.GetStoreSize(this.Version()) + 4, biffRecordRaw, blockSize);
                size = biffRecordRaw.GetStoreSize(this.Version());
            }
            offset += size + 4;
        }
    }

    /// <summary>
    /// Same walk as UpdateFormulaIndexes, but the tokens go through FormulaUtil.ckc with an index
    /// dictionary.
    /// </summary>
    public void RemapFormulaIndexes(XlsWorkbook workbook, IDictionary<int, int> indexMap, int blockSize)
    {
        if (indexMap == null)
        {
            throw new ArgumentNullException(CellsColor.b(string.Empty, 13));
        }
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType == TBIFFRecord.Formula || recordType == TBIFFRecord.Array)
            {
                FormulaRecord6 record = (FormulaRecord6)RecordFactory.aqur(this.dataProvider, offset, this.Version());
                Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
                if (workbook.FormulaUtil.ckc(tokens, indexMap))
                {
                    record.__n5feceb66ffc86f38d952786c(tokens);
                }
                BiffRecordRaw biffRecordRaw = record;
                this.ReplaceRecord(offset, size + 4, biffRecordRaw.GetStoreSize(this.Version()) + 4, biffRecordRaw, blockSize);
                size = biffRecordRaw.GetStoreSize(this.Version());
            }
            offset += size + 4;
        }
    }

    [CLSCompliant(false)]
    internal void UpdateCellFormulas(XlsWorkbook workbook, int masterRow, int masterColumn, CellRangeInfo range)
    {
        // Records from HasMultiRkBlank are flushed first, so the walk below reads one record per
        // cell.
        int blockSize = workbook.ReservedHandle.__n9f14025af0065b30e47e23eb();
        if (this.HasMultiRkBlank())
        {
            this.FlushBlock(false, blockSize);
        }
        // Returns early when the buffer's row bounds lie wholly outside the range's row bounds.
        if (this.amdd > range.__n4e07408562bedb8b60ce05c1())
        {
            return;
        }
        if (this.amde < range.__n2c624232cdd221771294dfbb())
        {
            return;
        }
        bool found;
        int offset = this.LocateRecord(range.__n2c624232cdd221771294dfbb(), out found);
        int row = -1;
        // Starts at the range's first row and stops at the first cell record past its last row.
        // This relies on records being stored in row order. Array and String records carry no row
        // here and are skipped.
        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType != TBIFFRecord.Array && recordType != TBIFFRecord.String)
            {
                row = this.ReadRecordField(offset);
                if (row > range.__n4e07408562bedb8b60ce05c1())
                {
                    return;
                }
                if (row >= range.__n2c624232cdd221771294dfbb() && recordType == TBIFFRecord.Formula)
                {
                    FormulaRecord formula = (FormulaRecord)RecordFactory.aqur(this.dataProvider, offset, this.Version());
                    // Sets the three flags on every Formula in the range, whether or not its
                    // tokens are replaced.
                    formula.Bit1Flag = true;
                    formula.Bit0Flag = true;
                    formula.Bit3Flag = false;
                    Ptg[] tokens = formula.Tokens();
                    // Only a formula made of one tExp token pointing at masterRow and masterColumn
                    // gets new tokens, built by FormulaUtil.ckc for this cell's row.
                    if (tokens != null && tokens.Length == 1 && tokens[0].TokenCode == FormulaToken.tExp)
                    {
                        ExpTableToken expToken = (ExpTableToken)tokens[0];
                        if (expToken.__n19581e27de7ced00ff1ce50b() == masterRow && expToken.__n2c624232cdd221771294dfbb() == masterColumn)
                        {
                            tokens = FormulaUtil.ckc(range, workbook, formula.FirstValue, row);
                            formula.Tokens(tokens);
                            int newSize = formula.GetStoreSize(this.Version());
                            this.ReplaceRecord(offset, size + 4, newSize + 4, formula, blockSize);
                            size = newSize;
                        }
                    }
                }
            }
            offset += size + 4;
        }
    }

    /// <summary>
    /// Rewrites the string index inside each LabelSST record through sstIndexMap. The index is
    /// replaced in place at the same width, so no record moves. An index outside the list throws
    /// from the List indexer.
    /// </summary>
    public void MeasureRecords(List<int> sstIndexMap)
    {
        if (sstIndexMap == null)
        {
            throw new ArgumentNullException(CellsColor.b(string.Empty, 16));
        }
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord recordType = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int size = this.dataProvider.ReadInt16(offset + 2);
            if (recordType == TBIFFRecord.LabelSST)
            {
                int index = StoredValueRecord.ReadValueAt(this.dataProvider, offset, this.Version());
                index = sstIndexMap[index];
                StoredValueRecord.WriteValueAt(this.dataProvider, offset, index, this.Version());
            }
            offset += size + 4;
        }
    }

    /// <summary>
    /// Forwards to FindCells with ExcelFindOptions.None.
    /// </summary>
    public List<long> FindMatchingCells(int firstRow, int lastRow, string findValue, FindType findType, int sheetIndex, bool findFirst, XlsWorkbook workbook)
    {
        return this.FindCells(firstRow, lastRow, findValue, findType, ExcelFindOptions.None, sheetIndex, findFirst, workbook);
    }
}
