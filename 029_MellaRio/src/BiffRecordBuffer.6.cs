/*
 * Rewrites the cell records held in this buffer so they fit another workbook. RemapRecords walks
 * the buffer record by record, each a 2-byte type, a 2-byte length and a body, until the used
 * length amdf. On the way it remaps XF style indexes through xfMap, registers shared strings in
 * the target string table and rewrites formula tokens for sheets, names and external references. A
 * formula whose tokens change is re-serialized and written back through ReplaceRecord, which
 * shifts the rest of the buffer and updates amdf. ExpandCellRecord uses ReplaceRecord in the same
 * way to swap one cell record for the parts it splits into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
	/// <summary>
	/// Both string tables must be non-null; xfMap, sheetNames and fontMap may be null. nameMap is
	/// passed on to CopyFormula, where UpdateFormulaTokens throws if it is null.
	/// </summary>
	private void RemapRecords(SSTDictionary sourceStrings, SSTDictionary targetStrings, Dictionary<int, int> xfMap, Dictionary<string, string> sheetNames, Dictionary<int, int> nameMap, Dictionary<int, int> fontMap, Dictionary<int, int> externMap)
	{
		int offset;
		int xfIndex;
		TBIFFRecord recordType;
		int length;
		bool sameTable;
		XlsWorkbook workbook;
		int cellXf;
		if (sourceStrings == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		if (targetStrings == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		offset = 0;
		// The buffer's own XF index changes only when xfMap has an entry for it. It then takes the
		// mapped value if IsFormatted is true, and otherwise the target workbook's DefaultXFIndex.
		xfIndex = GetXfIndex();
		// This compares references, not contents: only the very same table object counts as the
		// same table. In that case XF indexes in the records are left alone and string indexes
		// stay valid.
		sameTable = (object)sourceStrings == (object)targetStrings;
		workbook = targetStrings.Workbook;
		if (xfMap != null && xfMap.ContainsKey(xfIndex))
		{
			ushort newXf;
			if (IsFormatted())
			{
				newXf = (ushort)(xfMap[xfIndex]);
			}
			else
			{
				newXf = (ushort)(workbook.DefaultXFIndex);
			}
			XfIndex(newXf);
		}
		// Each iteration starts at a record header, so offset always advances by the body length
		// plus the 4 header bytes.
		while (offset < amdf)
		{
			recordType = (TBIFFRecord)amdg.ReadInt16(offset);
			length = amdg.ReadInt16(offset + 2);
			// String and Array records are skipped whole: no XF remap and no string or formula
			// handling.
			if (recordType == TBIFFRecord.String || recordType == TBIFFRecord.Array)
			{
				offset += length + 4;
				continue;
			}
			if (sameTable)
			{
				// With a shared table only formulas are rewritten; LabelSST indexes are passed to
				// the table unchanged, since sameTable is true.
				if (recordType == TBIFFRecord.Formula)
				{
					CopyFormula(sourceStrings, targetStrings, offset, sheetNames, nameMap, length, externMap);
				}
				else if (recordType == TBIFFRecord.LabelSST)
				{
					CopySharedString(sourceStrings, targetStrings, offset, true, fontMap);
				}
				offset += length + 4;
				continue;
			}
			// XF remapping runs only when xfMap has entries; an empty map leaves every record's
			// style as it is.
			if (xfMap != null && xfMap.Count > 0)
			{
				if (recordType == TBIFFRecord.MulRK)
				{
					RemapMultiXfIndexes(xfMap, offset, length, true);
				}
				else if (recordType == TBIFFRecord.MulBlank)
				{
					RemapMultiXfIndexes(xfMap, offset, length, false);
				}
				else
				{
					// Records other than MulRK and MulBlank carry one XF, read through
					// ReadVersionedUInt16; a value with no map entry is left in place.
					cellXf = ReadVersionedUInt16(offset, false);
					if (xfMap.ContainsKey(cellXf))
					{
						cellXf = xfMap[cellXf];
						WriteVersionedUInt16(offset, (ushort)(cellXf));
					}
				}
			}
			if (recordType == TBIFFRecord.Formula)
			{
				CopyFormula(sourceStrings, targetStrings, offset, sheetNames, nameMap, length, externMap);
			}
			else if (recordType == TBIFFRecord.LabelSST)
			{
				CopySharedString(sourceStrings, targetStrings, offset, false, fontMap);
			}
			offset += length + 4;
		}
	}
	/// <summary>
	/// Remaps each XF inside a MulRK or MulBlank body; end arrives holding the body length. For
	/// example, a MulBlank at offset 0 with length 10 gives end 12 and start 8, so the XFs at 8 and
	/// 10 are visited.
	/// </summary>
	private void RemapMultiXfIndexes(Dictionary<int, int> xfMap, int start, int end, bool isRk)
	{
		int step;
		int position;
		int xf;
		// The scan starts after the 4 header bytes and the 2-byte row and 2-byte first-column
		// fields, and stops 2 bytes before the body ends.
		end = start + 4 + end - 2;
		start = start + 8;
		if (isRk)
		{
			// A MulRK entry holds a 2-byte XF followed by a 4-byte RK value; a MulBlank entry
			// holds the XF alone.
			step = 6;
		}
		else
		{
			step = 2;
		}
		for (position = start; position < end; position += step)
		{
			xf = amdg.ReadInt16(position);
			// TryGetValue reuses xf as its out value, but it is written back only on a hit, so
			// unmapped entries keep their bytes.
			if (xfMap.TryGetValue(xf, out xf))
			{
				amdg.WriteInt16(position, (short)(xf));
			}
		}
	}
	private void CopySharedString(SSTDictionary sourceStrings, SSTDictionary targetStrings, int offset, bool sameTable, Dictionary<int, int> fontMap)
	{
		int index;
		FormatRunCollection text;
		object copy;
		if (sourceStrings == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 19));
		}
		if (targetStrings == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 19));
		}
		// The record's shared-string index is read with the layout of the current Version().
		index = StoredValueRecord.ReadValueAt(amdg, offset, Version());
		if (!sameTable)
		{
			text = sourceStrings[index];
			// Strings with formatting runs are copied with their font references translated
			// through fontMap. Plain strings are copied as they are.
			if (text.RunCount() != 0)
			{
				copy = text.CopyWithFonts(fontMap);
			}
			else
			{
				copy = text.Copy();
			}
			// AddIncrease returns the index in the target table, which replaces the source index
			// in the record.
			index = targetStrings.AddIncrease(copy);
			StoredValueRecord.WriteValueAt(amdg, offset, index, Version());
		}
		else
		{
			// The index already points into this table, so it is only handed to AddIncrease and
			// the record is not rewritten.
			targetStrings.AddIncrease(index);
		}
	}
	private void CopyFormula(SSTDictionary sourceStrings, SSTDictionary targetStrings, int offset, Dictionary<string, string> sheetNames, Dictionary<int, int> nameMap, int length, Dictionary<int, int> externMap)
	{
		FormulaRecord formula;
		XlsWorkbook workbook;
		bool changed;
		int size;
		// The formula record is parsed from its header at offset, and its body from offset+4 using
		// the old length.
		formula = (FormulaRecord)(RecordFactory.GetRecord(amdg, offset, Version()));
		formula.ParseStructure(amdg, offset + 4, length, Version());
		workbook = targetStrings.Workbook;
		changed = UpdateFormulaTokens(formula, sheetNames, sourceStrings.Workbook, workbook, nameMap, externMap);
		if (changed == true)
		{
			// Only changed formulas are marked volatile and written back. ReplaceRecord gets the
			// old total size (length+4) and the new one (size+4), so the following records move by
			// the difference.
			formula.IsVolatile = true;
			size = formula.GetStoreSize(Version());
			ReplaceRecord(offset, length + 4, size + 4, (BiffRecordRaw)(formula), workbook.ReservedHandle.GetBlockSize());
		}
	}
	/// <summary>
	/// Points every ExternSheetPtg at a sheet reference in targetBook. The sheet name is resolved
	/// in sourceBook, renamed through sheetNames when listed, then registered with
	/// AddSheetReference. The result is true as soon as one such token exists, even if its index
	/// ends up the same.
	/// </summary>
	private bool UpdateSheetReferences(FormulaRecord formula, IDictionary sheetNames, XlsWorkbook sourceBook, XlsWorkbook targetBook)
	{
		Ptg[] tokens;
		bool changed;
		int index;
		int count;
		Ptg token;
		ExternSheetPtg externSheet;
		ushort sheetIndex;
		string sheetName;
		int newIndex;
		if (formula == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 17));
		}
		if (sourceBook == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 17));
		}
		tokens = formula.Tokens();
		formula.GetStoreSize(Version());
		changed = false;
		for (index = 0, count = tokens.Length; index < count; index++)
		{
			token = tokens[index];
			if (!(token is ExternSheetPtg))
			{
				continue;
			}
			externSheet = (ExternSheetPtg)(token);
			sheetIndex = ((SheetIndexPtg)externSheet).ExternIndex;
			sheetName = sourceBook.GetSheetNameByReference(sheetIndex);
			if (sheetNames != null && sheetNames.Contains(sheetName))
			{
				sheetName = (string)(sheetNames[sheetName]);
			}
			newIndex = targetBook.AddSheetReference(sheetName);
			externSheet.ExternIndex = (ushort)(newIndex);
			changed = true;
		}
		return changed;
	}
	/// <summary>
	/// The name index in a CellPtg is 1-based, while nameMap keys are 0-based. For example,
	/// NameIndex 3 looks up key 2; if the map gives 5, NameIndex becomes 6. Unmapped indexes are
	/// written back unchanged but still count as a change.
	/// </summary>
	private bool UpdateNameIndexes(FormulaRecord formula, Dictionary<int, int> nameMap)
	{
		Ptg[] tokens;
		bool changed;
		int index;
		int count;
		CellPtg cellToken;
		int nameIndex;
		int newIndex;
		if (formula == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 2));
		}
		if (nameMap == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 2));
		}
		tokens = formula.Tokens();
		formula.GetStoreSize(Version());
		changed = false;
		for (index = 0, count = tokens.Length; index < count; index++)
		{
			cellToken = (tokens[index] as CellPtg);
			if (cellToken == null)
			{
				continue;
			}
			nameIndex = cellToken.NameIndex - 1;
			if (nameMap.ContainsKey(nameIndex))
			{
				newIndex = nameMap[nameIndex];
			}
			else
			{
				newIndex = nameIndex;
			}
			cellToken.NameIndex = (ushort)(newIndex + 1);
			changed = true;
		}
		return changed;
	}
	/// <summary>
	/// Combines the sheet and name remapping in one pass over the tokens. It also handles tokens
	/// whose sheet index sourceBook reports as external: for these only NameXPtg tokens are
	/// rewritten, through externMap. formula, sourceBook and nameMap must be non-null.
	/// </summary>
	private bool UpdateFormulaTokens(FormulaRecord formula, Dictionary<string, string> sheetNames, XlsWorkbook sourceBook, XlsWorkbook targetBook, Dictionary<int, int> nameMap, Dictionary<int, int> externMap)
	{
		Ptg[] tokens;
		bool changed;
		int index;
		int count;
		Ptg token;
		ExternSheetPtg externSheet;
		ushort sheetIndex;
		string sheetName;
		NameXPtg nameToken;
		int externIndex;
		CellPtg cellToken;
		int nameIndex;
		int newIndex;
		int newNameIndex;
		if (formula == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 0));
		}
		if (sourceBook == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 0));
		}
		if (nameMap == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 0));
		}
		tokens = formula.Tokens();
		formula.GetStoreSize(Version());
		changed = false;
		for (index = 0, count = tokens.Length; index < count; index++)
		{
			token = tokens[index];
			if (token is ExternSheetPtg)
			{
				externSheet = (ExternSheetPtg)(token);
				sheetIndex = ((SheetIndexPtg)externSheet).ExternIndex;
				if (sourceBook.IsExternalReference(sheetIndex))
				{
					nameToken = (token as NameXPtg);
					if (nameToken == null)
					{
						// An external reference that is not a NameXPtg is kept as it is and does
						// not set changed.
						continue;
					}
					externIndex = nameToken.ExternIndex;
					if (externMap.ContainsKey(externIndex))
					{
						newIndex = externMap[externIndex];
					}
					else
					{
						newIndex = externIndex;
					}
					nameToken.ExternIndex = (ushort)(newIndex);
					changed = true;
				}
				else
				{
					sheetName = sourceBook.GetSheetNameByReference((int)sheetIndex);
					if (sheetNames != null && sheetNames.ContainsKey(sheetName))
					{
						sheetName = sheetNames[sheetName];
					}
					newIndex = targetBook.AddSheetReference(sheetName);
					externSheet.ExternIndex = (ushort)(newIndex);
					changed = true;
				}
			}
			else
			{
				cellToken = (token as CellPtg);
				if (cellToken == null)
				{
					continue;
				}
				nameIndex = cellToken.NameIndex - 1;
				if (nameMap.ContainsKey(nameIndex))
				{
					newNameIndex = nameMap[nameIndex];
				}
				else
				{
					newNameIndex = nameIndex;
				}
				cellToken.NameIndex = (ushort)(newNameIndex + 1);
				changed = true;
			}
		}
		return changed;
	}
	/// <summary>
	/// amdc is read as pairs: a record type at an even slot and a type code after it. The first
	/// pair whose type equals the record at offset decides the result; if the type is not listed,
	/// the result is false.
	/// </summary>
	private bool HasMatchingType(BiffRecord2 record, int offset)
	{
		if (record == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 1));
		}
		TBIFFRecord recordType = (TBIFFRecord)amdg.ReadInt16(offset);
		for (int index = 0, count = amdc.Length; index < count; index += 2)
		{
			if (amdc[index] == recordType)
			{
				return (amdc[index + 1] == record.TypeCode);
			}
		}
		return false;
	}
	/// <summary>
	/// Replaces the cell record at offset with the non-null parts from SplitRecords. It reserves
	/// room for the size difference, deletes the old record, then inserts each part at offset.
	/// </summary>
	private int ExpandCellRecord(int offset, int splitArgument, int blockSize)
	{
		int index;
		BiffRecordRaw part;
		int partSize;
		int growth;
		BiffRecordRaw record = RecordFactory.GetRecord(amdg, offset, Version());
		CellRecord8 cellRecord = (CellRecord8)(record);
		int oldSize = record.GetStoreSize(Version()) + 4;
		BiffRecord2[] parts = cellRecord.SplitRecords(splitArgument);
		int count = parts.Length;
		int newSize = 0;
		for (index = 0; index < count; index++)
		{
			part = (BiffRecordRaw)(parts[index]);
			if (part != null)
			{
				newSize += part.GetStoreSize(Version()) + 4;
			}
		}
		growth = newSize - oldSize;
		EnsureBufferCapacity(amdf + growth, blockSize);
		ReplaceRecord(offset, oldSize, 0, null, blockSize);
		// Only part 0 moves offset forward. Each later part is inserted at the same spot, pushing
		// the one inserted before it back, so parts A, B, C end up stored as A, C, B. The return
		// value is the offset just past part 0, or the original offset if part 0 is null.
		for (index = 0; index < count; index++)
		{
			part = (BiffRecordRaw)(parts[index]);
			if (part == null)
			{
				continue;
			}
			partSize = part.GetStoreSize(Version()) + 4;
			ReplaceRecord(offset, 0, partSize, part, blockSize);
			if (index == 0)
			{
				offset += partSize;
			}
		}
		return offset;
	}
	private void AddToCellRecord(int offset, BiffRecord2 record)
	{
		CellRecord8 cellRecord = (CellRecord8)(RecordFactory.GetRecord(amdg, offset, Version()));
		cellRecord.AddRecord(record);
	}
	/// <summary>
	/// Gives the record at offset the size newSize in place of oldSize, moving all bytes after it.
	/// With oldSize 0 this inserts, with newSize 0 and a null record it deletes. For example, with
	/// amdf 100, offset 20, oldSize 10 and newSize 16, the 70 tail bytes move from 30 to 36 and
	/// amdf becomes 106.
	/// </summary>
	private void ReplaceRecord(int offset, int oldSize, int newSize, BiffRecordRaw record, int blockSize)
	{
		int growth = newSize - oldSize;
		int tail;
		if (growth > 0)
		{
			EnsureBufferCapacity(growth + amdf, blockSize);
		}
		if (oldSize != newSize)
		{
			tail = amdf - offset - oldSize;
			if (tail > 0)
			{
				amdg.MoveMemory(offset + newSize, offset + oldSize, tail);
			}
			amdf += newSize - oldSize;
		}
		if (record != null)
		{
			// The header gets the type code and the record's own store size. Callers must pass
			// newSize as that size plus 4, or the header and the reserved space disagree.
			amdg.WriteInt16(offset, (short)(int)(record.TypeCode));
			Version();
			amdg.WriteInt16(offset + 2, (short)record.GetStoreSize(Version()));
			record.InfillInternalData(amdg, offset + 4, Version());
		}
	}
}
