// Written from its callers (ZipEntry: part writer and CRC check of read parts): the zip CRC-32 as a running value, one step per byte by Crc32Calculator's table.
using System.IO;

internal static class Crc32
{
	internal static uint ahkt(byte[] data, int offset, int count, uint crc)
	{
		Crc32Calculator calculator = new Crc32Calculator();
		uint register = ~crc;
		for (int i = 0; i < count; i++)
		{
			register = (uint)calculator.ComputeCrcStep(register, data[offset + i]);
		}
		return ~register;
	}

	internal static uint ahkt(Stream stream, int length)
	{
		byte[] buffer = new byte[4096];
		uint crc = 0;
		while (length > 0)
		{
			int read = stream.Read(buffer, 0, System.Math.Min(buffer.Length, length));
			if (read <= 0)
			{
				break;
			}
			crc = ahkt(buffer, 0, read, crc);
			length -= read;
		}
		return crc;
	}
}
