/*
 * Turns a run of chunk records over a shared byte array into text and then into
 * whitespace-delimited tokens. DecodeNext is the core: it walks chunks from chunkIndex up to
 * chunkLimit and fills the chars buffer, either by decoding raw bytes through a cached
 * per-code-page Decoder or by writing code points directly. NextToken, EmitTokens, DrainTo and
 * CharReader.Read all consume that buffer through charStart and charCount, and they refill it on
 * demand. The nested structs are thin views that share the owner's mutable state, so using one
 * moves the position of the others. Begin or ResetState must run before decoding so that
 * chunkIndex starts at -1.
 */
using System;
using System.Collections.Generic;
using System.Text;
internal class ChunkDecoder
{
	internal struct ChunkCursor
	{
		private ChunkDecoder owner;

		internal ChunkCursor(ChunkDecoder decoder)
		{
			owner = decoder;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int Limit()
		{
			return owner.chunkLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal RecordCursor Iterator()
		{
			return new RecordCursor(owner);
		}

		/// <summary>
		/// Advances one chunk and returns false if the limit was already reached or has just been
		/// reached. A true result therefore means chunkIndex now points at a real chunk.
		/// </summary>
		internal bool MoveNext()
		{
			if (owner.chunkIndex == owner.chunkLimit)
			{
				return false;
			}
			owner.NextChunk();
			if (owner.chunkIndex == owner.chunkLimit)
			{
				return false;
			}
			return true;
		}

		internal void Rewind()
		{
			owner.ResetState();
		}

		internal ChunkCursor AsCopy()
		{
			return this;
		}
	}

	internal struct ChunkNavigator
	{
		private ChunkDecoder owner;

		internal ChunkNavigator(ChunkDecoder decoder)
		{
			owner = decoder;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int ChunkLimit()
		{
			return owner.chunkLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal EntryView Enumerator()
		{
			return new EntryView(owner);
		}

		internal bool Advance()
		{
			if (owner.chunkIndex == owner.chunkLimit)
			{
				return false;
			}
			owner.NextChunk();
			if (owner.chunkIndex == owner.chunkLimit)
			{
				return false;
			}
			return true;
		}

		internal void Rewind()
		{
			owner.ResetState();
		}

		internal ChunkNavigator AsCopy()
		{
			return this;
		}
	}

	internal struct DecodeSession
	{
		private ChunkDecoder owner;

		internal DecodeSession(ChunkDecoder decoder)
		{
			owner = decoder;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Command Tokens()
		{
			return new Command(owner);
		}

		public bool Step()
		{
			return owner.NextToken();
		}

		public bool Step(bool value)
		{
			return owner.NextToken();
		}

		public void Restart()
		{
			owner.ResetState();
		}

		public DecodeSession AsCopy()
		{
			return this;
		}

		public void Emit(ConnectionOptions2 sink, bool noBreakAsSpaces)
		{
			owner.EmitTokens(sink, noBreakAsSpaces);
		}
	}

	internal struct CharReader
	{
		private ChunkDecoder owner;

		internal CharReader(ChunkDecoder decoder)
		{
			owner = decoder;
		}

		/// <summary>
		/// Copies decoded text into buffer and returns how many chars were written, refilling
		/// through DecodeNext whenever the buffer empties. The offsets are doubled because
		/// BlockCopy counts bytes and a char is two bytes. For example, with count 10 and 4 chars
		/// pending, it copies 4, decodes more, then copies up to 6. It returns 0 once every chunk
		/// and buffered byte is used up.
		/// </summary>
		public int Read(char[] buffer, int offset, int count)
		{
			int start = offset;
			if (!owner.HasPending())
			{
				while (owner.charCount != 0 || owner.DecodeNext())
				{
					int num = Math.Min(count, owner.charCount);
					Buffer.BlockCopy(owner.chars, owner.charStart * 2, buffer, offset * 2, num * 2);
					offset += num;
					count -= num;
					owner.charStart += num;
					owner.charCount -= num;
					if (count == 0)
					{
						break;
					}
				}
			}
			return offset - start;
		}

		public void Reset()
		{
			owner.ResetState();
		}

		public int Flush(CharSink sink)
		{
			return owner.DrainTo(sink);
		}
	}

	private struct DecoderSlot
	{
		internal int CodePage;

		internal Decoder Decoder;
	}

	private byte[] byteBuffer;

	private int byteCount;

	private int byteStart;

	private char[] chars;

	private int charCount;

	private int charStart;

	private int chunkIndex;

	private int chunkOffset;

	private int chunkStart;

	private byte[] rawInput;

	private Dictionary<int, Decoder> decoderCache;

	private FlagMask flags;

	private int consumedTotal;

	private int consumedFloor;

	private ushort markerValue;

	private int sectionSize;

	private DecoderSlot[] decoderSlots;

	private int slotIndex;

	private int startPosition;

	private EntryMode[] chunks;

	private int chunkLimit;

	private bool suspended;

	private int codePage;

	private BodyFormat format;


	internal ChunkDecoder(byte[] input, EntryMode[] entries)
	{
		rawInput = input;
		chunks = entries;
	}

	/// <summary>
	/// Appends bytes for the current chunk to byteBuffer, which grows lazily to 256 bytes. It
	/// returns true when the chunk has been fully consumed, and false when it has not, including
	/// when the buffer is already full. Type 28672 copies raw bytes, 32768 appends the single byte
	/// held in Size, and 40960 appends spaces unless suspended. Type 40960 advances chunkOffset
	/// even while suspended, so the skipped span is still counted as consumed.
	/// </summary>
	private bool FillBuffer()
	{
		if (byteBuffer == null)
		{
			byteBuffer = new byte[256];
		}
		if (byteBuffer.Length == byteCount)
		{
			return false;
		}
		ushort num = chunks[chunkIndex].FileType;
		if (num == 28672)
		{
			int num2 = Math.Min(chunks[chunkIndex].OwnerId - chunkOffset, byteBuffer.Length - byteCount);
			Buffer.BlockCopy(rawInput, chunkStart + chunkOffset, byteBuffer, byteStart + byteCount, num2);
			byteCount += num2;
			chunkOffset += num2;
			return chunkOffset == chunks[chunkIndex].OwnerId;
		}
		if (num == 32768)
		{
			byteBuffer[byteStart + byteCount] = (byte)chunks[chunkIndex].Size;
			byteCount++;
			return true;
		}
		if (num == 40960)
		{
			int num3 = Math.Min(chunks[chunkIndex].OwnerId - chunkOffset, byteBuffer.Length - byteCount);
			if (!suspended)
			{
				for (int i = 0; i < num3; i++)
				{
					byteBuffer[byteStart + byteCount] = 32;
					byteCount++;
				}
			}
			chunkOffset += num3;
			return chunkOffset == chunks[chunkIndex].OwnerId;
		}
		return chunkOffset == chunks[chunkIndex].OwnerId;
	}

	private bool CurrentIsValid()
	{
		return chunks[chunkIndex].IsValid;
	}

	private bool CurrentIsRegularOrLink()
	{
		return chunks[chunkIndex].IsRegularOrLink;
	}

	private bool CurrentIsWhiteout()
	{
		return chunks[chunkIndex].IsWhiteout;
	}

	/// <summary>
	/// Refills chars from position 0 and returns whether anything was written. One slot of the 1025
	/// is kept for the trailing '\0', which stops the scanning loops in NextToken and EmitTokens.
	/// Filling stops when fewer than 32 slots remain, when a Decoder reports it is not completed,
	/// or at chunkLimit.
	/// </summary>
	private bool DecodeNext()
	{
		if (chars == null)
		{
			chars = new char[1025];
		}
		int remaining = chars.Length - 1;
		int written = 0;
		charStart = 0;
		while (remaining >= 32)
		{
			// Bytes left in byteBuffer from a previous pass are converted first, before any new
			// chunk is read.
			if (byteCount != 0 || byteStart != 0)
			{
				Decoder decoder = GetDecoder();
				bool flush = IsBoundary(chunkIndex);
				decoder.Convert(byteBuffer, byteStart, byteCount, chars, written, remaining, flush, out int bytesUsed, out int charsUsed, out bool completed);
				written += charsUsed;
				remaining -= charsUsed;
				byteStart += bytesUsed;
				byteCount -= bytesUsed;
				if (!completed)
				{
					break;
				}
				byteStart = 0;
				if (remaining < 32)
				{
					break;
				}
			}
			if (chunkIndex == chunkLimit)
			{
				break;
			}
			// Chunks whose IsValid is true produce no text and are stepped over; index -1 is the
			// state right after a rewind.
			if (chunkIndex == -1 || CurrentIsValid())
			{
				do
				{
					NextChunk();
				}
				while (chunkIndex != chunkLimit && CurrentIsValid());
				if (chunkIndex == chunkLimit)
				{
					break;
				}
			}
			// Consecutive regular or link chunks are collected into byteBuffer, and decoding
			// happens on the next loop pass.
			if (CurrentIsRegularOrLink())
			{
				do
				{
					if (!CurrentIsValid() && (!CurrentIsRegularOrLink() || !FillBuffer()))
					{
						break;
					}
					NextChunk();
				}
				while (chunkIndex != chunkLimit);
			}
			else if (CurrentIsWhiteout())
			{
				do
				{
					if (!CurrentIsValid())
					{
						if (!CurrentIsWhiteout())
						{
							break;
						}
						int codePoint = chunks[chunkIndex].Size;
						if (remaining < 2)
						{
							break;
						}
						// Code points above 65535 need a surrogate pair, which is why the check
						// above demands at least 2 free slots.
						if (codePoint <= 65535)
						{
							chars[written++] = (char)codePoint;
							remaining--;
						}
						else
						{
							chars[written++] = CharClassifier.ToHighSurrogate(codePoint);
							chars[written++] = CharClassifier.ToLowSurrogate(codePoint);
							remaining -= 2;
						}
					}
					NextChunk();
				}
				while (chunkIndex != chunkLimit);
			}
			else
			{
				// Any other chunk is decoded straight from rawInput. flush is true when the
				// following chunk is a boundary or the limit, so the decoder releases any partial
				// sequence it holds.
				int byteIndex = chunkStart + chunkOffset;
				int available = chunks[chunkIndex].OwnerId - chunkOffset;
				Decoder decoder = GetDecoder();
				// IsBoundary returns true at the range limit before reading chunks[index], so the
				// next index never goes out of range.
				bool flush = IsBoundary(chunkIndex + 1);
				decoder.Convert(rawInput, byteIndex, available, chars, written, remaining, flush, out int bytesUsed, out int charsUsed, out bool completed);
				written += charsUsed;
				remaining -= charsUsed;
				chunkOffset += bytesUsed;
				if (!completed)
				{
					break;
				}
				NextChunk();
			}
		}
		// The invariant here is that charStart plus charCount always indexes this terminator; each
		// consumer keeps it by moving both values by the same amount.
		charCount = written;
		chars[charCount] = '\0';
		return written != 0;
	}

	/// <summary>
	/// Returns a Decoder for codePage, where 0 is treated as page 1252. Four slots hold recent
	/// decoders. Because slotIndex starts at 3, the first new decoder lands in slot 0, then slots
	/// 1, 2 and 3. When an occupied slot is overwritten, its decoder moves into decoderCache, so
	/// its partial state survives for later reuse.
	/// </summary>
	private Decoder GetDecoder()
	{
		if (decoderSlots == null)
		{
			decoderSlots = new DecoderSlot[4];
			slotIndex = decoderSlots.Length - 1;
		}
		if (codePage == 0)
		{
			codePage = 1252;
		}
		if (decoderSlots[slotIndex].CodePage == codePage)
		{
			return decoderSlots[slotIndex].Decoder;
		}
		for (int i = 0; i < decoderSlots.Length; i++)
		{
			if (decoderSlots[i].CodePage == codePage)
			{
				slotIndex = i;
				return decoderSlots[i].Decoder;
			}
		}
		Decoder decoder = null;
		if (decoderCache != null && decoderCache.ContainsKey(codePage))
		{
			decoder = decoderCache[codePage];
		}
		if (decoder == null)
		{
			int page = codePage;
			if (page == 42)
			{
				page = 28591;
			}
			decoder = CharsetResolver.GetEncoding(page).GetDecoder();
		}
		slotIndex = (slotIndex + 1) % decoderSlots.Length;
		if (decoderSlots[slotIndex].Decoder != null)
		{
			if (decoderCache == null)
			{
				decoderCache = new Dictionary<int, Decoder>();
			}
			if (!decoderCache.ContainsKey(decoderSlots[slotIndex].CodePage))
			{
				decoderCache[decoderSlots[slotIndex].CodePage] = decoderSlots[slotIndex].Decoder;
			}
		}
		decoderSlots[slotIndex].Decoder = decoder;
		decoderSlots[slotIndex].CodePage = codePage;
		return decoder;
	}

	internal void Begin(ushort marker, int limit, int start, int size)
	{
		markerValue = marker;
		startPosition = start;
		sectionSize = size;
		chunkLimit = limit;
		ResetState();
	}

	/// <summary>
	/// Adds the finished chunk's OwnerId length to chunkStart, so chunkStart becomes the byte
	/// offset of the new chunk in rawInput. Index -1 contributes nothing.
	/// </summary>
	private void NextChunk()
	{
		if (chunkIndex >= 0)
		{
			chunkStart += chunks[chunkIndex].OwnerId;
		}
		chunkOffset = 0;
		chunkIndex++;
	}

	/// <summary>
	/// Consumes one run of same-class characters and records its class in flags, its start in
	/// consumedFloor and its length in consumedTotal. For example, with "ab  c" it first yields
	/// NonSpace with floor 0 and length 2, then Space with floor 2 and length 2. A no-break space
	/// counts as its own class only when format is 0; otherwise it starts a NonSpace run.
	/// </summary>
	private bool NextToken()
	{
		if (charCount == 0 && !DecodeNext())
		{
			return false;
		}
		int pos = charStart;
		consumedFloor = pos;
		char c = chars[pos];
		if (c > ' ' && c != '\u00a0')
		{
			flags = FlagMask.NonSpace;
			do
			{
				c = chars[++pos];
			}
			while (c > ' ' && c != '\u00a0');
		}
		else if (c >= '\t' && c <= '\r')
		{
			flags = FlagMask.NewLine;
			do
			{
				c = chars[++pos];
			}
			while (CharClassifier.HasWhitespaceFlag(CharClassifier.GetCharFlags(c)) && c != ' ');
		}
		else if (c == ' ')
		{
			flags = FlagMask.Space;
			while (chars[++pos] == ' ')
			{
			}
		}
		else if (c == '\u00a0')
		{
			if (format == 0)
			{
				flags = FlagMask.Nbsp;
				while (chars[++pos] == '\u00a0')
				{
				}
			}
			else
			{
				flags = FlagMask.NonSpace;
				do
				{
					c = chars[++pos];
				}
				while (c > ' ' && c != '\u00a0');
			}
		}
		else
		{
			flags = FlagMask.NonSpace;
			while (CharClassifier.HasSpaceFlag(CharClassifier.GetCharFlags(chars[++pos])))
			{
			}
		}
		consumedTotal = pos - consumedFloor;
		charStart = pos;
		charCount -= consumedTotal;
		return true;
	}

	/// <summary>
	/// Returns true at the limit without reading chunks, so the chunkIndex + 1 lookup in DecodeNext
	/// stays in range.
	/// </summary>
	private bool IsBoundary(int index)
	{
		if (index != chunkLimit)
		{
			return chunks[index].FileType == 36864;
		}
		return true;
	}

	/// <summary>
	/// Streams every remaining run to sink until DecodeNext yields nothing. Word runs go to
	/// WriteChars, space runs go to ReflowLine with their length, and a run of control whitespace
	/// becomes a single ReflowLine(1). When format is 0, a no-break run goes to ReflowLine or
	/// AddSpaces depending on noBreakAsSpaces.
	/// </summary>
	private void EmitTokens(ConnectionOptions2 sink, bool noBreakAsSpaces)
	{
		int pos = charStart;
		char c = charCount != 0 ? chars[pos] : '\0';
		while (true)
		{
			if (charCount == 0)
			{
				if (!DecodeNext())
				{
					return;
				}
				pos = charStart;
				c = chars[pos];
			}
			int start = pos;
			if (c > ' ' && c != '\u00a0')
			{
				do
				{
					c = chars[++pos];
				}
				while (c > ' ' && c != '\u00a0');
				sink.WriteChars(chars, start, pos - start, format);
			}
			else if (c == ' ')
			{
				do
				{
					c = chars[++pos];
				}
				while (c == ' ');
				sink.ReflowLine(pos - start);
			}
			else if (c == '\u00a0')
			{
				if (format == 0)
				{
					do
					{
						c = chars[++pos];
					}
					while (c == '\u00a0');
					if (noBreakAsSpaces)
					{
						sink.ReflowLine(pos - start);
					}
					else
					{
						sink.AddSpaces(pos - start);
					}
				}
				else
				{
					do
					{
						c = chars[++pos];
					}
					while (c > ' ');
					sink.WriteChars(chars, start, pos - start, format);
				}
			}
			else if (c >= '\t' && c <= '\r')
			{
				do
				{
					c = chars[++pos];
				}
				while (CharClassifier.HasBreakFlag(CharClassifier.GetCharFlags(c)) && c != ' ');
				sink.ReflowLine(1);
			}
			else if (c != '\0')
			{
				do
				{
					c = chars[++pos];
				}
				while (CharClassifier.HasSpaceFlag(CharClassifier.GetCharFlags(c)));
				sink.WriteChars(chars, start, pos - start, format);
			}
			else
			{
				// A '\0' in the text is skipped without being written.
				c = chars[++pos];
			}
			charStart = pos;
			charCount -= pos - start;
		}
	}

	/// <summary>
	/// Unlike ResetState, this also clears the section settings and the code page, so Begin must be
	/// called again before the next decode.
	/// </summary>
	internal void Reset()
	{
		markerValue = 0;
		startPosition = 0;
		sectionSize = 0;
		chunkLimit = 0;
		codePage = 0;
		ResetState();
	}

	/// <summary>
	/// Rewinds to before the first chunk of the section; decoders and their cached states are kept.
	/// </summary>
	internal void ResetState()
	{
		consumedFloor = (consumedTotal = 0);
		byteStart = (byteCount = 0);
		chunkIndex = -1;
		chunkStart = startPosition;
		chunkOffset = 0;
		charStart = (charCount = 0);
	}

	internal void SetCodePage(int page, BodyFormat bodyFormat)
	{
		codePage = page;
		format = bodyFormat;
	}

	/// <summary>
	/// Returns the top four bits of value, capped at 7. For example, 20480 gives 5, while 28672 and
	/// anything larger give 7.
	/// </summary>
	internal static ushort ClassifyNibble(ushort value)
	{
		if (value >= 28672)
		{
			return 7;
		}
		return (ushort)(value >> 12);
	}

	/// <summary>
	/// Writes all remaining text to sink in buffer-sized pieces and returns the total number of
	/// chars written.
	/// </summary>
	private int DrainTo(CharSink sink)
	{
		int total = 0;
		while (charCount != 0 || DecodeNext())
		{
			sink.Write(chars, charStart, charCount);
			total += charCount;
			charStart = 0;
			charCount = 0;
		}
		return total;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] RawInput()
	{
		return rawInput;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal char[] CharOutput()
	{
		return chars;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int CurrentChunk()
	{
		return chunkIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ChunkStart()
	{
		return chunkStart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FlagMask Flags()
	{
		return flags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ConsumedTotal()
	{
		return consumedTotal;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ConsumedFloor()
	{
		return consumedFloor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort MarkerValue()
	{
		return markerValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEmpty()
	{
		return chunkLimit == 0;
	}

	/// <summary>
	/// Returns true only when no chars or bytes are buffered and every chunk has been consumed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPending()
	{
		if (charCount != 0)
		{
			return false;
		}
		if (byteCount != 0)
		{
			return false;
		}
		return chunkIndex == chunkLimit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChunkCursor Cursor()
	{
		return new ChunkCursor(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int SectionSize()
	{
		return sectionSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int StartPosition()
	{
		return startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EntryMode[] Chunks()
	{
		return chunks;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChunkNavigator Navigator()
	{
		return new ChunkNavigator(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSuspended()
	{
		return suspended;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSuspended(bool value)
	{
		suspended = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CharReader Reader()
	{
		return new CharReader(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int CodePage()
	{
		return codePage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DecodeSession Session()
	{
		return new DecodeSession(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BodyFormat Fallback()
	{
		return format;
	}
}
