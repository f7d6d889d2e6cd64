/*
 * Decodes a zlib-wrapped DEFLATE stream from BaseStream one byte at a time and exposes the output
 * through a read-only Stream. ReadZlibHeader resets the decoder and checks the two header bytes.
 * After that, each read takes bytes from a 32 KB circular window, and whenever the window holds no
 * unread bytes, InflateBlock decodes the next piece: a run of stored bytes, one literal, or one
 * length/distance copy. ReadBlockHeader either installs the static fixed tables or has
 * ReadDynamicTables build tables through BuildTable, and DecodeSymbol and ReadBits share one
 * lowest-bit-first buffer over the input. With a mode other than 1, ReadDecodedByte and PeekByte
 * forward to a NativeInflater instead.
 */
using System.IO;

internal class InflateStream : Stream
{
	internal enum ErrorBehaviorEnum
	{
		Fail,
		ReturnSuccessBytes
	}

	/// <summary>
	/// One slot of a lookup table. BitLength is how many input bits the code really uses and Symbol
	/// is the decoded value; a BitLength of 0 marks a slot no code reaches, which DecodeSymbol
	/// rejects.
	/// </summary>
	public struct HuffmanEntry
	{
		public ushort BitLength;

		public ushort Symbol;

		public HuffmanEntry(ushort bitLength, ushort symbol)
		{
			BitLength = bitLength;
			Symbol = symbol;
		}

		public bool IsSameCode(HuffmanEntry other)
		{
			return BitLength == other.BitLength && Symbol == other.Symbol;
		}
	}

	/// <summary>
	/// Entries has 1 &lt;&lt; TixneNex slots and is indexed by the next TixneNex input bits;
	/// BuildTable sets TixneNex to the longest code length, and the fixed tables use 9 and 5.
	/// </summary>
	public struct HuffmanTable
	{
		public HuffmanEntry[] Entries;

		public int TixneNex;

		public HuffmanTable(HuffmanEntry[] entries, int tixneNex)
		{
			Entries = entries;
			TixneNex = tixneNex;
		}
	}

	/// <summary>
	/// Maps a length or distance symbol to its base value and the count of extra bits that follow
	/// it. The result is BaseValue plus those bits read as an unsigned number, so (1, 13) yields 13
	/// or 14.
	/// </summary>
	public struct ExtraBitsCode
	{
		public int ExtraBits;

		public int BaseValue;

		public ExtraBitsCode(int extraBits, int baseValue)
		{
			ExtraBits = extraBits;
			BaseValue = baseValue;
		}

		/// <summary>
		/// ToArray is taken only after aejj has been called on the compression stream, so the
		/// result holds whatever it wrote up to and including that call.
		/// </summary>
		public byte[] Compress(byte[] data, params object[] args)
		{
			MemoryStream memoryStream = new MemoryStream();
			CompressionStream2 compressionStream = new CompressionStream2(memoryStream);
			compressionStream.Write(data, 0, data.Length);
			compressionStream.aejj();
			return memoryStream.ToArray();
		}
	}

	public const int EndOfData = -1;

	public const int WindowSize = 32768;

	/// <summary>
	/// Positions wrap with &amp; WindowMask, which works because WindowSize is a power of two and
	/// the mask is WindowSize - 1; for example, 32767 + 1 &amp; 32767 is 0.
	/// </summary>
	public const int WindowMask = 32767;

	public const int MaxDistanceBits = 15;

	/// <summary>
	/// Upper limits for the counts a dynamic block header declares, checked in ReadDynamicTables.
	/// </summary>
	public const int CodeLengthCodeCount = 19;

	public const int LiteralCodeCount = 288;

	public const int DistanceCodeCount = 30;

	protected Stream BaseStream;

	public HuffmanEntry emptyEntry;

	private bool isClosed;

	private ErrorBehaviorEnum errorBehavior;

	/// <summary>
	/// Circular output history: bytes are written and read at windowPosition, and matches copy from
	/// up to WindowSize bytes back, so the buffer is kept across blocks.
	/// </summary>
	private byte[] window;

	private NativeInflater nativeInflater;

	/// <summary>
	/// Next byte to hand out. Because InflateBlock only runs when availableBytes is 0, this is also
	/// where the next decoded bytes are written.
	/// </summary>
	private int windowPosition;

	/// <summary>
	/// Decoded bytes starting at windowPosition that are not yet returned: at most 32768 from a
	/// stored block, 258 from a match, or 1 from a literal.
	/// </summary>
	private int availableBytes;

	/// <summary>
	/// Input bits not yet consumed, first bit lowest; bitCount says how many low bits are valid.
	/// </summary>
	private int bitBuffer;

	private int bitCount;

	/// <summary>
	/// Literal/length lengths followed directly by distance lengths: 288 + 30 = 318 slots for the
	/// largest counts ReadDynamicTables accepts.
	/// </summary>
	private int[] codeLengths;

	private HuffmanTable literalTable;

	private HuffmanTable distanceTable;

	/// <summary>
	/// Chooses between the stored path and the Huffman path of InflateBlock; storedBytesLeft counts
	/// what remains of a stored block.
	/// </summary>
	private bool compressedBlock;

	private int storedBytesLeft;

	/// <summary>
	/// Decoding has ended when blockFinished and lastBlock are both true. Each failure path in
	/// InflateBlock and ReadBlockHeader sets both, so later reads return EndOfData.
	/// </summary>
	private bool blockFinished;

	private bool lastBlock;

	/// <summary>
	/// Order in which the code-length alphabet's lengths arrive in a dynamic header, so the i-th
	/// 3-bit value belongs to symbol CodeLengthOrder[i].
	/// </summary>
	private static int[] CodeLengthOrder;

	/// <summary>
	/// Indexed by literal/length symbol minus 257; DistanceCodes is indexed by distance symbol
	/// directly.
	/// </summary>
	private static ExtraBitsCode[] LengthCodes;

	private static ExtraBitsCode[] DistanceCodes;

	/// <summary>
	/// Prebuilt lookup tables for fixed-code blocks. All instances share them, and UseFixedTables
	/// installs them by reference.
	/// </summary>
	private static HuffmanEntry[] FixedLiteralEntries;

	private static HuffmanEntry[] FixedDistanceEntries;

