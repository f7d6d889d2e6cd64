/*
 * Builds record 644: a 4-byte parsed index, then the name and text strings. The size allows 4
 * bytes plus two per character for each string.
 */
using System;
internal class SheetNamesRecord : BiffRecord
{
	internal SheetNamesRecord(ColumnSpan2 span)
	{
		recordId = 644;
		int num = span.Name.Length;
		int num2 = span.Text.Length;
		payload = new byte[12 + num * 2 + num2 * 2];
		System.Array.Copy(System.BitConverter.GetBytes(CellTokenMapper.ParseInt32(span.Index)), 0, payload, 0, 4);
		int offset = 4;
		BinarySerializer.WriteString(payload, ref offset, span.Name);
		BinarySerializer.WriteString(payload, ref offset, span.Text);
	}
}
