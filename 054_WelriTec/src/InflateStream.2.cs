/*
 * Decompresses a DEFLATE bit stream, optionally wrapped in a zlib header and a four-byte checksum
 * trailer, into caller buffers. The constructor checks the header and reads the first block
 * header. Read then drains a circular window and refills it, either by copying stored-block bytes
 * straight from the input or through InflateBlock, which decodes Huffman symbols. Bits are
 * consumed least-significant first from a 32-bit buffer shared by PeekBits, ReadBits, SkipBits and
 * ReadBytes. Each byte added to the window is folded into a running checksum, which Read compares
 * with the trailer once no data remains, unless the stream is raw.
 */
using System;
using System.IO;

internal class InflateStream
{
	private const int HeaderMethodMask = 3840;

	private const int HeaderWindowMask = 61440;

	private const int HeaderCheckDivisor = 31;

	private const int PresetDictionaryFlag = 32;

	private const int HeaderLevelMask = 192;

	private const int WindowSize = 65535;

	private const int MaxMatchLength = 258;

	private const int EndOfBlockCode = 256;

	private const int FirstLengthCode = 257;

	private const int LastLengthCode = 285;

	private const int LengthCodeCount = 29;

	private static readonly int[] RepeatBase;

	private static readonly int[] RepeatExtraBits;

	private static readonly int[] LengthBase;

	private static readonly int[] LengthExtraBits;

	private static readonly int[] DistanceBase;

	private static readonly int[] DistanceExtraBits;

	private Stream input;

	/// <summary>
	/// Starts at 1; ResetChecksum restores that value.
	/// </summary>
	private long checksum = 1L;

	/// <summary>
	/// Pending input bits, oldest in the lowest position; bitCount says how many are valid, and
	/// FillBitBuffer keeps it at 32 or below.
	/// </summary>
	private uint bitBuffer;

	private int bitCount;

	private byte[] byteBuffer = new byte[4];

	/// <summary>
	/// Circular output history: readPosition and writePosition are absolute counters reduced modulo
	/// 65535 to index it, and their difference is the number of bytes decoded but not yet returned.
	/// </summary>
	private byte[] window = new byte[65535];

	private bool noHeader;

	private int windowSize;

	private bool hasNextBlock = true;

	private long readPosition;

	private long writePosition;

	private bool storedBlock;

	private bool hasMoreData = true;

	/// <summary>
	/// Bytes left in the current stored block; set to -1 while a compressed block is active.
	/// </summary>
	private int storedRemaining;

	private HuffmanTree literalTree;

	private HuffmanTree distanceTree;

	private bool checksumVerified;

	protected internal int BitsAvailable()
	{
		return bitCount;
	}

	protected internal long RemainingInputBytes()
	{
		return (input.Length - input.Position + bitCount) >> 3;
	}

	public InflateStream(Stream stream)
		: this(stream, false)
	{
	}

