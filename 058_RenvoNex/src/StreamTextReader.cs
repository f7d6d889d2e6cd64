/*
 * Decodes bytes from either a plain Stream or a BlockStream into a growing char buffer that the
 * caller scans through ReadBlock, Skip and Read. On the first bytes it can switch encoding from a
 * byte order mark and strip the encoding's preamble. While an IFlushable is attached, consumed
 * bytes are kept in rewindBuffer up to maxRewindBytes. ChangeEncoding can then restart decoding
 * from those saved bytes with a new decoder by setting replaying. Once the limit is passed, the
 * state is flushed and detached, and a later ChangeEncoding can no longer rewind.
 */
using System;
using System.IO;
using System.Text;

internal class StreamTextReader : TokenReaderBase
{
	private IRefreshable refreshTarget;

	private Stream stream;

	private BlockStream blockStream;

	private IWriter encodingWriter;

	private ChunkedBuffer rewindBuffer;

	private IFlushable decodeState;

	private Encoding encoding;

	private Decoder decoder;

	private byte[] preamble;

	private bool detectEncoding;

	/// <summary>
	/// Smallest number of pending bytes decoded in one step; fixed at 64 by the constructor.
	/// </summary>
	private int minReadSize;

	/// <summary>
	/// Worst-case chars produced by minReadSize bytes; ReadBlock keeps more than this free so a
	/// decode step always fits.
	/// </summary>
	private int maxCharsPerRead;

	private int maxRewindBytes;

	private char[] charBuffer;

	private int charEnd;

	private int charStart;

	private byte[] byteBuffer;

	private int bytePos;

	private int byteEnd;

	/// <summary>
	/// Absolute stream offset of byteBuffer[0]; adding bytePos gives the position passed to
	/// DecodeBytes, where 0 marks the start of data.
	/// </summary>
	private int byteBufferOffset;

	private byte[] block;

	private int blockOffset;

	private int blockLength;

	private int blockPos;

	private bool endOfStream;

	private bool replaying;

	private bool endOfData;

	public StreamTextReader(Stream stream, bool isBlockStream, Encoding encoding, bool detectEncoding, int maxBufferSize, int maxRewindBytes, int minByteBufferSize, IWriter encodingWriter, IRefreshable refreshTarget)
	{
		this.refreshTarget = refreshTarget;
		this.encodingWriter = encodingWriter;
		this.maxRewindBytes = maxRewindBytes;
		if (!isBlockStream)
		{
			this.stream = stream;
		}
		else
		{
			blockStream = stream as BlockStream;
		}
		this.encoding = encoding;
		if (this.encodingWriter != null)
		{
			this.encodingWriter.Write(ExportFormat.Default, encoding);
		}
		decoder = this.encoding.GetDecoder();
		preamble = this.encoding.GetPreamble();
		this.detectEncoding = detectEncoding;
		minReadSize = 64;
		maxCharsPerRead = GetMaxCharCount(minReadSize);
		// Rounds the char limit up to a multiple of 1024 unless unlimited, e.g. 5000 becomes (6023
		// / 1024) * 1024 = 5120.
		PositionValue = (maxBufferSize == int.MaxValue) ? maxBufferSize : ((maxBufferSize + 1023) / 1024 * 1024);
		charBuffer = new char[Math.Min(4096, PositionValue)];
		if (blockStream != null)
		{
			// Block streams are decoded mostly in place, so only a small staging buffer for short
			// leftovers is needed (128 bytes here).
			byteBuffer = new byte[Math.Max(minReadSize * 2, 8)];
			return;
		}
		// Sizes the byte buffer so one full buffer decodes into no more chars than charBuffer
		// holds.
		int size = Math.Max(GetByteCountForChars(charBuffer.Length), minByteBufferSize);
		byteBuffer = new byte[size];
	}

	/// <summary>
	/// Saves already consumed bytes so they can be replayed after an encoding change; position is
	/// the stream offset of bytes[offset]. Past maxRewindBytes, unless forced, rewinding is given
	/// up by flushing and detaching the state.
	/// </summary>
	private void BufferBytes(byte[] bytes, int offset, int count, int position, bool force)
	{
		if (!force && position > maxRewindBytes)
		{
			decodeState.Flush();
			decodeState = null;
			preamble = null;
			return;
		}
		if (rewindBuffer == null)
		{
			rewindBuffer = new ChunkedBuffer();
		}
		byte[] target;
		int targetOffset;
		rewindBuffer.GetWriteBuffer(count, out target, out targetOffset);
		Buffer.BlockCopy(bytes, offset, target, targetOffset, count);
		rewindBuffer.MarkWritten(count);
	}

