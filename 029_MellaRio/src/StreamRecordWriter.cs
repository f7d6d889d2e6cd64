/*
 * Produces payloads for one tagged record, each beginning with bytes 81, 8. The layout depends on
 * the method called or on the kind number. Most branches allocate data at exactly Size bytes and
 * fill fixed offsets.
 */
using System;
using System.Text;

internal class StreamRecordWriter : PacketBase
{
	internal StreamRecordWriter()
	{
		Tag(2129);
	}

	internal void WriteStreamHeader()
	{
		Size(10);
		data = new byte[10];
		data[0] = 81;
		data[1] = 8;
		data[4] = 38;
		data[5] = 16;
		data[6] = 2;
		data[8] = 9;
	}

	internal void WriteUnicodeText(FontInfo2 font)
	{
		// UTF-16 uses 2 bytes per character. A 5-character name gives 10 bytes, Size 34, the value
		// 26 at offsets 6..7 and the count 5 at offset 22.
		byte[] bytes = Encoding.Unicode.GetBytes(font.FontName());
		Size((short)(24 + bytes.Length));
		data = new byte[Size()];
		data[0] = 81;
		data[1] = 8;
		data[4] = 49;
		Array.Copy(BitConverter.GetBytes((short)(Size() - 8)), 0, data, 6, 2);
		data[8] = 200;
		data[10] = 1;
		data[12] = byte.MaxValue;
		data[13] = 127;
		data[14] = 188;
		data[15] = 2;
		data[19] = 2;
		// This is the character count, not the byte count, and it is cut to one byte.
		data[22] = (byte)font.FontName().Length;
		data[23] = 1;
		Array.Copy(bytes, 0, data, 24, bytes.Length);
	}

	/// <summary>
	/// Kinds not listed leave Size and data as the previous call left them. The flag matters only
	/// for kind 3, where it sets bytes 20 and 24.
	/// </summary>
	internal void WriteRecordByKind(int kind, bool flag)
	{
		switch (kind)
		{
		case 1:
			Size(40);
			data = new byte[0];
			break;
		case 2:
			Size(8);
			data = new byte[8]
			{
				81, 8, 0, 0, 51, 16, 0, 0
			};
			break;
		case 3:
			Size(28);
			data = new byte[28];
			data[0] = 81;
			data[1] = 8;
			data[4] = 79;
			data[5] = 16;
			data[6] = 20;
			data[8] = 2;
			data[10] = 2;
			if (flag)
			{
				data[20] = 19;
				data[24] = 20;
			}
			break;
		case 4:
			Size(16);
			data = new byte[16];
			data[0] = 81;
			data[1] = 8;
			data[4] = 81;
			data[5] = 16;
			data[6] = 8;
			data[9] = 1;
			break;
		case 5:
			Size(14);
			data = new byte[14];
			data[0] = 81;
			data[1] = 8;
			data[4] = 39;
			data[5] = 16;
			data[6] = 6;
			data[8] = 12;
			break;
		case 6:
			Size(8);
			data = new byte[8];
			data[0] = 81;
			data[1] = 8;
			data[4] = 52;
			data[5] = 16;
			break;
		case 10:
			Size(28);
			data = new byte[28]
			{
				81, 8, 0, 0, 49, 0, 20, 0, 200, 0,
				1, 0, byte.MaxValue, 127, 188, 2, 0, 0, 0, 0,
				134, 0, 2, 1, 139, 91, 83, 79
			};
			break;
		case 11:
			Size(18);
			data = new byte[18]
			{
				81, 8, 0, 0, 96, 16, 10, 0, 249, 36,
				5, 10, 200, 0, 1, 0, 5, 0
			};
			break;
		}
	}
}
