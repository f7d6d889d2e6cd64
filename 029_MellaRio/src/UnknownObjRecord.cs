/// <summary>
/// Keeps an Escher record of an unrecognised kind as opaque bytes. The one-argument WriteContent
/// reads m_iLength bytes from the stream into Data, and the longer overload writes them back
/// unchanged.
/// </summary>
[MsoRecordsAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msoUnknown)]
[System.CLSCompliant(false)]
internal class UnknownObjRecord : EscherRecord
{
	public UnknownObjRecord(EscherRecord A_0)
		: base(A_0)
	{
	}

	public UnknownObjRecord(EscherRecord A_0, byte[] A_1, int A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public override void WriteContent(System.IO.Stream A_0)
	{
		if (m_iLength > 0)
		{
			Data = new byte[m_iLength];
			A_0.Read(Data, 0, m_iLength);
		}
	}

	public override void WriteContent(System.IO.Stream A_0, int A_1, System.Collections.Generic.List<int> A_2, System.Collections.Generic.List<System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> A_3)
	{
		if (m_iLength > 0)
		{
			A_0.Write(Data, 0, m_iLength);
		}
	}

	/// <summary>
	/// Always true, since IsRawRecord returns a constant.
	/// </summary>
	public override bool NeedDataArray => IsRawRecord();
	public bool IsRawRecord()
	{
		return true;
	}
}
