/*
 * Rewrites a buffer of BIFF records in place so that the cells fit a destination workbook. Each
 * record in the buffer is a 2-byte type code, a 2-byte payload size and then the payload.
 * RemapCellRecords walks the records in order. It remaps cell format indexes, shared-string
 * indexes and the sheet, defined-name and external-name references inside formulas. Formula
 * records are parsed into tokens and then rewritten through ReplaceRecordData, which shifts the
 * rest of the buffer and updates dataLength. The remaining helpers split a container record into
 * sub-records and check a record's type against the RecordTypes pair table.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
    /// <summary>
    /// Remaps the row's own format index first. When the current index has an entry in
    /// formatIndexes, a formatted row takes the mapped index and an unformatted row takes the
    /// destination workbook's DefaultXFIndex. A row whose index is not in the map keeps it.
    /// </summary>
    private void RemapCellRecords(SSTDictionary sourceSst, SSTDictionary destinationSst, Dictionary<int, int> formatIndexes, Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> externalNameIndexes)
    {
        if (sourceSst == null)
        {
            throw new ArgumentNullException("Sst");
        }
        if (destinationSst == null)
        {
            throw new ArgumentNullException();
        }
        int offset = 0;
        int rowFormatIndex = GetFormatIndex();
        // This is a reference comparison. When both dictionaries are the same object, cell format
        // indexes are left alone and only formulas and LabelSST records are handled.
        bool sameSst = (object)sourceSst == (object)destinationSst;
        XlsWorkbook workbook = destinationSst.Workbook;
        if (formatIndexes != null && formatIndexes.ContainsKey(rowFormatIndex))
        {
            ushort formatIndex;
            if (IsFormatted)
            {
                formatIndex = (ushort)formatIndexes[rowFormatIndex];
            }
            else
            {
                formatIndex = (ushort)workbook.DefaultXFIndex;
            }
            SetFormatIndex(formatIndex);
        }
        // The offset advances by the payload size plus the 4-byte header. For example, a record at
        // 0 with size 10 is followed by the next record at 14.
        while (offset < dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)dataProvider.ReadInt16(offset);
            int recordSize = dataProvider.ReadInt16(offset + 2);
            // String and Array records are skipped entirely and are never remapped.
            if (record != TBIFFRecord.String && record != TBIFFRecord.Array)
            {
                if (sameSst)
                {
                    if (record == TBIFFRecord.Formula)
                    {
                        RemapFormulaRecord(sourceSst, destinationSst, offset, sheetNames, nameIndexes, recordSize, externalNameIndexes);
                    }
                    else if (record == TBIFFRecord.LabelSST)
                    {
                        RemapLabelSst(sourceSst, destinationSst, offset, true, fontIndexes);
                    }
                }
                else
                {
                    // A null or empty formatIndexes map skips only the format remapping. Formulas
                    // and labels below are still processed.
                    if (formatIndexes != null && formatIndexes.Count > 0)
                    {
                        if (record == TBIFFRecord.MulRK)
                        {
                            RemapMulRecordFormats(formatIndexes, offset, recordSize, true);
                        }
                        else if (record == TBIFFRecord.MulBlank)
                        {
                            RemapMulRecordFormats(formatIndexes, offset, recordSize, false);
                        }
                        else
                        {
                            // Every other record has its format index read through ReadRecordCode.
                            // The index is written back only when the map has an entry for it, so
                            // unmapped indexes stay unchanged.
                            int formatIndex = ReadRecordCode(offset, false);
                            if (formatIndexes.ContainsKey(formatIndex))
                            {
                                formatIndex = formatIndexes[formatIndex];
                                WriteRecordCode(offset, (ushort)formatIndex);
                            }
                        }
                    }
                    if (record == TBIFFRecord.Formula)
                    {
                        RemapFormulaRecord(sourceSst, destinationSst, offset, sheetNames, nameIndexes, recordSize, externalNameIndexes);
                    }
                    else if (record == TBIFFRecord.LabelSST)
                    {
                        RemapLabelSst(sourceSst, destinationSst, offset, false, fontIndexes);
                    }
                }
            }
            offset += recordSize + 4;
        }
    }

    /// <summary>
    /// Rewrites the format index of every cell in a MulRK or MulBlank record. Entries start after
    /// the 4-byte header plus 2 bytes of row and 2 bytes of first column, hence offset + 8. The
    /// trailing 2-byte last column is excluded from the range. A MulRK entry is 6 bytes, 2 for the
    /// format index and 4 for the value. A MulBlank entry is 2 bytes. Example: a MulBlank with
    /// three cells has size 12, so the end is offset + 14, and positions offset + 8, 10 and 12 are
    /// visited.
    /// </summary>
    private void RemapMulRecordFormats(Dictionary<int, int> formatIndexes, int offset, int recordSize, bool isRk)
    {
        int end = offset + 4 + recordSize - 2;
        offset += 8;
        int step = isRk ? 6 : 2;
        for (int position = offset; position < end; position += step)
        {
            int formatIndex = dataProvider.ReadInt16(position);
            // TryGetValue reuses formatIndex as its output. The value is written back only when a
            // mapping was found.
            if (formatIndexes.TryGetValue(formatIndex, out formatIndex))
            {
                dataProvider.WriteInt16(position, (short)formatIndex);
            }
        }
    }

    /// <summary>
    /// With a shared SST, the existing index is passed to AddIncrease and the record is not
    /// changed. Otherwise the string is fetched from the source. Plain text is used when it has no
    /// formatting runs. Text with runs is cloned with its fonts mapped through fontIndexes. The
    /// string is then added to the destination, and the index returned by AddIncrease is written
    /// into the record.
    /// </summary>
    private void RemapLabelSst(SSTDictionary sourceSst, SSTDictionary destinationSst, int offset, bool sameSst, Dictionary<int, int> fontIndexes)
    {
        if (sourceSst == null)
        {
            throw new ArgumentNullException();
        }
        if (destinationSst == null)
        {
            throw new ArgumentNullException();
        }
        int index = LabelSstRecord.ReadIndex(dataProvider, offset, ExcelVersion);
        if (sameSst)
        {
            destinationSst.AddIncrease(index);
            return;
        }
        RichTextString2 text = sourceSst[index];
        object value;
        if (text.GetRunCount() == 0)
        {
            value = text.GetText();
        }
        else
        {
            value = text.CloneMapped(fontIndexes);
        }
        index = destinationSst.AddIncrease(value);
        LabelSstRecord.WriteIndex(dataProvider, offset, index, ExcelVersion);
    }

    /// <summary>
    /// Parses the formula record at offset, including its token structure, and remaps its
    /// references. The record bytes are replaced only when some token changed. The old size passed
    /// on is recordSize + 4 and the new size is the formula's store size + 4, both counting the
    /// header.
    /// </summary>
    private void RemapFormulaRecord(SSTDictionary sourceSst, SSTDictionary destinationSst, int offset, Dictionary<string, string> sheetNames, Dictionary<int, int> nameIndexes, int recordSize, Dictionary<int, int> externalNameIndexes)
    {
        FormulaRecord formula = (FormulaRecord)RecordFactory.ParseRecord(dataProvider, offset, ExcelVersion);
        formula.ParseStructure(dataProvider, offset + 4, recordSize, ExcelVersion);
        XlsWorkbook workbook = destinationSst.Workbook;
        // RemapFormulaReferences throws on a null nameIndexes. Any buffer that holds a formula
        // record therefore needs a non-null name map.
        bool changed = RemapFormulaReferences(formula, sheetNames, sourceSst.Workbook, workbook, nameIndexes, externalNameIndexes);
        if (changed)
        {
            formula.IsVolatile = true;
            int storeSize = formula.GetStoreSize(ExcelVersion);
            ReplaceRecordData(offset, recordSize + 4, storeSize + 4, formula, workbook.ReservedHandle.Decimals());
        }
    }

    /// <summary>
    /// Resolves every IFormulaRenderer token to its sheet name in the source workbook. The name is
    /// renamed through sheetNames when listed there. The token's Identifier is then replaced with
    /// the index returned by the destination's AddSheetReference. The result is true whenever at
    /// least one such token exists, even if the index ends up the same.
    /// </summary>
    private bool RemapSheetReferences(FormulaRecord formula, IDictionary sheetNames, XlsWorkbook sourceWorkbook, XlsWorkbook destinationWorkbook)
    {
        if (formula == null)
        {
            throw new ArgumentNullException();
        }
        if (sourceWorkbook == null)
        {
            throw new ArgumentNullException();
        }
        Ptg[] tokens = formula.Tokens();
        formula.GetStoreSize(ExcelVersion);
        bool changed = false;
        for (int i = 0; i < tokens.Length; i++)
        {
            Ptg token = tokens[i];
            if (!(token is IFormulaRenderer))
            {
                continue;
            }
            IFormulaRenderer reference = (IFormulaRenderer)token;
            ushort referenceIndex = reference.Identifier;
            string sheetName = sourceWorkbook.GetSheetNameByReference(referenceIndex);
            // sheetNames is the non-generic IDictionary here, so the lookup uses Contains and the
            // value is cast back to string.
            if (sheetNames != null && sheetNames.Contains(sheetName))
            {
                sheetName = (string)sheetNames[sheetName];
            }
            int newIndex = destinationWorkbook.AddSheetReference(sheetName);
            reference.Identifier = (ushort)newIndex;
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// Name tokens store a one-based index, while the map uses zero-based keys. For example, a
    /// stored 3 becomes key 2; if the map sends 2 to 5, then 6 is stored. Indexes not in the map
    /// are written back unchanged. The result is true whenever any name token exists.
    /// </summary>
    private bool RemapNameIndexes(FormulaRecord formula, Dictionary<int, int> nameIndexes)
    {
        if (formula == null)
        {
            throw new ArgumentNullException();
        }
        if (nameIndexes == null)
        {
            throw new ArgumentNullException();
        }
        Ptg[] tokens = formula.Tokens();
        formula.GetStoreSize(ExcelVersion);
        bool changed = false;
        for (int i = 0; i < tokens.Length; i++)
        {
            NameToken nameToken = tokens[i] as NameToken;
            if (nameToken == null)
            {
                continue;
            }
            int nameIndex = nameToken.NameIndex() - 1;
            int newIndex = nameIndexes.ContainsKey(nameIndex) ? nameIndexes[nameIndex] : nameIndex;
            nameToken.SetNameIndex((ushort)(newIndex + 1));
            changed = true;
        }
        return changed;
    }

    /// <summary>
    /// Does the sheet and name remapping in a single pass over the tokens. For each
    /// IFormulaRenderer token whose Identifier the source workbook reports as external, only
    /// NameReferencePtg tokens are changed: their Identifier is looked up in externalNameIndexes
    /// and kept when it is absent. externalNameIndexes must be non-null whenever such a token
    /// occurs, because it is not checked.
    /// </summary>
    private bool RemapFormulaReferences(FormulaRecord formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceWorkbook, XlsWorkbook destinationWorkbook, Dictionary<int, int> nameIndexes, Dictionary<int, int> externalNameIndexes)
    {
        if (formula == null)
        {
            throw new ArgumentNullException();
        }
        if (sourceWorkbook == null)
        {
            throw new ArgumentNullException();
        }
        if (nameIndexes == null)
        {
            throw new ArgumentNullException();
        }
        Ptg[] tokens = formula.Tokens();
        formula.GetStoreSize(ExcelVersion);
        bool changed = false;
        for (int i = 0; i < tokens.Length; i++)
        {
            Ptg token = tokens[i];
            if (token is IFormulaRenderer)
            {
                IFormulaRenderer reference = (IFormulaRenderer)token;
                ushort referenceIndex = reference.Identifier;
                if (sourceWorkbook.IsExternalReference(referenceIndex))
                {
                    NameReferencePtg nameReference = token as NameReferencePtg;
                    if (nameReference != null)
                    {
                        int externalIndex = nameReference.Identifier;
                        int newExternalIndex = externalNameIndexes.ContainsKey(externalIndex) ? externalNameIndexes[externalIndex] : externalIndex;
                        nameReference.Identifier = (ushort)newExternalIndex;
                        changed = true;
                    }
                }
                else
                {
                    // Internal references are re-resolved by sheet name, so the destination index
                    // depends on the destination workbook's own reference table and not on the
                    // source index.
                    string sheetName = sourceWorkbook.GetSheetNameByReference(referenceIndex);
                    if (sheetNames != null && sheetNames.ContainsKey(sheetName))
                    {
                        sheetName = sheetNames[sheetName];
                    }
                    int newIndex = destinationWorkbook.AddSheetReference(sheetName);
                    reference.Identifier = (ushort)newIndex;
                    changed = true;
                }
            }
            else
            {
                // Tokens that are not IFormulaRenderer go through the same one-based to zero-based
                // name mapping as RemapNameIndexes.
                NameToken nameToken = token as NameToken;
                if (nameToken != null)
                {
                    int nameIndex = nameToken.NameIndex() - 1;
                    int newNameIndex = nameIndexes.ContainsKey(nameIndex) ? nameIndexes[nameIndex] : nameIndex;
                    nameToken.SetNameIndex((ushort)(newNameIndex + 1));
                    changed = true;
                }
            }
        }
        return changed;
    }

    /// <summary>
    /// RecordTypes is read as a flat list of pairs: even slots hold raw record codes and odd slots
    /// hold the matching TypeCode. The first pair whose code equals the code at offset decides the
    /// result. If no pair matches, the result is false.
    /// </summary>
    private bool MatchesRecordType(BiffRecord3 record, int offset)
    {
        if (record == null)
        {
            throw new ArgumentNullException();
        }
        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        for (int i = 0; i < RecordTypes.Length; i += 2)
        {
            if (RecordTypes[i] == code)
            {
                return RecordTypes[i + 1] == record.TypeCode;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces the container record at offset with the sub-records that its Split returns for
    /// kind, ignoring null entries. The original record is removed first, then each sub-record is
    /// inserted as a zero-size replacement. Only the first insertion advances offset, so each later
    /// sub-record is inserted at that same position, ahead of those inserted before it. The return
    /// value is the offset just past the first sub-record.
    /// </summary>
    private int SplitContainerRecord(int offset, int kind, int blockSize)
    {
        BiffRecordRaw record = RecordFactory.ParseRecord(dataProvider, offset, ExcelVersion);
        BiffRecord4 container = (BiffRecord4)record;
        int recordSize = record.GetStoreSize(ExcelVersion) + 4;
        BiffRecord3[] subRecords = container.Split(kind);
        int count = subRecords.Length;
        int totalSize = 0;
        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw subRecord = (BiffRecordRaw)subRecords[i];
            if (subRecord != null)
            {
                totalSize += subRecord.GetStoreSize(ExcelVersion) + 4;
            }
        }
        // The net growth is the total size of all sub-records, headers included, minus the
        // container's size with its header. It is reserved once before the buffer is edited.
        int growth = totalSize - recordSize;
        ReserveCapacity(dataLength + growth, blockSize);
        ReplaceRecordData(offset, recordSize, 0, null, blockSize);
        for (int i = 0; i < count; i++)
        {
            BiffRecordRaw subRecord = (BiffRecordRaw)subRecords[i];
            if (subRecord == null)
            {
                continue;
            }
            int subRecordSize = subRecord.GetStoreSize(ExcelVersion) + 4;
            ReplaceRecordData(offset, 0, subRecordSize, subRecord, blockSize);
            if (i == 0)
            {
                offset += subRecordSize;
            }
        }
        return offset;
    }

    /// <summary>
    /// Parses the container record at offset and passes the sub-record to its Add.
    /// </summary>
    private void AddToContainerRecord(int offset, BiffRecord3 subRecord)
    {
        BiffRecord4 container = (BiffRecord4)RecordFactory.ParseRecord(dataProvider, offset, ExcelVersion);
        container.Add(subRecord);
    }

    /// <summary>
    /// Resizes a record slot and optionally writes a record into it. A null record with newSize 0
    /// deletes the slot; oldSize 0 opens a gap for insertion. Example: with dataLength 100, offset
    /// 20, oldSize 10 and newSize 14, capacity 104 is reserved. The 70-byte tail then moves from 30
    /// to 34, and dataLength becomes 104.
    /// </summary>
    private void ReplaceRecordData(int offset, int oldSize, int newSize, BiffRecordRaw record, int blockSize)
    {
        int growth = newSize - oldSize;
        if (growth > 0)
        {
            ReserveCapacity(growth + dataLength, blockSize);
        }
        if (oldSize != newSize)
        {
            int tailLength = dataLength - offset - oldSize;
            if (tailLength > 0)
            {
                dataProvider.MoveMemory(offset + newSize, offset + oldSize, tailLength);
            }
            dataLength += newSize - oldSize;
        }
        if (record != null)
        {
            // The header's size field is the payload size from GetStoreSize, while newSize
            // includes the header. Callers must pass newSize as that store size + 4, or the slot
            // and the written record will disagree.
            dataProvider.WriteInt16(offset, (short)(int)record.TypeCode);
            dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(ExcelVersion));
            record.InfillInternalData(dataProvider, offset + 4, ExcelVersion);
        }
    }
}
