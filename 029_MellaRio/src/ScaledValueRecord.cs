using System;

internal class ScaledValueRecord : RecordBase
{
	internal ScaledValueRecord(double value, int offset)
	{
		eml(153);
		emh(2);
		emd = new byte[2];
		if (value > 0d)
		{
			ushort scaled = (ushort)Math.Floor(value * 256d + offset + 0.5);
			Array.Copy(BitConverter.GetBytes(scaled), emd, 2);
		}
	}
}
