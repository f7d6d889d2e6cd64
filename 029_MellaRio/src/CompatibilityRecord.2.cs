/*
 * Keeps one 32-bit flags value inside a 16-byte record. The constructor creates an
 * IndexRangeRecord whose FirstIndex is 2188. InfillInternalData writes that range's first and last
 * index as two words, then eight zero bytes, then the flags at offset 12.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Compatibility)]
class CompatibilityRecord : BiffRecordRaw, IRecordStorage
{
	IndexRangeRecord recordType;
	private uint m_extraFlags;
	public CompatibilityRecord()
	{
		recordType = new IndexRangeRecord();
		recordType.FirstIndex = 2188;

	}

	public uint ExtraFlags()
	{
		return m_extraFlags;
	}

	public void SetExtraFlags(uint value)
	{
		m_extraFlags = value;
	}
	
	/// <summary>
	/// 解析记录内容
	/// </summary>
	/// <param name="provider">数据提供者</param>
	/// <param name="offset">偏移</param>
	/// <param name="iContinuePosition">如存在Continue记录则继续解析的偏移</param>
	/// <param name="version">excel版本</param>
	public override void ParseStructure(DataProvider provider, int offset, int iContinuePosition, ExcelVersion version)
	{
		// Bytes 0 to 11 are not read, so the range written back later is still the one set up by
		// the constructor.
		m_extraFlags = provider.ReadUInt32(offset+12);

	}

	/// <summary>
	/// 形成记录
	/// </summary>
	/// <param name="provider">数据提供者</param>
	/// <param name="offset">偏移</param>
	/// <param name="version">excel版本</param>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset,this.recordType.FirstIndex);
		provider.WriteUInt16(offset+2,this.recordType.LastIndex);
		provider.WriteInt64(offset+4, 0);
		provider.WriteUInt32(offset+12, m_extraFlags);
	}

	public override int GetStoreSize(ExcelVersion version)
	{	
		// 16 = 2 + 2 index bytes, 8 zero bytes and 4 flag bytes, as written by InfillInternalData.
		return 16; 
	}
}
