using System;

// Written from its caller: the sheet zoom record SCL (160) that CacheWriter.WriteRecords writes when the
// zoom (Worksheet2.Direction()) is not the default 100. The zoom is stored as the fraction zoom/100, which
// BiffSheetReader reads back as numerator * 100 / denominator.
internal class ColorPaletteRecord : PacketBase
{
	internal ColorPaletteRecord(int zoom)
	{
		Tag(160);
		Size(4);
		data = new byte[4];
		Array.Copy(BitConverter.GetBytes((ushort)zoom), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)100), 0, data, 2, 2);
	}
}
