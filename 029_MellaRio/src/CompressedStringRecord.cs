/*
 * Writes a tag-133 record holding a name, stored as one byte per character when every UTF-16 code
 * unit is below 128 and as full UTF-16 otherwise. A stream position that starts at 0 and the
 * options are written ahead of the name.
 */
using System;

internal class CompressedStringRecord : PacketBase
{
	private int streamPosition;

	private short options;

	internal CompressedStringRecord(short sheetOptions, string name, SheetContext context)
	{
		Tag(133);
		streamPosition = 0;
		options = sheetOptions;
		this.context = context;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);
		bool flag = false;
		byte[] array;
		// Odd bytes are the high bytes of little-endian UTF-16, so any nonzero one, or a low byte
		// above 127, forces two-byte storage.
		for (int i = 0; i < bytes.Length; i++)
		{
			if (i % 2 != 0)
			{
				if (bytes[i] != 0)
				{
					flag = true;
					break;
				}
			}
			else if (bytes[i] > 127)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			data = new byte[name.Length + 2];
			data[0] = (byte)name.Length;
			array = new byte[name.Length];
			data[1] = 0;
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = bytes[2 * j];
			}
		}
		else
		{
			data = new byte[2 * name.Length + 2];
			data[0] = (byte)name.Length;
			data[1] = 1;
			Array.Copy(bytes, 0, data, 2, bytes.Length);
			// Size counts the 4-byte position, the 2-byte options and the 2-byte name header plus
			// the name bytes: "Ab" gives 10, and a two-character non-ASCII name gives 12.
			Size((short)(8 + 2 * name.Length));
			return;
		}
		Array.Copy(array, 0, data, 2, array.Length);
		Size((short)(8 + name.Length));
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		writer.Write(Tag());
		writer.Write(Size());
		writer.Write(streamPosition);
		writer.Write(options);
		writer.Write(data);
	}
}
