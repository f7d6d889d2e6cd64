using System;
using System.IO;

internal class PayloadReader : PngChunkReader
{
	private byte[] buffer;

	public byte[] GetBuffer()
	{
		return buffer;
	}

	protected override bool __n5feceb66ffc86f38d952786c()
	{
		if (HeaderBuffer[4] != 109 || HeaderBuffer[5] != 115 || HeaderBuffer[6] != 79 || HeaderBuffer[7] != 71)
		{
			SkipChunk();
			return true;
		}
		int num = ReadInt32();
		if (num < 11)
		{
			buffer = null;
			return false;
		}
		int remaining = num - 11;
		__n5feceb66ffc86f38d952786c(11L);
		byte[] block = new byte[Math.Min(remaining, 81920)];
		using (MemoryStream collected = new MemoryStream())
		{
			while (remaining > 0)
			{
				int read = Source.Read(block, 0, Math.Min(remaining, block.Length));
				if (read <= 0)
				{
					buffer = null;
					return false;
				}
				collected.Write(block, 0, read);
				remaining -= read;
			}
			buffer = collected.ToArray();
		}
		return false;
	}
}
