/*
 * Holds a Continue record as raw bytes whose stored size is whatever SetLength last set, because
 * GetStoreSize returns that length and the load and infill hooks do nothing.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.Continue)]
internal class ContinueRecord2 : RawDataRecord, IDataRecord
{
	public override bool NeedDataArray
	{
		get
		{
			return true;
		}
	}

	public void SetLength(int length)
	{
		m_iLength = length;
	}

	public void SetData(byte[] data)
	{
		Data = data;
	}

	public ContinueRecord2()
	{
	}

	#region IBiffStorage Members

	public override void AfterDataLoaded()
	{
	}

	public override void InfillInternalData(ExcelVersion version)
	{
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return m_iLength;
	}

	#endregion
}