	public InflateStream(Stream stream, bool raw)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("input");
		}
		// Length is queried, so the input must support it, and an empty input is refused before
		// any bits are read.
		if (stream.Length == 0L)
		{
			throw new ArgumentException("Empty stream is not allowed");
		}
		input = stream;
		noHeader = raw;
		if (!noHeader)
		{
			// The header is consumed before the first block header, so block parsing starts at the
			// third byte.
			ReadZlibHeader();
		}
		ReadBlockHeader();
	}

	protected void ResetChecksum()
	{
		checksum = 1L;
	}

	protected void UpdateChecksum(byte[] data, int offset, int length)
	{
		Adler32.icv(ref checksum, data, offset, length);
	}

	protected internal void AlignToByte()
	{
		// Discards the leftover bits of a partly consumed byte; for example, a bitCount of 13
		// shifts out 5 bits and leaves 8.
		bitBuffer >>= bitCount & 7;
		bitCount &= -8;
	}

	protected internal int ReadBytes(byte[] buffer, int offset, int length)
	{
		int total = 0;
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("offset", "[jhc 3994, ARGUMENT_OUTOFRANGE]");
		}
		if (offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException("offset", "[jhc 3994, ARGUMENT_OUTOFRANGE]");
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("length", "[jhc 3994, ARGUMENT_OUTOFRANGE]");
		}
		if (length > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException("length", "[jhc 3993, ARGUMENT_OUTOFRANGE]");
		}
		// Needs byte alignment. Whole bytes still held in bitBuffer are handed out first, and the
		// rest comes straight from the input, so the result can be short at end of input.
		if ((bitCount & 7) != 0)
		{
			throw new NotSupportedException();
		}
		if (length == 0)
		{
			return 0;
		}
		total = 0;
		while (length > 0 && bitCount > 0)
		{
			buffer[offset++] = (byte)bitBuffer;
			bitCount -= 8;
			bitBuffer >>= 8;
			length--;
			total++;
		}
		if (length <= 0)
		{
			return total;
		}
		total += input.Read(buffer, offset, length);
		return total;
	}

	protected void FillBitBuffer()
	{
		// Tops the buffer up with as many whole bytes as fit in 32 bits, one fewer when a partial
		// byte is held; for example, bitCount 13 gives 4 - 1 - 1 = 2 bytes, reaching 29 bits.
		int count = 4 - (bitCount >> 3);
		if ((bitCount & 7) != 0)
		{
			count--;
		}
		if (count == 0)
		{
			return;
		}
		// A short read leaves bitCount below what the caller asked for, and PeekBits then returns
		// -1.
		int read = input.Read(byteBuffer, 0, count);
		for (int i = 0; i < read; i++)
		{
			bitBuffer |= (uint)byteBuffer[i] << bitCount;
			bitCount += 8;
		}
	}

	protected internal int PeekBits(int bits)
	{
		if (bits < 0)
		{
			throw new ArgumentOutOfRangeException("bits");
		}
		if (bits > 32)
		{
			throw new ArgumentOutOfRangeException("bits");
		}
		if (bitCount < bits)
		{
			FillBitBuffer();
		}
		if (bitCount < bits)
		{
			return -1;
		}
		uint mask = ~(uint.MaxValue << bits);
		int result = (int)(bitBuffer & mask);
		return result;
	}

	protected internal void SkipBits(int bits)
	{
		if (bits < 0)
		{
			throw new ArgumentOutOfRangeException("bits");
		}
		if (bits == 0)
		{
			return;
		}
		if (bits < bitCount)
		{
			bitCount -= bits;
			bitBuffer >>= bits;
			return;
		}
		// Skipping past the buffer seeks over whole bytes, then reloads and drops the remaining
		// odd bits; for example, bitCount 5 and a skip of 21 seeks 2 bytes and leaves nothing more
		// to drop.
		bits -= bitCount;
		bitCount = 0;
		bitBuffer = 0u;
		if (bits > 0)
		{
			input.Position += bits >> 3;
			bits &= 7;
			if (bits > 0)
			{
				FillBitBuffer();
				bitCount -= bits;
				bitBuffer >>= bits;
			}
		}
	}

	protected internal int ReadBits(int bits)
	{
		int value = PeekBits(bits);
		if (value == -1)
		{
			return -1;
		}
		// Bits are removed only after a successful peek, so a -1 result leaves the buffer
		// unchanged.
		bitCount -= bits;
		bitBuffer >>= bits;
		return value;
	}

	protected internal int ReadUInt16BigEndian()
	{
		int value = ReadBits(8) << 8;
		value |= ReadBits(8);
		return value;
	}

	protected internal int ReadUInt16LittleEndian()
	{
		int value = ReadBits(8);
		value |= ReadBits(8) << 8;
		return value;
	}

	protected internal long ReadUInt32BigEndian()
	{
		long value = (uint)(ReadBits(8) << 24);
		value |= (uint)(ReadBits(8) << 16);
		value |= (uint)(ReadBits(8) << 8);
		return value | (uint)ReadBits(8);
	}

	protected void ReadZlibHeader()
	{
		// The two header bytes, read high byte first, must be a multiple of 31. The method field
		// (bits 8 to 11) must equal 8. The window is 2 to the power of the top nibble plus 8, so a
		// nibble of 7 gives 32768. A preset-dictionary flag is rejected.
		int header = ReadUInt16BigEndian();
		if (header == -1)
		{
			throw new Exception("Operation did not proceed as expected");
		}
		if (header % 31 != 0)
		{
			throw new FormatException("Operation did not proceed as expected");
		}
		if ((header & 3840) != 2048)
		{
			throw new FormatException("Operation did not proceed as expected");
		}
		windowSize = (int)Math.Pow(2.0, (double)(((header & 61440) >> 12) + 8));
		if (windowSize > 65535)
		{
			throw new FormatException("Operation did not proceed as expected");
		}
		if ((header & 32) >> 5 == 1)
		{
			throw new NotSupportedException("Operation did not proceed as expected");
		}
	}

	/// <summary>
	/// Writes the low count bits most significant first and adds a space ahead of every 8-bit
	/// group; value 5 with count 3 yields "101 ".
	/// </summary>
	protected string FormatBits(int value, int count)
	{
		string result = "";
		for (int i = 0; i < count; i++)
		{
			if ((i & 7) == 0)
			{
				result = " " + result;
			}
			int bit = value & 1;
			result = bit.ToString() + result;
			value >>= 1;
		}
		return result;
	}

	protected void ReadDynamicTables(out HuffmanTree literals, out HuffmanTree distances)
	{
		byte lastLength = 0;
		// The counts are sent minus their minimums: 257 literal/length codes, 1 distance code and
		// 4 code-length codes are added back below.
		int literalCount = ReadBits(5);
		int distanceCount = ReadBits(5);
		int codeLengthCount = ReadBits(4);
		if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
		{
			throw new FormatException("Operation did not proceed as expected");
		}
		literalCount += 257;
		distanceCount++;
		int total = literalCount + distanceCount;
		byte[] lengths = new byte[total];
		byte[] codeLengths = new byte[19];
		codeLengthCount += 4;
		for (int i = 0; i < codeLengthCount; i++)
		{
			int length = ReadBits(3);
			if (length < 0)
			{
				throw new FormatException("Operation did not proceed as expected");
			}
			// Code lengths arrive in the order given by DeflateTables.tiq; entries that are not
			// sent stay 0.
			codeLengths[DeflateTables.tiq[i]] = (byte)length;
		}
		HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
		int index = 0;
		while (true)
		{
			int symbol = codeLengthTree.vho(this);
			// Symbols 0 to 15 are plain lengths and become lastLength. Symbol 16 repeats the
			// previous length and needs one to exist. Symbols 17 and 18 repeat zero.
			if ((symbol & -16) == 0)
			{
				lengths[index++] = lastLength = (byte)symbol;
				if (index == total)
				{
					break;
				}
				continue;
			}
			if (symbol < 0)
			{
				throw new FormatException("Operation did not proceed as expected");
			}
			if (symbol < 17)
			{
				if (index == 0)
				{
					throw new FormatException("Operation did not proceed as expected");
				}
			}
			else
			{
				lastLength = 0;
			}
			int repeatIndex = symbol - 16;
			int repeatBits = RepeatExtraBits[repeatIndex];
			int repeatCount = ReadBits(repeatBits);
			if (repeatCount < 0)
			{
				throw new FormatException("Operation did not proceed as expected");
			}
			// Repeat counts: symbol 16 gives 3 to 6, 17 gives 3 to 10, and 18 gives 11 to 138; for
			// example, 18 with extra bits 5 writes 16 zeros.
			repeatCount += RepeatBase[repeatIndex];
			// Literal and distance lengths are decoded as one sequence, so a repeat may cross
			// between them but not run past the end.
			if (index + repeatCount > total)
			{
				throw new FormatException("Operation did not proceed as expected");
			}
			while (repeatCount-- > 0)
			{
				lengths[index++] = lastLength;
			}
			if (index == total)
			{
				break;
			}
		}
		byte[] part = new byte[literalCount];
		Array.Copy(lengths, 0, part, 0, literalCount);
		literals = new HuffmanTree(part);
		part = new byte[distanceCount];
		Array.Copy(lengths, literalCount, part, 0, distanceCount);
		distances = new HuffmanTree(part);
	}

	protected bool ReadBlockHeader()
	{
		if (!hasNextBlock)
		{
			return false;
		}
		// Each block starts with a final-block bit and a 2-bit type; after the final block, later
		// calls return false without reading.
		int finalFlag = ReadBits(1);
		if (finalFlag == -1)
		{
			return false;
		}
		int blockType = ReadBits(2);
		if (blockType == -1)
		{
			return false;
		}
		hasNextBlock = finalFlag == 0;
		switch (blockType)
		{
		case 0:
		{
			storedBlock = true;
			// A stored block starts on a byte boundary with a 16-bit length followed by its ones'
			// complement.
			AlignToByte();
			int length = ReadUInt16LittleEndian();
			int complement = ReadUInt16LittleEndian();
			if (length != (complement ^ 0xFFFF))
			{
				throw new FormatException("Unrecorded stream");
			}
			if (length > 65535)
			{
				throw new FormatException("Operation did not proceed as expected");
			}
			storedRemaining = length;
			literalTree = null;
			distanceTree = null;
			return true;
		}
		case 1:
			storedBlock = false;
			storedRemaining = -1;
			// Type 1 uses the fixed code trees supplied by HuffmanTree.vhp and HuffmanTree.vho.
			literalTree = HuffmanTree.vhp();
			distanceTree = HuffmanTree.vho();
			return true;
		case 2:
			storedBlock = false;
			storedRemaining = -1;
			ReadDynamicTables(out literalTree, out distanceTree);
			return true;
		default:
			throw new FormatException("Operation did not proceed as expected");
		}
	}

	private bool InflateBlock()
	{
		// Decoding continues only while at least 258 bytes are free, the longest possible match,
		// so a copy never overwrites bytes that Read has not yet returned.
		int free = 65535 - (int)(writePosition - readPosition);
		bool produced = false;
		while (free >= 258)
		{
			int symbol = literalTree.vho(this);
			if ((symbol & -256) == 0)
			{
				window[writePosition++ % 65535L] = (byte)symbol;
				produced = true;
				free--;
				continue;
			}
			// Symbol 256 ends the block. The next header is read at once, and the result is true
			// if this call produced bytes or another block follows.
			if (symbol < 257)
			{
				if (symbol < 256)
				{
					throw new FormatException("Unrecorded stream");
				}
				bool result = produced;
				bool next = ReadBlockHeader();
				hasMoreData = next;
				return result | next;
			}
			if (symbol > 285)
			{
				throw new FormatException("Unrecorded stream");
			}
			// Length codes map to a base plus extra bits; for example, symbol 266 is index 9, base
			// 13 with 1 extra bit, giving 13 or 14.
			int length = LengthBase[symbol - 257];
			int extraBits = LengthExtraBits[symbol - 257];
			if (extraBits > 0)
			{
				int extra = ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException("Unrecorded stream");
				}
				length += extra;
			}
			int distanceCode = distanceTree.vho(this);
			if (distanceCode < 0)
			{
				throw new FormatException("Unrecorded stream");
			}
			if (distanceCode >= DistanceBase.Length)
			{
				throw new FormatException("Unrecorded stream");
			}
			// Distance codes work the same way; for example, code 4 is base 5 with 1 extra bit,
			// giving 5 or 6.
			int distance = DistanceBase[distanceCode];
			extraBits = DistanceExtraBits[distanceCode];
			if (extraBits > 0)
			{
				int extra = ReadBits(extraBits);
				if (extra < 0)
				{
					throw new FormatException("Unrecorded stream");
				}
				distance += extra;
			}
			// Copying one byte at a time lets a match overlap its own output; distance 1 with
			// length 4 repeats the last byte four times.
			for (int i = 0; i < length; i++)
			{
				window[writePosition % 65535L] = window[(writePosition - distance) % 65535L];
				writePosition++;
				free--;
			}
			produced = true;
		}
		return produced;
	}

	public int Read(byte[] buffer, int offset, int length)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException("buffer");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("offset", "[jhd 4793, ARGUMENT_OUTOFRANGE]");
		}
		if (offset > buffer.Length - 1)
		{
			throw new ArgumentOutOfRangeException("offset", "[jhd 4793, ARGUMENT_OUTOFRANGE]");
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("length", "[jhd 4793, ARGUMENT_OUTOFRANGE]");
		}
		if (length > buffer.Length - offset)
		{
			throw new ArgumentOutOfRangeException("length", "[jhd 4793, ARGUMENT_OUTOFRANGE]");
		}
		int requested = length;
		while (length > 0)
		{
			// Buffered window bytes are served first, stopping at the wrap point so that each
			// Array.Copy stays contiguous.
			if (readPosition < writePosition)
			{
				int position = (int)(readPosition % 65535L);
				int count = Math.Min(65535 - position, (int)(writePosition - readPosition));
				count = Math.Min(count, length);
				Array.Copy(window, position, buffer, offset, count);
				readPosition += count;
				offset += count;
				length -= count;
				continue;
			}
			if (!hasMoreData)
			{
				break;
			}
			long start = writePosition;
			if (storedBlock)
			{
				// Stored data is read directly into the window up to the wrap point, and a short
				// read is treated as a format error.
				if (storedRemaining != 0)
				{
					int position = (int)(writePosition % 65535L);
					int toRead = Math.Min(storedRemaining, 65535 - position);
					int read = ReadBytes(window, position, toRead);
					if (toRead != read)
					{
						throw new FormatException("Unrecorded stream");
					}
					storedRemaining -= read;
					writePosition += read;
				}
				else
				{
					// When a stored block is used up, the next block header decides whether
					// decoding continues.
					hasMoreData = ReadBlockHeader();
					if (!hasMoreData)
					{
						break;
					}
				}
			}
			else if (!InflateBlock())
			{
				break;
			}
			// Only the newly written span is checksummed, in two pieces if it wraps; for example,
			// a span from window index 65530 to 10 covers 5 bytes and then 10.
			if (start < writePosition)
			{
				int first = (int)(start % 65535L);
				int last = (int)(writePosition % 65535L);
				if (first < last)
				{
					UpdateChecksum(window, first, last - first);
				}
				else
				{
					UpdateChecksum(window, first, 65535 - first);
					if (last > 0)
					{
						UpdateChecksum(window, 0, last);
					}
				}
			}
		}
		// Once no data remains, the trailer is read once from the next byte boundary and must
		// match the running checksum.
		if (!hasMoreData && !checksumVerified && !noHeader)
		{
			AlignToByte();
			long expected = ReadUInt32BigEndian();
			if (expected != checksum)
			{
				throw new Exception("Operation did not proceed as expected");
			}
			checksumVerified = true;
		}
		// Returns the number of bytes copied, which is 0 once the stream is exhausted.
		return requested - length;
	}

	static InflateStream()
	{
		// Tables for code-length repeat symbols 16 to 18, length symbols 257 to 285 and distance
		// codes 0 to 29, indexed by symbol offset.
		RepeatBase = new int[3] { 3, 3, 11 };
		RepeatExtraBits = new int[3] { 2, 3, 7 };
		LengthBase = new int[29]
		{
			3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
			15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
			67, 83, 99, 115, 131, 163, 195, 227, 258
		};
		LengthExtraBits = new int[29]
		{
			0, 0, 0, 0, 0, 0, 0, 0, 1, 1,
			1, 1, 2, 2, 2, 2, 3, 3, 3, 3,
			4, 4, 4, 4, 5, 5, 5, 5, 0
		};
		DistanceBase = new int[30]
		{
			1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
			33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
			1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
		};
		DistanceExtraBits = new int[30]
		{
			0, 0, 0, 0, 1, 1, 2, 2, 3, 3,
			4, 4, 5, 5, 6, 6, 7, 7, 8, 8,
			9, 9, 10, 10, 11, 11, 12, 12, 13, 13
		};
	}
}
