/*
 * Buffers characters from an HTML escaping writer, encodes them with the current Encoding's
 * encoder, and delivers the bytes either to a Stream or to a ByteSink that pulls them through the
 * IBufferReader methods. Characters collect in a 4096-char buffer with a 256-char reserve. When
 * the buffer fills, on Flush, or on an encoding change, EncodeChars turns them into bytes, writing
 * straight into the sink's buffer when it has room and otherwise going through the byte queue.
 * Deferred mode holds output so CharBufferSink.Reset can discard it, and CharBufferSink.Flush
 * releases it. For stateful encodings, early encoding is cut at the position tracked by lineStart.
 */
using System.Text;
using System;
using System.IO;

internal class CharStreamWriter : HtmlEscapingWriter, IBufferReader, CharBufferSink
{
	/// <summary>
	/// Encoded bytes not yet delivered; a ByteSink reader drains it through TryGetBuffer and
	/// Consume.
	/// </summary>
	private ByteQueue2 byteQueue;
	private RangeLookup rangeLookup;
	private Encoder encoder;
	private Encoding encoding;
	private bool isUnicode;
	private bool autoFlush;
	private bool flushed;
	private char[] charBuffer;
	private int charCount;
	/// <summary>
	/// Index just past the last CR or LF in charBuffer; for stateful encodings only chars before it
	/// are encoded early, and the rest are moved to the front.
	/// </summary>
	private int lineStart;
	private bool isStateful;
	/// <summary>
	/// Headroom kept free at the end of charBuffer; fast paths append only while charCount + count
	/// stays within 4096 - 256 = 3840.
	/// </summary>
	private int reserve;
	private IRefreshable flushListener;
	private ByteSink byteSink;
	private Stream stream;
	private bool deferred;
	/// <summary>
	/// Set only when deferring to a seekable stream positioned at its end; startPosition is where
	/// Reset cuts the stream back to.
	/// </summary>
	private bool canTruncate;
	private long startPosition;
	private IDispatcher dispatcher;

	internal CharStreamWriter(Stream stream, bool useStream, bool deferOutput, Encoding encoding, bool autoFlush, IDispatcher dispatcher, IRefreshable flushListener)
	{
		this.byteQueue = new ByteQueue2();
		this.rangeLookup = new RangeLookup();
		this.dispatcher = dispatcher;
		this.flushListener = flushListener;
		// Without useStream the stream must be a ByteSink, which then reads from this object as
		// its IBufferReader.
		if (useStream)
		{
			this.stream = stream;
			if (deferOutput && stream.CanSeek && stream.Position == stream.Length)
			{
				this.canTruncate = true;
				this.startPosition = stream.Position;
			}
		}
		else
		{
			this.byteSink = stream as ByteSink;
			this.byteSink.SetReader(this);
		}
		this.deferred = deferOutput;
		this.charBuffer = new char[4096];
		this.reserve = 256;
		this.autoFlush = autoFlush;
		// Encoding is still null here, so SetEncoding encodes no pending chars on this first call.
		this.SetEncoding(encoding);
		if (this.dispatcher != null)
		{
			this.dispatcher.Dispatch(OptionKey.Encoding, this.encoding);
		}
	}

	/// <summary>
	/// Encodes the pending characters with the previous encoding and switches to the given one.
	/// </summary>
	internal void SetEncoding(Encoding value)
	{
		if (this.encoding != null)
		{
			// Passing true makes the old encoder emit its final state before the encoder is
			// replaced.
			this.EncodeChars(this.charBuffer, 0, this.charCount, true);
			this.charCount = 0;
			this.lineStart = 0;
		}
		this.encoding = value;
		this.encoder = value.GetEncoder();
		int codePage = value.CodePage;
		// The listed code pages skip stateful handling and share the range table selected with
		// 1200.
		switch (codePage)
		{
			case 1200:
			case 1201:
			case 12000:
			case 12001:
			case 54936:
			case 65000:
			case 65001:
			case 65005:
			case 65006:
				this.isStateful = false;
				this.isUnicode = true;
				this.rangeLookup.SelectCodePage(1200);
				return;
		}
		this.isUnicode = false;
		this.rangeLookup.SelectCodePage(codePage);
		// The listed code pages force every write through WriteEscapedChars, which tracks line
		// starts.
		switch (codePage)
		{
			case 50220:
			case 50221:
			case 50222:
			case 50225:
			case 50227:
			case 50229:
			case 52936:
				this.isStateful = true;
				break;
		}
	}

