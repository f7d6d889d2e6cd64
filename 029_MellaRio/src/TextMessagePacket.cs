using System;

internal class TextMessagePacket : BiffRecord
{
	internal TextMessagePacket()
	{
		recordId = 44;
	}

	/// <summary>
	/// Payload is a 2-byte code followed by the string; sized as 6 plus two bytes per character.
	/// </summary>
	internal void WriteCodedString(int A_0, string A_1)
	{
		int num2 = 6 + 2 * A_1.Length;
		data = new byte[num2];
		Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, data, 0, 2);
		int A_2 = 2;
		BinaryCodec.WriteString(data, ref A_2, A_1);
	}
}