	private static HuffmanTable FixedLiteralTable;

	private static HuffmanTable FixedDistanceTable;

	internal void SetErrorBehavior(ErrorBehaviorEnum behavior)
	{
		errorBehavior = behavior;
	}

	/// <summary>
	/// Mode 1 selects the managed decoder. Any other mode creates a NativeInflater that serves
	/// ReadDecodedByte and PeekByte, while the chained constructor still allocates the managed
	/// state.
	/// </summary>
	public InflateStream(Stream stream, int mode, int option1, int option2, int option3)
		: this(stream)
	{
		if (mode == 1)
		{
			nativeInflater = null;
		}
		else
		{
			nativeInflater = new NativeInflater(this, mode, option1, option2, option3);
		}
		// Both tables stay empty until ReadBlockHeader installs tables for a compressed block.
		literalTable.Entries = null;
		distanceTable.Entries = null;
	}

	/// <summary>
	/// The flags start false, so a read before ReadZlibHeader first finishes an empty stored block.
	/// It then reads a block header from the stream's current position.
	/// </summary>
	public InflateStream(Stream stream)
	{
		emptyEntry = new HuffmanEntry(0, 0);
		window = new byte[WindowSize];
		codeLengths = new int[318];
		BaseStream = stream;
	}

	/// <summary>
	/// Resets decoding and checks the two zlib header bytes. lastBlock is cleared only if every
	/// check passes, so on any failure the stream reports end of data at once.
	/// </summary>
	public void ReadZlibHeader()
	{
		windowPosition = 0;
		availableBytes = 0;
		bitBuffer = 0;
		bitCount = 0;
		compressedBlock = false;
		blockFinished = true;
		lastBlock = true;
		// Seekable input is rewound so the header is read from offset 0; other input is read from
		// wherever it stands.
		if (BaseStream.CanSeek)
		{
			BaseStream.Seek(0L, SeekOrigin.Begin);
		}
		lastBlock = blockFinished = true;
		int method = BaseStream.ReadByte();
		int flags = BaseStream.ReadByte();
		if (method == -1 || flags == -1)
		{
			return;
		}
		// The low four bits of the first byte give the compression method, and only 8 (deflate) is
		// accepted.
		if ((method & 15) != 8)
		{
			return;
		}
		// The two bytes read as a big-endian number must be a multiple of 31; for example, 0x78
		// 0x9C gives 30876 = 31 × 996.
		if (((method << 8) + flags) % 31 != 0)
		{
			return;
		}
		// Bit 5 of the second byte requests a preset dictionary; such input is rejected and reads
		// end immediately.
		if ((flags & 32) != 0)
		{
			return;
		}
		// blockFinished stays true, so the first read calls ReadBlockHeader.
		lastBlock = false;
	}

	/// <summary>
	/// Returns the next decoded byte (0-255) or EndOfData. InflateBlock can produce zero bytes, for
	/// example at an end-of-block symbol or an empty stored block, so this loops until bytes appear
	/// or the last block is done.
	/// </summary>
	public int ReadDecodedByte()
	{
		if (nativeInflater != null)
		{
			return nativeInflater.qns();
		}
		while (availableBytes == 0)
		{
			if (blockFinished && lastBlock)
			{
				return EndOfData;
			}
			InflateBlock();
		}
		int value = window[windowPosition];
		// Consumes the byte and wraps the position; from 32767 it becomes 0.
		windowPosition = windowPosition + 1 & WindowMask;
		availableBytes--;
		return value;
	}

	/// <summary>
	/// Uses the same refill loop as ReadDecodedByte but leaves windowPosition and availableBytes
	/// unchanged, so the next read returns this same byte.
	/// </summary>
	public int PeekByte()
	{
		if (nativeInflater != null)
		{
			return nativeInflater.qnr();
		}
		while (availableBytes == 0)
		{
			if (blockFinished && lastBlock)
			{
				return EndOfData;
			}
			InflateBlock();
		}
		return window[windowPosition];
	}

	/// <summary>
	/// Hides Stream.ReadByte with the same managed loop as ReadDecodedByte, but it never consults
	/// nativeInflater.
	/// </summary>
	public new int ReadByte()
	{
		while (availableBytes == 0)
		{
			if (blockFinished && lastBlock)
			{
				return EndOfData;
			}
			InflateBlock();
		}
		int value = window[windowPosition];
		windowPosition = windowPosition + 1 & WindowMask;
		availableBytes--;
		return value;
	}

	/// <summary>
	/// Produces the next output chunk into the window at windowPosition and sets availableBytes to
	/// its size. It is called only when availableBytes is 0, so writing at windowPosition
	/// overwrites nothing still unread.
	/// </summary>
	private void InflateBlock()
	{
		// A new header is read only after the previous block finished. A failed header leaves
		// availableBytes at 0 with both end flags set.
		if (blockFinished && !ReadBlockHeader())
		{
			return;
		}
		if (!compressedBlock)
		{
			// Copies at most one window per call. For example, LEN 40000 gives 32768 bytes now and
			// 7232 on the next call, when blockFinished is set.
			int count = storedBytesLeft < WindowSize ? storedBytesLeft : WindowSize;
			int read = 0;
			int position = windowPosition;
			while (read < count)
			{
				int value = BaseStream.ReadByte();
				// Short input ends the stream, but the bytes already copied are still delivered
				// through availableBytes = read.
				if (value == -1)
				{
					lastBlock = blockFinished = true;
					break;
				}
				window[position] = (byte)(value & 255);
				read++;
				position = position + 1 & WindowMask;
			}
			availableBytes = read;
			storedBytesLeft -= count;
			if (storedBytesLeft == 0)
			{
				blockFinished = true;
			}
			return;
		}
		// Each compressed call decodes one symbol: 0-255 is one literal byte, 256 ends the block,
		// and 257 and up start a length/distance copy.
		int symbol = DecodeSymbol(literalTable);
		if (symbol == -1)
		{
			lastBlock = blockFinished = true;
			availableBytes = 0;
			return;
		}
		if (symbol < 256)
		{
			window[windowPosition] = (byte)symbol;
			availableBytes = 1;
			return;
		}
		if (symbol == 256)
		{
			blockFinished = true;
			availableBytes = 0;
			return;
		}
		// Length symbols 257-287 index LengthCodes from 0. For example, symbol 266 is entry 9, (1,
		// 13), so one extra bit gives length 13 or 14.
		symbol -= 257;
		int extra = LengthCodes[symbol].ExtraBits;
		// extra first holds the bit count and then the bits' value; -1 from ReadBits means the
		// input ran out.
		if (extra > 0 && (extra = ReadBits(extra)) == -1)
		{
			lastBlock = blockFinished = true;
			availableBytes = 0;
			return;
		}
		int length = LengthCodes[symbol].BaseValue + extra;
		int distanceSymbol = DecodeSymbol(distanceTable);
		if (distanceSymbol == -1)
		{
			lastBlock = blockFinished = true;
			availableBytes = 0;
			return;
		}
		extra = DistanceCodes[distanceSymbol].ExtraBits;
		if (extra > 0 && (extra = ReadBits(extra)) == -1)
		{
			lastBlock = blockFinished = true;
			availableBytes = 0;
			return;
		}
		// Distance symbol 5 is (1, 7), giving 7 or 8. The largest, symbol 29 with 13 extra bits,
		// reaches 24577 + 8191 = 32768, the full window.
		int distance = DistanceCodes[distanceSymbol].BaseValue + extra;
		int target = windowPosition;
		// The source wraps below zero through the mask; for example, windowPosition 2 and distance
		// 5 give -3 & 32767 = 32765.
		int source = windowPosition - distance & WindowMask;
		// Copying one byte at a time lets a copy overlap its own output, so distance 1 with length
		// 5 repeats the previous byte five times.
		for (int i = 0; i < length; i++)
		{
			window[target] = window[source];
			target = target + 1 & WindowMask;
			source = source + 1 & WindowMask;
		}
		availableBytes = length;
	}

