/*
 * Unpacks a compressed byte array: a header gives an optional encoding flag and the output size,
 * then symbols are decoded one at a time into a growing MemoryStream. Each symbol is a literal
 * byte, a single-byte copy from a fixed distance back, or a back-reference whose length and
 * distance come from further coded values. Copies that reach before the start of the output are
 * served from the LzWindow's history buffer. When the header flag is set, the finished bytes also
 * pass through ByteArrayDecoder.Decode.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class ArrayUtil
{
	public static byte[] Decompress(byte[] data)
	{
		return Decompress(data, LzCompVersion.Version0);
	}

	/// <summary>
	/// Null and empty input are both rejected with ArgumentNullException. The stream is disposed in
	/// the finally block whether decoding succeeds or throws.
	/// </summary>
	private static byte[] Decompress(byte[] data, LzCompVersion version)
	{
		if (data == null || data.Length == 0)
		{
			throw new ArgumentNullException("input");
		}
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			BitReader reader = new BitReader(memoryStream, leaveOpen: true);
			bool isEncoded = false;
			byte[] result;
			if (version == LzCompVersion.Version0)
			{
				// Only Version0 input has this leading flag bit; for other versions it stays false
				// and the output is returned unchanged.
				isEncoded = reader.ReadBit();
			}
			// The next 24 bits hold the uncompressed size, so the output can be at most 16,777,215
			// bytes.
			int numOut = (int)reader.ReadBits(24);
			byte[] array = Decompress(reader, numOut);
			if (isEncoded)
			{
				result = ByteArrayDecoder.Decode(array);
			}
			else
			{
				result = array;
			}
			return result;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
	}

	private static byte[] Decompress(BitReader reader, int size)
	{
		if (size == 0)
		{
			return FloatArrayHelper.EmptyBytes;
		}
		LzWindow window = new LzWindow(size);
		MemoryStream memoryStream = new MemoryStream(size);
		try
		{
			// The loop runs until at least size bytes have been written; a long back-reference can
			// carry the stream past size.
			while (memoryStream.Position < size)
			{
				int symbol = window.GetSymbolDecoder().Decode(reader);
				if (symbol < 256)
				{
					memoryStream.WriteByte((byte)symbol);
					continue;
				}
				if (symbol == window.GetDup6Symbol())
				{
					byte value = CopyByte(window, memoryStream, 6);
					memoryStream.WriteByte(value);
					continue;
				}
				if (symbol == window.GetDup2Symbol())
				{
					byte value = CopyByte(window, memoryStream, 2);
					memoryStream.WriteByte(value);
					continue;
				}
				if (symbol == window.GetDup4Symbol())
				{
					byte value = CopyByte(window, memoryStream, 4);
					memoryStream.WriteByte(value);
					continue;
				}
				// Any other symbol of 256 or more is a back-reference: (symbol - 256) % 8 seeds
				// the length and (symbol - 256) / 8 sets how many distance codes follow.
				int length = ReadLength(window, reader, symbol);
				int distance = ReadDistance(window, reader, symbol);
				if (distance >= 512)
				{
					length++;
				}
				// Passing distance + length - 1 as the offset makes the copy end exactly distance
				// bytes before the current position.
				byte[] array = CopyBytes(window, memoryStream, distance + length - 1, length);
				memoryStream.Write(array, 0, array.Length);
			}
			return memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
	}

	private static byte CopyByte(LzWindow window, Stream output, int offset)
	{
		byte[] array = CopyBytes(window, output, offset, 1);
		return array[0];
	}

	/// <summary>
	/// The offset counts back from the end of the output. If the start falls before position 0, the
	/// leading part is taken from the tail of the history buffer. For example, at position 3 with
	/// offset 6 and count 1, start is -3 and the byte comes from history index historyLength - 3.
	/// </summary>
	private static byte[] CopyBytes(LzWindow window, Stream output, int offset, int count)
	{
		int historyLength = window.GetHistory().Length;
		if (output.Position - offset < -historyLength)
		{
			throw new InvalidOperationException();
		}
		// A copy may not run into bytes that have not been written yet.
		if (count > offset)
		{
			throw new InvalidOperationException();
		}
		byte[] array = new byte[count];
		long start = output.Position - offset;
		if (start < 0)
		{
			long historyStart = start + historyLength;
			long historyCount = Math.Min(historyLength - historyStart, count);
			Array.Copy(window.GetHistory(), historyStart, array, 0L, historyCount);
		}
		if (start + count > 0)
		{
			long streamStart = Math.Max(0L, start);
			int streamCount = (int)(start + count - streamStart);
			byte[] array2 = ReadAt(output, streamStart, streamCount);
			Array.Copy(array2, 0, array, count - streamCount, streamCount);
		}
		return array;
	}

	private static byte[] ReadAt(Stream stream, long offset, int count)
	{
		// The position is restored afterwards so that later writes still append at the end.
		long position = stream.Position;
		byte[] array = new byte[count];
		stream.Position = offset;
		stream.Read(array, 0, count);
		stream.Position = position;
		return array;
	}

	/// <summary>
	/// For example, symbol 257 gives code 1, which has no continuation bit, so the length is 1 + 2
	/// = 3. When bit 4 of a code is set, another code is read and its low two bits are shifted in.
	/// </summary>
	private static int ReadLength(LzWindow window, BitReader reader, int symbol)
	{
		int code = (symbol - 256) % 8;
		int length = 0;
		while (true)
		{
			length <<= 2;
			length += (code & 3);
			if ((code & 4) == 0)
			{
				break;
			}
			code = window.GetLengthDecoder().Decode(reader);
		}
		length += 2;
		return length;
	}

	private static int ReadDistance(LzWindow window, BitReader reader, int symbol)
	{
		// Symbols 256–263 read one 3-bit group and 264–271 read two. The result is always at least
		// 1.
		int count = (symbol - 256) / 8 + 1;
		int distance = 0;
		for (int i = 0; i < count; i++)
		{
			int code = window.GetDistanceDecoder().Decode(reader);
			distance <<= 3;
			distance += code;
		}
		return distance + 1;
	}
}
