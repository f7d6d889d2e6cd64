/*
 * Decompresses a zlib-wrapped or raw DEFLATE stream into a caller's buffer. Input bits are taken
 * least-significant-first through a 32-bit buffer that is refilled from the underlying stream, and
 * the header, block-header and Huffman-table readers all consume from it. The constructor reads
 * the optional zlib header and the first block header. Each Read then drains decoded bytes from a
 * 65535-byte circular window; when the window is empty, Read refills it from a stored block or by
 * Huffman decoding and moves to the next block header at each block end. Every newly written
 * window span feeds a running checksum, which can be compared with the four-byte trailer after the
 * last block.
 */
using System;
using System.IO;

internal class InflateStream {
	private const int CompressionMethodMask = 3840;

	private const int WindowSizeMask = 61440;

	private const int HeaderCheckDivisor = 31;

	private const int PresetDictionaryFlag = 32;

	private const int CompressionLevelMask = 192;

	private const int WindowSize = 65535;

	private const int MaxMatchLength = 258;

	private const int EndOfBlockCode = 256;

	private const int FirstLengthCode = 257;

	private const int LastLengthCode = 285;

	private const int LengthCodeCount = 29;

	/// <summary>
	/// Indexed by code-length symbol minus 16, these give the base repeat counts for symbols 16, 17
	/// and 18; repeatExtraBits gives how many extra bits are added on top.
	/// </summary>
	private static readonly int[] repeatBase;

	private static readonly int[] repeatExtraBits;

	/// <summary>
	/// Indexed by length symbol minus 257. For example, symbol 266 has base 13 plus 1 extra bit,
	/// giving a length of 13 or 14.
	/// </summary>
	private static readonly int[] lengthBase;

	private static readonly int[] lengthExtraBits;

	/// <summary>
	/// Indexed by distance symbol. For example, code 4 has base 5 plus 1 extra bit, giving a
	/// distance of 5 or 6.
	/// </summary>
	private static readonly int[] distanceBase;

	private static readonly int[] distanceExtraBits;

	private Stream inputStream;

	/// <summary>
	/// Holds up to 32 unconsumed input bits, with the next bit in the lowest position; bitsInBuffer
	/// counts them.
	/// </summary>
	private uint bitBuffer;

	private int bitsInBuffer;

	private bool noHeader;

	private int windowSize;

	/// <summary>
	/// Running totals of bytes handed to the caller and bytes decoded. Their difference is the
	/// unread data in the window, and each total is reduced modulo 65535 to index the window.
	/// </summary>
	private long readPosition;

	private long writePosition;

	private bool isStoredBlock;

	private bool dynamicBlockRead;

	/// <summary>
	/// Bytes still to copy from the current stored block; it is -1 for Huffman blocks.
	/// </summary>
	private int storedBytesRemaining;

	private HuffmanTree literalTree;

	private HuffmanTree distanceTree;

	private bool endOfStream;

	private long checksum = 1L;

	private byte[] tempBuffer = new byte[4];

	private byte[] window = new byte[65535];

	private bool moreBlocks = true;

	/// <summary>
	/// Becomes false once no further block header could be read, and Read then stops decoding.
	/// </summary>
	private bool hasBlock = true;

	public InflateStream(Stream stream)
		: this(stream, false)
	{
	}

	public InflateStream(Stream stream, bool noHeader)
	{
		// Rejects a null or empty input. The constructor parses the zlib header unless noHeader is
		// set, then reads the first block header so the first Read can decode at once.
		if (stream == null)
		{
			throw new ArgumentNullException("istream");
		}
		if (stream.Length == 0L)
		{
			throw new ArgumentException("istream.Length");
		}
		inputStream = stream;
		this.noHeader = noHeader;
		if (!this.noHeader)
		{
			ReadZlibHeader();
		}
		ReadBlockHeader();
	}

	protected internal int BitCount()
	{
		return bitsInBuffer;
	}

	protected internal long RemainingByteCount()
	{
		return (inputStream.Length - inputStream.Position + bitsInBuffer) >> 3;
	}