	/// <summary>
	/// Reads the 3-bit block header (bit 0 marks the final block, the next two bits give the type)
	/// and prepares either stored-block counters or Huffman tables. It returns false with both end
	/// flags set on type 3 or when input runs out.
	/// </summary>
	private bool ReadBlockHeader()
	{
		literalTable.Entries = null;
		distanceTable.Entries = null;
		int header = ReadBits(3);
		// When ReadBits returned -1, the low bit is set and the shifted value is still -1, so that
		// case falls to the invalid-type branch.
		if ((header & 1) != 0)
		{
			lastBlock = true;
		}
		header >>= 1;
		if (header == 0)
		{
			compressedBlock = false;
			int value;
			// Stored data starts on a byte boundary, so the leftover bits of the partial byte are
			// discarded. Whole bytes already in the bit buffer are read before the stream.
			bitBuffer >>= bitCount & 7;
			bitCount -= bitCount & 7;
			// LEN arrives low byte first; for example, bytes 0x10 0x27 give 10000.
			if ((value = ReadBits(8)) == -1)
			{
				lastBlock = blockFinished = true;
				return false;
			}
			storedBytesLeft = value & 255;
			if ((value = ReadBits(8)) == -1)
			{
				lastBlock = blockFinished = true;
				return false;
			}
			storedBytesLeft |= (value & 255) << 8;
			// The next two bytes are consumed so that the stored data starts right after them.
			if (ReadBits(8) == -1)
			{
				lastBlock = blockFinished = true;
				return false;
			}
			if (ReadBits(8) == -1)
			{
				lastBlock = blockFinished = true;
				return false;
			}
			// InflateBlock reads stored bytes straight from BaseStream, so the bit buffer is
			// emptied here.
			bitBuffer = 0;
			bitCount = 0;
		}
		else if (header == 1)
		{
			compressedBlock = true;
			UseFixedTables();
		}
		else if (header == 2)
		{
			compressedBlock = true;
			if (!ReadDynamicTables())
			{
				lastBlock = blockFinished = true;
				return false;
			}
		}
		else
		{
			lastBlock = blockFinished = true;
			return false;
		}
		blockFinished = false;
		return true;
	}

	/// <summary>
	/// Copies references to the shared static arrays instead of rebuilding them, so those arrays
	/// must not be changed through literalTable or distanceTable.
	/// </summary>
	private void UseFixedTables()
	{
		literalTable.Entries = FixedLiteralTable.Entries;
		literalTable.TixneNex = FixedLiteralTable.TixneNex;
		distanceTable.Entries = FixedDistanceTable.Entries;
		distanceTable.TixneNex = FixedDistanceTable.TixneNex;
	}

