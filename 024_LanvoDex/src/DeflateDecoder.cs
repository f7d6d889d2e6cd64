using System;
using System.IO;

internal class DeflateDecoder {
#region Constants

	// CINFO is base-2 logarithim of LZ77 window size, minus eight.
	// +---+---+---+---+---+---+---+---+
	// |   CINFO   |       CM      |
	// +---+---+---+---+---+---+---+---+
	private const int _CINFO = 0xF000;

	// CM should always be 8 for DEFLATE.
	private const int _CM_MASK = 0x0F00;
	private const int _CM = 0x800;

	// FLG is flag byte, 1 byte.
	// +---+---+-----+-----+---+---+---+---+
	// | FCHECK |FDICT|FLEVEL |
	// +---+---+-----+-----+---+---+---+---+
	private const int _FLEVEL = 0xC0;
	private const int _FDICT = 0x20;

	// FCHECK is set such that CMF * 256 + FLG is a multiple of 31 (FCHECK < 31).
	private const int _FCHECK = 0x1F;

	private const long _missingChecksum = 0xFFFFFFFF;
	private const int _windowSize = 65535;
	private const int _maxMatchLength = 258;
	private const int _endOfBlock = 256;
	private const int _firstLengthCode = 257;
	private const int _lastLengthCode = 285;
	private const int _lengthCodeCount = 29;
	#endregion

	// Length tables and Distance table for storing theDeflate compression huffman
	// infomation for different ranges of numbers

	#region Length and Distance Tables

	// Repeat base and extra bits of the code length codes 16, 17 and 18.
	private static readonly int[] lenBase = { 3, 3, 11 };
	private static readonly int[] lenExtraBits = { 2, 3, 7 };
	private static readonly int[] lengthBase = { 3, 4, 5, 6, 7, 8, 9, 10,
												11, 13, 15, 17, 19, 23, 27, 31,
												35, 43, 51, 59, 67, 83, 99, 115,
												131, 163, 195, 227, 258 };
	private static readonly int[] lengthExtraBits = { 0, 0, 0, 0, 0, 0, 0, 0,
													1, 1, 1, 1, 2, 2, 2, 2,
													3, 3, 3, 3, 4, 4, 4, 4,
													5, 5, 5, 5, 0};
	private static readonly int[] distanceBase = {1, 2, 3, 4, 5, 7, 9, 13,
												  17, 25, 33, 49, 65, 97, 129, 193,
												257, 385, 513, 769, 1025, 1537, 2049, 3073,
												4097, 6145, 8193, 12289, 16385, 24577 };
	private static readonly int[] distanceExtraBits = { 0, 0, 0, 0, 1, 1, 2, 2,
													3, 3, 4, 4, 5, 5, 6, 6,
													7, 7, 8, 8, 9, 9, 10, 10,
													11, 11, 12, 12, 13, 13};
	#endregion

	private Stream inStream;
	private long checksum = 1L;
	private uint bitBuffer;
	private int bitsBuffered;
	private byte[] fillBuffer = new byte[4];
	private byte[] window = new byte[_windowSize];

	// Controls whether a zlib (RFC1950) header is used or not (RFC1951)
	private bool noWrap;
	private int windowSize;
	private long readPosition;
	private long writePosition;
	private bool uncompressed;
	private bool compressedBlockRead;
	private int storedRemaining;
	private bool moreBlocks = true;
	private bool canRead = true;
	private HuffmanTree litLengthCode;
	private HuffmanTree distanceCode;
	private bool trailerRead;

	#region Constructors

	/// <summary>
	/// 	<para>Initializes a new instance of <see cref="DeflateDecoder" />.</para>
	/// </summary>
	/// <param name="inStream">
	/// </param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <para>input is null.</para>
	/// </exception>
	/// <remarks>
	/// <para><paramref name="inStream" /> is processed for Zlib compatible compression method.</para>
	/// </remarks>
	public DeflateDecoder(Stream inStream) : this(inStream, false)
    {
    }

