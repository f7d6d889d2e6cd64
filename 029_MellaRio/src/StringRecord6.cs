/*
 * Writes record 371: a 4-byte type tag, then the string from offset 4; rawValue must hold a
 * string.
 */
using System;

internal class StringPayload : BiffRecord
{
	internal StringPayload()
	{
		base.recordId = 371;
	}

	internal void WriteString(DynamicValue value)
	{
		string text = (string)value.rawValue;
		base.data = new byte[8 + text.Length * 2];
		Array.Copy(BitConverter.GetBytes(value.typeTag), 0, base.data, 0, 4);
		int b = 4;
		BinaryCodec.WriteString(base.data, ref b, text);
	}
}
