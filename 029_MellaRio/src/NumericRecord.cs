/*
 * Builds record 171 with a 21-byte payload describing a date range filter: the encoded kind, an
 * end-present flag, then start and optional end as doubles.
 */
using System;

internal class NumericRecord : BiffRecord
{
	internal NumericRecord()
	{
		recordId = 171;
	}

	internal void WriteValue(DateRangeFilter filter)
	{
		payload = new byte[21];
		Array.Copy(BitConverter.GetBytes(ByteCodec.ayln(filter.Kind())), 0, payload, 0, 4);
		// Byte 4 stays 0 when there is no end, and bytes 13–20 then stay zero.
		if (filter.End() != null)
		{
			payload[4] = 1;
		}
		Array.Copy(BitConverter.GetBytes((double)filter.Start()), 0, payload, 5, 8);
		if (filter.End() != null)
		{
			Array.Copy(BitConverter.GetBytes((double)filter.End()), 0, payload, 13, 8);
		}
	}
}
