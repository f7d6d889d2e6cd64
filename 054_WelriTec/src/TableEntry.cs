using System;

internal class TableEntry
{
	public const int HeaderSize = 16;
	public int Version;
	public uint Offset;
	public uint Size;
	public string Tag;

	/// <summary>
	/// Reads the tag, version, size and offset in that stream order; changing the order misreads
	/// every field.
	/// </summary>
	public static TableEntry Read(ChunkReader Reader)
	{
		TableEntry entry = new TableEntry();
		entry.Tag = new string(Reader.gmu(4));
		entry.Version = Reader.gmt();
		entry.Size = Reader.gmu();
		entry.Offset = Reader.gmu();

		return entry;
	}

	public static int ComputeChecksum(byte[] buffer)
	{
		return ComputeChecksum(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Adds the data as big-endian 32-bit words, letting the int sum wrap on overflow, and
	/// zero-pads a final partial word; for example, bytes 01 02 03 04 05 give 0x01020304 +
	/// 0x05000000.
	/// </summary>
	public static int ComputeChecksum(byte[] buffer, int start, int length)
	{
		int end = length / 4;
		int limit = start + length;
		int result = 0;
		int position = start;
		int h2;
		int h1;
		int l2;
		int l1;

		for (int i = 0; i < end; i++)
		{
			h2 = buffer[position++];
			h1 = buffer[position++];
			l2 = buffer[position++];
			l1 = buffer[position++];

			result += l1 | l2 << 8 | h1 << 16 | h2 << 24;
		}

		// At most three bytes remain here, so they fill the upper three bytes of the word; when
		// length is a multiple of four this adds zero.
		h2 = position < limit ? buffer[position++] : 0;
		h1 = position < limit ? buffer[position++] : 0;
		l2 = position < limit ? buffer[position] : 0;
		l1 = 0;
		result += l1 | l2 << 8 | h1 << 16 | h2 << 24;

		return result;
	}
}
