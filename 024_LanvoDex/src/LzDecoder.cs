/*
 * Decodes an LZ-compressed byte array. For Version0 the bit stream starts with a flag that
 * requests a run-length pass afterwards, followed by the output length read through aiyy(24). The
 * symbol loop then reads codes through the LzSymbolModel decoders. Values under 256 are literal
 * bytes, three special symbols repeat one byte from 2, 4 or 6 bytes back, and the remaining
 * symbols give a copy length and distance. Back references may reach before the first output byte,
 * into the tail of the model's aoky array. The public overload always uses Version0.
 */
using System;
using System.IO;

internal class LzDecoder 
{
	public static byte[] Decompress(byte[] data)
	{
		return LzDecoder.Decompress(data, LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp.LzCompVersion.Version0);
	}

	private static byte[] Decompress(byte[] data, LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp.LzCompVersion version)
	{
		MemoryStream memoryStream;
		// An empty array is rejected with the same ArgumentNullException as null.
		if (data == null || data.Length == 0)
		{
			string paramName = string.Empty;
			int num = 3;
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(paramName, num));
		}
		memoryStream = new MemoryStream(data);
		byte[] result;
		try
		{
			BitReader reader = new BitReader(memoryStream, true);
			bool runLengthEncoded = false;
			if (version == LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp.LzCompVersion.Version0)
			{
				runLengthEncoded = reader.aiyx();
			}
			int length = (int)reader.aiyy(24);
			byte[] array = LzDecoder.Decompress(reader, length);
			if (runLengthEncoded)
			{
				array = RleDecoder.Decompress(array);
			}
			result = array;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	private static byte[] Decompress(BitReader reader, int length)
	{
		// A zero length returns the shared empty array without reading any symbols.
		if (length == 0)
		{
			return EmptyArrays.aiza;
		}
		MemoryStream memoryStream = new MemoryStream(length);
		byte[] result;
		try
		{
			LzSymbolModel model = new LzSymbolModel(length);
			while (memoryStream.Position < (long)length)
			{
				int symbol = model.aolb().wjt(reader);
				if (symbol < 256)
				{
					memoryStream.WriteByte((byte)symbol);
				}
				else if (symbol == model.aolc())
				{
					byte value = LzDecoder.ReadHistoryByte(model, memoryStream, 2);
					memoryStream.WriteByte(value);
				}
				else if (symbol == model.aold())
				{
					byte value = LzDecoder.ReadHistoryByte(model, memoryStream, 4);
					memoryStream.WriteByte(value);
				}
				else if (symbol == model.aole())
				{
					byte value = LzDecoder.ReadHistoryByte(model, memoryStream, 6);
					memoryStream.WriteByte(value);
				}
				else
				{
					int count = LzDecoder.ReadCopyLength(model, reader, symbol);
					int distance = LzDecoder.ReadCopyDistance(model, reader, symbol);
					// A distance of 512 or more adds one byte to the copy, so a length code of 2
					// copies 3 bytes there.
					if (distance >= 512)
					{
						count++;
					}
					// With an offset of distance+count-1, the last copied byte sits exactly
					// distance bytes before the write position. For example, position 100,
					// distance 10 and count 4 copy bytes 87 to 90.
					byte[] buffer = LzDecoder.ReadHistory(model, memoryStream, distance + count - 1, count);
					memoryStream.Write(buffer, 0, buffer.Length);
				}
			}
			result = memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	private static byte ReadHistoryByte(LzSymbolModel model, Stream output, int offset)
	{
		byte[] array = LzDecoder.ReadHistory(model, output, offset, 1);
		return array[0];
	}

	private static byte[] ReadHistory(LzSymbolModel model, Stream output, int offset, int count)
	{
		byte[] array = new byte[count];
		long start = output.Position - (long)offset;
		int historyLength = model.aoky().Length;
		if (start < -(long)historyLength)
		{
			string paramName = string.Empty;
			int num3 = 18;
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b(paramName, num3));
		}
		// On the copy path distance is at least 1, so count stays within offset and the source
		// range ends before the write position.
		if (count > offset)
		{
			string paramName2 = string.Empty;
			int num6 = 18;
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b(paramName2, num6));
		}
		// Bytes before output start come from the end of the history. For example, with a history
		// length of 10, position 2, offset 5 and count 4, start is -3, history[7..9] fills slots 0
		// to 2, and output byte 0 fills slot 3.
		if (start < 0L)
		{
			long historyStart = (long)historyLength + start;
			long historyCount = Math.Min((long)historyLength - historyStart, (long)count);
			Array.Copy(model.aoky(), historyStart, array, 0L, historyCount);
		}
		if (start + (long)count > 0L)
		{
			long position = Math.Max(0L, start);
			int outputCount = (int)(start + (long)count - position);
			byte[] array2 = LzDecoder.ReadAt(output, position, outputCount);
			Array.Copy(array2, 0, array, count - outputCount, outputCount);
		}
		return array;
	}

	private static byte[] ReadAt(Stream stream, long position, int count)
	{
		// The position is restored so the next write still appends at the end of the output.
		long oldPosition = stream.Position;
		byte[] array = new byte[count];
		stream.Position = position;
		stream.Read(array, 0, count);
		stream.Position = oldPosition;
		return array;
	}

	private static int ReadCopyLength(LzSymbolModel model, BitReader reader, int symbol)
	{
		// For example, symbol 261 gives code 5 and value 1. Bit 4 is set, so a further code such
		// as 2 makes the value 6, and the result is 8. Symbol 256 yields the minimum length of 2.
		int code = (symbol - 256) % 8;
		int value = code & 3;
		while ((code & 4) != 0)
		{
			code = model.aola().wjt(reader);
			value <<= 2;
			value += (code & 3);
		}
		return value + 2;
	}

	private static int ReadCopyDistance(LzSymbolModel model, BitReader reader, int symbol)
	{
		// Every eight symbols above 256 add one more code. Each code shifts the value left by 3,
		// so codes 1 and 2 give 10, returned as 11.
		int count = (symbol - 256) / 8 + 1;
		int value = 0;
		for (int i = 0; i < count; i++)
		{
			int code = model.aokz().wjt(reader);
			value <<= 3;
			value += code;
		}
		return value + 1;
	}
}
