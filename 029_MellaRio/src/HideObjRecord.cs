/*
 * A record whose whole body is a single 2-byte value. Parsing reads it and writing writes it back.
 * Both the minimum and maximum record sizes report 2, so the record has a fixed length.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.HideObj)]
internal class HideObjRecord : BiffRecordRaw, IRecordStorage
{
	private const int DEF_RECORD_SIZE = 2;
	[FieldLayout(0, 2)]
	private ushort _fHideObj;

	#region Properties
	public ushort GetObjectId()
	{
		return _fHideObj;
	}

	public void SetObjectId(ushort value)
	{
		_fHideObj = value;
	}
	#endregion

	#region Constructors

	public HideObjRecord()
	{}

	public HideObjRecord(System.IO.Stream stream, out int iLen) : base(stream, out iLen)
	{}
	
	public HideObjRecord(int iLen):base(iLen)
	{}
	


	#endregion

	/// <summary>
	/// The minimum and maximum sizes are both DEF_RECORD_SIZE, so only a 2-byte body fits.
	/// </summary>
	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return DEF_RECORD_SIZE;
	}

	public override int MaximumRecordSize => GetStoredSize();
	public int GetStoredSize()
	{
		return DEF_RECORD_SIZE;
	}
	#region Overrides/public
	public override void ParseStructure(DataProvider provider, int iOffset, int iLen, ExcelVersion version)
	{
		_fHideObj = provider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteUInt16(iOffset, _fHideObj);
		// The length is always 2, because the body never varies.
		m_iLength = DEF_RECORD_SIZE;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}
	#endregion
}
