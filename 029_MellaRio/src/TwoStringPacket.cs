using System;

internal class TwoStringPacket : BiffRecord
{
	internal TwoStringPacket(ReferenceEntry A_0)
	{
		recordId = 644;
		int num = A_0.Suffix.Length;
		int num2 = A_0.Source.Length;
		data = new byte[12 + num * 2 + num2 * 2];
		// The key is parsed to an int and stored in the first 4 bytes.
		Array.Copy(BitConverter.GetBytes(EnumTextConverter2.ParseInt(A_0.Key)), 0, data, 0, 4);
		// Both strings follow the key in order; 12 covers the key and two string overheads.
		int A_ = 4;
		BinaryCodec.WriteString(data, ref A_, A_0.Suffix);
		BinaryCodec.WriteString(data, ref A_, A_0.Source);
	}
}
