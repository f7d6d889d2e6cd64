/*
 * Builds continuation packets: raw byte slices, strings split across packets, a 16-byte ID pair
 * and 8-byte position entries. Each method sets Size and data for the caller's WriteTo.
 */
using System;
using System.Collections;
using System.Text;

// Built under the name PacketChunk: the CONTINUE packet (60) that carries the rest of a long record (CellValueRecord's
// sheet-name chunks); the name RecordWriter3 stays with RecordWriter3.2.cs, the record stream writer.
internal class PacketChunk : PacketBase
{
	internal PacketChunk()
	{
		Tag(60);
	}

	internal void WriteRaw(byte[] source, int offset, int count)
	{
		Size((short)count);
		data = new byte[count];
		Array.Copy(source, offset, data, 0, count);
	}

	internal void WriteUnicodeString(string text, BinaryStreamWriter writer)
	{
		bool compressed = true;
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		// The text is stored one byte per character only when every UTF-16 high byte is zero; the
		// leading flag byte is then 0, otherwise 1.
		for (int i = 0; i < bytes.Length / 2; i++)
		{
			if (bytes[2 * i + 1] != 0)
			{
				compressed = false;
				break;
			}
		}
		if (compressed)
		{
			byte[] narrow = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				narrow[i] = bytes[2 * i];
			}
			bytes = narrow;
		}
		int offset = 0;
		int left = bytes.Length - offset;
		// Full packets are written out here, and uncompressed ones carry 8222 bytes so that no
		// character is split. With 10000 narrow characters, 8223 bytes go out and a 1778-byte
		// packet remains for the caller to write.
		while (left + 1 > 8224)
		{
			if (compressed)
			{
				Size(8224);
				data = new byte[Size()];
				data[0] = 0;
			}
			else
			{
				Size(8223);
				data = new byte[Size()];
				data[0] = 1;
			}
			Array.Copy(bytes, offset, data, 1, Size() - 1);
			offset += Size() - 1;
			WriteTo(writer);
			left = bytes.Length - offset;
		}
		Size((short)(left + 1));
		data = new byte[Size()];
		data[0] = (byte)(compressed ? 0 : 1);
		Array.Copy(bytes, offset, data, 1, Size() - 1);
	}

	internal void WriteIdPair(ushort first, ushort second)
	{
		Size(16);
		data = new byte[16];
		// first lands at offsets 2 and 10 and second at 8, while all other bytes stay zero.
		Array.Copy(BitConverter.GetBytes(first), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes(second), 0, data, 8, 2);
		Array.Copy(BitConverter.GetBytes(first), 0, data, 10, 2);
	}

	internal void WriteEntries(ArrayList positions)
	{
		Size((short)(positions.Count * 8));
		data = new byte[Size()];
		int pos = 0;
		foreach (Position2 position in positions)
		{
			// Row and column are cut to 16 bits, and bytes 4 to 7 of each entry stay zero.
			Array.Copy(BitConverter.GetBytes((ushort)position.Row), 0, data, pos, 2);
			Array.Copy(BitConverter.GetBytes((ushort)position.Column), 0, data, pos + 2, 2);
			pos += 8;
		}
	}
}
