/*
 * Fills a 20-byte record with tag 256 from a UnitInfo: flags, two single bytes, three 16-bit
 * fields, then two 0xFF bytes.
 */
using System;

internal class ViewFieldExWriter : PacketBase
{
	internal ViewFieldExWriter()
	{
		Tag(256);
		Size(20);
		data = new byte[Size()];
	}

	internal void WriteRecord(UnitInfo hyperlink)
	{
		int    dp = 0;
		Array.Copy(BitConverter.GetBytes(hyperlink.Flags), 0, data, dp, 2);
		data[dp + 2] = hyperlink.Kind;
		data[dp + 3] = hyperlink.Tier;
		dp += 4;
		// Only the first two bytes of each converted value are copied, at offsets 4, 6 and 8.
		Array.Copy(BitConverter.GetBytes(hyperlink.Order()), 0, data, dp, 2);
		Array.Copy(BitConverter.GetBytes(hyperlink.Priority()), 0, data, dp + 2, 2);
		Array.Copy(BitConverter.GetBytes(hyperlink.Weight), 0, data, dp + 4, 2);
		dp += 6;
		data[dp++] = 255;
		data[dp++] = 255;
	}
}
