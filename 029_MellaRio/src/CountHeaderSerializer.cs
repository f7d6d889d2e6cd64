/*
 * Builds BIFF record 392, whose eight bytes hold the calculator's Count twice.
 */
using System;

internal class CountHeaderSerializer : BiffRecord
{
	internal CountHeaderSerializer(Worksheet2 sheet)
	{
		this.recordId = 392;
		this.data = new byte[8];
		Array.Copy(BitConverter.GetBytes(sheet.Calculator().Count), 0, this.data, 0, 4);
		Array.Copy(BitConverter.GetBytes(sheet.Calculator().Count), 0, this.data, 4, 4);
	}
}
