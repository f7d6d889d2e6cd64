/*
 * Reads and writes cell records kept as a packed run of records in dataProvider, each starting
 * with a 2-byte code and a 2-byte length, and exposes that run through IRecordStorage. The
 * positional helpers work out field offsets that widen from 16 to 32 bits for the 2007-and-later
 * formats, so most accessors switch on ExcelVersion and throw for any other version. The datasheet
 * readers find a cell's record with SeekRecord or FindRecord, check its type code, and then decode
 * a value. They return 0, NaN or null when the record is missing or of another type. FillStream
 * copies the records out and, when an encryptor is given, encrypts each payload through a reusable
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System.IO;
using MellaRio.Core;

internal partial class RecordTableWriter : IDisposable, IRecordStorage, ICloneableCell
{
	#region Position based access

	/// <summary>
	/// The XF index sits right after the 4-byte header: a 16-bit value for 97to2003 and a 32-bit
	/// one for later versions.
	/// </summary>
	public int ReadXfIndex(int iOffset)
	{
		switch (ExcelVersion)
		{
			case ExcelVersion.Version97to2003:
				return dataProvider.ReadUInt16(iOffset + 4);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				return dataProvider.ReadInt32(iOffset + 4);

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Writes at the offsets ReadXfIndex reads; for 97to2003 the cast to ushort keeps only the low
	/// 16 bits.
	/// </summary>
	private void WriteXfIndex(int iOffset, int value)
	{
		switch (ExcelVersion)
		{
			case ExcelVersion.Version97to2003:
				dataProvider.WriteUInt16(iOffset + 4, (ushort)value);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				dataProvider.WriteInt32(iOffset + 4, value);
				break;

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The row field follows the XF index, so its offset depends on that field's width: 4 + 2 = 6
	/// for 97to2003, and 4 + 4 = 8 for later versions.
	/// </summary>
	public int ReadRowIndex(int iOffset)
	{
		switch (ExcelVersion)
		{
			case ExcelVersion.Version97to2003:
				return dataProvider.ReadUInt16(iOffset + 4 + 2);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				return dataProvider.ReadInt32(iOffset + 4 + 4);

			default:
				throw new NotImplementedException();
		}
	}

	private void WriteRowIndex(int iOffset, int value)
	{
		switch (ExcelVersion)
		{
			case ExcelVersion.Version97to2003:
				dataProvider.WriteUInt16(iOffset + 4 + 2, (ushort)value);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				dataProvider.WriteInt32(iOffset + 4 + 4, value);
				break;

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Reads the field that ends iSubRecordIndex bytes past the header. With iSubRecordIndex 20, it
	/// reads a short at iOffset + 22 in 97to2003, or an int at iOffset + 20 in later versions.
	/// </summary>
	private int ReadValueAtEnd(int iOffset, int iSubRecordIndex)
	{
		switch (ExcelVersion)
		{
			case ExcelVersion.Version97to2003:
				return dataProvider.ReadInt16(iOffset + 4 + iSubRecordIndex - 2);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				return dataProvider.ReadInt32(iOffset + 4 + iSubRecordIndex - 4);

			default:
				throw new NotImplementedException();
		}
	}

	[CLSCompliant(false)]
	public ushort ReadRecordCode(int iOffset, bool raiseEvent)
	{
		// With raiseEvent true, the code is read straight at iOffset. Otherwise the 8 bytes of
		// header, XF index and row are skipped, plus 4 more for 2007 and later, where those fields
		// are wider; unlisted versions keep the 8-byte skip without throwing.
		if (!raiseEvent)
		{
			iOffset += 4 + 4;
			switch (ExcelVersion)
			{
				case ExcelVersion.Version2007:
				case ExcelVersion.Version2010:
				case ExcelVersion.Version2013:
				case ExcelVersion.Version2016:
					iOffset += 4;
					break;
			}
		}
		return dataProvider.ReadUInt16(iOffset);
	}

	private void WriteRecordCode(int iOffset, ushort value)
	{
		// Uses the same skip as ReadRecordCode without raiseEvent: 8 bytes, or 12 for 2007 and
		// later.
		iOffset += 4 + 4;
		switch (ExcelVersion)
		{
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				iOffset += 4;
				break;
		}
		dataProvider.WriteUInt16(iOffset, value);
	}

	#endregion

	#region Serialize/Deserialize

	/// <summary>
	/// Walks every record from offset 0 to dataLength, stepping with SkipRecord, and clears flag
	/// bits in each Formula record; other records are left unchanged.
	/// </summary>
	internal void ParseRecords()
	{
		TBIFFRecord biff;
		int i = 0;

		while (i < dataLength)
		{
			biff = (TBIFFRecord)dataProvider.ReadInt16(i);

			if (biff == TBIFFRecord.Formula)
				FormulaRecord.ClearFlagBits(dataProvider, i);

			i = SkipRecord(i);
		}
	}

	/// <summary>
	/// The record's row field gives the first index, and slot iIndex lies iSize * (iIndex -
	/// firstIndex) bytes past the 8- or 12-byte prefix. Example: first index 3, iIndex 5 and iSize
	/// 6 in 97to2003 write at iInitialOffset + 8 + 12.
	/// </summary>
	private void WriteRecordAt(int iInitialOffset, ushort value, int iIndex, int iSize)
	{
		int iFirstIndex = ReadRowIndex(iInitialOffset);
		iInitialOffset += 4 + 4;

		switch (ExcelVersion)
		{
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				iInitialOffset += 4;
				break;
		}

		iInitialOffset += iSize * (iIndex - iFirstIndex);
		dataProvider.WriteUInt16(iInitialOffset, value);
	}

	#endregion

	#region IRecordStorage Members

	/// <summary>
	/// Get BIFF8 Record ID
	/// </summary>
	TBIFFRecord IRecordStorage.TypeCode
	{
		// The storage holds many records rather than one, so it reports -1 as its type.
		get { return (TBIFFRecord)(-1); }
	}

	/// <summary>
	/// Get BIFF8 Record ID
	/// </summary>
	int IRecordStorage.RecordCode
	{
		get { return -1; }
	}

	bool IRecordStorage.NeedDataArray
	{
		get { return true; }
	}

	long IRecordStorage.StreamPos
	{
		// No stream position is tracked: the getter always returns -1 and any assignment is
		// ignored.
		get { return -1; }
		set {}
	}

	public int GetStoreSize(ExcelVersion version)
	{
		// Pending records are flushed first so that dataLength covers them. The size leaves out 4
		// bytes and never drops below 0, so an empty store gives 0.
		FlushPendingRecords();

		return Math.Max(0, dataLength - 4);
	}

	public int FillStream(BinaryWriter writer, DataProvider data,
		IEncryptor encryptor, int position)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// data must be a ByteArrayDataProvider or the cast throws; its byte array serves as the
		// scratch buffer for encrypted output.
		ByteArrayDataProvider recordData = (ByteArrayDataProvider)data;
		byte[] originalData = recordData.Find();

		if (encryptor == null)
		{
			// Without encryption, the whole record run is written in one call.
			dataProvider.WriteInto(writer, 0, dataLength, originalData);
			return dataLength;
		}

		int offset = 0;
		int cloneIndex = 0;
		int restLength = originalData.Length;

		while (cloneIndex < dataLength)
		{
			short recordCode = dataProvider.ReadInt16(cloneIndex);
			int length = dataProvider.ReadUInt16(cloneIndex + 2);
			// Headers are written in clear but still advance position, so each payload is
			// encrypted at its true stream offset.
			position += 4;
			cloneIndex += 4;
			// When the buffer cannot hold this record's header and payload, the bytes gathered so
			// far are written out and the buffer is reused from the start.
			if (restLength < offset + length + 4)
			{
				recordData.WriteInto(writer, 0, offset, originalData);
				offset = 0;
			}

			recordData.WriteInt16(offset, recordCode);
			offset += 2;
			recordData.WriteInt16(offset, (short)length);
			offset += 2;

			dataProvider.CopyTo(cloneIndex, originalData, offset, length);
			// Only the payload just copied into the buffer is encrypted, in place.
			encryptor.Encrypt(recordData, offset, length, position);
			offset += length;
			position += length;
			cloneIndex += length;
		}

		// Writes whatever is left in the buffer after the last record.
		if (offset != 0)
			recordData.WriteInto(writer, 0, offset, originalData);

		return dataLength;
	}
	#endregion

	#region Datasheet
	/// <summary>
	/// Returns a value only for a BoolErr record holding a plain value, where a non-zero high byte
	/// marks an error. So 0x0107 gives 0 and 0x0001 gives 1; a missing record or another type also
	/// gives 0.
	/// </summary>
	public int ReadBoolErrValue(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return 0;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.BoolErr)
			return 0;

		int data = BoolErrRecord.ReadShortAt(dataProvider, recordOffset, ExcelVersion);
		if ((data & 0xFF00) != 0)
			return 0;

		return data;
	}

	/// <summary>
	/// A Formula result counts only when the 64-bit stored value has 0xFFFF in its top two bytes
	/// and 1 in its lowest byte. The third byte is then returned masked but not shifted, so a byte
	/// of 1 yields 0x10000.
	/// </summary>
	public int ReadFormulaType(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return 0;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.Formula)
			return 0;

		ulong data = (ulong)FormulaRecord.ReadStoredValue(dataProvider, recordOffset, ExcelVersion);
		if ((data & 0xFFFF0000000000FFUL) != 0xFFFF000000000001UL)
			return 0;

		return (int)(data & 0xFF0000UL);
	}

	/// <summary>
	/// The counterpart of ReadBoolErrValue: here the high byte must be non-zero, and the low byte
	/// is the error code passed to GetErrorName.
	/// </summary>
	public string ReadBoolErrText(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return null;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.BoolErr)
			return null;

		int data = BoolErrRecord.ReadShortAt(dataProvider, recordOffset, ExcelVersion);
		if ((data & 0xFF00) == 0)
			return null;

		return GetErrorName(data & 0xFF);
	}

	/// <summary>
	/// Uses the same marker test as ReadFormulaType but with 2 in the lowest byte. The error code
	/// is bits 16–23 shifted down, so 0xFFFF000000070002 gives code 7.
	/// </summary>
	public string ReadFormulaText(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return null;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.Formula)
			return null;

		ulong data = (ulong)FormulaRecord.ReadStoredValue(dataProvider, recordOffset, ExcelVersion);
		if ((data & 0xFFFF0000000000FFUL) != 0xFFFF000000000002UL)
			return null;

		return GetErrorName((int)((data & 0xFF0000UL) >> 16));
	}

	public double ReadCellNumber(int iOffset)
	{
		bool found, isRk;
		// FindRecord may instead report an RK entry, flagged by isRk, whose 32-bit RK value sits 2
		// bytes past recordOffset.
		int recordOffset = FindRecord(iOffset, out found, out isRk, true);

		if (!found)
			return Double.NaN;

		if (isRk)
			return RkRecord.RkToDouble(dataProvider.ReadInt32(recordOffset + 2));

		TBIFFRecord typeCode = (TBIFFRecord)dataProvider.ReadInt16(recordOffset);

		if (typeCode == TBIFFRecord.Number)
			return NumberRecord.ReadValue(dataProvider, recordOffset, ExcelVersion);

		if (typeCode == TBIFFRecord.RK)
		{
			int rkValue = RkRecord.ReadPayload(dataProvider, recordOffset, ExcelVersion);
			return RkRecord.RkToDouble(rkValue);
		}

		// Apart from numeric records, only LabelSST text can yield a number, by being parsed as a
		// date with the cell's number format; every other type gives NaN.
		if (typeCode != TBIFFRecord.LabelSST)
			return Double.NaN;

		int sstIndex = LabelSstRecord.ReadIndex(dataProvider, recordOffset, ExcelVersion);
		string text = workbook.InnerSST[sstIndex].GetText();
		string format = ((IWorksheet)worksheet)[SheetIndex, iOffset + 1].NumberFormat;
		XlsRange range = ((IWorksheet)worksheet)[SheetIndex, iOffset + 1] as XlsRange;

		// The format must contain more than one distinct entry of placeholderStrings, or the text
		// is not read as a date.
		if (!ContainsMultipleTokens(format))
			return Double.NaN;

		// Only the first format section is kept, so "yyyy-MM-dd;@" becomes "yyyy-MM-dd".
		int sectionEnd = format.IndexOf(';');
		if (sectionEnd != -1)
			format = format.Remove(sectionEnd, format.Length - sectionEnd);

		DateTime date;
		// The exact invariant-culture parse decides whether any date is returned. If the range's
		// own TryParseDate also succeeds, its result replaces the parsed date.
		if (!DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			return Double.NaN;

		DateTime parsedDate;
		if (range != null && range.TryParseDate(text, out parsedDate))
			date = parsedDate;

		// The date is returned as an OLE Automation serial number.
		return date.ToOADate();
	}

	/// <summary>
	/// Each placeholder counts at most once however often it appears, and an empty
	/// placeholderStrings gives false.
	/// </summary>
	private bool ContainsMultipleTokens(string format)
	{
		int count = 0;

		foreach (string token in placeholderStrings)
		{
			if (format.Contains(token))
				count++;
		}

		return count > 1;
	}

	/// <summary>
	/// Only Formula records are read here; any other record gives NaN.
	/// </summary>
	public double ReadDoubleCell(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return Double.NaN;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.Formula)
			return Double.NaN;

		return FormulaRecord.ReadDoubleValue(dataProvider, recordOffset, ExcelVersion);
	}

	public string ReadSharedString(int iOffset, SSTDictionary dict)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return null;

		TBIFFRecord typeCode = (TBIFFRecord)dataProvider.ReadInt16(recordOffset);

		if (typeCode == TBIFFRecord.LabelSST)
		{
			int data = LabelSstRecord.ReadIndex(dataProvider, recordOffset, ExcelVersion);
			return RichTextString2.ToStringValue(dict[data]);
		}

		// Label and RString records hold their text inline after fixed fields, starting at offset
		// 10 in 97to2003 and 14 in later versions, whose fields are wider.
		if (typeCode != TBIFFRecord.Label && typeCode != TBIFFRecord.RString)
			return null;

		int stringOffset = 10;
		if (ExcelVersion != ExcelVersion.Version97to2003)
			stringOffset += 4;

		int charCount;
		return dataProvider.ReadString16Bit(recordOffset + stringOffset, out charCount);
	}

	public string ReadStringValue(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return null;

		// The located record must be a Formula directly followed by a String record; otherwise the
		// result is null.
		return ReadRecordText(recordOffset);
	}

	public string ReadRecordText(int iOffset)
	{
		TBIFFRecord typeCode = (TBIFFRecord)dataProvider.ReadInt16(iOffset);
		if (typeCode != TBIFFRecord.Formula)
			return null;

		// The next record starts after the 4-byte header and the formula's length, so it must
		// begin within dataLength before its code is read.
		int formulaLength = dataProvider.ReadInt16(iOffset + 2);
		iOffset += 4 + formulaLength;

		if (iOffset >= dataLength)
			return null;

		typeCode = (TBIFFRecord)dataProvider.ReadInt16(iOffset);
		if (typeCode != TBIFFRecord.String)
			return null;

		iOffset += 4;

		// The String record's first payload field gives the length passed to ReadString, and the
		// text starts 2 bytes later.
		int recordLength = dataProvider.ReadInt16(iOffset);
		int charCount;
		return dataProvider.ReadString(iOffset + 2, recordLength, out charCount, false);
	}

	public Ptg[] ReadFormulaTokens(int iOffset)
	{
		bool found;
		int recordOffset = SeekRecord(iOffset, out found);
		if (!found)
			return null;

		if ((TBIFFRecord)dataProvider.ReadInt16(recordOffset) != TBIFFRecord.Formula)
			return null;

		// Tokens are decoded only from Formula records; a missing or other record gives null.
		return FormulaRecord.ReadTokens(dataProvider, recordOffset, ExcelVersion);
	}
	#endregion
}
