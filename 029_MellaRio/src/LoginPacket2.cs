/*
 * Builds a packet tagged 178 from a cell record: three 16-bit fields at offsets 0, 2 and 4, then
 * the shared text from offset 6.
 */
using System;

internal class LoginPacket2 : PacketBase
{
	internal LoginPacket2()
	{
		Tag(178);
	}

	internal void WriteRequest(CellRecord4 A_0)
	{
		WriteRequestBody((short)A_0.StyleIndex, A_0.Flags, (ushort)A_0.ItemIndex(), A_0.SharedText);
	}

	internal void WriteRequestBody(short A_0, ushort A_1, ushort A_2, string A_3)
	{
		int num = 0;
		Size((short)(8 + SpreadsheetUtilities.GetUnicodeStringSize(A_3)));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(A_0), 0, data, num, 2);
		Array.Copy(BitConverter.GetBytes(A_1), 0, data, num + 2, 2);
		Array.Copy(BitConverter.GetBytes(A_2), 0, data, num + 4, 2);
		num += 6;
		// A null text is written as the marker 0xFFFF in place of a length; otherwise the ushort
		// length precedes the encoded characters.
		if (A_3 == null)
		{
			data[num++] = byte.MaxValue;
			data[num++] = byte.MaxValue;
		}
		else
		{
			int num2 = A_3.Length;
			Array.Copy(BitConverter.GetBytes((ushort)num2), 0, data, num, 2);
			num += 2;
			num += StringCodec.WritePrefixedString(data, num, A_3);
		}
	}
}
