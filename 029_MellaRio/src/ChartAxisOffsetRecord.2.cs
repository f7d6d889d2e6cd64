/*
 * Reads and writes a chart axis offset record whose only stored field is a 16-bit offset.
 * ParseStructure takes that field from 4 bytes past the given offset. InfillInternalData writes
 * the full 12-byte layout: the record id, a zero length, the offset, a fixed value of 2 and a zero
 * 32-bit value. Both the maximum and the store size equal that 12-byte total.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliantAttribute(false)]
[RecordType(TBIFFRecord.ChartAxisOffset)]
internal class ChartAxisOffsetRecord : BiffRecordRaw , IRecordStorage
{
    #region Constants
    public const int HeaderSize = 10;
    public const int DataSize = HeaderSize + 2;
    #endregion

	#region Fields
	[FieldLayout(4, 2)]
	private ushort m_axisOffset;
	#endregion

	#region Constructors
	public ChartAxisOffsetRecord()
		:base()
	{
	}

	public ChartAxisOffsetRecord(System.IO.Stream stream, out int length)
		:base(stream, out length)
	{
	}

	public ChartAxisOffsetRecord(int record)
		:base(record)
	{
	}
	#endregion

	#region Properties
	public int GetAxisOffset()
	{
		return m_axisOffset;
	}

	public void SetAxisOffset(int value)
	{
		// The cast keeps only the low 16 bits, so 70000 is stored as 4464 and -1 as 65535.
		m_axisOffset = (ushort)value;
	}
    #endregion

    #region Override methods
	public override int MinimumRecordSize => GetFixedSize();
	public int GetFixedSize()
    {
        return HeaderSize;
    }
	public override int MaximumRecordSize => GetDefaultSize();
	public int GetDefaultSize()
	{
        return DataSize;
	}
	public override void ParseStructure(DataProvider provider, int offset, int recordLength, ExcelVersion version)
	{
		// The field sits 4 bytes into the data, matching its FieldLayout(4, 2).
		offset += 4;
		m_axisOffset = provider.ReadUInt16(offset);
	}
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
        // The writes that follow total 2+2+2+2+4 = 12 bytes, which equals DataSize.
        provider.WriteUInt16(offset, (ushort)TypeCode);//id--record
        offset += 2;
        provider.WriteUInt16(offset, 0);//length
        offset += 2;
		provider.WriteUInt16(offset, m_axisOffset);
		offset += 2;
        provider.WriteUInt16(offset, 2);
        offset += 2;
		provider.WriteUInt32(offset, 0);
	}
	public override int GetStoreSize(ExcelVersion version)
	{
		return DataSize;
	}		
	#endregion

}