	/// <summary>
	/// Reads the three counts, the code-length code, and then the run-length-coded lengths for
	/// every literal/length and distance symbol. It builds both tables from consecutive slices of
	/// codeLengths, and any read failure or overrun returns false.
	/// </summary>
	private bool ReadDynamicTables()
	{
		int[] lengthCodeLengths = new int[CodeLengthCodeCount];
		HuffmanTable codeLengthTable = default(HuffmanTable);
		int literalCount = ReadBits(5);
		if (literalCount == -1)
		{
			return false;
		}
		// Each count is stored minus its minimum: 5 bits plus 257 gives 257-288 literal codes, 5
		// bits plus 1 gives 1-32 distance codes, and 4 bits plus 4 gives 4-19 code-length codes.
		literalCount += 257;
		int distanceCount = ReadBits(5);
		if (distanceCount == -1)
		{
			return false;
		}
		distanceCount++;
		int codeLengthCount = ReadBits(4);
		if (codeLengthCount == -1)
		{
			return false;
		}
		codeLengthCount += 4;
		// Of the three counts, only a distance count of 31 or 32 can exceed its limit.
		if (literalCount > LiteralCodeCount || distanceCount > DistanceCodeCount || codeLengthCount > CodeLengthCodeCount)
		{
			return false;
		}
		// Code-length symbols that are not sent keep length 0 and get no code.
		for (int i = 0; i < CodeLengthCodeCount; i++)
		{
			lengthCodeLengths[i] = 0;
		}
		for (int i = 0; i < codeLengthCount; i++)
		{
			int value = ReadBits(3);
			lengthCodeLengths[CodeLengthOrder[i]] = value;
			if (value == -1)
			{
				return false;
			}
		}
		// Each length here came from 3 bits, so this table has codes of at most 7 bits.
		BuildTable(lengthCodeLengths, 0, CodeLengthCodeCount, ref codeLengthTable);
		// previous is the last explicit length. Symbol 16 repeats it, while 17 and 18 reset it to
		// 0, so a 16 right after a zero run repeats zeros.
		int previous = 0;
		int index = 0;
		int total = literalCount + distanceCount;
		// Lengths run across the literal/distance boundary in one array, so a repeat may span both
		// parts; a repeat that would pass total is rejected.
		while (index < total)
		{
			int symbol = DecodeSymbol(codeLengthTable);
			if (symbol == -1)
			{
				return false;
			}
			int repeat;
			// Symbol 16 repeats the previous length 3-6 times, using 2 extra bits.
			if (symbol == 16)
			{
				if ((repeat = ReadBits(2)) == -1)
				{
					return false;
				}
				repeat += 3;
				if (index + repeat > total)
				{
					return false;
				}
				while (repeat > 0)
				{
					codeLengths[index++] = previous;
					repeat--;
				}
			}
			else if (symbol == 17)
			{
				if ((repeat = ReadBits(3)) == -1)
				{
					return false;
				}
				repeat += 3;
				if (index + repeat > total)
				{
					return false;
				}
				previous = 0;
				while (repeat > 0)
				{
					codeLengths[index++] = 0;
					repeat--;
				}
			}
			else if (symbol == 18)
			{
				if ((repeat = ReadBits(7)) == -1)
				{
					return false;
				}
				repeat += 11;
				if (index + repeat > total)
				{
					return false;
				}
				previous = 0;
				while (repeat > 0)
				{
					codeLengths[index++] = 0;
					repeat--;
				}
			}
			else
			{
				// Symbols 0-15 are code lengths taken as they stand.
				codeLengths[index++] = previous = symbol;
			}
		}
		// Literal lengths are codeLengths[0..literalCount), and distance lengths are the next
		// distanceCount entries.
		BuildTable(codeLengths, 0, literalCount, ref literalTable);
		BuildTable(codeLengths, literalCount, distanceCount, ref distanceTable);
		return true;
	}

	/// <summary>
	/// Builds a canonical Huffman lookup table. Codes are assigned in order of length, then symbol,
	/// and each is stored bit-reversed because the input supplies code bits lowest first. A code of
	/// length L fills every slot whose low L bits match it, so one lookup of TixneNex bits finds
	/// the symbol.
	/// </summary>
	private void BuildTable(int[] lengths, int offset, int count, ref HuffmanTable table)
	{
		table.TixneNex = 0;
		for (int i = 0; i < count; i++)
		{
			if (lengths[i + offset] > table.TixneNex)
			{
				table.TixneNex = lengths[i + offset];
			}
		}
		// A longest length of 15 gives 32768 entries. All-zero lengths give TixneNex 0 and a
		// single empty entry, so every decode with that table fails.
		int size = 1 << table.TixneNex;
		table.Entries = new HuffmanEntry[size];
		for (int i = 0; i < size; i++)
		{
			table.Entries[i].BitLength = 0;
			table.Entries[i].Symbol = 0;
		}
		// For example, lengths A=1, B=2, C=2 give codes 0, 10 and 11; reversed, they fill slots 0
		// and 2 with A, slot 1 with B and slot 3 with C.
		int code = 0;
		// step equals 1 << bits throughout, the spacing between slots that share the same low
		// bits.
		int step = 2;
		for (int bits = 1; bits <= table.TixneNex; bits++)
		{
			for (int symbol = 0; symbol < count; symbol++)
			{
				if (lengths[symbol + offset] != bits)
				{
					continue;
				}
				int reversed = 0;
				int rest = code;
				for (int i = 0; i < bits; i++)
				{
					reversed = reversed << 1 | rest & 1;
					rest >>= 1;
				}
				for (int i = reversed; i < size; i += step)
				{
					table.Entries[i].BitLength = (ushort)bits;
					table.Entries[i].Symbol = (ushort)symbol;
				}
				code++;
			}
			// Moving to the next length appends a 0 bit to the running code, as canonical codes
			// require.
			code <<= 1;
			step <<= 1;
		}
	}

	/// <summary>
	/// Decodes one symbol by looking up TixneNex bits, then consuming only that entry's BitLength.
	/// It returns -1 when input runs out before a full code, or when the bits match no code.
	/// </summary>
	private int DecodeSymbol(HuffmanTable table)
	{
		while (bitCount < table.TixneNex)
		{
			int value = BaseStream.ReadByte();
			// Near the end of input, fewer than TixneNex bits may remain. A short code can still
			// decode, so this stops filling instead of failing.
			if (value == -1)
			{
				break;
			}
			bitBuffer |= (value & 255) << bitCount;
			bitCount += 8;
		}
		HuffmanEntry entry = table.Entries[bitBuffer & (1 << table.TixneNex) - 1];
		// A slot with BitLength 0 belongs to no code, for example fixed distance symbols 30 and
		// 31; bitCount < BitLength means the input ended mid-code.
		if (bitCount == 0 || bitCount < entry.BitLength || entry.BitLength == 0)
		{
			return -1;
		}
		bitBuffer >>= entry.BitLength;
		bitCount -= entry.BitLength;
		return entry.Symbol;
	}

	/// <summary>
	/// Returns the next count bits as a number, first input bit lowest, or -1 if the input ends
	/// first. For example, with bits 101 buffered and count 5, reading byte 0xFF gives 11101 = 29
	/// and leaves 6 bits.
	/// </summary>
	private int ReadBits(int count)
	{
		while (bitCount < count)
		{
			int value = BaseStream.ReadByte();
			if (value == -1)
			{
				return -1;
			}
			// New bytes go above the bits already held, so earlier input stays in the low bits.
			bitBuffer |= (value & 255) << bitCount;
			bitCount += 8;
		}
		int result = bitBuffer & (1 << count) - 1;
		bitBuffer >>= count;
		bitCount -= count;
		return result;
	}

	/// <summary>
	/// The stream is read-only and forward-only: writing, flushing and setting the length do
	/// nothing, and Seek, Length and Position report 0.
	/// </summary>
	public override void Flush()
	{
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return 0L;
	}

	public override void SetLength(long value)
	{
	}

