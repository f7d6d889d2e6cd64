/*
 * Builds record 290 with twelve bytes.
 */
using System;

internal class ValueCountRecord : PacketBase
{
	internal ValueCountRecord(ArrayTable A_0)
	{
		Tag(290);
		Size(12);
		data = new byte[12];
		// Bytes 0 to 7 hold the converted refresh date as a double.
		double val = DateConverter.asia(A_0.LastRefresh, false);
		byte[] array = BitConverter.GetBytes(val);
		Array.Copy(array, 0, data, 0, 8);
		int count;
		// A null Items list is written as a count of 0 in bytes 8 to 11.
		if (A_0.Items == null)
		{
			count = 0;
		}
		else
		{
			count = A_0.Items.Count;
		}
		int val2 = count;
		array = BitConverter.GetBytes(val2);
		Array.Copy(array, 0, data, 8, 4);
	}
}
