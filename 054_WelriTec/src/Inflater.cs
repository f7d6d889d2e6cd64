/*
 * Decompresses a zlib-wrapped or raw DEFLATE stream on demand. The constructor checks the optional
 * two-byte header and reads the first block header. Read then hands out bytes from a circular
 * window, refilling it from stored blocks or by Huffman decoding, and reads each following block
 * header when the current block ends. All input passes through a bit buffer of up to 32 bits, so
 * the bit, byte and skip helpers share bitBuffer and bitCount with the stream position. A running
 * checksum covers every byte written to the window and, for zlib input, is compared with the
 * big-endian trailer once no block remains.
 */
using System;
using System.IO;
using WelriTec;

internal class Inflater
{
	/// <summary>
	/// Selects the compression-method nibble of the big-endian header; ReadZlibHeader requires it
	/// to equal 2048, which is method 8.
	/// </summary>
	private const int CompressionMethodMask = 3840;

	/// <summary>
	/// Selects the top nibble; ReadZlibHeader turns its value n into a window of 2^(n+8) bytes.
	/// </summary>
	private const int CompressionInfoMask = 61440;

	private const int HeaderCheckDivisor = 31;

	private const int PresetDictionaryFlag = 32;

	private const int CompressionLevelMask = 192;

	/// <summary>
	/// Size of the circular output window; every window index is a position taken modulo this
	/// value, so the window holds 65535 bytes, not 65536.
	/// </summary>
	private const int WindowSize = 65535;

	/// <summary>
	/// DecodeHuffmanData keeps decoding only while at least this much window space is free, so a
	/// longest match never overwrites bytes Read has not yet copied out.
	/// </summary>
	private const int MaxMatchLength = 258;

	private const int EndOfBlockCode = 256;

	private const int FirstLengthCode = 257;

	private const int LastLengthCode = 285;

	private const int LengthCodeCount = 29;

	/// <summary>
	/// Base count for code-length symbols 16, 17 and 18, indexed by symbol minus 16;
	/// RepeatExtraBits gives the bits added to it, e.g. symbol 18 with extra value 10 repeats zero
	/// 21 times.
	/// </summary>
	private static readonly int[] RepeatBase = new int[]
	{
		3,
		3,
		11
	};

	private static readonly int[] RepeatExtraBits = new int[]
	{
		2,
		3,
		7
	};

	/// <summary>
	/// Indexed by length symbol minus 257 together with LengthExtraBits: symbol 265 has base 11 and
	/// one extra bit, giving length 11 or 12.
	/// </summary>
	private static readonly int[] LengthBase = new int[]
	{
		3,
		4,
		5,
		6,
		7,
		8,
		9,
		10,
		11,
		13,
		15,
		17,
		19,
		23,
		27,
		31,
		35,
		43,
		51,
		59,
		67,
		83,
		99,
		115,
		131,
		163,
		195,
		227,
		258
	};

	private static readonly int[] LengthExtraBits = new int[]
	{
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		1,
		1,
		1,
		1,
		2,
		2,
		2,
		2,
		3,
		3,
		3,
		3,
		4,
		4,
		4,
		4,
		5,
		5,
		5,
		5,
		0
	};

	/// <summary>
	/// Indexed by distance code together with DistanceExtraBits: code 4 has base 5 and one extra
	/// bit, giving distance 5 or 6.
	/// </summary>
	private static readonly int[] DistanceBase = new int[]
	{
		1,
		2,
		3,
		4,
		5,
		7,
		9,
		13,
		17,
		25,
		33,
		49,
		65,
		97,
		129,
		193,
		257,
		385,
		513,
		769,
		1025,
		1537,
		2049,
		3073,
		4097,
		6145,
		8193,
		12289,
		16385,
		24577
	};

	private static readonly int[] DistanceExtraBits = new int[]
	{
		0,
		0,
		0,
		0,
		1,
		1,
		2,
		2,
		3,
		3,
		4,
		4,
		5,
		5,
		6,
		6,
		7,
		7,
		8,
		8,
		9,
		9,
		10,
		10,
		11,
		11,
		12,
		12,
		13,
		13
	};

	private Stream inputStream;

	/// <summary>
	/// Holds pending input bits with the next unread bit at bit 0; bitCount says how many of its
	/// low bits are valid.
	/// </summary>
	private uint bitBuffer;

	private int bitCount;

	private bool noHeader;

	private int windowSize;

	/// <summary>
	/// readPosition and writePosition are running byte totals, not indexes: the window slot is the
	/// total modulo WindowSize, and their difference is the count of decoded bytes Read has not yet
	/// returned.
	/// </summary>
	private long readPosition;

