/*
 * Builds record 512 with a 12-byte payload: the encoded owner, the cursor's index, then its
 * position, each as four bytes.
 */
using System;

internal class ExtendedHeaderRecord : BiffRecord
{
	internal ExtendedHeaderRecord(ItemCursor cursor)
	{
		recordId = 512;
		payload = new byte[12];
		Array.Copy(BitConverter.GetBytes(ByteCodec.ayln(cursor.Owner())), 0, payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(cursor.Index()), 0, payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(cursor.Position), 0, payload, 8, 4);
	}
}
