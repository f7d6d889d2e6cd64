/*
 * Decodes a byte buffer. A bit stream over the input yields a flag, a 24-bit output length and
 * then symbols that DecompressBlock turns into literal bytes and back-references. If the flag is
 * set, the decoded block also passes through LzBlockDecoder.apyd before it is returned.
 * Back-references are resolved against the output written so far and, before its start, against
 * the tail of the context buffer aoma(). ReadBytes and ReadAt therefore rely on the output
 * MemoryStream being positioned at its end between symbols.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class LzDecompressor {
	public static byte[] Decompress(byte[] inBuf)
	{
		return LzDecompressor.Decompress(inBuf, LzCompVersion.Version0);
	}
	
	private static byte[] Decompress(byte[] inBuf, LzCompVersion version)
	{
		// Null input and zero-length input both fall through to the ArgumentNullException at the
		// end.
		if (inBuf != null)
		{
			if (inBuf.Length != 0)
			{
				MemoryStream memoryStream = new MemoryStream(inBuf);
				byte[] result;
				try
				{
					IndexKey bitStream = new IndexKey(memoryStream, true);
					bool compressed = false;
					// Only Version0 reads the flag, and the public overload always passes
					// Version0.
					if (version == LzCompVersion.Version0)
					{
						compressed = bitStream.ajac();
					}
					int length = (int)bitStream.ajad(24);
					byte[] array = LzDecompressor.DecompressBlock(bitStream, length);
					if (compressed)
					{
						result = LzBlockDecoder.apyd(array);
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
		}
		throw new ArgumentNullException("inBuf");
	}
	
	private static byte[] DecompressBlock(IndexKey input, int length)
	{
		// A length of zero returns ArrayRangeSearch.ajaf without reading any symbols.
		if (length != 0)
		{
			MemoryStream memoryStream = new MemoryStream(length);
			byte[] result;
			try
			{
				LzDecodeContext context = new LzDecodeContext(length);
				// The loop runs until at least length bytes are written, and each symbol is
				// decoded with the aomd() model.
				while (memoryStream.Position < length)
				{
					int code = context.aomd().wld(input);
					if (code < 256)
					{
						memoryStream.WriteByte((byte)code);
					}
					else if (code == context.aome())
					{
						// Codes equal to aome(), aomf() or aomg() each copy one byte from 2, 4 or
						// 6 positions back.
						byte value = LzDecompressor.ReadPreviousByte(context, memoryStream, 2);
						memoryStream.WriteByte(value);
					}
					else if (code == context.aomf())
					{
						byte value2 = LzDecompressor.ReadPreviousByte(context, memoryStream, 4);
						memoryStream.WriteByte(value2);
					}
					else if (code == context.aomg())
					{
						byte value3 = LzDecompressor.ReadPreviousByte(context, memoryStream, 6);
						memoryStream.WriteByte(value3);
					}
					else
					{
						// Any other code of 256 or more carries both a copy length and an offset,
						// and offsets of 512 or more lengthen the copy by one.
						int count = LzDecompressor.ReadLength(context, input, code);
						int offset = LzDecompressor.ReadOffset(context, input, code);
						if (offset >= 512)
						{
							count++;
						}
						// With distance offset+count-1, an offset of 1 and a count of 2 give
						// distance 2, which copies the two bytes written last.
						byte[] array = LzDecompressor.ReadBytes(context, memoryStream, offset + count - 1, count);
						memoryStream.Write(array, 0, array.Length);
					}
				}
				result = memoryStream.ToArray();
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
		return ArrayRangeSearch.ajaf;
	}
	
	private static byte ReadPreviousByte(LzDecodeContext context, Stream stream, int distance)
	{
		byte[] array = LzDecompressor.ReadBytes(context, stream, distance, 1);
		return array[0];
	}
	
	private static byte[] ReadBytes(LzDecodeContext context, Stream stream, int distance, int count)
	{
		int bufferLength = context.aoma().Length;
		// For example, with a 100-byte buffer, position 3, distance 5 and count 4, num is -2.
		// Buffer bytes 98 and 99 fill array[0..1], and output bytes 0 and 1 fill array[2..3].
		if (stream.Position - distance < -bufferLength)
		{
			throw new InvalidOperationException("Offset greater than buffer size.");
		}
		// Since count may not exceed distance, a copy never reads bytes it is itself producing.
		if (count > distance)
		{
			throw new InvalidOperationException("Offset greater than buffer size.");
		}
		byte[] array = new byte[count];
		long num = stream.Position - (long)distance;
		if (num < 0L)
		{
			long bufferStart = bufferLength + num;
			long bufferCount = Math.Min(bufferLength - bufferStart, (long)count);
			Array.Copy(context.aoma(), bufferStart, array, 0L, bufferCount);
		}
		if (num + (long)count > 0L)
		{
			long num2 = Math.Max(0L, num);
			int num3 = (int)(num + (long)count - num2);
			byte[] array2 = LzDecompressor.ReadAt(stream, num2, num3);
			Array.Copy(array2, 0, array, count - num3, num3);
		}
		return array;
	}
	
	private static byte[] ReadAt(Stream stream, long position, int count)
	{
		long oldPosition = stream.Position;
		byte[] array = new byte[count];
		// The old position is restored so that later writes still append at the end of the output.
		stream.Position = position;
		stream.Read(array, 0, count);
		stream.Position = oldPosition;
		return array;
	}
	
	private static int ReadLength(LzDecodeContext context, IndexKey input, int code)
	{
		// Code 256 gives 0 and returns 2. Code 261 gives 5: its low bits add 1, and because bit 4
		// is set another aomc() symbol is read; a symbol of 2 makes 1*4+2=6, and the method
		// returns 8.
		int num = (code - 256) % 8;
		int num2 = 0;
		for (;;)
		{
			num2 <<= 2;
			num2 += (num & 3);
			if ((num & 4) == 0)
			{
				return num2 + 2;
			}
			num = context.aomc().wld(input);
		}
	}
	
	private static int ReadOffset(LzDecodeContext context, IndexKey input, int code)
	{
		// Code 264 reads two 3-bit aomb() symbols. The symbols 1 and then 3 build 1*8+3=11, which
		// is returned as 12.
		int num = (code - 256) / 8 + 1;
		int num2 = 0;
		for (int i = 0; i < num; i++)
		{
			int num3 = context.aomb().wld(input);
			num2 <<= 3;
			num2 += num3;
		}
		return num2 + 1;
	}
}