	/// <summary>
	/// Releases the stream resources.
	/// </summary>
	protected override void ReleaseResources()
	{
		if (this.byteQueue != null)
		{
			if (this.byteQueue is IDisposable)
			{
				((IDisposable)this.byteQueue).Dispose();
			}
			this.byteQueue = null;
		}
		this.stream = null;
		this.byteSink = null;
		this.charBuffer = null;
		this.encoding = null;
		this.encoder = null;
		this.rangeLookup = null;
		base.ReleaseResources();
	}

	/// <summary>
	/// Encodes characters to bytes and passes them on to the sink, the queue or the stream.
	/// </summary>
	private void EncodeChars(char[] chars, int index, int count, bool flush)
	{
		// Worst-case byte count, so the chosen target region can hold the whole encode.
		int maxBytes = this.GetMaxByteCount(count);
		byte[] sinkBuffer = null;
		int sinkOffset = 0;
		int sinkCount = 0;
		bool toQueue = true;
		byte[] target;
		int targetOffset;
		// Writes directly into the sink only when nothing is queued, so new bytes never overtake
		// queued ones.
		if (!this.deferred && this.byteSink != null && this.byteQueue.Length == 0)
		{
			this.byteSink.GetBuffer(out sinkBuffer, out sinkOffset, out sinkCount);
			// If the sink's free space is below the worst case, the bytes are encoded into the
			// queue, and only what fits is copied on.
			if (sinkCount < maxBytes)
			{
				this.byteQueue.GetWriteSegment(maxBytes, out target, out targetOffset);
			}
			else
			{
				target = sinkBuffer;
				targetOffset = sinkOffset;
				toQueue = false;
			}
		}
		else
		{
			this.byteQueue.GetWriteSegment(maxBytes, out target, out targetOffset);
		}
		int written = this.encoder.GetBytes(chars, index, count, target, targetOffset, flush);
		if (!toQueue)
		{
			this.byteSink.Commit(written);
			return;
		}
		this.byteQueue.Commit(written);
		if (this.byteSink != null)
		{
			if (this.deferred)
			{
				return;
			}
			// The remainder stays queued until the reader calls TryGetBuffer and Consume.
			written = this.byteQueue.Read(sinkBuffer, sinkOffset, sinkCount);
			this.byteSink.Commit(written);
			return;
		}
		// Held output to a stream that cannot be cut back stays in the queue; with truncation,
		// bytes are written now and undone by Reset through SetLength.
		if (this.deferred && !this.canTruncate)
		{
			return;
		}
		// On the stream path every queued segment is written, discarded and followed by a listener
		// refresh.
		while (this.byteQueue.Length != 0)
		{
			byte[] data;
			int offset;
			int length;
			this.byteQueue.GetReadSegment(out data, out offset, out length);
			this.stream.Write(data, offset, length);
			this.byteQueue.Discard(length);
			this.flushListener.Refresh();
		}
	}

	/// <summary>
	/// Flushes all pending characters and bytes.
	/// </summary>
	internal override void Flush()
	{
		// Repeated calls do nothing until CharBufferSink.Reset clears flushed.
		if (this.flushed)
		{
			return;
		}
		// Clearing deferred first lets DrainQueue and EncodeChars deliver instead of hold.
		this.deferred = false;
		this.DrainQueue();
		this.EncodeChars(this.charBuffer, 0, this.charCount, true);
		this.charCount = 0;
		this.lineStart = 0;
		if (this.byteSink != null)
		{
			// If bytes remain, Consume completes the sink once the reader empties the queue,
			// because flushed is now true.
			if (this.byteQueue.Length == 0)
			{
				this.byteSink.Complete();
			}
		}
		else
		{
			this.stream.Flush();
		}
		this.flushed = true;
	}

	private bool DrainQueue()
	{
		// Returns true when delivery was attempted, false when output is held or nothing is
		// queued.
		if (this.deferred)
		{
			return false;
		}
		if (this.byteQueue.Length == 0)
		{
			return false;
		}
		byte[] array;
		int offset;
		int count;
		if (this.byteSink != null)
		{
			int available;
			this.byteSink.GetBuffer(out array, out offset, out available);
			// Only what fits in the sink's buffer is moved; the rest waits for the reader to call
			// TryGetBuffer and Consume.
			count = this.byteQueue.Read(array, offset, available);
			this.byteSink.Commit(count);
			return true;
		}
		while (this.byteQueue.Length != 0)
		{
			this.byteQueue.GetReadSegment(out array, out offset, out count);
			this.stream.Write(array, offset, count);
			this.byteQueue.Discard(count);
			this.flushListener.Refresh();
		}
		return true;
	}

	private int GetMaxByteCount(int count)
	{
		return this.encoding.GetMaxByteCount(count);
	}

