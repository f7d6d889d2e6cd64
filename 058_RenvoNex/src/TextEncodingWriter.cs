  internal class TextEncodingWriter: CharBufferSink, IBufferReader, System.IDisposable
  {
    /// <summary>
    /// Holds bytes that could not go straight to the sink or stream, either because output is held
    /// or because older bytes are still waiting; order is kept by writing direct only when this is
    /// empty.
    /// </summary>
    private ByteQueue2 queue = new ByteQueue2();
    private RangeLookup codePages = new RangeLookup();
    /// <summary>
    /// Scratch output for encoder.Convert, created on first use with 512 bytes.
    /// </summary>
    private byte[] encodedBytes;
    private System.Text.Encoder encoder;
    /// <summary>
    /// True once the encoder has been flushed and finished; FlushPendingChars uses it to skip a
    /// second flushing pass when no chars are pending.
    /// </summary>
    private bool encoderFlushed;
    private bool flushed;
    /// <summary>
    /// Set after a control word or number so the next char write first emits a separating space.
    /// </summary>
    private bool needsSpace;
    /// <summary>
    /// buffer, position, limit and committed describe the current write window: bytes from
    /// committed to position are written but not yet committed, and position == limit means the
    /// window is full.
    /// </summary>
    private byte[] buffer;
    private int position;
    private int limit;
    private int committed;
    /// <summary>
    /// True when buffer is a queue segment, false when it is the sink's own buffer.
    /// </summary>
    private bool bufferQueued;
    private IFlushListener flushListener;
    private ByteSink sink;
    private System.IO.Stream stream;
    private bool holdOutput;
    /// <summary>
    /// True only when the stream could be seeked and sat at its end at construction, so Reset can
    /// truncate back to startPosition.
    /// </summary>
    private bool canRewind;
    private long startPosition;
    /// <summary>
    /// Output width since the last line break, counted in source chars or bytes rather than escaped
    /// output; WriteText and WriteNumber break lines past 128.
    /// </summary>
    private int column;
    /// <summary>
    /// Holds up to 512 chars for the active mode until they are encoded.
    /// </summary>
    private char[] pendingChars;
    private int pendingCount;
    private TextEncodingWriter.BufferMode mode;

    internal TextEncodingWriter(System.IO.Stream output, bool isStream, bool hold, IFlushListener listener)
    {
      this.flushListener = listener;
      if (isStream)
      {
        this.stream = output;
        // Rewinding is only allowed when the writer starts at the stream's end, because Reset
        // truncates the stream at startPosition.
        if (hold && output.CanSeek && output.Position == output.Length)
        {
          this.canRewind = true;
          this.startPosition = output.Position;
        }
      }
      else
      {
        this.sink = output as ByteSink;
        // The sink pulls queued bytes through this object's IBufferReader methods.
        this.sink.SetReader(this);
      }
      this.holdOutput = hold;
      this.pendingChars = new char[512];
    }

    private void FlushBuffer()
    {
      // Nothing written since the last commit.
      if (this.position == this.committed)
        return;
      if (this.bufferQueued)
      {
        int queued = this.queue.Length;
        // The new bytes go behind any older queued bytes.
        this.queue.Commit(this.position - this.committed);
        // If older bytes were already queued, the new ones must wait behind them; only a queue
        // that was empty before this commit is drained here.
        if (queued == 0)
        {
          if (this.sink != null)
          {
            if (!this.holdOutput)
            {
              byte[] bytes;
              int offset;
              int count;
              this.sink.GetBuffer(out bytes, out offset, out count);
              if (count != 0)
              {
                // The sink may take fewer bytes than are queued; the rest stay queued until the
                // sink reads them through TryGetBuffer.
                count = this.queue.Read(bytes, offset, count);
                this.sink.Commit(count);
              }
            }
          }
          else if (!this.holdOutput || this.canRewind)
          {
            while (this.queue.Length != 0)
            {
              byte[] bytes;
              int offset;
              int count;
              this.queue.GetReadSegment(out bytes, out offset, out count);
              this.stream.Write(bytes, offset, count);
              this.queue.Discard(count);
              // The listener is told after each segment is written and discarded.
              this.flushListener.Refresh();
            }
          }
        }
      }
      else
      {
        // Direct mode: bytes already sit in the sink's buffer and only need committing.
        this.sink.Commit(this.position - this.committed);
      }
      this.committed = this.position;
    }

    /// <summary>
    /// Escapes chars[offset..offset+count) into the buffer, flushing and getting fresh space as it
    /// fills; with flush set, the encoder's internal state is flushed at the end, so a partial char
    /// pair is not carried over. It always returns count.
    /// </summary>
    private int EncodeChars(char[] chars, int offset, int count, bool flush)
    {
      int start = offset;
      int end = offset + count;
      while (start != end)
      {
        // Every branch below needs the room it checks for, and EnsureSpace gives at least 16
        // bytes.
        if (this.position == this.limit)
        {
          this.FlushBuffer();
          this.EnsureSpace(16);
        }
        int index = start;
        char ch = chars[index];
        // Chars inside the CharCodes.hca table are copied as single bytes when their entry is
        // zero, and get a control-word escape otherwise.
        if (ch < CharCodes.hca.Length)
        {
          if (CharCodes.hca[ch] == 0)
          {
            this.buffer[this.position++] = (byte) ch;
            index++;
            // Copies a run of plain chars in one pass until an escape is needed, the input ends or
            // the buffer fills.
            while (index != end && this.position != this.limit && (ch = chars[index]) < CharCodes.hca.Length && CharCodes.hca[ch] == 0)
            {
              this.buffer[this.position++] = (byte) ch;
              index++;
            }
          }
          else
          {
            // The longest escape here is \par with CRLF, six bytes.
            if (this.limit - this.position < 6)
            {
              this.FlushBuffer();
              this.EnsureSpace(16);
            }
            if (ch == '"')
            {
              // In Escape mode each escape gets a second level of backslashes, so a quote becomes
              // \\" and a backslash becomes four backslashes.
              if (this.mode == TextEncodingWriter.BufferMode.Escape)
              {
                this.buffer[this.position++] = (byte) '\\';
                this.buffer[this.position++] = (byte) '\\';
              }
              this.buffer[this.position++] = (byte) '"';
            }
            else if (ch == '\\')
            {
              if (this.mode == TextEncodingWriter.BufferMode.Escape)
              {
                this.buffer[this.position++] = (byte) '\\';
                this.buffer[this.position++] = (byte) '\\';
              }
              this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) '\\';
            }
            else if (ch == '{' || ch == '}')
            {
              if (this.mode == TextEncodingWriter.BufferMode.Escape)
                this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) ch;
            }
            else if (ch == '\u00A0')
            {
              this.buffer[this.position++] = (byte) ' ';
            }
            else if (this.mode == TextEncodingWriter.BufferMode.Escape && (ch == '\r' || ch == '\n'))
            {
              this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) 'p';
              this.buffer[this.position++] = (byte) 'a';
              this.buffer[this.position++] = (byte) 'r';
              this.buffer[this.position++] = 13;
              this.buffer[this.position++] = 10;
              // A CR directly followed by LF yields one \par, not two.
              if (ch == '\r' && index < end - 1 && chars[index + 1] == '\n')
                index++;
            }
            else
            {
              // Any other char in the table is written as \' followed by the two bytes that
              // CharCodes.hce puts at the current position.
              this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) '\'';
              CharCodes.hce(ch, this.buffer, this.position);
              this.position += 2;
            }
            index++;
          }
        }
        else if (this.codePages.CanEncodeChar(ch))
        {
          if (this.limit - this.position < 8)
          {
            this.FlushBuffer();
            this.EnsureSpace(16);
          }
          int value = ch;
          int digits = value < 10 ? 1 : value < 100 ? 2 : value < 1000 ? 3 : value < 10000 ? 4 : 5;
          this.buffer[this.position++] = (byte) '\\';
          this.buffer[this.position++] = (byte) 'u';
          int digitPosition = this.position + digits;
          while (value != 0)
          {
            this.buffer[--digitPosition] = (byte) (value % 10 + '0');
            value /= 10;
          }
          this.position += digits;
          this.buffer[this.position++] = (byte) '?';
          index++;
        }
        else
        {
          if (this.limit - this.position < 16)
          {
            this.FlushBuffer();
            this.EnsureSpace(16);
          }
          // Gathers the whole run of chars that neither the table nor the lookup handles, so the
          // encoder sees them together.
          index++;
          while (index != end && (ch = chars[index]) >= CharCodes.hca.Length && !this.codePages.CanEncodeChar(ch))
            index++;
          if (this.encodedBytes == null)
            this.encodedBytes = new byte[512];
          // The encoder state is flushed when the run ends before the input does, or when the
          // caller asks for a flush; otherwise it may hold a partial pair for the next call.
          bool flushEncoder = index != end || flush;
          int charsUsed;
          int bytesUsed;
          bool completed;
          do
          {
            // Converts the run in pieces of at most 512 output bytes; the loop goes on until every
            // char is used and, when flushing, the encoder reports completion.
            this.encoder.Convert(chars, start, index - start, this.encodedBytes, 0, this.encodedBytes.Length, flushEncoder, out charsUsed, out bytesUsed, out completed);
            this.encoderFlushed = flushEncoder && completed;
            for (int i = 0; i < bytesUsed; i++)
            {
              // Each encoded byte becomes \' plus two bytes, four in all.
              if (this.limit - this.position < 4)
              {
                this.FlushBuffer();
                this.EnsureSpace(16);
              }
              this.buffer[this.position++] = (byte) '\\';
              this.buffer[this.position++] = (byte) '\'';
              CharCodes.hce((char) this.encodedBytes[i], this.buffer, this.position);
              this.position += 2;
            }
            start += charsUsed;
          }
          while (start != index || (flushEncoder && !completed));
        }
        start = index;
      }
      return count;
    }

    internal void Flush()
    {
      // Flush runs once until Reset clears flushed.
      if (this.flushed)
        return;
      // Flushing releases any held output.
      this.holdOutput = false;
      this.FlushPendingChars(true);
      this.FlushBuffer();
      this.WriteQueuedBytes();
      if (this.sink != null)
      {
        // If the sink could not take all queued bytes, completion waits for IBufferReader.Consume
        // to empty the queue.
        if (this.queue.Length == 0)
          this.sink.Complete();
      }
      else
      {
        this.stream.Flush();
      }
      this.flushed = true;
    }

    /// <summary>
    /// Moves queued bytes out unless output is held; a sink gets only what fits in one GetBuffer
    /// call, while a stream gets all of it. Returns whether it tried to write.
    /// </summary>
    private bool WriteQueuedBytes()
    {
      if (this.holdOutput || this.queue.Length == 0)
        return false;
      if (this.sink != null)
      {
        byte[] bytes;
        int offset;
        int available;
        this.sink.GetBuffer(out bytes, out offset, out available);
        int count = this.queue.Read(bytes, offset, available);
        this.sink.Commit(count);
      }
      else
      {
        while (this.queue.Length != 0)
        {
          byte[] bytes;
          int offset;
          int count;
          this.queue.GetReadSegment(out bytes, out offset, out count);
          this.stream.Write(bytes, offset, count);
          this.queue.Discard(count);
          this.flushListener.Refresh();
        }
      }
      return true;
    }

    private void FlushPendingChars(bool flush)
    {
      // With nothing pending, a flushing call still runs once so the encoder state gets flushed,
      // unless that has already happened.
      if (this.pendingCount == 0 && (!flush || this.encoderFlushed))
        return;
      int used = this.EncodeChars(this.pendingChars, 0, this.pendingCount, flush);
      // If fewer chars were used than pending, the first unused one is moved to the front and kept
      // as the only pending char.
      if (used != this.pendingCount)
      {
        this.pendingChars[0] = this.pendingChars[used];
        this.pendingCount = 1;
        return;
      }
      this.pendingCount = 0;
    }

    /// <summary>
    /// Makes buffer point at a window with at least size bytes free.
    /// </summary>
    private void EnsureSpace(int size)
    {
      // Writes go straight into the sink's buffer only when output is not held and nothing is
      // queued ahead.
      if (!this.holdOutput && this.sink != null && this.queue.Length == 0)
      {
        int available;
        this.sink.GetBuffer(out this.buffer, out this.committed, out available);
        this.limit = this.committed + available;
        this.bufferQueued = false;
        if (available >= size)
        {
          this.position = this.committed;
          return;
        }
      }
      // Otherwise the window is a queue segment of at least size bytes.
      this.queue.GetWriteSegment(size, out this.buffer, out this.committed);
      this.limit = this.buffer.Length;
      this.bufferQueued = true;
      this.position = this.committed;
    }

    /// <summary>
    /// Called by the sink to pull data; uncommitted bytes are committed first so they become
    /// readable.
    /// </summary>
    bool IBufferReader.TryGetBuffer(out byte[] bytes, out int offset, out int count)
    {
      if (this.position != this.committed)
        this.FlushBuffer();
      if (this.queue.Length != 0 && !this.holdOutput)
      {
        this.queue.GetReadSegment(out bytes, out offset, out count);
        return true;
      }
      bytes = null;
      offset = 0;
      count = 0;
      return false;
    }

    void IBufferReader.Consume(int count)
    {
      this.queue.Discard(count);
      if (this.queue.Length != 0)
        return;
      // Once the queue empties, position = committed = limit makes the next write call
      // EnsureSpace, which can switch back to the sink's own buffer.
      this.bufferQueued = false;
      this.position = this.committed = this.limit;
      // Completes a Flush that ran while bytes were still queued.
      if (this.flushed)
        this.sink.Complete();
    }

    bool CharBufferSink.CanReset()
    {
      // Output can be reset only while it is held.
      return this.holdOutput;
    }

    void CharBufferSink.Flush()
    {
      this.holdOutput = false;
      this.WriteQueuedBytes();
    }

    void CharBufferSink.Reset()
    {
      // Drops everything written since the last release, along with pending chars and the mode.
      this.flushed = false;
      this.queue.Clear();
      this.pendingCount = 0;
      this.mode = TextEncodingWriter.BufferMode.Idle;
      this.needsSpace = false;
      if (this.sink == null && this.canRewind)
      {
        // Truncates the stream back to where this writer started.
        this.stream.Position = this.startPosition;
        this.stream.SetLength(this.startPosition);
      }
      this.holdOutput = false;
    }

    internal void SetEncoding(System.Text.Encoding encoding)
    {
      // EncodeChars uses encoder without a check, so this must run before any char reaches the
      // encoder branch.
      this.codePages.SelectCodePage(encoding.CodePage);
      this.encoder = encoding.GetEncoder();
    }

    void System.IDisposable.Dispose()
    {
      if (this.queue != null && this.queue is System.IDisposable)
        (this.queue as System.IDisposable).Dispose();
      this.queue = null;
      this.stream = null;
      this.sink = null;
      this.pendingChars = null;
      this.encodedBytes = null;
      this.encoder = null;
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Copies raw bytes into the output, ending any pending char mode first so earlier text stays
    /// in order.
    /// </summary>
    internal void WriteBytes(byte[] bytes, int offset, int count)
    {
      if (count == 0)
        return;
      if (this.mode != TextEncodingWriter.BufferMode.Idle)
      {
        this.FlushPendingChars(true);
        this.mode = TextEncodingWriter.BufferMode.Idle;
      }
      byte last = bytes[offset + count - 1];
      // A write ending in CR or LF resets the column; otherwise the column grows by count.
      this.column = last == 10 || last == 13 ? 0 : this.column + count;
      // When the window is too small, the free part is filled first, then the rest goes into a new
      // window of at least the remaining count.
      if (this.limit - this.position < count)
      {
        int space = this.limit - this.position;
        if (space != 0)
        {
          System.Buffer.BlockCopy((System.Array) bytes, offset, (System.Array) this.buffer, this.position, space);
          this.position += space;
          offset += space;
          count -= space;
        }
        this.FlushBuffer();
        this.EnsureSpace(count);
      }
      System.Buffer.BlockCopy((System.Array) bytes, offset, (System.Array) this.buffer, this.position, count);
      this.position += count;
      this.needsSpace = false;
    }

    /// <summary>
    /// Writes an ASCII string by storing each char's low byte, so chars above 255 would be cut.
    /// </summary>
    internal void WriteText(string text, bool needsSeparator)
    {
      if (this.mode != TextEncodingWriter.BufferMode.Idle)
      {
        this.FlushPendingChars(true);
        this.mode = TextEncodingWriter.BufferMode.Idle;
      }
      int index = 0;
      if (this.limit - this.position < text.Length)
      {
        // Fills the current window, then gets a new one for the rest.
        while (this.position != this.limit)
          this.buffer[this.position++] = (byte) text[index++];
        this.FlushBuffer();
        this.EnsureSpace(text.Length - index);
      }
      while (index < text.Length)
        this.buffer[this.position++] = (byte) text[index++];
      this.column += text.Length;
      // Past column 128 a CRLF replaces the owed separator, if two bytes remain and the text did
      // not just end a line.
      if (this.column > 128 && text[text.Length - 1] != '\n' && this.limit - this.position >= 2 && needsSeparator)
      {
        this.buffer[this.position++] = 13;
        this.buffer[this.position++] = 10;
        this.column = 0;
        needsSeparator = false;
      }
      this.needsSpace = needsSeparator;
    }

    internal void Write(string text)
    {
      this.WriteRange(text, 0, text.Length);
    }

    /// <summary>
    /// Escape-mode text write: chars are added to pendingChars in chunks, and each full buffer is
    /// encoded with no encoder flush before the next chunk.
    /// </summary>
    internal void WriteRange(string text, int offset, int count)
    {
      // Keeps adding to the pending chars if already in this mode and count fits; otherwise
      // pending chars are encoded first, or an owed space is written.
      if (this.mode != TextEncodingWriter.BufferMode.Escape || this.pendingCount > this.pendingChars.Length - count)
      {
        if (this.mode != TextEncodingWriter.BufferMode.Idle)
          this.FlushPendingChars(this.mode != TextEncodingWriter.BufferMode.Text);
        else if (this.needsSpace)
          this.WriteText(" ", false);
        this.mode = TextEncodingWriter.BufferMode.Escape;
      }
      this.column += count;
      while (true)
      {
        int length = System.Math.Min(count, this.pendingChars.Length - this.pendingCount);
        text.CopyTo(offset, this.pendingChars, this.pendingCount, length);
        offset += length;
        count -= length;
        this.pendingCount += length;
        if (count == 0)
          return;
        this.FlushPendingChars(false);
      }
    }

    /// <summary>
    /// Wrap-mode write from a char array; runs of 64 chars or fewer only join pendingChars, longer
    /// ones are encoded straight from the caller's array after pending chars are cleared.
    /// </summary>
    internal void WriteCharRange(char[] chars, int offset, int count)
    {
      if (this.mode != TextEncodingWriter.BufferMode.Wrap || this.pendingCount > this.pendingChars.Length - count)
      {
        if (this.mode != TextEncodingWriter.BufferMode.Idle)
          this.FlushPendingChars(this.mode != TextEncodingWriter.BufferMode.Wrap);
        else if (this.needsSpace)
          this.WriteText(" ", false);
        this.mode = TextEncodingWriter.BufferMode.Wrap;
      }
      this.column += count;
      // The mode check above leaves room for count chars here.
      if (count <= 64)
      {
        System.Buffer.BlockCopy((System.Array) chars, offset * 2, (System.Array) this.pendingChars, this.pendingCount * 2, count * 2);
        this.pendingCount += count;
        return;
      }
      if (this.pendingCount != 0)
      {
        this.FlushPendingChars(false);
        if (this.pendingCount != 0)
        {
          // A char left over from the pending run is joined with the first new char so a split
          // pair is encoded together.
          this.pendingChars[this.pendingCount++] = chars[offset++];
          --count;
          this.FlushPendingChars(false);
        }
      }
      int used = this.EncodeChars(chars, offset, count, false);
      if (used == count)
      {
        this.pendingCount = 0;
        return;
      }
      this.pendingChars[0] = this.pendingChars[offset + used];
      this.pendingCount = 1;
    }

    internal void WriteNumber(string keyword, int value)
    {
      if (this.mode != TextEncodingWriter.BufferMode.Idle)
      {
        this.FlushPendingChars(true);
        this.mode = TextEncodingWriter.BufferMode.Idle;
      }
      // Counts digits of the magnitude; for example, -12 gives digits 2.
      int digits = 0;
      int rest = value;
      do
      {
        ++digits;
      }
      while ((rest /= 10) != 0);
      // Reserves keyword, digits, one byte for a minus sign and two for a CRLF; for keyword length
      // 3 and -12 that is 8 bytes.
      if (this.limit - this.position < keyword.Length + digits + 1 + 2)
      {
        this.FlushBuffer();
        this.EnsureSpace(keyword.Length + digits + 1 + 2);
      }
      for (int index = 0; index < keyword.Length; ++index)
        this.buffer[this.position++] = (byte) keyword[index];
      if (value < 0)
      {
        this.buffer[this.position++] = 45;
        value = -value;
      }
      // Digits are filled right to left from the end of their field.
      this.position += digits;
      int digitPosition = this.position;
      do
      {
        this.buffer[--digitPosition] = (byte) (value % 10 + 48);
      }
      while ((value /= 10) != 0);
      // The +1 counts the sign or the space that later follows the number.
      this.column += keyword.Length + digits + 1;
      if (this.column > 128)
      {
        this.buffer[this.position++] = 13;
        this.buffer[this.position++] = 10;
        this.column = 0;
        this.needsSpace = false;
        return;
      }
      this.needsSpace = true;
    }

    internal void WriteLine(string text)
    {
      this.WriteSpan(text, 0, text.Length);
    }

    /// <summary>
    /// Text-mode write from a char array, handled like WriteCharRange but in Text mode, in which
    /// EncodeChars adds no extra backslash level.
    /// </summary>
    internal void WriteChars(char[] chars, int offset, int count)
    {
      if (this.mode != TextEncodingWriter.BufferMode.Text || this.pendingCount > this.pendingChars.Length - count)
      {
        if (this.mode != TextEncodingWriter.BufferMode.Idle)
          this.FlushPendingChars(this.mode != TextEncodingWriter.BufferMode.Text);
        else if (this.needsSpace)
          this.WriteText(" ", false);
        this.mode = TextEncodingWriter.BufferMode.Text;
      }
      this.column += count;
      if (count <= 64)
      {
        System.Buffer.BlockCopy((System.Array) chars, offset * 2, (System.Array) this.pendingChars, this.pendingCount * 2, count * 2);
        this.pendingCount += count;
        return;
      }
      if (this.pendingCount != 0)
      {
        this.FlushPendingChars(false);
        if (this.pendingCount != 0)
        {
          this.pendingChars[this.pendingCount++] = chars[offset++];
          --count;
          this.FlushPendingChars(false);
        }
      }
      int used = this.EncodeChars(chars, offset, count, false);
      if (used == count)
      {
        this.pendingCount = 0;
        return;
      }
      this.pendingChars[0] = this.pendingChars[offset + used];
      this.pendingCount = 1;
    }

    /// <summary>
    /// Text-mode string write, added to pendingChars in chunks like WriteRange.
    /// </summary>
    internal void WriteSpan(string text, int offset, int count)
    {
      if (this.mode != TextEncodingWriter.BufferMode.Text || this.pendingCount > this.pendingChars.Length - count)
      {
        if (this.mode != TextEncodingWriter.BufferMode.Idle)
          this.FlushPendingChars(this.mode != TextEncodingWriter.BufferMode.Text);
        else if (this.needsSpace)
          this.WriteText(" ", false);
        this.mode = TextEncodingWriter.BufferMode.Text;
      }
      this.column += count;
      while (count != 0)
      {
        int length = System.Math.Min(count, this.pendingChars.Length - this.pendingCount);
        text.CopyTo(offset, this.pendingChars, this.pendingCount, length);
        offset += length;
        count -= length;
        this.pendingCount += length;
        if (count != 0)
          this.FlushPendingChars(false);
      }
    }

    internal bool IsEmpty()
    {
      // A held writer or a stream target reports empty; only a sink target reports its queue
      // state.
      if (this.holdOutput || this.sink == null)
        return true;
      return this.queue.Length == 0;
    }

    internal int Column()
    {
      return this.column;
    }

    internal void SetColumn(int value)
    {
      this.column = value;
    }

    /// <summary>
    /// Text, Escape and Wrap name the mode of the chars in pendingChars; Idle means none are
    /// pending, and only Escape changes how EncodeChars escapes.
    /// </summary>
    private enum BufferMode
    {
      Idle = 0,
      Text = 1,
      Escape = 2,
      Wrap = 3,
    }
  }
