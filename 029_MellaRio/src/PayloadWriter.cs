/*
 * Builds a BIFF record with id 508 whose data is a 4-byte count from names, then the Text string,
 * then the BaseName string, with four 0xFF bytes in place of either string when it is null.
 */
using System;
using System.Runtime.CompilerServices;

internal class PayloadWriter : BiffRecord
{
	internal PayloadWriter(ObjectNameCollection names) : base()
	{
		recordId = 508;
		// Each string is sized as 4 bytes plus two per character. For example, Text "ab" with no
		// BaseName gives 4 + (4 + 4) + 4 = 16 bytes.
		int num = 4;
		if (names.BaseName() != null)
		{
			num += 4 + (names.BaseName().Length * 2);
		}
		else
		{
			num += 4;
		}
		if (names.Text() != null)
		{
			num += 4 + (names.Text().Length * 2);
		}
		else
		{
			num += 4;
		}
		this.data = new byte[num];
		byte[] array = new byte[] { 255, 255, 255, 255 };
		Array.Copy(BitConverter.GetBytes(names.Count), 0, this.data, 0, 4);
		int num2 = 4;
		if (names.Text() != null)
		{
			BinaryCodec.WriteString(this.data, ref num2, names.Text());
		}
		else
		{
			Array.Copy(array, 0, this.data, num2, 4);
			num2 += 4;
		}
		if (names.BaseName() != null)
		{
			BinaryCodec.WriteString(this.data, ref num2, names.BaseName());
		}
		else
		{
			Array.Copy(array, 0, this.data, num2, 4);
			num2 += 4;
		}
	}
}