	/// <summary>
	/// 	<para>Initializes a new instance of <see cref="DeflateDecoder" />.</para>
	/// </summary>
	/// <param name="inStream">
	/// </param>
	/// <param name="noWrap">
	/// </param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <para>@input is null.</para>
	/// </exception>
	/// <exception cref="T:System.ArgumentException">
	/// <para>@input is empty.</para>
	/// </exception>
	/// <remarks>
	/// <para> @input is processed as Zlib data, or as raw Deflate data when @noWrap is true.
	///</para>
	/// </remarks>
	public DeflateDecoder(Stream inStream, bool noWrap)
	{
		if (inStream == null)
			throw new ArgumentNullException("");

		if (inStream.Length == 0)
			throw new ArgumentException("");

		this.inStream = inStream;
		this.noWrap = noWrap;

		if (!noWrap)
		{
			ReadZlibHeader();
		}
		DecodeBlockHeader();
	}
	
#endregion

	/// <summary>
	/// <para>Gets the buffered length.</para>
	/// </summary>
	/// <returns>
	/// <para>The buffered length.</para>
	/// </returns>
	internal protected int BitsBuffered
	{
		get
		{
			return this.bitsBuffered;
		}
	}

	/// <summary>
	/// <para>Gets the remaining length.</para>
	/// </summary>
	/// <returns>
	/// <para>The remaining length.</para>
	/// </returns>
	internal protected long RemainingBits
	{
		get
		{
			return ((inStream.Length - inStream.Position) + bitsBuffered) >> 3;
		}
	}

	/// <summary>
	/// <para>Resets the checksum.</para>
	/// </summary>
	protected void ResetChecksum()
	{
		this.checksum = 1;
	}

	/// <summary>
	/// <para>Updates the checksum.</para>
	/// </summary>
	/// <param name="buffer">
	/// </param>
	/// <param name="offset">
	/// </param>
	/// <param name="count">
	/// </param>
	protected void UpdateChecksum(byte[] buffer, int offset, int count)
	{
		Adler32.adlu(ref checksum, buffer, offset, count);
	}

