/*
 * Keeps an obj sub-record's body as an uninterpreted byte array, copied when parsed. It writes the
 * bytes back behind a type word and a fixed length word of 22. Clone sets the copy's eqq to the
 * result of ArrayCopier.was(eqq).
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[System.CLSCompliant(false)]
internal partial class RawObjSubRecord : ObjSubRecordBase, System.ICloneable
{
	[System.Runtime.CompilerServices.SpecialName]
	public byte[] RawData()
	{
		return this.eqq;
	}

	[System.CLSCompliant(false)]
	public RawObjSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType ftType, ushort header, byte[] data) : base(ftType, header, data)
	{
	}

	protected override void ParseBits(byte[] data)
	{
		// Array.Clone gives the record its own copy, so later changes to the caller's array do not
		// reach eqq. A null data throws.
		this.eqq = (byte[])data.Clone();
	}

	public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
	{
		provider.WriteInt16(offset, (Int16)this.eqg());
		offset += 2;
		// The length field is always 22 and the store size always 26, which is the 4-byte header
		// plus 22, whatever eqq's length. The written body agrees with these only when eqq holds
		// 22 bytes.
		provider.WriteInt16(offset, 22);
		offset += 2;
		provider.WriteBytes(offset, this.eqq, 0, this.eqq.Length);
	}

	public override object Clone()
	{
		RawObjSubRecord record = (RawObjSubRecord)base.Clone();
		record.eqq = ArrayCopier.was(this.eqq);
		return record;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 26;
	}
}
