/*
 * Builds record 351 from a series' raw header: a zero byte, the header's int32 length at offset 1,
 * its bytes from offset 5, then four zero bytes.
 */
using System;

internal class ExtraDataWriter : BiffRecord
{
	internal ExtraDataWriter(ChartSeries5 series)
	{
		this.recordId = 351;
		int num = 0;
		if (series.RawHeader != null)
		{
			num = series.RawHeader.Length;
		}
		this.data = new byte[5 + num + 4];
		if (series.RawHeader != null)
		{
			System.Array.Copy(BitConverter.GetBytes(num), 0, this.data, 1, 4);
			System.Array.Copy(series.RawHeader, 0, this.data, 5, num);
		}
	}
}