	/// <summary>
	/// Fills up to count bytes and returns how many were written. That is fewer once EndOfData is
	/// reached, 0 if it already was, and 0 at once when isClosed is set.
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count)
	{
		int read = 0;
		if (isClosed)
		{
			return read;
		}
		for (int i = 0; i < count; i++)
		{
			int value = ReadDecodedByte();
			if (value == -1)
			{
				return read;
			}
			read++;
			buffer[offset + i] = (byte)value;
		}
		return read;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	public override long Length
	{
		get
		{
			return 0L;
		}
	}

	public override long Position
	{
		get
		{
			return 0L;
		}
		set
		{
		}
	}

	/// <summary>
	/// Builds the shared tables once, before any instance uses them.
	/// </summary>
	static InflateStream()
	{
		CodeLengthOrder = new int[19]
		{
			16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
		};
		// Entries 28-30 are for symbols 285-287, and all give length 258 with no extra bits.
		LengthCodes = new ExtraBitsCode[31]
		{
			new ExtraBitsCode(0, 3), new ExtraBitsCode(0, 4), new ExtraBitsCode(0, 5), new ExtraBitsCode(0, 6),
			new ExtraBitsCode(0, 7), new ExtraBitsCode(0, 8), new ExtraBitsCode(0, 9), new ExtraBitsCode(0, 10),
			new ExtraBitsCode(1, 11), new ExtraBitsCode(1, 13), new ExtraBitsCode(1, 15), new ExtraBitsCode(1, 17),
			new ExtraBitsCode(2, 19), new ExtraBitsCode(2, 23), new ExtraBitsCode(2, 27), new ExtraBitsCode(2, 31),
			new ExtraBitsCode(3, 35), new ExtraBitsCode(3, 43), new ExtraBitsCode(3, 51), new ExtraBitsCode(3, 59),
			new ExtraBitsCode(4, 67), new ExtraBitsCode(4, 83), new ExtraBitsCode(4, 99), new ExtraBitsCode(4, 115),
			new ExtraBitsCode(5, 131), new ExtraBitsCode(5, 163), new ExtraBitsCode(5, 195), new ExtraBitsCode(5, 227),
			new ExtraBitsCode(0, 258), new ExtraBitsCode(0, 258), new ExtraBitsCode(0, 258)
		};
		DistanceCodes = new ExtraBitsCode[30]
		{
			new ExtraBitsCode(0, 1), new ExtraBitsCode(0, 2), new ExtraBitsCode(0, 3), new ExtraBitsCode(0, 4),
			new ExtraBitsCode(1, 5), new ExtraBitsCode(1, 7), new ExtraBitsCode(2, 9), new ExtraBitsCode(2, 13),
			new ExtraBitsCode(3, 17), new ExtraBitsCode(3, 25), new ExtraBitsCode(4, 33), new ExtraBitsCode(4, 49),
			new ExtraBitsCode(5, 65), new ExtraBitsCode(5, 97), new ExtraBitsCode(6, 129), new ExtraBitsCode(6, 193),
			new ExtraBitsCode(7, 257), new ExtraBitsCode(7, 385), new ExtraBitsCode(8, 513), new ExtraBitsCode(8, 769),
			new ExtraBitsCode(9, 1025), new ExtraBitsCode(9, 1537), new ExtraBitsCode(10, 2049), new ExtraBitsCode(10, 3073),
			new ExtraBitsCode(11, 4097), new ExtraBitsCode(11, 6145), new ExtraBitsCode(12, 8193), new ExtraBitsCode(12, 12289),
			new ExtraBitsCode(13, 16385), new ExtraBitsCode(13, 24577)
		};
		// Fixed literal/length code as a 9-bit lookup table: symbols 0-143 and 280-287 use 8 bits,
		// 144-255 use 9, and 256-279 use 7. Each shorter code is repeated in every slot whose low
		// bits match its reversed code.
		FixedLiteralEntries = new HuffmanEntry[512]
		{
			new HuffmanEntry(7, 256), new HuffmanEntry(8, 80), new HuffmanEntry(8, 16), new HuffmanEntry(8, 280), new HuffmanEntry(7, 272), new HuffmanEntry(8, 112), new HuffmanEntry(8, 48), new HuffmanEntry(9, 192),
			new HuffmanEntry(7, 264), new HuffmanEntry(8, 96), new HuffmanEntry(8, 32), new HuffmanEntry(9, 160), new HuffmanEntry(8, 0), new HuffmanEntry(8, 128), new HuffmanEntry(8, 64), new HuffmanEntry(9, 224),
			new HuffmanEntry(7, 260), new HuffmanEntry(8, 88), new HuffmanEntry(8, 24), new HuffmanEntry(9, 144), new HuffmanEntry(7, 276), new HuffmanEntry(8, 120), new HuffmanEntry(8, 56), new HuffmanEntry(9, 208),
			new HuffmanEntry(7, 268), new HuffmanEntry(8, 104), new HuffmanEntry(8, 40), new HuffmanEntry(9, 176), new HuffmanEntry(8, 8), new HuffmanEntry(8, 136), new HuffmanEntry(8, 72), new HuffmanEntry(9, 240),
			new HuffmanEntry(7, 258), new HuffmanEntry(8, 84), new HuffmanEntry(8, 20), new HuffmanEntry(8, 284), new HuffmanEntry(7, 274), new HuffmanEntry(8, 116), new HuffmanEntry(8, 52), new HuffmanEntry(9, 200),
			new HuffmanEntry(7, 266), new HuffmanEntry(8, 100), new HuffmanEntry(8, 36), new HuffmanEntry(9, 168), new HuffmanEntry(8, 4), new HuffmanEntry(8, 132), new HuffmanEntry(8, 68), new HuffmanEntry(9, 232),
			new HuffmanEntry(7, 262), new HuffmanEntry(8, 92), new HuffmanEntry(8, 28), new HuffmanEntry(9, 152), new HuffmanEntry(7, 278), new HuffmanEntry(8, 124), new HuffmanEntry(8, 60), new HuffmanEntry(9, 216),
			new HuffmanEntry(7, 270), new HuffmanEntry(8, 108), new HuffmanEntry(8, 44), new HuffmanEntry(9, 184), new HuffmanEntry(8, 12), new HuffmanEntry(8, 140), new HuffmanEntry(8, 76), new HuffmanEntry(9, 248),
			new HuffmanEntry(7, 257), new HuffmanEntry(8, 82), new HuffmanEntry(8, 18), new HuffmanEntry(8, 282), new HuffmanEntry(7, 273), new HuffmanEntry(8, 114), new HuffmanEntry(8, 50), new HuffmanEntry(9, 196),
			new HuffmanEntry(7, 265), new HuffmanEntry(8, 98), new HuffmanEntry(8, 34), new HuffmanEntry(9, 164), new HuffmanEntry(8, 2), new HuffmanEntry(8, 130), new HuffmanEntry(8, 66), new HuffmanEntry(9, 228),
			new HuffmanEntry(7, 261), new HuffmanEntry(8, 90), new HuffmanEntry(8, 26), new HuffmanEntry(9, 148), new HuffmanEntry(7, 277), new HuffmanEntry(8, 122), new HuffmanEntry(8, 58), new HuffmanEntry(9, 212),
			new HuffmanEntry(7, 269), new HuffmanEntry(8, 106), new HuffmanEntry(8, 42), new HuffmanEntry(9, 180), new HuffmanEntry(8, 10), new HuffmanEntry(8, 138), new HuffmanEntry(8, 74), new HuffmanEntry(9, 244),
			new HuffmanEntry(7, 259), new HuffmanEntry(8, 86), new HuffmanEntry(8, 22), new HuffmanEntry(8, 286), new HuffmanEntry(7, 275), new HuffmanEntry(8, 118), new HuffmanEntry(8, 54), new HuffmanEntry(9, 204),
			new HuffmanEntry(7, 267), new HuffmanEntry(8, 102), new HuffmanEntry(8, 38), new HuffmanEntry(9, 172), new HuffmanEntry(8, 6), new HuffmanEntry(8, 134), new HuffmanEntry(8, 70), new HuffmanEntry(9, 236),
			new HuffmanEntry(7, 263), new HuffmanEntry(8, 94), new HuffmanEntry(8, 30), new HuffmanEntry(9, 156), new HuffmanEntry(7, 279), new HuffmanEntry(8, 126), new HuffmanEntry(8, 62), new HuffmanEntry(9, 220),
			new HuffmanEntry(7, 271), new HuffmanEntry(8, 110), new HuffmanEntry(8, 46), new HuffmanEntry(9, 188), new HuffmanEntry(8, 14), new HuffmanEntry(8, 142), new HuffmanEntry(8, 78), new HuffmanEntry(9, 252),
			new HuffmanEntry(7, 256), new HuffmanEntry(8, 81), new HuffmanEntry(8, 17), new HuffmanEntry(8, 281), new HuffmanEntry(7, 272), new HuffmanEntry(8, 113), new HuffmanEntry(8, 49), new HuffmanEntry(9, 194),
			new HuffmanEntry(7, 264), new HuffmanEntry(8, 97), new HuffmanEntry(8, 33), new HuffmanEntry(9, 162), new HuffmanEntry(8, 1), new HuffmanEntry(8, 129), new HuffmanEntry(8, 65), new HuffmanEntry(9, 226),
			new HuffmanEntry(7, 260), new HuffmanEntry(8, 89), new HuffmanEntry(8, 25), new HuffmanEntry(9, 146), new HuffmanEntry(7, 276), new HuffmanEntry(8, 121), new HuffmanEntry(8, 57), new HuffmanEntry(9, 210),
			new HuffmanEntry(7, 268), new HuffmanEntry(8, 105), new HuffmanEntry(8, 41), new HuffmanEntry(9, 178), new HuffmanEntry(8, 9), new HuffmanEntry(8, 137), new HuffmanEntry(8, 73), new HuffmanEntry(9, 242),
			new HuffmanEntry(7, 258), new HuffmanEntry(8, 85), new HuffmanEntry(8, 21), new HuffmanEntry(8, 285), new HuffmanEntry(7, 274), new HuffmanEntry(8, 117), new HuffmanEntry(8, 53), new HuffmanEntry(9, 202),
			new HuffmanEntry(7, 266), new HuffmanEntry(8, 101), new HuffmanEntry(8, 37), new HuffmanEntry(9, 170), new HuffmanEntry(8, 5), new HuffmanEntry(8, 133), new HuffmanEntry(8, 69), new HuffmanEntry(9, 234),
			new HuffmanEntry(7, 262), new HuffmanEntry(8, 93), new HuffmanEntry(8, 29), new HuffmanEntry(9, 154), new HuffmanEntry(7, 278), new HuffmanEntry(8, 125), new HuffmanEntry(8, 61), new HuffmanEntry(9, 218),
			new HuffmanEntry(7, 270), new HuffmanEntry(8, 109), new HuffmanEntry(8, 45), new HuffmanEntry(9, 186), new HuffmanEntry(8, 13), new HuffmanEntry(8, 141), new HuffmanEntry(8, 77), new HuffmanEntry(9, 250),
			new HuffmanEntry(7, 257), new HuffmanEntry(8, 83), new HuffmanEntry(8, 19), new HuffmanEntry(8, 283), new HuffmanEntry(7, 273), new HuffmanEntry(8, 115), new HuffmanEntry(8, 51), new HuffmanEntry(9, 198),
			new HuffmanEntry(7, 265), new HuffmanEntry(8, 99), new HuffmanEntry(8, 35), new HuffmanEntry(9, 166), new HuffmanEntry(8, 3), new HuffmanEntry(8, 131), new HuffmanEntry(8, 67), new HuffmanEntry(9, 230),
			new HuffmanEntry(7, 261), new HuffmanEntry(8, 91), new HuffmanEntry(8, 27), new HuffmanEntry(9, 150), new HuffmanEntry(7, 277), new HuffmanEntry(8, 123), new HuffmanEntry(8, 59), new HuffmanEntry(9, 214),
			new HuffmanEntry(7, 269), new HuffmanEntry(8, 107), new HuffmanEntry(8, 43), new HuffmanEntry(9, 182), new HuffmanEntry(8, 11), new HuffmanEntry(8, 139), new HuffmanEntry(8, 75), new HuffmanEntry(9, 246),
			new HuffmanEntry(7, 259), new HuffmanEntry(8, 87), new HuffmanEntry(8, 23), new HuffmanEntry(8, 287), new HuffmanEntry(7, 275), new HuffmanEntry(8, 119), new HuffmanEntry(8, 55), new HuffmanEntry(9, 206),
			new HuffmanEntry(7, 267), new HuffmanEntry(8, 103), new HuffmanEntry(8, 39), new HuffmanEntry(9, 174), new HuffmanEntry(8, 7), new HuffmanEntry(8, 135), new HuffmanEntry(8, 71), new HuffmanEntry(9, 238),
			new HuffmanEntry(7, 263), new HuffmanEntry(8, 95), new HuffmanEntry(8, 31), new HuffmanEntry(9, 158), new HuffmanEntry(7, 279), new HuffmanEntry(8, 127), new HuffmanEntry(8, 63), new HuffmanEntry(9, 222),
			new HuffmanEntry(7, 271), new HuffmanEntry(8, 111), new HuffmanEntry(8, 47), new HuffmanEntry(9, 190), new HuffmanEntry(8, 15), new HuffmanEntry(8, 143), new HuffmanEntry(8, 79), new HuffmanEntry(9, 254),
			new HuffmanEntry(7, 256), new HuffmanEntry(8, 80), new HuffmanEntry(8, 16), new HuffmanEntry(8, 280), new HuffmanEntry(7, 272), new HuffmanEntry(8, 112), new HuffmanEntry(8, 48), new HuffmanEntry(9, 193),
			new HuffmanEntry(7, 264), new HuffmanEntry(8, 96), new HuffmanEntry(8, 32), new HuffmanEntry(9, 161), new HuffmanEntry(8, 0), new HuffmanEntry(8, 128), new HuffmanEntry(8, 64), new HuffmanEntry(9, 225),
			new HuffmanEntry(7, 260), new HuffmanEntry(8, 88), new HuffmanEntry(8, 24), new HuffmanEntry(9, 145), new HuffmanEntry(7, 276), new HuffmanEntry(8, 120), new HuffmanEntry(8, 56), new HuffmanEntry(9, 209),
			new HuffmanEntry(7, 268), new HuffmanEntry(8, 104), new HuffmanEntry(8, 40), new HuffmanEntry(9, 177), new HuffmanEntry(8, 8), new HuffmanEntry(8, 136), new HuffmanEntry(8, 72), new HuffmanEntry(9, 241),
			new HuffmanEntry(7, 258), new HuffmanEntry(8, 84), new HuffmanEntry(8, 20), new HuffmanEntry(8, 284), new HuffmanEntry(7, 274), new HuffmanEntry(8, 116), new HuffmanEntry(8, 52), new HuffmanEntry(9, 201),
			new HuffmanEntry(7, 266), new HuffmanEntry(8, 100), new HuffmanEntry(8, 36), new HuffmanEntry(9, 169), new HuffmanEntry(8, 4), new HuffmanEntry(8, 132), new HuffmanEntry(8, 68), new HuffmanEntry(9, 233),
			new HuffmanEntry(7, 262), new HuffmanEntry(8, 92), new HuffmanEntry(8, 28), new HuffmanEntry(9, 153), new HuffmanEntry(7, 278), new HuffmanEntry(8, 124), new HuffmanEntry(8, 60), new HuffmanEntry(9, 217),
			new HuffmanEntry(7, 270), new HuffmanEntry(8, 108), new HuffmanEntry(8, 44), new HuffmanEntry(9, 185), new HuffmanEntry(8, 12), new HuffmanEntry(8, 140), new HuffmanEntry(8, 76), new HuffmanEntry(9, 249),
			new HuffmanEntry(7, 257), new HuffmanEntry(8, 82), new HuffmanEntry(8, 18), new HuffmanEntry(8, 282), new HuffmanEntry(7, 273), new HuffmanEntry(8, 114), new HuffmanEntry(8, 50), new HuffmanEntry(9, 197),
			new HuffmanEntry(7, 265), new HuffmanEntry(8, 98), new HuffmanEntry(8, 34), new HuffmanEntry(9, 165), new HuffmanEntry(8, 2), new HuffmanEntry(8, 130), new HuffmanEntry(8, 66), new HuffmanEntry(9, 229),
			new HuffmanEntry(7, 261), new HuffmanEntry(8, 90), new HuffmanEntry(8, 26), new HuffmanEntry(9, 149), new HuffmanEntry(7, 277), new HuffmanEntry(8, 122), new HuffmanEntry(8, 58), new HuffmanEntry(9, 213),
			new HuffmanEntry(7, 269), new HuffmanEntry(8, 106), new HuffmanEntry(8, 42), new HuffmanEntry(9, 181), new HuffmanEntry(8, 10), new HuffmanEntry(8, 138), new HuffmanEntry(8, 74), new HuffmanEntry(9, 245),
			new HuffmanEntry(7, 259), new HuffmanEntry(8, 86), new HuffmanEntry(8, 22), new HuffmanEntry(8, 286), new HuffmanEntry(7, 275), new HuffmanEntry(8, 118), new HuffmanEntry(8, 54), new HuffmanEntry(9, 205),
			new HuffmanEntry(7, 267), new HuffmanEntry(8, 102), new HuffmanEntry(8, 38), new HuffmanEntry(9, 173), new HuffmanEntry(8, 6), new HuffmanEntry(8, 134), new HuffmanEntry(8, 70), new HuffmanEntry(9, 237),
			new HuffmanEntry(7, 263), new HuffmanEntry(8, 94), new HuffmanEntry(8, 30), new HuffmanEntry(9, 157), new HuffmanEntry(7, 279), new HuffmanEntry(8, 126), new HuffmanEntry(8, 62), new HuffmanEntry(9, 221),
			new HuffmanEntry(7, 271), new HuffmanEntry(8, 110), new HuffmanEntry(8, 46), new HuffmanEntry(9, 189), new HuffmanEntry(8, 14), new HuffmanEntry(8, 142), new HuffmanEntry(8, 78), new HuffmanEntry(9, 253),
			new HuffmanEntry(7, 256), new HuffmanEntry(8, 81), new HuffmanEntry(8, 17), new HuffmanEntry(8, 281), new HuffmanEntry(7, 272), new HuffmanEntry(8, 113), new HuffmanEntry(8, 49), new HuffmanEntry(9, 195),
			new HuffmanEntry(7, 264), new HuffmanEntry(8, 97), new HuffmanEntry(8, 33), new HuffmanEntry(9, 163), new HuffmanEntry(8, 1), new HuffmanEntry(8, 129), new HuffmanEntry(8, 65), new HuffmanEntry(9, 227),
			new HuffmanEntry(7, 260), new HuffmanEntry(8, 89), new HuffmanEntry(8, 25), new HuffmanEntry(9, 147), new HuffmanEntry(7, 276), new HuffmanEntry(8, 121), new HuffmanEntry(8, 57), new HuffmanEntry(9, 211),
			new HuffmanEntry(7, 268), new HuffmanEntry(8, 105), new HuffmanEntry(8, 41), new HuffmanEntry(9, 179), new HuffmanEntry(8, 9), new HuffmanEntry(8, 137), new HuffmanEntry(8, 73), new HuffmanEntry(9, 243),
			new HuffmanEntry(7, 258), new HuffmanEntry(8, 85), new HuffmanEntry(8, 21), new HuffmanEntry(8, 285), new HuffmanEntry(7, 274), new HuffmanEntry(8, 117), new HuffmanEntry(8, 53), new HuffmanEntry(9, 203),
			new HuffmanEntry(7, 266), new HuffmanEntry(8, 101), new HuffmanEntry(8, 37), new HuffmanEntry(9, 171), new HuffmanEntry(8, 5), new HuffmanEntry(8, 133), new HuffmanEntry(8, 69), new HuffmanEntry(9, 235),
			new HuffmanEntry(7, 262), new HuffmanEntry(8, 93), new HuffmanEntry(8, 29), new HuffmanEntry(9, 155), new HuffmanEntry(7, 278), new HuffmanEntry(8, 125), new HuffmanEntry(8, 61), new HuffmanEntry(9, 219),
			new HuffmanEntry(7, 270), new HuffmanEntry(8, 109), new HuffmanEntry(8, 45), new HuffmanEntry(9, 187), new HuffmanEntry(8, 13), new HuffmanEntry(8, 141), new HuffmanEntry(8, 77), new HuffmanEntry(9, 251),
			new HuffmanEntry(7, 257), new HuffmanEntry(8, 83), new HuffmanEntry(8, 19), new HuffmanEntry(8, 283), new HuffmanEntry(7, 273), new HuffmanEntry(8, 115), new HuffmanEntry(8, 51), new HuffmanEntry(9, 199),
			new HuffmanEntry(7, 265), new HuffmanEntry(8, 99), new HuffmanEntry(8, 35), new HuffmanEntry(9, 167), new HuffmanEntry(8, 3), new HuffmanEntry(8, 131), new HuffmanEntry(8, 67), new HuffmanEntry(9, 231),
			new HuffmanEntry(7, 261), new HuffmanEntry(8, 91), new HuffmanEntry(8, 27), new HuffmanEntry(9, 151), new HuffmanEntry(7, 277), new HuffmanEntry(8, 123), new HuffmanEntry(8, 59), new HuffmanEntry(9, 215),
			new HuffmanEntry(7, 269), new HuffmanEntry(8, 107), new HuffmanEntry(8, 43), new HuffmanEntry(9, 183), new HuffmanEntry(8, 11), new HuffmanEntry(8, 139), new HuffmanEntry(8, 75), new HuffmanEntry(9, 247),
			new HuffmanEntry(7, 259), new HuffmanEntry(8, 87), new HuffmanEntry(8, 23), new HuffmanEntry(8, 287), new HuffmanEntry(7, 275), new HuffmanEntry(8, 119), new HuffmanEntry(8, 55), new HuffmanEntry(9, 207),
			new HuffmanEntry(7, 267), new HuffmanEntry(8, 103), new HuffmanEntry(8, 39), new HuffmanEntry(9, 175), new HuffmanEntry(8, 7), new HuffmanEntry(8, 135), new HuffmanEntry(8, 71), new HuffmanEntry(9, 239),
			new HuffmanEntry(7, 263), new HuffmanEntry(8, 95), new HuffmanEntry(8, 31), new HuffmanEntry(9, 159), new HuffmanEntry(7, 279), new HuffmanEntry(8, 127), new HuffmanEntry(8, 63), new HuffmanEntry(9, 223),
			new HuffmanEntry(7, 271), new HuffmanEntry(8, 111), new HuffmanEntry(8, 47), new HuffmanEntry(9, 191), new HuffmanEntry(8, 15), new HuffmanEntry(8, 143), new HuffmanEntry(8, 79), new HuffmanEntry(9, 255)
		};
		// Fixed distance code with 5 bits for every symbol, each at the slot given by its bits
		// reversed. Slots 15 and 31 would be symbols 30 and 31 and have length 0, so DecodeSymbol
		// rejects them.
		FixedDistanceEntries = new HuffmanEntry[32]
		{
			new HuffmanEntry(5, 0), new HuffmanEntry(5, 16), new HuffmanEntry(5, 8), new HuffmanEntry(5, 24), new HuffmanEntry(5, 4), new HuffmanEntry(5, 20), new HuffmanEntry(5, 12), new HuffmanEntry(5, 28),
			new HuffmanEntry(5, 2), new HuffmanEntry(5, 18), new HuffmanEntry(5, 10), new HuffmanEntry(5, 26), new HuffmanEntry(5, 6), new HuffmanEntry(5, 22), new HuffmanEntry(5, 14), new HuffmanEntry(0, 0),
			new HuffmanEntry(5, 1), new HuffmanEntry(5, 17), new HuffmanEntry(5, 9), new HuffmanEntry(5, 25), new HuffmanEntry(5, 5), new HuffmanEntry(5, 21), new HuffmanEntry(5, 13), new HuffmanEntry(5, 29),
			new HuffmanEntry(5, 3), new HuffmanEntry(5, 19), new HuffmanEntry(5, 11), new HuffmanEntry(5, 27), new HuffmanEntry(5, 7), new HuffmanEntry(5, 23), new HuffmanEntry(5, 15), new HuffmanEntry(0, 0)
		};
		// Each TixneNex matches its array size: 1 << 9 = 512 and 1 << 5 = 32.
		FixedLiteralTable = new HuffmanTable(FixedLiteralEntries, 9);
		FixedDistanceTable = new HuffmanTable(FixedDistanceEntries, 5);
	}
}
