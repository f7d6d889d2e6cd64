/*
 * Decodes a compressed byte array. It reads a leading flag (version 0 only) and a 24-bit output
 * size, then turns symbols into bytes until that size is reached, and runs the result through
 * RleDecoder when the flag is set. Symbols below 256 are literal bytes. Three special symbols copy
 * one byte from 2, 4 or 6 back, and other symbols give a length and distance for a back-reference.
 * Copies that reach before the start of the output read from table.FixedCodes(), as if those bytes
 * came first.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class LzDecoder
{
	public static byte[] Decompress(byte[] data)
	{
		return Decompress(data, LzCompVersion.Version0);
	}

	private static byte[] Decompress(byte[] data, LzCompVersion version)
	{
		// Empty input is rejected the same way as null.
		if (data == null || data.Length == 0)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
		}
		using (MemoryStream stream = new MemoryStream(data))
		{
			sprὭ reader = new sprὭ(stream, true);
			bool runLengthEncoded = false;
			// Only version 0 carries the flag bit, so other versions never RLE-decode.
			if ((int)version == 0)
			{
				runLengthEncoded = reader.ReadBit();
			}
			int size = (int)reader.ReadBits(24);
			byte[] decoded = Decompress(reader, size);
			if (!runLengthEncoded)
			{
				return decoded;
			}
			return RleDecoder.Decompress(decoded);
		}
	}

	private static byte[] Decompress(sprὭ reader, int length)
	{
		if (length == 0)
		{
			return ArrayHelper.EmptyBytes;
		}
		using (MemoryStream output = new MemoryStream(length))
		{
			sprἁ table = new sprἁ(length);
			while (output.Position < length)
			{
				int symbol = table.LiteralLengths().ᜀ(reader);
				if (symbol < 256)
				{
					output.WriteByte((byte)symbol);
				}
				else if (symbol == table.LengthStart())
				{
					output.WriteByte(CopyByte(table, output, 2));
				}
				else if (symbol == table.LengthEnd())
				{
					output.WriteByte(CopyByte(table, output, 4));
				}
				else if (symbol == table.ReservedSymbol())
				{
					output.WriteByte(CopyByte(table, output, 6));
				}
				else
				{
					int count = ReadLength(table, reader, symbol);
					int distance = ReadDistance(table, reader, symbol);
					if (distance >= 512)
					{
						// Distances of 512 or more add one byte to the copy length.
						count++;
					}
					// ReadDistance returns at least 1, so the offset passed is never below count
					// and the overlap check in CopyBytes holds.
					byte[] copied = CopyBytes(table, output, distance + count - 1, count);
					output.Write(copied, 0, copied.Length);
				}
			}
			return output.ToArray();
		}
	}

	private static byte CopyByte(sprἁ table, Stream output, int distance)
	{
		byte[] copied = CopyBytes(table, output, distance, 1);
		return copied[0];
	}

	private static byte[] CopyBytes(sprἁ table, Stream output, int distance, int count)
	{
		int preloadLength = table.FixedCodes().Length;
		// The source may begin at most preloadLength bytes before the output start.
		if (output.Position - distance < -preloadLength)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 7));
		}
		// The copied range must end at or before the current position.
		if (count > distance)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 7));
		}
		byte[] result = new byte[count];
		long start = output.Position - distance;
		// Preload length 10 and start -3 give index 7 and min(3, count) bytes.
		if (start < 0L)
		{
			long preloadIndex = preloadLength + start;
			long taken = Math.Min(preloadLength - preloadIndex, (long)count);
			Array.Copy(table.FixedCodes(), preloadIndex, result, 0L, taken);
		}
		// The whole range lies in the preload.
		if (start + count <= 0L)
		{
			return result;
		}
		long from = Math.Max(0L, start);
		int available = (int)(start + count - from);
		byte[] bytes = ReadAt(output, from, available);
		// Output bytes fill the tail of result after any preload part.
		Array.Copy(bytes, 0, result, count - available, available);
		return result;
	}

	private static byte[] ReadAt(Stream stream, long position, int count)
	{
		// Restoring the position keeps later writes appending.
		long savedPosition = stream.Position;
		byte[] buffer = new byte[count];
		stream.Position = position;
		stream.Read(buffer, 0, count);
		stream.Position = savedPosition;
		return buffer;
	}

	private static int ReadLength(sprἁ table, sprὭ reader, int symbol)
	{
		// Each pass shifts in two bits, and bit 4 requests another value. For example, symbol 261
		// gives 1, then a value of 2 gives 6, and the result is 8.
		int value = (symbol - 256) % 8;
		int length = 0;
		while (true)
		{
			length <<= 2;
			length += value & 3;
			if ((value & 4) == 0)
			{
				break;
			}
			value = table.FixedDistances().ᜀ(reader);
		}
		return length + 2;
	}

	private static int ReadDistance(sprἁ table, sprὭ reader, int symbol)
	{
		// Symbol 272 reads three groups, each shifted in three bits.
		int parts = (symbol - 256) / 8 + 1;
		int distance = 0;
		for (int i = 0; i < parts; i++)
		{
			int value = table.FixedLiterals().ᜀ(reader);
			distance <<= 3;
			distance += value;
		}
		return distance + 1;
	}
}
