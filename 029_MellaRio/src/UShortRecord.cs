/*
 * Stores a precision record as one unsigned 16-bit value at offset 0, so both size members and
 * GetStoreSize always give 2 bytes. The value starts as 1 when the record is built without parsed
 * data.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Precision)]
[CLSCompliant(false)]
internal class UShortRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultSize = 2;
	[FieldLayout(0, 2)]
	private ushort ushortVal = 1;

	public ushort Value
	{
		get { return ushortVal; }
		set { ushortVal = value; }
	}

	public override int InternalSize
	{
		get { return DefaultSize; }
	}

	public override int RecordSize
	{
		get { return DefaultSize; }
	}

	public UShortRecord()
	{
	}

	public UShortRecord(Stream stream, out int LengthAdded)
		: base(stream, out LengthAdded)
	{
	}

	public UShortRecord(int value)
		: base(value)
	{
	}

	public override void ParseStructure(DataProvider provider, int position, int arrayLength, ExcelVersion version)
	{
		ushortVal = provider.ReadUInt16(position);
	}

	public override void InfillInternalData(DataProvider provider, int position, ExcelVersion version)
	{
		provider.WriteUInt16(position, ushortVal);
		// The length is fixed at 2, whatever value was written.
		m_iLength = DefaultSize;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return DefaultSize;
	}
}