	bool IBufferReader.TryGetBuffer(out byte[] buffer, out int offset, out int count)
	{
		// Held bytes are hidden from the reader until Flush.
		if (this.byteQueue.Length != 0 && !this.deferred)
		{
			this.byteQueue.GetReadSegment(out buffer, out offset, out count);
			return true;
		}
		buffer = null;
		offset = 0;
		count = 0;
		return false;
	}

	void IBufferReader.Consume(int count)
	{
		this.byteQueue.Discard(count);
		// Pairs with Flush: completion is signalled only after both flushing and full draining.
		if (this.byteQueue.Length == 0 && this.flushed)
		{
			this.byteSink.Complete();
		}
	}

	bool CharBufferSink.CanReset()
	{
		return this.deferred;
	}

	void CharBufferSink.Flush()
	{
		this.deferred = false;
		this.DrainQueue();
	}

	void CharBufferSink.Reset()
	{
		// Drops buffered chars, encoder state and queued bytes; for a truncatable stream, bytes
		// already written after startPosition are cut off too.
		this.flushed = false;
		this.charCount = 0;
		this.lineStart = 0;
		this.encoder.Reset();
		this.byteQueue.Clear();
		if (this.byteSink == null && this.canTruncate)
		{
			this.stream.Position = this.startPosition;
			this.stream.SetLength(this.startPosition);
		}
		this.deferred = false;
	}

	/// <summary>
	/// Appends a string to the character buffer.
	/// </summary>
	internal override void Write(string value)
	{
		if (value.Length == 0)
		{
			return;
		}
		// Stateful encodings and writes that would cross the reserve take the general path.
		if (this.isStateful || this.charCount + value.Length > this.charBuffer.Length - this.reserve)
		{
			this.Write(value, 0, value.Length);
			return;
		}
		// Longer strings use one CopyTo; strings of up to four chars are copied one at a time.
		if (value.Length > 4)
		{
			value.CopyTo(0, this.charBuffer, this.charCount, value.Length);
			this.charCount += value.Length;
			return;
		}
		for (int i = 0; i < value.Length; i++)
		{
			this.charBuffer[this.charCount++] = value[i];
		}
	}

	internal override void Write(char[] buffer, int index, int count, ICharEscaper options)
	{
		// Escaping, stateful encodings and writes that would cross the reserve are handled by
		// WriteEscapedChars.
		if (options != null || this.isStateful || this.charCount + count > this.charBuffer.Length - this.reserve)
		{
			this.WriteEscapedChars(buffer, index, count, options);
			return;
		}
		if (count == 1)
		{
			this.charBuffer[this.charCount++] = buffer[index];
			return;
		}
		// Runs of 16 or more go to WriteEscapedChars, which block-copies them when they fit in the
		// reserve.
		if (count >= 16)
		{
			this.WriteEscapedChars(buffer, index, count, options);
			return;
		}
		// Counts from 2 to 15 are copied by their binary parts; for example 13 copies 8, then 4,
		// then 1.
		if ((count & 8) != 0)
		{
			this.charBuffer[this.charCount] = buffer[index];
			this.charBuffer[this.charCount + 1] = buffer[index + 1];
			this.charBuffer[this.charCount + 2] = buffer[index + 2];
			this.charBuffer[this.charCount + 3] = buffer[index + 3];
			this.charBuffer[this.charCount + 4] = buffer[index + 4];
			this.charBuffer[this.charCount + 5] = buffer[index + 5];
			this.charBuffer[this.charCount + 6] = buffer[index + 6];
			this.charBuffer[this.charCount + 7] = buffer[index + 7];
			this.charCount += 8;
			index += 8;
		}
		if ((count & 4) != 0)
		{
			this.charBuffer[this.charCount] = buffer[index];
			this.charBuffer[this.charCount + 1] = buffer[index + 1];
			this.charBuffer[this.charCount + 2] = buffer[index + 2];
			this.charBuffer[this.charCount + 3] = buffer[index + 3];
			this.charCount += 4;
			index += 4;
		}
		if ((count & 2) != 0)
		{
			this.charBuffer[this.charCount] = buffer[index];
			this.charBuffer[this.charCount + 1] = buffer[index + 1];
			this.charCount += 2;
			index += 2;
		}
		if ((count & 1) != 0)
		{
			this.charBuffer[this.charCount++] = buffer[index];
		}
	}

