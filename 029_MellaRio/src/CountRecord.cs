/*
 * Builds record 394, whose 8-byte payload holds jua().Count twice as unsigned 32-bit values, in
 * bytes 0–3 and 4–7.
 */
using System;

internal partial class CountRecord : BiffRecord
{
	internal CountRecord(SheetContext trendlines)
	{
		recordId = 394;
		payload = new byte[8];
		Array.Copy(BitConverter.GetBytes((uint)trendlines.jua().Count), 0, payload, 0, 4);
		Array.Copy(BitConverter.GetBytes((uint)trendlines.jua().Count), 0, payload, 4, 4);
	}
}
