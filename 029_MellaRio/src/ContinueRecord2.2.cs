using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.Continue)]
internal class ContinueRecord2 : BiffRecordBase2, IDataRecord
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
		m_data = data;
	}

	public ContinueRecord2()
	{
	}

	#region IBiffStorage Members

	public override void ResetState()
	{
	}

	public override void WriteFields(ExcelVersion version)
	{
	}

	public override int GetSize(ExcelVersion version)
	{
		return m_iLength;
	}

	#endregion
}
