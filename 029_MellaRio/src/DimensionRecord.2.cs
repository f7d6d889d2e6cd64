/*
 * Fills a 20-byte payload for record id 396 from either source type. The first four bytes of each
 * of three values go to offsets 0, 4 and 8, byte 12 is set to 1, and bytes 13–19 stay zero.
 */
using System;

internal class DimensionRecord : BiffRecord
{
	internal DimensionRecord()
	{
		this.recordId = 396;
	}

	internal void WriteRangeDimensions(RangeSource source)
	{
		this.payload = new byte[20];
		Array.Copy(BitConverter.GetBytes(source.xtg()), 0, this.payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(source.xte()), 0, this.payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(source.xtf()), 0, this.payload, 8, 4);
		this.payload[12] = 1;
	}

	internal void WriteSourceDimensions(DimensionSource source)
	{
		this.payload = new byte[20];
		Array.Copy(BitConverter.GetBytes(source.ajmf()), 0, this.payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(source.ajmd()), 0, this.payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(source.ajme()), 0, this.payload, 8, 4);
		this.payload[12] = 1;
	}
}