	internal void WriteEscapedChars(char[] chars, int index, int count, ICharEscaper options)
	{
		byte mask = 0;
		byte[] table = null;
		uint tableLength = 0u;
		bool escapeNonAscii = false;
		if (options == null && !this.isStateful)
		{
			// For example, charCount 4000 and count 200 gives 4200 > 4096, so the buffer is
			// encoded first to make room.
			if (count <= this.reserve)
			{
				if (this.charCount + count > this.charBuffer.Length)
				{
					this.EncodeChars(this.charBuffer, 0, this.charCount, false);
					this.charCount = 0;
					this.lineStart = 0;
				}
				System.Buffer.BlockCopy(chars, index * 2, this.charBuffer, this.charCount * 2, count * 2);
				this.charCount += count;
				// Encoding once past Length - reserve lets the fast paths keep appending without
				// bounds checks.
				if (this.charCount > this.charBuffer.Length - this.reserve)
				{
					this.EncodeChars(this.charBuffer, 0, this.charCount, false);
					this.charCount = 0;
					this.lineStart = 0;
				}
				return;
			}
			// Larger runs first encode the buffered chars to keep their order, then encode the
			// caller's array without copying.
			if (this.charCount != 0)
			{
				this.EncodeChars(this.charBuffer, 0, this.charCount, false);
				this.charCount = 0;
				this.lineStart = 0;
			}
			this.EncodeChars(chars, index, count, false);
			return;
		}
		if (options != null)
		{
			// The table is indexed by char code, and a char escapes when its entry shares a bit
			// with mask; codes at or beyond the table length are not looked up.
			table = options.GetCharTable(out mask);
			if (table != null)
			{
				tableLength = (uint)table.Length;
			}
			escapeNonAscii = options.EscapesNonAscii();
		}
		while (count != 0)
		{
			if (this.charCount != this.charBuffer.Length)
			{
				char c = chars[index];
				bool escape = false;
				if (options != null)
				{
					if (c < tableLength && (table[c] & mask) != 0)
					{
						escape = true;
					}
					else if (!this.isUnicode && (c >= 127 || c < ' ') && this.rangeLookup.CanEncodeChar(c))
					{
						escape = true;
					}
					else if (escapeNonAscii && c >= 127 && options.ShouldEscape(c))
					{
						escape = true;
					}
				}
				if (!escape)
				{
					this.charBuffer[this.charCount++] = c;
					count--;
					index++;
					if (this.isStateful)
					{
						if (c == '\n' || c == '\r')
						{
							this.lineStart = this.charCount;
						}
						else if (this.lineStart > this.charBuffer.Length - 256)
						{
							this.EncodeChars(this.charBuffer, 0, this.lineStart, false);
							this.charCount -= this.lineStart;
							if (this.charCount != 0)
							{
								System.Buffer.BlockCopy(this.charBuffer, this.lineStart * 2, this.charBuffer, 0, this.charCount * 2);
							}
							this.lineStart = 0;
						}
					}
					continue;
				}
				// TryEscape advances charCount up to the buffer length; false means no room, so
				// space is made below and the same char is retried.
				if (options.TryEscape(c, this.charBuffer, ref this.charCount, this.charBuffer.Length))
				{
					count--;
					index++;
					continue;
				}
			}
			// Stateful output is cut at lineStart when that lies within 256 of the end, or when
			// the buffer is within 32 of full and a line break exists; otherwise the whole buffer
			// is encoded once within max(reserve, 32) of the end.
			if (this.isStateful && (this.lineStart > this.charBuffer.Length - 256 || (this.charCount > this.charBuffer.Length - 32 && this.lineStart != 0)))
			{
				this.EncodeChars(this.charBuffer, 0, this.lineStart, false);
				this.charCount -= this.lineStart;
				if (this.charCount != 0)
				{
					System.Buffer.BlockCopy(this.charBuffer, this.lineStart * 2, this.charBuffer, 0, this.charCount * 2);
				}
			}
			else if (this.charCount > this.charBuffer.Length - System.Math.Max(this.reserve, 32))
			{
				this.EncodeChars(this.charBuffer, 0, this.charCount, false);
				this.charCount = 0;
			}
			// The chars left in the buffer now start at index 0.
			this.lineStart = 0;
		}
	}

	internal override bool IsActive
	{
		get
		{
			// Deferred output or a stream target always reports active; a sink target is active
			// only once its queue is empty.
			if (this.deferred || this.byteSink == null)
			{
				return true;
			}
			return this.byteQueue.Length == 0;
		}
	}

	internal bool AutoFlush
	{
		get
		{
			return this.autoFlush;
		}
	}

	internal Encoding CurrentEncoding
	{
		get
		{
			return this.encoding;
		}
		set
		{
			// The same instance skips re-encoding and notification; a change is dispatched just as
			// in the constructor.
			if (this.encoding == value)
			{
				return;
			}
			this.SetEncoding(value);
			if (this.dispatcher != null)
			{
				this.dispatcher.Dispatch(OptionKey.Encoding, this.encoding);
			}
		}
	}
}