	/// <summary>
	/// Finds a byte count whose worst-case char count is at most charCount. With the +3 bound and
	/// charCount 4096, 4096 and 4095 fail and 4093 gives exactly 4096. Otherwise it estimates
	/// proportionally from a sample, steps up until the bound reaches charCount, then steps down at
	/// least once until it no longer exceeds it.
	/// </summary>
	private int GetByteCountForChars(int charCount)
	{
		if (GetMaxCharCount(charCount) == charCount)
		{
			return charCount;
		}
		if (GetMaxCharCount(charCount - 1) == charCount)
		{
			return charCount - 1;
		}
		if (GetMaxCharCount(charCount - 3) == charCount)
		{
			return charCount - 3;
		}
		int sample = charCount - 4;
		int byteCount = (int)((float)((long)sample * charCount) / (float)GetMaxCharCount(sample));
		while (GetMaxCharCount(byteCount) < charCount)
		{
			byteCount++;
		}
		do
		{
			byteCount--;
		}
		while (GetMaxCharCount(byteCount) > charCount);
		return byteCount;
	}

	/// <summary>
	/// Decodes from bytes[index..end) into charBuffer at charEnd, advancing index, and returns the
	/// bytes consumed including any skipped preamble.
	/// </summary>
	private int DecodeBytes(byte[] bytes, ref int index, int end, int position, bool flush)
	{
		int skipped = 0;
		// Position 0 means these are the first bytes of data, so encoding detection and preamble
		// skipping happen only here.
		if (position == 0)
		{
			if (detectEncoding)
			{
				DetectEncoding(bytes, index, end);
			}
			if (preamble.Length != 0 && end - index >= preamble.Length)
			{
				int i = 0;
				while (i < preamble.Length && preamble[i] == bytes[index + i])
				{
					i++;
				}
				if (i == preamble.Length)
				{
					index += preamble.Length;
					skipped = preamble.Length;
					// A preamble was stripped, so the bytes seen so far are not worth replaying
					// and rewinding is dropped.
					if (decodeState != null)
					{
						decodeState.Flush();
						decodeState = null;
					}
				}
			}
			endOfData = true;
			preamble = null;
		}
		int count = end - index;
		// Caps input so the output plus the '\0' sentinel written after charEnd fits in
		// charBuffer.
		if (GetMaxCharCount(count) >= charBuffer.Length - charEnd)
		{
			count = GetByteCountForChars(charBuffer.Length - charEnd - 1);
		}
		// Flushes the decoder only when the whole remainder is passed; a capped call leaves bytes
		// for the next one.
		int chars = decoder.GetChars(bytes, index, count, charBuffer, charEnd, flush && count == end - index);
		charEnd += chars;
		charBuffer[charEnd] = '\0';
		index += count;
		return count + skipped;
	}

	/// <summary>
	/// Switches to the encoding implied by recognised byte order marks; with fewer than 2 bytes, or
	/// no match, the current encoding stays.
	/// </summary>
	private void DetectEncoding(byte[] bytes, int offset, int end)
	{
		if (end - offset < 2)
		{
			return;
		}
		Encoding detected = null;
		if (bytes[offset] == 254 && bytes[offset + 1] == 255)
		{
			detected = Encoding.BigEndianUnicode;
		}
		else if (bytes[offset] == 255 && bytes[offset + 1] == 254)
		{
			if (end - offset >= 4 && bytes[offset + 2] == 0 && bytes[offset + 3] == 0)
			{
				detected = Encoding.UTF32;
			}
			else
			{
				detected = Encoding.Unicode;
			}
		}
		else if (end - offset >= 3 && bytes[offset] == 239 && bytes[offset + 1] == 187 && bytes[offset + 2] == 191)
		{
			detected = Encoding.UTF8;
		}
		else if (end - offset >= 4 && bytes[offset] == 0 && bytes[offset + 1] == 0 && bytes[offset + 2] == 254 && bytes[offset + 3] == 255)
		{
			detected = new UTF32Encoding(true, true);
		}
		if (detected == null)
		{
			return;
		}
		encoding = detected;
		decoder = encoding.GetDecoder();
		preamble = encoding.GetPreamble();
		// The new encoding can yield more chars per byte, so the per-read headroom is recomputed.
		maxCharsPerRead = GetMaxCharCount(minReadSize);
		if (decodeState != null)
		{
			decodeState.Flush();
			decodeState = null;
		}
	}