	private long writePosition;

	private bool isStoredBlock;

	/// <summary>
	/// Bytes left to copy in the current stored block; set to -1 while a Huffman block is active.
	/// </summary>
	private int storedBytesRemaining;

	private HuffmanTree literalTree;

	private HuffmanTree distanceTree;

	private bool checksumVerified;

	/// <summary>
	/// Running checksum over produced bytes, starting at 1 as Adler-32 does.
	/// </summary>
	private long checksum = 1L;

	private byte[] readBuffer = new byte[4];

	private byte[] window = new byte[65535];

	/// <summary>
	/// Cleared by ReadBlockHeader once a block with the final flag set has been started.
	/// </summary>
	private bool hasMoreBlocks = true;

	/// <summary>
	/// Becomes false when a block header cannot be read, which stops Read from decoding and lets it
	/// check the trailer.
	/// </summary>
	private bool blockAvailable = true;

	public Inflater(Stream stream) : this(stream, false)
	{
	}

	/// <summary>
	/// Throws on a null or zero-length stream, so the stream must report Length. Unless noHeader is
	/// set, the header is validated first; then the first block header is read so Read can start
	/// decoding at once.
	/// </summary>
	public Inflater(Stream stream, bool noHeader)
	{
		int num = 19;
		if (stream == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", num));
		}
		if (stream.Length == 0L)
		{
			throw new ArgumentException(BookmarkStart.b("", num));
		}
		this.inputStream = stream;
		this.noHeader = noHeader;
		if (!this.noHeader)
		{
			this.ReadZlibHeader();
		}
		this.ReadBlockHeader();
	}

	protected internal int BufferedBitCount
	{
		get
		{
			return this.bitCount;
		}
	}

	protected internal long AvailableBytes
	{
		get
		{
			return (this.inputStream.Length - this.inputStream.Position + this.bitCount) >> 3;
		}
	}

	protected void ResetChecksum()
	{
		this.checksum = 1L;
	}

	protected void UpdateChecksum(byte[] buffer, int offset, int count)
	{
		Adler32.aces(ref this.checksum, buffer, offset, count);
	}

	/// <summary>
	/// Drops the bits left over from a partly used byte, e.g. bitCount 13 discards 5 bits and
	/// leaves 8, so the next read starts on a byte boundary.
	/// </summary>
	protected internal void AlignToByte()
	{
		this.bitBuffer >>= this.bitCount & 7;
		this.bitCount &= -8;
	}