	/// <summary>
	/// <para>Clears Bits.</para>
	/// </summary>
	protected internal void AlignToByte()
	{
		bitBuffer >>= (bitsBuffered & 7);
		bitsBuffered &= ~7;
	}

    
	/// <summary>
	/// <para>Reads bytes from the underlying stream.</para>
	/// </summary>
	/// <param name="buffer">
	/// </param>
	/// <param name="offset">
	/// </param>
	/// <param name="length">
	/// </param>
	/// <returns>
	/// <para>The number of bytes read.</para>
	/// </returns>
	protected internal int ReadBytes(byte[] buffer, int offset, int length)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("");
		}
		if (offset < 0 || offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if (length > (buffer.Length - offset))
		{
			throw new ArgumentOutOfRangeException("", "");
		}
		if ((bitsBuffered & 7) != 0)
		{
			throw new NotSupportedException("");
		}
		if (length == 0)
		{
			return 0;
		}

		int number = 0;

		// Take the whole bytes left in the bit buffer first.
		while (bitsBuffered > 0 && length > 0)
		{
			// Read one byte.
			buffer[offset++] = (byte)bitBuffer;
			bitsBuffered -= 8;
			bitBuffer >>= 8;

			--length;
			++number;
		}

		if (length > 0)
		{
			number += inStream.Read(buffer, offset, length);
		}

		return number;
	}

	/// <summary>
	/// <para>Fill bits.</para>
	/// </summary>
	/// <remarks>
	/// <para> re-fills bit buffer with up to four bytes from the underlying stream. </para>
	/// </remarks>
	protected void FillBitBuffer()
	{
		int count = sizeof(int) - (bitsBuffered >> 3) - ((bitsBuffered & 7) != 0 ? 1 : 0);
		if (count == 0)
			return;

		int bytesRead = inStream.Read(fillBuffer, 0, count);

		// Append the bytes read, shifted to conform to stream bit ordering.
		for (int index = 0; index < bytesRead; ++index)
		{
			bitBuffer |= (uint)fillBuffer[index] << bitsBuffered;
			bitsBuffered += 8;
		}
	}

	/// <summary>
	/// <para>Peeks bits from the underlying stream.</para>
	/// </summary>
	/// <param name="length">
	/// </param>
	/// <returns>
	/// <para>The bits, or -1 when not enough bits are left.</para>
	/// </returns>
	protected internal int PeekBits(int length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("", "");
		}

		if (length > 32)
		{
			throw new ArgumentOutOfRangeException("", "");
		}

		// Load from stream if necessary.
		if (bitsBuffered < length)
			this.FillBitBuffer();

		if (bitsBuffered < length)
			return -1;

		uint mask = (~(0xFFFFFFFF << length));
		int result = (int)(bitBuffer & mask);

		return result;
	}

	/// <summary>
	/// <para>Skips the specified number of bits.</para>
	/// </summary>
	/// <param name="bits">
	/// </param>
	protected internal void SkipBits(int bits)
	{
		if (bits < 0)
			throw new ArgumentOutOfRangeException("", "");

		if (bits == 0)
			return;

		if (bits < bitsBuffered)
		{
			bitsBuffered -= bits;
			bitBuffer >>= bits;
			return;
		}

		// Jump ahead if needed.
		bits -= bitsBuffered;
		bitsBuffered = 0;
		bitBuffer = 0;

		if (bits <= 0)
			return;

		// Seek avoids reading the skipped bytes.
		inStream.Position += bits >> 3;
		bits &= 7;

		if (bits > 0)
		{
			this.FillBitBuffer();
			bitsBuffered -= bits;
			bitBuffer >>= bits;
		}
	}

	/// <summary>
	/// <para>Reads bits from the underlying stream.</para>
	/// </summary>
	/// <param name="length">
	/// </param>
	/// <returns>
	/// <para>The bits, or -1 when not enough bits are left.</para>
	/// </returns>
	protected internal int ReadBits(int length)
	{
		int result = PeekBits(length);
		if (result == -1)
			return -1;

		bitsBuffered -= length;
		bitBuffer >>= length;
		return result;
	}

	/// <summary>
	/// <para>Reads ushort (16-bit) from the underlying stream with most significant byte first.</para>
	/// </summary>
	/// <returns>
	/// <para>The ushort value.</para>
	/// </returns>
	protected internal int ReadUInt16BigEndian()
	{
		int result = ReadBits(8) << 8;
		result |= ReadBits(8);

		return result;
	}

	/// <summary>
	/// <para>Reads ushort (16-bit) from the underlying stream with least significant byte first.</para>
	/// </summary>
	/// <returns>
	/// <para>The ushort value.</para>
	/// </returns>
	protected internal int ReadUInt16()
	{
		int result = ReadBits(8);
		result |= ReadBits(8) << 8;

		return result;
	}

	/// <summary>
	/// <para>Reads the adler32.</para>
	/// </summary>
	/// <returns>
	/// <para>The adler32 value.</para>
	/// </returns>
	protected internal long ReadUInt32BigEndian()
	{
		long result = (uint)(ReadBits(8) << 24);
		result |= (uint)(ReadBits(8) << 16);
		result |= (uint)(ReadBits(8) << 8);
		result |= (uint)ReadBits(8);

		return result;
	}

	/// <summary>
	/// <para>Processes the Zlib header.</para>
	/// </summary>
	protected void ReadZlibHeader()
	{
		int header;

		// Read header.
		header = ReadUInt16BigEndian();

		// Check header.
		if (header == -1)
		{
			throw new Exception("");
		}

		if ((header % _FCHECK != 0))                					// Should be multiple of 31
		{
			throw new FormatException("");
		}
		if (((header & _CM_MASK) != _CM))                    //Only Deflate (CM must be 8)
		{
			throw new FormatException("");
		}

		windowSize = (int)Math.Pow(2d, ((header & _CINFO) >> 12) + 8);
		if (windowSize > _windowSize)
		{
			throw new FormatException("");
		}

		// The header can optionally indicate that a preset dictionary was	used.
		if (((header & _FDICT) >> 5 == 1))
		{
			// Not supported. we would need to provide a hook to supply the required
			// dictionary.
			throw new NotSupportedException("");
		}
	}

	/// <summary>
	/// <para>Writes the lowest bits of a value as a binary string.</para>
	/// </summary>
	/// <param name="value">
	/// </param>
	/// <param name="length">
	/// </param>
	/// <returns>
	/// <para>The binary string.</para>
	/// </returns>
	protected string ToBinaryString(int value, int length)
	{
		string result = "";

		for (int index = 0; index < length; ++index)
		{
			if ((index & 7) == 0)
				result = "" + result;

			result = (value & 1).ToString() + result;
			value >>= 1;
		}

		return result;
	}

	/// <summary>
	/// <para>Reades Dynamic Code.</para>
	/// </summary>
	/// <param name="litLengthCode">
	/// </param>
	/// <param name="distanceCode">
	/// </param>
	protected void ReadDynamicTables(out HuffmanTree litLengthCode, out HuffmanTree distanceCode)
	{
		byte[] code;
		byte[] code2;
		byte previousCodeLength = 0;
		int repeat;
		int codeLengthSize;
		int hlit = this.ReadBits(5);            // # of Literal/Length codes - 257
		int hdist = this.ReadBits(5);           // # of Distance codes - 1
		int hclen = this.ReadBits(4);           // # of Code Length codes - 4

		if (hlit < 0)
		{
			throw new FormatException("");
		}

		if (hdist < 0)
		{
			throw new FormatException("");
		}

		if (hclen < 0)
		{
			throw new FormatException("");
		}

		hlit += 257;                // 257 to 288
		hdist++;                    // 1 to 32

		codeLengthSize = hlit + hdist;
		code2 = new byte[codeLengthSize];
		code = new byte[0x13];
		hclen += 4;                 // 4 to 19

		for (int h = 0; h < hclen; ++h)    // Read code length code lengths (really),
		{
			int length = ReadBits(3);
			if (length < 0)
			{
				throw new FormatException("");
			}
			code[DeflateTables.atae[h]] = (byte)length; // missing Code Lengths are 0
		}

		HuffmanTree codeLengthCode = new HuffmanTree(code);
		int l = 0;

		// Parse code lengths of (non code length) alphabets.
		while (true)
		{
			int symbol = codeLengthCode.ajbs(this);

			if ((symbol & ~15) == 0)
			{
				code2[l++] = previousCodeLength = (byte)symbol;
				if (l == codeLengthSize)
					break;
				continue;
			}

			if (symbol < 0)
			{
				throw new FormatException("");
			}

			if (symbol < 17)
			{
				// Repeating the previous length needs a previous length.
				if (l == 0)
				{
					throw new FormatException("");
				}
			}
			else
			{
				previousCodeLength = 0;
			}

			int index = symbol - 16;
			repeat = ReadBits(lenExtraBits[index]);
			if (repeat < 0)
			{
				throw new FormatException("");
			}

			repeat += lenBase[index];
			if (l + repeat > codeLengthSize)
			{
				throw new FormatException("");
			}

			while (repeat-- > 0)
				code2[l++] = previousCodeLength;

			if (l == codeLengthSize)
				break;
		}

		byte[] array = new byte[hlit];
		Array.Copy(code2, 0, array, 0, hlit);
		litLengthCode = new HuffmanTree(array);
		array = new byte[hdist];
		Array.Copy(code2, hlit, array, 0, hdist);

		// Build distance alphabet.
		distanceCode = new HuffmanTree(array);
	}

	/// <summary>
	/// <para>Reads the header of the next block.</para>
	/// </summary>
	/// <returns>
	/// <para>true if a block was started; otherwise false.</para>
	/// </returns>
	protected bool DecodeBlockHeader()
	{
		// Abort if final block has already been read.
		if (!moreBlocks)
			return false;

		int bfinal = ReadBits(1);
		if (bfinal == -1)
			return false;

		int btype = ReadBits(2);
		if (btype == -1)
			return false;

		moreBlocks = bfinal == 0;

		switch (btype)
		{
		case 0:
		{
			uncompressed = true;
			AlignToByte();

			int uncodedLen = ReadUInt16();
			int notUncodedLen = ReadUInt16();

			if (uncodedLen == (notUncodedLen ^ 0xFFFF))
			{
				if (uncodedLen > _windowSize)
					throw new FormatException("");
			}

			storedRemaining = uncodedLen;
			litLengthCode = null;
			distanceCode = null;
			return true;
		}
		case 1:
		{
			uncompressed = false;
			compressedBlockRead = true;
			storedRemaining = -1;
			litLengthCode = HuffmanTree.ajbt();
			distanceCode = HuffmanTree.ajbs();
			return true;
		}
		case 2:
		{
			uncompressed = false;
			compressedBlockRead = true;
			storedRemaining = -1;
			ReadDynamicTables(out litLengthCode, out distanceCode);
			return true;
		}
		default:
			throw new FormatException("");
		}
	}

	private bool DecodeHuffmanData()
	{
		// Room left in the window before unread output would be overwritten.
		int free = _windowSize - (int)(writePosition - readPosition);
		bool decoded = false;

		while (free >= _maxMatchLength)
		{
			int symbol = litLengthCode.ajbs(this);

			// Check for literals.
			if ((symbol & ~0xFF) == 0)
			{
				window[writePosition++ % _windowSize] = (byte)symbol;
				decoded = true;
				--free;
				continue;
			}

			if (symbol == -1)
			{
				return false;
			}

			if (symbol < _firstLengthCode)
			{
				if (symbol < _endOfBlock)
				{
					throw new FormatException("");
				}

				// End of block: continue with the next one.
				bool result = decoded;
				canRead = DecodeBlockHeader();
				return result | canRead;
			}

			if (symbol > _lastLengthCode)
			{
				throw new FormatException("");
			}

			// Get base length and its extra bits for corresponding code.
			int length = lengthBase[symbol - _firstLengthCode];
			int extraBits = lengthExtraBits[symbol - _firstLengthCode];

			if (extraBits > 0)
			{
				int extra = ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException("");
				}
				length += extra;
			}

			int distanceSymbol = distanceCode.ajbs(this);
			if (distanceSymbol < 0 || distanceSymbol >= distanceBase.Length)
			{
				throw new FormatException("");
			}

			int dist = distanceBase[distanceSymbol];
			extraBits = distanceExtraBits[distanceSymbol];

			if (extraBits > 0)
			{
				int extra = ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException("");
				}
				dist += extra;
			}

			// Copy the match from earlier output.
			for (int i = 0; i < length; ++i)
			{
				window[writePosition % _windowSize] = window[(writePosition - dist) % _windowSize];
				writePosition++;
				--free;
			}

			decoded = true;
		}

		return decoded;
	}

	/// <summary>
	/// <para>Uncompresses the underlying stream.</para>
	/// </summary>
	/// <param name="buffer">
	/// </param>
	/// <param name="offset">
	/// </param>
	/// <param name="length">
	/// </param>
	/// <returns>
	/// <para>The number of bytes written to @buffer.</para>
	/// </returns>
	public int Read(byte[] buffer, int offset, int length)
	{
		// check the parameter.
		if ((buffer == null))
			throw new ArgumentNullException("");

		if ((offset < 0 || offset > buffer.Length - 1))
			throw new ArgumentOutOfRangeException("", "");

		if ((length < 0 || length > buffer.Length - offset))
			throw new ArgumentOutOfRangeException("", "");

		int requested = length;

		while (length > 0)
		{
			// Hand out output that is already decoded.
			if (readPosition < writePosition)
			{
				int start = (int)(readPosition % _windowSize);
				int count = Math.Min(_windowSize - start, (int)(writePosition - readPosition));
				count = Math.Min(count, length);

				Array.Copy(window, start, buffer, offset, count);

				readPosition += count;
				offset += count;
				length -= count;
				continue;
			}

			if (!canRead)
				break;

			long previous = writePosition;

			if (uncompressed)
			{
				if (storedRemaining != 0)
				{
					int start = (int)(writePosition % _windowSize);
					int count = Math.Min(storedRemaining, _windowSize - start);
					int bytesRead = ReadBytes(window, start, count);

					if (count != bytesRead)
						throw new FormatException("");

					storedRemaining -= bytesRead;
					writePosition += bytesRead;
				}
				else if (!(canRead = DecodeBlockHeader()))
				{
					break;
				}
			}
			else if (!DecodeHuffmanData())
			{
				break;
			}

			// Update the checksum with the newly decoded data.
			if (previous < writePosition)
			{
				int from = (int)(previous % _windowSize);
				int to = (int)(writePosition % _windowSize);

				if (from < to)
				{
					UpdateChecksum(window, from, to - from);
				}
				else
				{
					UpdateChecksum(window, from, _windowSize - from);
					if (to > 0)
						UpdateChecksum(window, 0, to);
				}
			}
		}

		if (canRead || trailerRead || noWrap)
			return requested - length;

		// Check the adler32 trailer of the stream.
		AlignToByte();

		if (!uncompressed && !compressedBlockRead)
		{
			long expected = ReadUInt32BigEndian();
			if (expected != checksum && expected != _missingChecksum)
				throw new Exception("");
		}

		trailerRead = true;
		return requested - length;
	}
}