	protected void ResetChecksum()
	{
		checksum = 1L;
	}

	protected void UpdateChecksum(byte[] buffer, int offset, int count)
	{
		Adler32.iap(ref checksum, buffer, offset, count);
	}

	protected internal void AlignToByte()
	{
		// Discards the leftover bits of a partly used byte so the next read starts on a byte
		// boundary; for example, 13 buffered bits drop 5 and keep 8.
		bitBuffer >>= bitsInBuffer & 7;
		bitsInBuffer &= ~7;
	}

	protected internal int ReadBytes(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("offset", "");
		}
		if (offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException("offset", "");
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("count", "");
		}
		if (count > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException("count", "");
		}
		// Whole bytes can only be copied out of the bit buffer when it holds no partial byte.
		if ((bitsInBuffer & 7) != 0)
		{
			throw new NotSupportedException("");
		}
		if (count == 0)
		{
			return 0;
		}
		int bytesRead = 0;
		// Buffered whole bytes come before the current stream position, so they are drained first,
		// low byte first.
		while (bitsInBuffer > 0 && count > 0)
		{
			buffer[offset++] = (byte)bitBuffer;
			bitBuffer >>= 8;
			bitsInBuffer -= 8;
			count--;
			bytesRead++;
		}
		if (count > 0)
		{
			bytesRead += inputStream.Read(buffer, offset, count);
		}
		return bytesRead;
	}

	protected void FillBitBuffer()
	{
		// Tops up the buffer without going past 32 bits. With 13 bits buffered, 4 - 1 = 3 bytes,
		// minus 1 for the partial byte, so 2 bytes are read, for 29 bits in all.
		int bytesToRead = 4 - (bitsInBuffer >> 3);
		if ((bitsInBuffer & 7) != 0)
		{
			bytesToRead--;
		}
		if (bytesToRead <= 0)
		{
			return;
		}
		// A short read just leaves fewer bits buffered; callers see this through the bit count.
		int bytesRead = inputStream.Read(tempBuffer, 0, bytesToRead);
		int index = 0;
		for (; index < bytesRead; index++)
		{
			bitBuffer |= (uint)tempBuffer[index] << bitsInBuffer;
			bitsInBuffer += 8;
		}
	}

	protected internal int PeekBits(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("states", "");
		}
		if (count > 32)
		{
			throw new ArgumentOutOfRangeException("states", "");
		}
		if (bitsInBuffer < count)
		{
			FillBitBuffer();
		}
		if (bitsInBuffer < count)
		{
			// Returns -1 when the input runs out before count bits are available.
			return -1;
		}
		// For example, count 5 gives the mask 0x1F.
		uint mask = ~(uint.MaxValue << count);
		return (int)(bitBuffer & mask);
	}

	protected internal void SkipBits(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("bytesToSkip", "");
		}
		if (count < bitsInBuffer)
		{
			bitsInBuffer -= count;
			bitBuffer >>= count;
			return;
		}
		// Skipping past the buffer empties it and moves the stream by whole bytes. It then refills
		// and drops the remaining 0 to 7 bits.
		count -= bitsInBuffer;
		bitsInBuffer = 0;
		bitBuffer = 0u;
		if (count > 0)
		{
			inputStream.Position += count >> 3;
			count &= 7;
			if (count > 0)
			{
				FillBitBuffer();
				bitsInBuffer -= count;
				bitBuffer >>= count;
			}
		}
	}

	protected internal int ReadBits(int count)
	{
		// Uses the same -1 convention as PeekBits, and bits are consumed only on success.
		int value = PeekBits(count);
		if (value == -1)
		{
			return -1;
		}
		bitsInBuffer -= count;
		bitBuffer >>= count;
		return value;
	}

	protected internal int ReadInt16BigEndian()
	{
		int value = ReadBits(8) << 8;
		return value | ReadBits(8);
	}

	protected internal int ReadInt16LittleEndian()
	{
		int value = ReadBits(8);
		return value | (ReadBits(8) << 8);
	}

	protected internal long ReadUInt32BigEndian()
	{
		// Each byte is cast to uint after shifting so that a top byte of 0x80 or more does not
		// make the long negative.
		long value = (uint)(ReadBits(8) << 24);
		value |= (uint)(ReadBits(8) << 16);
		value |= (uint)(ReadBits(8) << 8);
		return value | (uint)ReadBits(8);
	}

	protected void ReadZlibHeader()
	{
		int header = ReadInt16BigEndian();
		if (header == -1)
		{
			throw new Exception("0x78");
		}
		// For example, 0x789C = 30876 is divisible by 31 and has 0x800 in the method bits, and its
		// top nibble 7 gives a window of 2^(7+8) = 32768.
		if (header % 31 != 0)
		{
			throw new FormatException("");
		}
		if ((header & 0xF00) != 2048)
		{
			throw new FormatException("");
		}
		windowSize = (int)Math.Pow(2.0, ((header & 0xF000) >> 12) + 8);
		if (windowSize > 65535)
		{
			throw new FormatException("");
		}
		// A header with the preset-dictionary flag (0x20) set is rejected.
		if ((header & 0x20) >> 5 == 1)
		{
			throw new NotImplementedException("");
		}
	}

	protected string ToBinaryString(int value, int length)
	{
		// Builds the digits right to left from the least significant bit of value, covering length
		// bits.
		string text = "";
		int count = 0;
		while (count < length)
		{
			if ((count & 7) == 0)
			{
				text = "0" + text;
			}
			int bit = value & 1;
			text = bit.ToString() + text;
			value >>= 1;
			count++;
		}
		return text;
	}

	protected void ReadDynamicTables(out HuffmanTree literalLengths, out HuffmanTree distances)
	{
		byte lastLength = 0;
		// The counts are 5 bits + 257 literal/length codes, 5 bits + 1 distance codes and 4 bits +
		// 4 code-length codes; for example, raw values 29, 29 and 15 give 286, 30 and 19.
		int literalCount = ReadBits(5);
		int distanceCount = ReadBits(5);
		int codeLengthCount = ReadBits(4);
		if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
		{
			throw new FormatException("");
		}
		literalCount += 257;
		distanceCount++;
		int totalCount = literalCount + distanceCount;
		byte[] codeLengths = new byte[totalCount];
		byte[] codeLengthLengths = new byte[19];
		codeLengthCount += 4;
		int i = 0;
		while (i < codeLengthCount)
		{
			int length = ReadBits(3);
			if (length < 0)
			{
				throw new FormatException("");
			}
			// Each 3-bit length goes into the slot given by CodeLengthOrder.iak, and slots that
			// are not reached keep length 0.
			codeLengthLengths[CodeLengthOrder.iak[i++]] = (byte)length;
		}
		HuffmanTree codeLengthTree = new HuffmanTree(codeLengthLengths);
		i = 0;
		// Literal and distance lengths are decoded as one run, so a repeat may cross from one set
		// into the other.
		while (i < totalCount)
		{
			int code = codeLengthTree.abtq(this);
			// Symbols 0 to 15 are plain lengths, and each one also becomes the value that symbol
			// 16 repeats.
			if ((code & -16) == 0)
			{
				lastLength = (codeLengths[i++] = (byte)code);
				continue;
			}
			if (code < 0)
			{
				throw new FormatException("'code'");
			}
			// Symbols 17 and 18 repeat zeros, while 16 repeats the previous length and so cannot
			// come first.
			if (code >= 17)
			{
				lastLength = 0;
			}
			else if (i == 0)
			{
				throw new FormatException("");
			}
			// For example, symbol 18 reads 7 bits and adds 11, giving 11 to 138 zeros; 16 gives 3
			// to 6 copies and 17 gives 3 to 10 zeros.
			int repeatIndex = code - 16;
			int repeat = ReadBits(repeatExtraBits[repeatIndex]);
			if (repeat < 0)
			{
				throw new FormatException("streamToken2");
			}
			repeat += repeatBase[repeatIndex];
			if (i + repeat > totalCount)
			{
				throw new FormatException("i + length <= codeArrayLength");
			}
			while (repeat-- > 0)
			{
				codeLengths[i++] = lastLength;
			}
		}
		// The first literalCount lengths build the literal/length tree, and the rest build the
		// distance tree.
		byte[] lengths = new byte[literalCount];
		Array.Copy(codeLengths, 0, lengths, 0, literalCount);
		literalLengths = new HuffmanTree(lengths);
		lengths = new byte[distanceCount];
		Array.Copy(codeLengths, literalCount, lengths, 0, distanceCount);
		distances = new HuffmanTree(lengths);
	}

	protected bool ReadBlockHeader()
	{
		if (!moreBlocks)
		{
			return false;
		}
		// Each block starts with a final-block bit and a 2-bit type. After the final block
		// moreBlocks is false, so the next call returns false.
		int finalBit = ReadBits(1);
		if (finalBit == -1)
		{
			return false;
		}
		int blockType = ReadBits(2);
		if (blockType == -1)
		{
			return false;
		}
		moreBlocks = finalBit == 0;
		switch (blockType)
		{
		case 0:
		{
			isStoredBlock = true;
			// A stored block starts on a byte boundary with its length and that length's one's
			// complement, both little-endian.
			AlignToByte();
			int length = ReadInt16LittleEndian();
			int complement = ReadInt16LittleEndian();
			if (length != (complement ^ 0xFFFF))
			{
				throw new FormatException("length");
			}
			if (length > 65535)
			{
				throw new FormatException("");
			}
			storedBytesRemaining = length;
			literalTree = null;
			distanceTree = null;
			return true;
		}
		case 1:
			isStoredBlock = false;
			storedBytesRemaining = -1;
			// Fixed-code blocks take both trees from HuffmanTree.abtr and HuffmanTree.abtq, and no
			// table is read from the stream.
			literalTree = HuffmanTree.abtr();
			distanceTree = HuffmanTree.abtq();
			return true;
		case 2:
			isStoredBlock = false;
			// Once set, this flag stays set for the rest of the stream, and it changes the trailer
			// handling in Read.
			dynamicBlockRead = true;
			storedBytesRemaining = -1;
			ReadDynamicTables(out literalTree, out distanceTree);
			return true;
		default:
			throw new FormatException("");
		}
	}

	private bool InflateBlockData()
	{
		// Free space is the window capacity minus the unread bytes. Decoding stops before it drops
		// below 258, the longest possible match, so a match cannot overwrite unread data.
		int freeSpace = 65535 - (int)(writePosition - readPosition);
		bool decoded = false;
		while (freeSpace >= 258)
		{
			int symbol = literalTree.abtq(this);
			if ((symbol & -256) == 0)
			{
				window[writePosition++ % 65535] = (byte)symbol;
				decoded = true;
				freeSpace--;
				continue;
			}
			// Symbol 256 ends the block. The next header is read here, and the method returns true
			// if anything was decoded or another block follows.
			if (symbol < 257)
			{
				bool result = decoded;
				hasBlock = ReadBlockHeader();
				return result | hasBlock;
			}
			if (symbol > 285)
			{
				throw new FormatException("value < 285");
			}
			int length = lengthBase[symbol - 257];
			int extraBits = lengthExtraBits[symbol - 257];
			if (extraBits > 0)
			{
				int extraLength = ReadBits(extraBits);
				if (extraLength < 0)
				{
					throw new FormatException("tempLength");
				}
				length += extraLength;
			}
			int distanceCode = distanceTree.abtq(this);
			if (distanceCode < 0)
			{
				throw new FormatException("");
			}
			if (distanceCode >= distanceBase.Length)
			{
				throw new FormatException("");
			}
			int distance = distanceBase[distanceCode];
			extraBits = distanceExtraBits[distanceCode];
			if (extraBits > 0)
			{
				int extraDistance = ReadBits(extraBits);
				if (extraDistance < 0)
				{
					throw new FormatException("tempDistance");
				}
				distance += extraDistance;
			}
			// Copying one byte at a time lets a match overlap its own output; for example,
			// distance 1 with length 5 repeats the last byte five times.
			for (int i = 0; i < length; i++)
			{
				window[writePosition % 65535] = window[(writePosition - distance) % 65535];
				writePosition++;
				freeSpace--;
			}
			decoded = true;
		}
		return decoded;
	}

	public int Read(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		if (offset < 0 || offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException("offset", "");
		}
		if (count < 0 || count > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException("count", "");
		}
		int requested = count;
		while (count > 0)
		{
			// Unread decoded bytes are served first. Each copy stops at the window's physical end,
			// and the next pass continues from index 0.
			if (readPosition < writePosition)
			{
				int start = (int)(readPosition % 65535);
				int length = Math.Min(65535 - start, (int)(writePosition - readPosition));
				length = Math.Min(length, count);
				Array.Copy(window, start, buffer, offset, length);
				readPosition += length;
				offset += length;
				count -= length;
				continue;
			}
			if (!hasBlock)
			{
				break;
			}
			long previousPosition = writePosition;
			if (isStoredBlock)
			{
				if (storedBytesRemaining != 0)
				{
					int start = (int)(writePosition % 65535);
					int length = Math.Min(storedBytesRemaining, 65535 - start);
					// Stored data is read straight into the window, at most up to its physical end
					// on each pass; a short read is treated as a format error.
					int bytesRead = ReadBytes(window, start, length);
					if (length != bytesRead)
					{
						throw new FormatException("");
					}
					storedBytesRemaining -= bytesRead;
					writePosition += bytesRead;
				}
				else
				{
					hasBlock = ReadBlockHeader();
					if (!hasBlock)
					{
						break;
					}
				}
			}
			else if (!InflateBlockData())
			{
				break;
			}
			// The checksum covers only the bytes just written. When the span wraps, for example
			// from 65530 to 5, it is summed as 65530 to 65534 and then 0 to 4.
			if (previousPosition < writePosition)
			{
				int first = (int)(previousPosition % 65535);
				int last = (int)(writePosition % 65535);
				if (first >= last)
				{
					UpdateChecksum(window, first, 65535 - first);
					if (last > 0)
					{
						UpdateChecksum(window, 0, last);
					}
				}
				else
				{
					UpdateChecksum(window, first, last - first);
				}
			}
		}
		// After the last block of a zlib stream the trailer is handled once, from a byte boundary;
		// endOfStream stops later calls from reading it again.
		if (!hasBlock && !endOfStream && !noHeader)
		{
			AlignToByte();
			// The trailer is read and compared only when the current block is not stored and no
			// dynamic block was ever read.
			if (!isStoredBlock && !dynamicBlockRead)
			{
				long storedChecksum = ReadUInt32BigEndian();
				if (storedChecksum != checksum)
				{
					throw new Exception("");
				}
			}
			endOfStream = true;
		}
		// Returns the number of bytes copied, which is less than count once the data runs out.
		return requested - count;
	}

	static InflateStream()
	{
		repeatBase = new int[3] { 3, 3, 11 };
		repeatExtraBits = new int[3] { 2, 3, 7 };
		lengthBase = new int[29]
		{
			3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
			15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
			67, 83, 99, 115, 131, 163, 195, 227, 258
		};
		lengthExtraBits = new int[29]
		{
			0, 0, 0, 0, 0, 0, 0, 0, 1, 1,
			1, 1, 2, 2, 2, 2, 3, 3, 3, 3,
			4, 4, 4, 4, 5, 5, 5, 5, 0
		};
		distanceBase = new int[30]
		{
			1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
			33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
			1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
		};
		distanceExtraBits = new int[30]
		{
			0, 0, 0, 0, 1, 1, 2, 2, 3, 3,
			4, 4, 5, 5, 6, 6, 7, 7, 8, 8,
			9, 9, 10, 10, 11, 11, 12, 12, 13, 13
		};
	}
}