	/// <summary>
	/// Copies raw bytes for stored blocks. It needs byte alignment, first drains whole bytes still
	/// in the bit buffer and only then reads from the stream, so the result can be below count if
	/// the stream ends.
	/// </summary>
	protected internal int ReadBytes(byte[] buffer, int offset, int count)
	{
		int num = 1;
		if (buffer == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", num));
		}
		if (offset < 0 || offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (count > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if ((this.bitCount & 7) != 0)
		{
			throw new NotSupportedException(BookmarkStart.b("", num));
		}
		if (count == 0)
		{
			return 0;
		}
		int read = 0;
		while (this.bitCount > 0 && count > 0)
		{
			buffer[offset++] = (byte)this.bitBuffer;
			this.bitCount -= 8;
			this.bitBuffer >>= 8;
			count--;
			read++;
		}
		if (count > 0)
		{
			read += this.inputStream.Read(buffer, offset, count);
		}
		return read;
	}

	/// <summary>
	/// Adds whole bytes as far as the 32-bit buffer allows: with bitCount 13 there is room for 19
	/// bits, the partial byte is left out and 2 bytes are read. A short read just adds fewer bytes.
	/// </summary>
	protected void FillBitBuffer()
	{
		int freeBytes = 4 - (this.bitCount >> 3);
		int partialByte = ((this.bitCount & 7) != 0) ? 1 : 0;
		int toRead = freeBytes - partialByte;
		if (toRead == 0)
		{
			return;
		}
		int read = this.inputStream.Read(this.readBuffer, 0, toRead);
		for (int i = 0; i < read; i++)
		{
			this.bitBuffer |= (uint)this.readBuffer[i] << this.bitCount;
			this.bitCount += 8;
		}
	}

	/// <summary>
	/// Returns the low count bits without consuming them, refilling once if needed; -1 means the
	/// stream ran out before count bits were available.
	/// </summary>
	protected internal int PeekBits(int count)
	{
		int num = 19;
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (count > 32)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (this.bitCount < count)
		{
			this.FillBitBuffer();
		}
		if (this.bitCount < count)
		{
			return -1;
		}
		uint mask = ~(uint.MaxValue << count);
		return (int)(this.bitBuffer & mask);
	}

	/// <summary>
	/// Drops buffered bits first; when the skip goes past them, it seeks the stream forward by
	/// whole bytes and refills to discard the remaining 1 to 7 bits, so the stream must be
	/// seekable.
	/// </summary>
	protected internal void SkipBits(int count)
	{
		int num = 5;
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (count == 0)
		{
			return;
		}
		if (count < this.bitCount)
		{
			this.bitCount -= count;
			this.bitBuffer >>= count;
			return;
		}
		count -= this.bitCount;
		this.bitCount = 0;
		this.bitBuffer = 0u;
		if (count <= 0)
		{
			return;
		}
		this.inputStream.Position += count >> 3;
		count &= 7;
		if (count <= 0)
		{
			return;
		}
		this.FillBitBuffer();
		this.bitCount -= count;
		this.bitBuffer >>= count;
	}

	/// <summary>
	/// Same -1 convention as PeekBits; bits are consumed only on success.
	/// </summary>
	protected internal int ReadBits(int count)
	{
		int value = this.PeekBits(count);
		if (value == -1)
		{
			return -1;
		}
		this.bitCount -= count;
		this.bitBuffer >>= count;
		return value;
	}

	/// <summary>
	/// Used for the zlib header, where the first byte is the high one.
	/// </summary>
	protected internal int ReadUInt16BigEndian()
	{
		int value = this.ReadBits(8) << 8;
		value |= this.ReadBits(8);
		return value;
	}

	/// <summary>
	/// Used for stored-block length fields, where the first byte is the low one.
	/// </summary>
	protected internal int ReadUInt16LittleEndian()
	{
		int value = this.ReadBits(8);
		value |= this.ReadBits(8) << 8;
		return value;
	}

	/// <summary>
	/// Reads the four-byte checksum trailer, high byte first.
	/// </summary>
	protected internal long ReadUInt32BigEndian()
	{
		long value = (uint)(this.ReadBits(8) << 24);
		value |= (uint)(this.ReadBits(8) << 16);
		value |= (uint)(this.ReadBits(8) << 8);
		value |= (uint)this.ReadBits(8);
		return value;
	}

	/// <summary>
	/// Accepts a header only when its 16-bit value is a multiple of 31, the method nibble is 8 and
	/// the window fits WindowSize. For example 0x789C is 31 × 996, has method 8 and info nibble 7,
	/// giving a 32768-byte window. A preset dictionary is refused.
	/// </summary>
	protected void ReadZlibHeader()
	{
		int num = 1;
		int header = this.ReadUInt16BigEndian();
		if (header == -1)
		{
			throw new Exception(BookmarkStart.b("", num));
		}
		if (header % HeaderCheckDivisor != 0)
		{
			throw new FormatException(BookmarkStart.b("", num));
		}
		if ((header & CompressionMethodMask) != 2048)
		{
			throw new FormatException(BookmarkStart.b("", num));
		}
		this.windowSize = (int)Math.Pow(2.0, (double)(((header & CompressionInfoMask) >> 12) + 8));
		if (this.windowSize > WindowSize)
		{
			throw new FormatException(BookmarkStart.b("", num));
		}
		if ((header & PresetDictionaryFlag) >> 5 == 1)
		{
			throw new NotImplementedException(BookmarkStart.b("", num));
		}
	}

	/// <summary>
	/// Builds the low length bits of value as text, most significant bit first, putting the
	/// BookmarkStart.b string in front before each group of eight bits.
	/// </summary>
	protected string ToBinaryString(int value, int length)
	{
		string result = "";
		for (int i = 0; i < length; i++)
		{
			if ((i & 7) == 0)
			{
				result = BookmarkStart.b("", 5) + result;
			}
			int bit = value & 1;
			result = bit.ToString() + result;
			value >>= 1;
		}
		return result;
	}

	/// <summary>
	/// Reads counts for literal/length codes (plus 257), distance codes (plus 1) and code-length
	/// codes (plus 4). Code-length code lengths arrive three bits each in the order given by
	/// DeflateTables.affj; the resulting tree decodes one combined list of lengths, which is then
	/// split into the literal and distance trees.
	/// </summary>
	protected void ReadDynamicTables(out HuffmanTree literalTree, out HuffmanTree distanceTree)
	{
		int num = 14;
		byte lastLength = 0;
		int literalCount = this.ReadBits(5);
		int distanceCount = this.ReadBits(5);
		int codeLengthCount = this.ReadBits(4);
		if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
		{
			throw new FormatException(BookmarkStart.b("", num));
		}
		literalCount += 257;
		distanceCount++;
		int totalCount = literalCount + distanceCount;
		byte[] lengths = new byte[totalCount];
		byte[] codeLengths = new byte[19];
		codeLengthCount += 4;
		int index = 0;
		while (index < codeLengthCount)
		{
			int length = this.ReadBits(3);
			if (length < 0)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			codeLengths[DeflateTables.affj[index++]] = (byte)length;
		}
		HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
		index = 0;
		bool done = false;
		while (!done)
		{
			int symbol = codeLengthTree.adte(this);
			// Symbols 0 to 15 are code lengths stored directly and also become the value that
			// symbol 16 repeats.
			if ((symbol & -16) == 0)
			{
				lengths[index++] = (lastLength = (byte)symbol);
				done = index == totalCount;
				continue;
			}
			if (symbol < 0)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			// Symbols 17 and 18 repeat zero, while 16 repeats the previous length and so cannot
			// come first.
			if (symbol >= 17)
			{
				lastLength = 0;
			}
			else if (index == 0)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			int repeatIndex = symbol - 16;
			int repeatBits = RepeatExtraBits[repeatIndex];
			int repeat = this.ReadBits(repeatBits);
			if (repeat < 0)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			repeat += RepeatBase[repeatIndex];
			// A run may not spill past the end of the combined list, since literal and distance
			// lengths share one array.
			if (index + repeat > totalCount)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			while (repeat-- > 0)
			{
				lengths[index++] = lastLength;
			}
			done = index == totalCount;
		}
		byte[] treeLengths = new byte[literalCount];
		Array.Copy(lengths, 0, treeLengths, 0, literalCount);
		literalTree = new HuffmanTree(treeLengths);
		treeLengths = new byte[distanceCount];
		Array.Copy(lengths, literalCount, treeLengths, 0, distanceCount);
		distanceTree = new HuffmanTree(treeLengths);
	}

	/// <summary>
	/// Returns false when input runs out or the final block was already started. Type 0 sets up a
	/// stored block, 1 takes both trees from HuffmanTree static factories, 2 reads them from the
	/// stream, and 3 is rejected.
	/// </summary>
	protected bool ReadBlockHeader()
	{
		int num = 13;
		if (!this.hasMoreBlocks)
		{
			return false;
		}
		int finalFlag = this.ReadBits(1);
		if (finalFlag == -1)
		{
			return false;
		}
		int blockType = this.ReadBits(2);
		if (blockType == -1)
		{
			return false;
		}
		this.hasMoreBlocks = finalFlag == 0;
		switch (blockType)
		{
		case 0:
		{
			this.isStoredBlock = true;
			// Stored blocks begin on a byte boundary, so the unused bits of the current byte are
			// dropped before LEN and its complement.
			this.AlignToByte();
			int length = this.ReadUInt16LittleEndian();
			int lengthComplement = this.ReadUInt16LittleEndian();
			// The second field must be the bitwise complement of the first, e.g. length 5 needs
			// 65530.
			if (length != (lengthComplement ^ 65535))
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			if (length > 65535)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			this.storedBytesRemaining = length;
			this.literalTree = null;
			this.distanceTree = null;
			return true;
		}
		case 1:
			this.isStoredBlock = false;
			this.storedBytesRemaining = -1;
			this.literalTree = HuffmanTree.adtf();
			this.distanceTree = HuffmanTree.adte();
			return true;
		case 2:
			this.isStoredBlock = false;
			this.storedBytesRemaining = -1;
			this.ReadDynamicTables(out this.literalTree, out this.distanceTree);
			return true;
		default:
			throw new FormatException(BookmarkStart.b("", num));
		}
	}

	/// <summary>
	/// Decodes symbols into the window until it is nearly full or the block ends. Returns true if
	/// any byte was written or a further block header was read, and false when nothing was
	/// produced.
	/// </summary>
	private bool DecodeHuffmanData()
	{
		int num = 18;
		// Free space is the window size minus the unread bytes.
		int freeSpace = WindowSize - (int)(this.writePosition - this.readPosition);
		bool dataWritten = false;
		while (freeSpace >= MaxMatchLength)
		{
			int symbol;
			// Values 0 to 255 are literal bytes; anything else, including a negative failure
			// result, leaves the inner loop.
			while (((symbol = this.literalTree.adte(this)) & -256) == 0)
			{
				this.window[this.writePosition++ % WindowSize] = (byte)symbol;
				dataWritten = true;
				if (--freeSpace < MaxMatchLength)
				{
					return true;
				}
			}
			// 256 ends the block; a negative symbol lands here too and is rejected.
			if (symbol < FirstLengthCode)
			{
				if (symbol < EndOfBlockCode)
				{
					throw new FormatException(BookmarkStart.b("", num));
				}
				bool result = dataWritten;
				bool nextBlock;
				this.blockAvailable = (nextBlock = this.ReadBlockHeader());
				return result | nextBlock;
			}
			if (symbol > LastLengthCode)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			int length = LengthBase[symbol - FirstLengthCode];
			int extraBits = LengthExtraBits[symbol - FirstLengthCode];
			if (extraBits > 0)
			{
				int extra = this.ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException(BookmarkStart.b("", num));
				}
				length += extra;
			}
			int distanceCode = this.distanceTree.adte(this);
			if (distanceCode < 0)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			if (distanceCode >= DistanceBase.Length)
			{
				throw new FormatException(BookmarkStart.b("", num));
			}
			int distance = DistanceBase[distanceCode];
			extraBits = DistanceExtraBits[distanceCode];
			if (extraBits > 0)
			{
				int extra = this.ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException(BookmarkStart.b("", num));
				}
				distance += extra;
			}
			// Copying one byte at a time lets a match overlap its own output: distance 1 with
			// length 5 repeats the last byte five times.
			for (int i = 0; i < length; i++)
			{
				this.window[this.writePosition % WindowSize] = this.window[(this.writePosition - distance) % WindowSize];
				this.writePosition++;
				freeSpace--;
			}
			dataWritten = true;
		}
		return dataWritten;
	}