	protected override void DisposeCore()
	{
		if (rewindBuffer is IDisposable)
		{
			((IDisposable)rewindBuffer).Dispose();
		}
		rewindBuffer = null;
		stream = null;
		blockStream = null;
		charBuffer = null;
		byteBuffer = null;
		block = null;
		preamble = null;
		decodeState = null;
		base.DisposeCore();
	}

	/// <summary>
	/// Returns true when at least maxCharsPerRead + 1 slots are free after charEnd. It first tries
	/// compacting live chars to the front, and otherwise doubles the buffer up to PositionValue +
	/// maxCharsPerRead + 1.
	/// </summary>
	private bool EnsureCharSpace()
	{
		if (charBuffer.Length - (charEnd - charStart) >= maxCharsPerRead + 1)
		{
			if (charStart >= maxCharsPerRead || charBuffer.Length >= (long)PositionValue + (maxCharsPerRead + 1))
			{
				// Copies one char past charEnd to keep the '\0' sentinel; offsets are doubled
				// because BlockCopy counts bytes.
				Buffer.BlockCopy(charBuffer, charStart * 2, charBuffer, 0, (charEnd - charStart + 1) * 2);
				charEnd -= charStart;
				charStart = 0;
				return true;
			}
		}
		if (charBuffer.Length >= (long)PositionValue + (maxCharsPerRead + 1))
		{
			return false;
		}
		// With 4096 chars, PositionValue 5120 and maxCharsPerRead 67, doubling gives 8192, which
		// is capped to 5188.
		long size = (long)charBuffer.Length * 2;
		if (size > (long)PositionValue + (maxCharsPerRead + 1))
		{
			size = (long)PositionValue + (maxCharsPerRead + 1);
		}
		if (size > 2147483647L)
		{
			size = 2147483647L;
		}
		if (size - (charEnd - charStart) < maxCharsPerRead + 1)
		{
			return false;
		}
		char[] array;
		try
		{
			array = new char[(int)size];
		}
		catch (OutOfMemoryException ex)
		{
			throw new DecodingException("Transform Failure.", ex);
		}
		Buffer.BlockCopy(charBuffer, charStart * 2, array, 0, (charEnd - charStart + 1) * 2);
		charBuffer = array;
		charEnd -= charStart;
		charStart = 0;
		return true;
	}

	/// <summary>
	/// Upper bound on chars from byteCount bytes; two code pages use a fixed small overhead instead
	/// of the encoding's own estimate.
	/// </summary>
	private int GetMaxCharCount(int byteCount)
	{
		if (encoding.CodePage == 65001)
		{
			return byteCount + 3;
		}
		if (encoding.CodePage == 54936)
		{
			return byteCount + 1;
		}
		return encoding.GetMaxCharCount(byteCount);
	}

	private bool GetBufferedBytes(out byte[] bytes, out int start, out int end)
	{
		if (rewindBuffer.Length() == 0)
		{
			bytes = null;
			start = 0;
			end = 0;
			return false;
		}
		int count;
		rewindBuffer.GetReadBuffer(out bytes, out start, out count);
		end = start + count;
		return true;
	}

