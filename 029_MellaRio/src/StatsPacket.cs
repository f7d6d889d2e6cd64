/*
 * Builds a 12-byte packet tagged 290: bytes 0–7 hold the refresh time as a serial-date double,
 * bytes 8–11 the item count, 0 when there is no list.
 */
using System;

internal partial class StatsPacket : PacketBase
{
	internal StatsPacket(PivotCache2 A_0)
	{
		Tag(290);
		Size(12);
		data = new byte[12];
		double value = FormatDetector.ToSerialDate(A_0.LastRefresh, false);
		Array.Copy(BitConverter.GetBytes(value), 0, data, 0, 8);
		int value2 = ((A_0.Items != null) ? A_0.Items.Count : 0);
		Array.Copy(BitConverter.GetBytes(value2), 0, data, 8, 4);
	}
}