	/// <summary>
	/// Fills buffer from the window, decoding more only after every produced byte has been handed
	/// out. Returns the number of bytes copied, which is below count once the data ends.
	/// </summary>
	public int Read(byte[] buffer, int offset, int count)
	{
		int num = 2;
		if (buffer == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", num));
		}
		if (offset < 0 || offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (count < 0 || count > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		int requested = count;
		while (count > 0)
		{
			if (this.readPosition < this.writePosition)
			{
				int start = (int)(this.readPosition % WindowSize);
				// A copy stops at the window's end so Array.Copy never runs past it; the wrapped
				// part is copied on the next pass.
				int toCopy = Math.Min(WindowSize - start, (int)(this.writePosition - this.readPosition));
				toCopy = Math.Min(toCopy, count);
				Array.Copy(this.window, start, buffer, offset, toCopy);
				this.readPosition += toCopy;
				offset += toCopy;
				count -= toCopy;
				continue;
			}
			if (!this.blockAvailable)
			{
				break;
			}
			long previousWritePosition = this.writePosition;
			bool produced;
			if (this.isStoredBlock)
			{
				if (this.storedBytesRemaining != 0)
				{
					int start = (int)(this.writePosition % WindowSize);
					// Stored bytes also stop at the window end so ReadBytes can write straight
					// into the array.
					int toRead = Math.Min(this.storedBytesRemaining, WindowSize - start);
					int read = this.ReadBytes(this.window, start, toRead);
					if (toRead != read)
					{
						throw new FormatException(BookmarkStart.b("", num));
					}
					this.storedBytesRemaining -= read;
					this.writePosition += read;
					produced = true;
				}
				else
				{
					this.blockAvailable = (produced = this.ReadBlockHeader());
				}
			}
			else
			{
				produced = this.DecodeHuffmanData();
			}
			if (!produced)
			{
				break;
			}
			// The checksum covers just the bytes produced in this pass; if they wrapped it is
			// updated in two parts, e.g. positions 65530 to 65540 give slots 65530 to 65534, then
			// 0 to 4.
			if (previousWritePosition < this.writePosition)
			{
				int from = (int)(previousWritePosition % WindowSize);
				int to = (int)(this.writePosition % WindowSize);
				if (from < to)
				{
					this.UpdateChecksum(this.window, from, to - from);
				}
				else
				{
					this.UpdateChecksum(this.window, from, WindowSize - from);
					if (to > 0)
					{
						this.UpdateChecksum(this.window, 0, to);
					}
				}
			}
		}
		// The trailer is read once, only for zlib input and only after no further block header
		// could be read; a mismatch throws.
		if (!this.blockAvailable && !this.checksumVerified && !this.noHeader)
		{
			this.AlignToByte();
			long expected = this.ReadUInt32BigEndian();
			if (expected != this.checksum)
			{
				throw new Exception(BookmarkStart.b("", num));
			}
			this.checksumVerified = true;
		}
		return requested - count;
	}
}
