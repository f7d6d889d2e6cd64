/*
 * Serializes a SheetRecord2 as record type 197. Six 2-byte fields fill offsets 0–10 in
 * BitConverter's byte order. At offset 12 comes either 0xFFFF when CustomName is null, or the
 * name's character count followed by its encoded bytes.
 */
using System;

internal class RecordWriter4 : RecordBase
{
	internal RecordWriter4()
	{
		SetRecordType((short)197);
	}

	internal void WriteRecord(SheetRecord2 record)
	{
		int offset = 0;
		int nameSize = (record.CustomName != null) ? TextHelper.GetEncodedSize(record.GetName()) : 0;
		// The length is 14 fixed bytes plus the encoded name size, so a record with no custom name
		// is exactly 14 bytes.
		base.SetLength((short)(14 + nameSize));
		base.Data = new byte[base.GetLength()];
		offset = 0;
		Buffer.BlockCopy(BitConverter.GetBytes((short)record.Field.GetIndex()), 0, base.Data, offset, 2);
		Buffer.BlockCopy(BitConverter.GetBytes((short)(int)record.Function), 0, base.Data, offset + 2, 2);
		Buffer.BlockCopy(BitConverter.GetBytes((ushort)(int)record.ShowDataAs), 0, base.Data, offset + 4, 2);
		Buffer.BlockCopy(BitConverter.GetBytes((short)record.BaseField), 0, base.Data, offset + 6, 2);
		Buffer.BlockCopy(BitConverter.GetBytes((short)record.BaseItem), 0, base.Data, offset + 8, 2);
		Buffer.BlockCopy(BitConverter.GetBytes(record.NumberFormat), 0, base.Data, offset + 10, 2);
		offset += 12;
		if (record.CustomName == null)
		{
			base.Data[offset++] = byte.MaxValue;
			base.Data[offset++] = byte.MaxValue;
			return;
		}
		string text = record.GetName();
		// This writes the character count of the name, while the record length uses its encoded
		// byte size.
		Buffer.BlockCopy(BitConverter.GetBytes((short)text.Length), 0, base.Data, offset, 2);
		offset += 2;
		offset += StringCodec.WriteString(base.Data, offset, text);
	}
}
