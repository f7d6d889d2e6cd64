/*
 * Builds one record from a workbook: a read-only flag at byte 0, a 2-byte value at offset 2, and a
 * name whose length is at offset 4 and whose bytes start at 7.
 */
using System;
using System.Text;

internal class FileSharingPacket : PacketBase
{
	internal FileSharingPacket(Workbook2 workbook)
	{
		string text = workbook.Sheets().NextKey();
		if (text == null)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
		// Encoding.ASCII gives one byte per character, so the single length byte at offset 4 is
		// also the character count.
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		Tag(91);
		Size((short)(7 + bytes.Length));
		data = new byte[Size()];
		if (workbook.Document().IsReadOnlyRecommended())
		{
			data[0] = 1;
		}
		Array.Copy(BitConverter.GetBytes(workbook.Document().ParsedValue()), 0, data, 2, 2);
		data[4] = (byte)bytes.Length;
		Array.Copy(bytes, 0, data, 7, bytes.Length);
	}
}
