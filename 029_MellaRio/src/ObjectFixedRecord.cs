[System.CLSCompliant(false)]
internal partial class ObjectFixedRecord : ObjSubRecord, System.ICloneable
{
	public short Index()
	{
		return m_index;
	}

	[System.CLSCompliant(false)]
	public ObjectFixedRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType A_0, ushort A_1, byte[] A_2)
		: base(A_0, A_1, A_2)
	{
	}

	protected override void ParseBits(byte[] A_0)
	{
		// An empty body becomes two zero bytes with DataSize set to 2, so m_index reads 0 instead
		// of indexing past an empty array.
		if (DataSize() == 0)
		{
			DataSize(2);
			A_0 = new byte[DataSize()];
		}
		m_data = (byte[])A_0.Clone();
		m_index = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetInt16(A_0, 0);
	}

	public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1)
	{
		// Writes a header of the sub-record type and a length fixed at 2 ahead of m_data.
		// GetStoreSize's constant 6 counts these four bytes plus a 2-byte body.
		A_0.WriteInt16(A_1, (short)SubRecordType());
		A_1 += 2;
		A_0.WriteInt16(A_1, 2);
		A_1 += 2;
		A_0.WriteBytes(A_1, m_data, 0, m_data.Length);
	}

	public override object Clone()
	{
		ObjectFixedRecord obj = (ObjectFixedRecord)base.Clone();
		obj.m_data = ArrayCloner.CloneByteArray(m_data);
		return obj;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		return 6;
	}
}
