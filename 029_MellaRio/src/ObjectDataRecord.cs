/*
 * Keeps the two-byte body of an object sub-record as raw bytes and exposes its first 16-bit value
 * as Code. WriteBody writes the type, then the length, then the stored bytes, making 6 bytes in
 * all to match GetStoreSize.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class ObjectDataRecord : ObjSubRecord, ICloneable
{
	private short code;
	private byte[] rawData;

	public short Code
	{
		get
		{
			return code;
		}
	}

	[CLSCompliant(false)]
	public ObjectDataRecord(TObjSubRecordType _recordType, ushort _baseDataLength, byte[] _data)
		: base(_recordType, _baseDataLength, _data)
	{
	}

	protected override void ParseBits(byte[] _data)
	{
		// An empty body is replaced by two zero bytes, so Code reads 0 and the written record
		// still carries a two-byte body.
		if (DataSize == 0)
		{
			DataSize = 2;
			_data = new byte[DataSize];
		}
		rawData = (byte[])_data.Clone();
		code = BiffRecordRaw.GetInt16(_data, 0);
	}

	public override void WriteBody(DataProvider _doc, int iOffset)
	{
		_doc.WriteInt16(iOffset, (short)SubRecordType);
		iOffset += 2;
		_doc.WriteInt16(iOffset, 2);
		iOffset += 2;
		_doc.WriteBytes(iOffset, rawData, 0, rawData.Length);
	}

	public override object Clone()
	{
		ObjectDataRecord obj = (ObjectDataRecord)base.Clone();
		obj.rawData = ArrayCloner.CloneByteArray(rawData);
		return obj;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 6;
	}
}
