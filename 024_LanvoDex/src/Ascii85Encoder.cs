/*
 * Turns Ascii85 text into raw bytes. Each group of five characters is offset by 33 and weighted by
 * powers of 85 into a 32-bit tuple, which is written as four big-endian bytes. NUL and whitespace
 * are skipped, and 'z' writes four zero bytes, but only at a group boundary. A trailing group of n
 * characters yields n-1 bytes. The byte-array, string and stream entry points all run through
 * EncodeToStream into a MemoryStream.
 */
using System;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class Ascii85Encoder: CompressionFilter
{
	private const int AsciiOffset = 33;

	private uint tuple;

	private uint[] powersOf85;

	private byte[] encodedBlock = new byte[5];

	private byte[] decodedBlock = new byte[4];

	public Ascii85Encoder()
	{
		// These are 85^4 down to 85^0, indexed by a character's position within its group of five.
		this.powersOf85 = new uint[]
		{
			52200625u,
			614125u,
			7225u,
			85u,
			1u
		};
	}

	public CompressionType Compression
	{
		get
		{
			return CompressionType.ASCII85;
		}
	}

	public void EncodeToStream(byte[] data, System.IO.Stream output)
	{
		int count = 0;
		foreach (byte b in data)
		{
			char c = Convert.ToChar(b);
			switch (c)
			{
				case '\0':
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
					break;
				case 'z':
					// 'z' is accepted only when no partial group is pending; inside a group it
					// throws.
					if (count != 0)
					{
						throw new PdfException(PdfNamedAction.b("åçéüÔÙÕÑé×ÔíØÕïð-íÕí-ûíÒžä½é½õüÕ¿õüÍÃËûËÛÍøÍêîÓòÙèÝÙøÔðÙètù¹ÙåÙÄýçÉÙðù³ÕåÙæð²ïúæýÏÙÙýÞÜùøÔíßðäù°íÑðüÞÙïôÔ´ä¨´Ûæï¬ÙÑðäù°äíãú ÏêÝéÏêó¼øÐðüÇðÑïØ«í×ëÓ«íë»ïÒë", 5));
					}
					this.decodedBlock[0] = 0;
					this.decodedBlock[1] = 0;
					this.decodedBlock[2] = 0;
					this.decodedBlock[3] = 0;
					output.Write(this.decodedBlock, 0, this.decodedBlock.Length);
					break;
				default:
					// For example, "!!!!\"" gives digits 0,0,0,0,1, so the tuple is 1 and the
					// bytes written are 00 00 00 01.
					this.tuple += (uint)(c - AsciiOffset) * this.powersOf85[count];
					count++;
					if (count == this.encodedBlock.Length)
					{
						this.DecodeBlock();
						output.Write(this.decodedBlock, 0, this.decodedBlock.Length);
						// Clearing both makes the next group start from zero.
						this.tuple = 0u;
						count = 0;
					}
					break;
			}
		}
		if (count != 0)
		{
			// With n leftover characters, count becomes n-1 and one unit of the last read
			// position's weight is added. For two leftovers, that is 614125, and one byte is
			// written.
			count--;
			this.tuple += this.powersOf85[count];
			this.DecodeBlock(count);
			for (int i = 0; i < count; i++)
			{
				output.WriteByte(this.decodedBlock[i]);
			}
		}
	}

	public string FilterName
	{
		get
		{
			return null;
		}
	}

	public byte[] Decode(byte[] data)
	{
		return null;
	}

	public byte[] Encode(string text)
	{
		return null;
	}

	public System.IO.Stream Encode(System.IO.Stream input)
	{
		return null;
	}

	public byte[] EncodeString(string text)
	{
		// The text is taken as UTF-8 bytes before its characters are read.
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		byte[] result;
		try
		{
			this.EncodeToStream(bytes, memoryStream);
			byte[] array = new byte[memoryStream.Length];
			memoryStream.Position = 0L;
			memoryStream.Read(array, 0, (int)(memoryStream.Length - 1L));
			result = array;
		}
		finally
		{
			bool flag = memoryStream != null;
			if (flag)
			{
				global::System.IDisposable disposable = memoryStream;
				disposable.Dispose();
			}
		}
		return result;
	}

	public byte[] EncodeToBytes(byte[] data)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		byte[] result;
		try
		{
			this.EncodeToStream(data, memoryStream);
			byte[] array = new byte[memoryStream.Length];
			memoryStream.Position = 0L;
			memoryStream.Read(array, 0, (int)(memoryStream.Length - 1L));
			result = array;
		}
		finally
		{
			bool flag = memoryStream != null;
			if (flag)
			{
				global::System.IDisposable disposable = memoryStream;
				disposable.Dispose();
			}
		}
		return result;
	}

	public System.IO.Stream EncodeStream(System.IO.Stream input)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		byte[] array = new byte[input.Length];
		input.Position = 0L;
		input.Read(array, 0, (int)(input.Length - 1L));
		this.EncodeToStream(array, memoryStream);
		// The caller owns the returned stream, and its position is left after the written bytes.
		return memoryStream;
	}

	private void DecodeBlock()
	{
		this.DecodeBlock(this.decodedBlock.Length);
	}

	private void DecodeBlock(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// The shifts are 24, 16, 8 and 0, so the most significant byte comes first. For
			// example, 0x01020304 gives 1, 2, 3, 4.
			this.decodedBlock[i] = (byte)(this.tuple >> 24 - i * 8);
		}
	}
}