	public override bool ReadBlock(ref char[] buffer, ref int start, ref int end, ref int limit)
	{
		// When no room can be made, returns true without decoding, leaving the caller's window as
		// it was.
		if (charBuffer.Length - charEnd <= maxCharsPerRead && !EnsureCharSpace())
		{
			return true;
		}
		int decoded = 0;
		// Keeps decoding while input remains (stream not ended, bytes pending, or a replay in
		// progress) and a full decode step still fits.
		while ((!endOfStream || byteEnd - bytePos != 0 || replaying) && charBuffer.Length - charEnd > maxCharsPerRead)
		{
			// At the start of data at least 4 bytes are required so byte order mark detection sees
			// them together.
			int minimum = (byteBufferOffset != 0) ? minReadSize : Math.Max(4, minReadSize);
			if (byteEnd - bytePos >= minimum || (endOfStream && !replaying))
			{
				decoded += DecodeBytes(byteBuffer, ref bytePos, byteEnd, byteBufferOffset + bytePos, endOfStream);
				continue;
			}
			// Replay feeds rewindBuffer chunks back through the new decoder, advancing the stream
			// offset and dropping consumed bytes until the buffer is empty.
			if (replaying)
			{
				byte[] chunk;
				int chunkPos;
				int chunkEnd;
				if (GetBufferedBytes(out chunk, out chunkPos, out chunkEnd))
				{
					int chunkStart = chunkPos;
					decoded += DecodeBytes(chunk, ref chunkPos, chunkEnd, byteBufferOffset, false);
					byteBufferOffset += chunkPos - chunkStart;
					DiscardBufferedBytes(chunkPos - chunkStart);
				}
				else
				{
					replaying = false;
				}
				continue;
			}
			if (blockStream == null)
			{
				// When the tail is too short for a read, the consumed prefix is saved for
				// rewinding and the unread bytes are shifted to the front.
				if (byteBuffer.Length - byteEnd < minReadSize)
				{
					if (decodeState != null)
					{
						BufferBytes(byteBuffer, 0, bytePos, byteBufferOffset, false);
					}
					Buffer.BlockCopy(byteBuffer, bytePos, byteBuffer, 0, byteEnd - bytePos);
					byteBufferOffset += bytePos;
					byteEnd -= bytePos;
					bytePos = 0;
				}
				int read = stream.Read(byteBuffer, byteEnd, byteBuffer.Length - byteEnd);
				if (read == 0)
				{
					endOfStream = true;
				}
				else
				{
					byteEnd += read;
					refreshTarget.Refresh();
				}
				// Very first bytes wait until 4 are available, unless the stream has ended.
				if (byteBufferOffset + bytePos != 0 || byteEnd - bytePos >= 4 || endOfStream)
				{
					decoded += DecodeBytes(byteBuffer, ref bytePos, byteEnd, byteBufferOffset + bytePos, endOfStream);
				}
				continue;
			}
			if (blockLength != 0)
			{
				// Block fully decoded in place: it is saved for rewinding, released to the stream,
				// and the loop stops.
				if (blockLength - blockPos == 0)
				{
					if (decodeState != null)
					{
						BufferBytes(block, blockOffset, blockLength, byteBufferOffset, false);
					}
					blockStream.Advance(blockLength);
					byteBufferOffset += blockLength;
					blockLength = 0;
					blockPos = 0;
					break;
				}
			}
			else if (!blockStream.TryGetBlock(out block, out blockOffset, out blockLength, out endOfStream))
			{
				break;
			}
			int remaining = blockLength - blockPos;
			if (remaining >= minimum)
			{
				if (byteEnd - bytePos != 0)
				{
					// At the very start, leftover bytes are topped up from the block to a 64-byte
					// head so detection sees contiguous bytes.
					if (byteBufferOffset == 0 && bytePos == 0)
					{
						int fill = Math.Max(4, minReadSize) - (byteEnd - bytePos);
						Buffer.BlockCopy(block, blockOffset + blockPos, byteBuffer, byteEnd, fill);
						byteEnd += fill;
						blockStream.Advance(fill);
						blockLength -= fill;
						blockOffset += fill;
					}
					decoded += DecodeBytes(byteBuffer, ref bytePos, byteEnd, byteBufferOffset + bytePos, false);
				}
			}
			else if (remaining == 0)
			{
				decoded += DecodeBytes(byteBuffer, ref bytePos, byteEnd, byteBufferOffset + bytePos, endOfStream);
			}
			else
			{
				// A short block tail is moved into byteBuffer so it can be joined with later
				// blocks instead of being decoded alone.
				if (byteBuffer.Length - byteEnd < remaining)
				{
					if (decodeState != null)
					{
						BufferBytes(byteBuffer, 0, bytePos, byteBufferOffset, false);
					}
					Buffer.BlockCopy(byteBuffer, bytePos, byteBuffer, 0, byteEnd - bytePos);
					byteBufferOffset += bytePos;
					byteEnd -= bytePos;
					bytePos = 0;
				}
				if (blockPos != 0)
				{
					if (decodeState != null)
					{
						BufferBytes(block, blockOffset, blockPos, byteBufferOffset + byteEnd, false);
					}
					byteBufferOffset += blockPos;
				}
				Buffer.BlockCopy(block, blockOffset + blockPos, byteBuffer, byteEnd, blockLength - blockPos);
				byteEnd += blockLength - blockPos;
				blockStream.Advance(blockLength);
				blockLength = 0;
				blockPos = 0;
				int pending = byteEnd - bytePos;
				if (pending < ((byteBufferOffset != 0) ? minReadSize : Math.Max(4, minReadSize)))
				{
					break;
				}
				decoded += DecodeBytes(byteBuffer, ref bytePos, byteEnd, byteBufferOffset + bytePos, endOfStream);
			}
			// Decodes straight from the block only when byteBuffer is empty, space remains and the
			// block still has bytes.
			if (charBuffer.Length - charEnd <= maxCharsPerRead || blockLength - blockPos == 0 || byteEnd - bytePos != 0)
			{
				continue;
			}
			if (byteEnd != 0)
			{
				if (decodeState != null)
				{
					BufferBytes(byteBuffer, 0, bytePos, byteBufferOffset, false);
				}
				byteBufferOffset += bytePos;
				byteEnd = 0;
				bytePos = 0;
			}
			int position = blockOffset + blockPos;
			decoded += DecodeBytes(block, ref position, blockOffset + blockLength, byteBufferOffset + blockPos, false);
			blockPos = position - blockOffset;
		}
		// The end of input is reported only once no undecoded bytes remain.
		if (endOfStream && byteEnd - bytePos == 0)
		{
			EndOfInputFlag = true;
		}
		if (buffer != charBuffer)
		{
			buffer = charBuffer;
		}
		if (start != charStart)
		{
			// Moves the caller's window so its length end - start is kept while start follows any
			// compaction.
			end = charStart + (end - start);
			start = charStart;
		}
		limit = charEnd;
		if (decoded != 0 || EndOfInputFlag)
		{
			return true;
		}
		// Returns true when chars were decoded or input ended; otherwise the endOfData flag
		// decides.
		return endOfData;
	}

