using System;

internal class ValueCountRecord : RecordBase
{
	internal ValueCountRecord(ArrayTable A_0)
	{
		eml((short)290);
		emh(12);
		emd = new byte[12];
		double val = DateConverter.asia(A_0.ajky, false);
		byte[] array = BitConverter.GetBytes(val);
		Array.Copy(array, 0, emd, 0, 8);
		int count;
		if (A_0.ajlb == null)
		{
			count = 0;
		}
		else
		{
			count = A_0.ajlb.Count;
		}
		int val2 = count;
		array = BitConverter.GetBytes(val2);
		Array.Copy(array, 0, emd, 8, 4);
	}
}
