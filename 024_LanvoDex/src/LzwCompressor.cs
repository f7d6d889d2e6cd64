/*
 * Turns LZW codes back into bytes. ReadCode pulls 9- to 12-bit codes from the input array, most
 * significant bit first. Compress looks up each code in a table of byte strings, writes it out and
 * adds a new entry. All working state lives in fields that Compress resets, so an instance handles
 * one call at a time. The byte, string and stream helpers wrap Compress with a MemoryStream.
 */
using System;
using System.IO;
using System.Text;

internal class LzwCompressor : ICompressible
{
	private const int EndOfData = 257;
	private const int ClearTable = 256;
	private const int FirstFreeCode = 258;
	private const int TenBitLimit = 511;
	private const int ElevenBitLimit = 1023;
	private const int TwelveBitLimit = 2047;

	private byte[][] table;
	private byte[] inputData;
	private Stream outputStream;
	private int nextCode;
	private int codeLength;
	private int inputPosition;
	private int bitBuffer;
	private int bitCount;
	/// <summary>
	/// Masks for 9-, 10-, 11- and 12-bit codes, indexed by codeLength minus 9.
	/// </summary>
	private int[] masks;

	public LzwCompressor()
	{
		masks = new int[]
		{
			511,
			1023,
			2047,
			4095
		};
	}

	public LanvoDex.CompressionType Compression()
	{
		return LanvoDex.CompressionType.LZW;
	}

	public void Compress(byte[] data, Stream output)
	{
		if (output == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		inputData = data;
		outputStream = output;
		inputPosition = 0;
		bitBuffer = 0;
		bitCount = 0;
		codeLength = 9;
		int code;
		int previousCode = 0;
		while ((code = ReadCode()) != EndOfData)
		{
			if (code == ClearTable)
			{
				InitializeTable();
				code = ReadCode();
				if (code == EndOfData)
				{
					break;
				}
				WriteBytes(table[code]);
				previousCode = code;
			}
			else if (code < nextCode)
			{
				byte[] entry = table[code];
				WriteBytes(entry);
				// A known code adds the previous entry plus this entry's first byte.
				AppendAndAddToTable(table[previousCode], entry[0]);
				previousCode = code;
			}
			else
			{
				// A code not yet in the table can only be the one about to be added, so its string
				// is the previous entry followed by that entry's first byte.
				byte[] entry = table[previousCode];
				entry = Append(entry, entry[0]);
				WriteBytes(entry);
				AddToTable(entry);
				previousCode = code;
			}
		}
	}

	public string GetName()
	{
		return null;
	}

	public byte[] Decode(byte[] data)
	{
		return null;
	}

	public byte[] DecodeString(string text)
	{
		return null;
	}

	public Stream DecodeStream(Stream input)
	{
		return null;
	}

	public byte[] CompressString(string text)
	{
		byte[] result;
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		using (MemoryStream stream = new MemoryStream())
		{
			Compress(bytes, stream);
			result = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(result, 0, (int)stream.Length);
		}
		return result;
	}

	public byte[] CompressBytes(byte[] data)
	{
		byte[] result;
		using (MemoryStream stream = new MemoryStream())
		{
			Compress(data, stream);
			result = new byte[stream.Length];
			stream.Position = 0L;
			// Empty output skips the read and yields a zero-length array.
			if (stream.Length > 0L)
			{
				stream.Read(result, 0, (int)stream.Length);
			}
		}
		return result;
	}

	public Stream CompressStream(Stream input)
	{
		MemoryStream output = new MemoryStream();
		// The whole input is read from position zero, whatever its current position.
		byte[] buffer = new byte[input.Length];
		input.Position = 0L;
		input.Read(buffer, 0, (int)input.Length);
		Compress(buffer, output);
		// The returned stream is left positioned after the written bytes.
		return output;
	}

	private void InitializeTable()
	{
		// Entries 0 to 255 hold single bytes, and 256 and 257 stay empty as the clear and end
		// codes.
		table = new byte[8192][];
		for (int i = 0; i < 256; i++)
		{
			table[i] = new byte[1];
			table[i][0] = (byte)i;
		}
		nextCode = FirstFreeCode;
		codeLength = 9;
	}

	private void WriteBytes(byte[] bytes)
	{
		outputStream.Write(bytes, 0, bytes.Length);
	}

	private void AppendAndAddToTable(byte[] bytes, byte value)
	{
		int length = bytes.Length;
		byte[] entry = new byte[length + 1];
		Array.Copy(bytes, 0, entry, 0, length);
		entry[length] = value;
		AddToTable(entry);
	}

	private void AddToTable(byte[] entry)
	{
		table[nextCode++] = entry;
		// Width grows once nextCode reaches 511, 1023 or 2047. For example, 253 entries after 258
		// bring nextCode to 511 and switch to 10 bits.
		if (nextCode == TenBitLimit)
		{
			codeLength = 10;
		}
		else if (nextCode == ElevenBitLimit)
		{
			codeLength = 11;
		}
		else if (nextCode == TwelveBitLimit)
		{
			codeLength = 12;
		}
	}

	private byte[] Append(byte[] bytes, byte value)
	{
		int length = bytes.Length;
		byte[] result = new byte[length + 1];
		Array.Copy(bytes, 0, result, 0, length);
		result[length] = value;
		return result;
	}

	private int ReadCode()
	{
		do
		{
			// Running out of bytes mid-code returns the end code and drops any partial bits.
			if (inputPosition >= inputData.Length)
			{
				return EndOfData;
			}
			bitBuffer = (bitBuffer << 8) | inputData[inputPosition++];
			bitCount += 8;
		}
		while (bitCount < codeLength);
		// Example: at 9 bits with no buffered bits, two bytes are read and bitCount becomes 16.
		// Shifting right by 7 takes the top 9 bits, and 7 bits remain.
		int code = bitBuffer >> bitCount - codeLength & masks[codeLength - 9];
		bitCount -= codeLength;
		return code;
	}
}
