/*
 * Record 168, whose 8-byte payload holds the row index in bytes 0–3 and a 1 in byte 4 when the
 * default is used.
 */
using System;

internal class IntegerRecord : BiffRecord
{
	internal IntegerRecord()
	{
		base.recordId = 168;
	}

	internal void WriteIntegerValue(CellBorderMatcher matcher)
	{
		// Each call replaces the payload, so flags from an earlier call do not carry over.
		base.payload = new byte[8];
		Array.Copy(BitConverter.GetBytes(matcher.GetRowIndex()), 0, base.payload, 0, 4);
		if (matcher.GetUseDefault())
		{
			base.payload[4] = 1;
		}
	}
}
