/*
 * Builds an 8-byte record 394 that holds the worksheet's Styles2 count twice, in bytes 0–3 and
 * 4–7.
 */
using System;

internal class ItemCountRecord : BiffRecord
{
	internal ItemCountRecord(Worksheet2 worksheet)
	{
		recordId = 394;
		data = new byte[8];
		Array.Copy(BitConverter.GetBytes(worksheet.Styles2().Count), 0, data, 0, 4);
		Array.Copy(BitConverter.GetBytes(worksheet.Styles2().Count), 0, data, 4, 4);
	}
}
