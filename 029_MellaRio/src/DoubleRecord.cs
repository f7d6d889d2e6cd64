/*
 * Stores a single 8-byte floating-point value for the top, bottom, left and right margin record
 * types, which all share this class. Parsing reads the double at the record offset, and writing
 * sets the length and then writes it back. The record and data lengths are both fixed at 8.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.TopMargin)]
[RecordTypeAttribute(TBIFFRecord.BottomMargin)]
[RecordTypeAttribute(TBIFFRecord.LeftMargin)]
[RecordTypeAttribute(TBIFFRecord.RightMargin)]
internal class DoubleRecord : BiffRecordRaw
{
	public const double DefaultValue = 0.0;

	private const int DEF_RECORD_SIZE = 8;

	/// <summary>
	/// Occupies bytes 0 to 7 of the record body as a float field.
	/// </summary>
	[FieldLayoutAttribute(0, 8, TFieldType.Float)]
	private double doubleValue;

	public double Value
	{
		get
		{
			return doubleValue;
		}
		set
		{
			doubleValue = value;
		}
	}

	public override int RecordLength
	{
		get
		{
			return 8;
		}
	}

	public override int DataLength
	{
		get
		{
			return 8;
		}
	}

	public DoubleRecord()
	{
	}

	public DoubleRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public DoubleRecord(int iReserve)
		: base(iReserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		doubleValue = provider.ReadDouble(iOffset);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// The length is set before writing so that the stored size always matches the eight bytes
		// written, whatever length was parsed.
		m_iLength = 8;
		provider.WriteDouble(iOffset, doubleValue);
	}
}
