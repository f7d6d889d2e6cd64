using System;

internal class CompressedStringRecord : PacketBase
{
	private int streamPosition;

	private short options;

	internal CompressedStringRecord(short sheetOptions, string name, SheetContext context)
	{
		ftx(133);
		streamPosition = 0;
		options = sheetOptions;
		fto = context;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);
		bool flag = false;
		byte[] array;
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
			ftp = new byte[name.Length + 2];
			ftp[0] = (byte)name.Length;
			array = new byte[name.Length];
			ftp[1] = 0;
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = bytes[2 * j];
			}
		}
		else
		{
			ftp = new byte[2 * name.Length + 2];
			ftp[0] = (byte)name.Length;
			ftp[1] = 1;
			Array.Copy(bytes, 0, ftp, 2, bytes.Length);
			ftt((short)(8 + 2 * name.Length));
			return;
		}
		Array.Copy(array, 0, ftp, 2, array.Length);
		ftt((short)(8 + name.Length));
	}

	internal override void __n5feceb66ffc86f38d952786c(RecordWriter5 writer)
	{
		writer.Write(ftw());
		writer.Write(fts());
		writer.Write(streamPosition);
		writer.Write(options);
		writer.Write(ftp);
	}
}