	/// <summary>
	/// Truncates decoded chars to length and rewrites the sentinel.
	/// </summary>
	public override int Read(int length, int unused)
	{
		charEnd = length;
		charBuffer[length] = '\0';
		return length;
	}

	public override void Skip(int count)
	{
		charStart += count;
	}

	private void DiscardBufferedBytes(int count)
	{
		rewindBuffer.Discard(count);
	}

	/// <summary>
	/// Returns false when the code page is unchanged, which also ends rewinding. Otherwise it needs
	/// a resettable attached state, installs the new decoder, discards decoded chars, and replays
	/// saved bytes from rewindBuffer.
	/// </summary>
	public bool ChangeEncoding(Encoding newEncoding)
	{
		if (encoding.CodePage == newEncoding.CodePage)
		{
			if (decodeState != null)
			{
				decodeState.Flush();
				decodeState = null;
				if (rewindBuffer != null)
				{
					rewindBuffer.Clear();
					rewindBuffer = null;
				}
			}
			return false;
		}
		if (decodeState == null || !decodeState.CanReset())
		{
			return false;
		}
		decodeState.Reset();
		encoding = newEncoding;
		decoder = encoding.GetDecoder();
		preamble = encoding.GetPreamble();
		if (encodingWriter != null)
		{
			encodingWriter.Write(ExportFormat.Default, newEncoding);
		}
		endOfData = true;
		maxCharsPerRead = GetMaxCharCount(minReadSize);
		if (byteEnd != 0 && byteBufferOffset != 0)
		{
			// Unconsumed bytes are forced into rewindBuffer, past maxRewindBytes if needed, so
			// they are re-decoded after the saved prefix.
			BufferBytes(byteBuffer, 0, byteEnd, byteBufferOffset, true);
			byteEnd = 0;
			byteBufferOffset = 0;
		}
		bytePos = 0;
		blockPos = 0;
		decodeState = null;
		charEnd = (charStart = 0);
		replaying = rewindBuffer != null && rewindBuffer.Length() != 0;
		return true;
	}

	/// <summary>
	/// With maxRewindBytes 0, a non-null state is ignored since nothing could be replayed; null
	/// still detaches.
	/// </summary>
	public override void Attach(IFlushable state)
	{
		if (maxRewindBytes == 0 && state != null)
		{
			return;
		}
		decodeState = state;
	}

	public Encoding CurrentEncoding()
	{
		return encoding;
	}

	public bool IsEndOfData()
	{
		return endOfData;
	}

	public void SetEndOfData(bool value)
	{
		endOfData = value;
	}
}
