/*
 * Buffers the characters a markup writer produces, encodes them with the current Encoding, and
 * sends the bytes either straight to a Stream or into a BlockStream that pulls them through the
 * IBufferReader methods. Characters collect in a 4096-char buffer until EncodeAndWrite encodes
 * them. That method stages the bytes in a ChunkedBuffer unless the channel's own write buffer has
 * room for the worst case. While isActive is set, bytes stay staged; FlushBuffer and
 * IFlushable.Flush clear the flag and drain them, and IFlushable.Reset discards them. ConvertChars
 * applies ITextScanner escaping and, for shift-style code pages, encodes only up to the last line
 * break.
 */
using System;
using System.IO;
using System.Text;

internal class EncodingStreamWriter : MarkupWriterBase, IBufferReader,
  IFlushable
{
  /// <summary>
  /// Encoded bytes waiting for the stream or the channel; they stay here while isActive is set.
  /// </summary>
  private ChunkedBuffer byteBuffer;
  private CodePageRegistry codePageRegistry;
  private Encoder encoder;
  private Encoding encoding;
  private bool isUnicode;
  private bool flushOnWrite;
  private bool flushRequested;
  private char[] charBuffer;
  private int charCount;
  /// <summary>
  /// For shift-style encodings, the number of buffered chars up to and including the last line
  /// break seen; ConvertChars encodes only this prefix and moves the tail down.
  /// </summary>
  private int retainedCount;
  private bool isShiftEncoding;
  /// <summary>
  /// Headroom at the end of charBuffer: the fast append paths only add chars while the total stays
  /// at or below 4096 - 256 = 3840.
  /// </summary>
  private int bufferReserve;
  private IRefreshable flushListener;
  private BlockStream byteChannel;
  private Stream baseStream;
  private bool isActive;
  /// <summary>
  /// Set only in direct mode when the writer starts active on a seekable stream positioned at its
  /// end; Reset then truncates the stream back to startPosition.
  /// </summary>
  private bool canRewind;
  private long startPosition;
  private IWriter encodingNotifier;

  internal EncodingStreamWriter(Stream stream, bool writeDirectly, bool active,
    Encoding textEncoding, bool autoFlush, IWriter notifier, IRefreshable listener) :
    base()
  {
    this.byteBuffer = new ChunkedBuffer();
    this.codePageRegistry = new CodePageRegistry();
    this.encodingNotifier = notifier;
    this.flushListener = listener;
    // In channel mode the stream is cast to BlockStream and this writer registers as its reader,
    // so the channel can pull staged bytes.
    if (!writeDirectly)
    {
      this.byteChannel = stream as BlockStream;
      this.byteChannel.AttachReader((IBufferReader) this);
    }
    else
    {
      this.baseStream = stream;
      if (active && stream.CanSeek && stream.Position == stream.Length)
      {
        this.canRewind = true;
        this.startPosition = stream.Position;
      }
    }
    this.isActive = active;
    this.charBuffer = new char[4096];
    this.bufferReserve = 256;
    this.flushOnWrite = autoFlush;
    // encoding is still null here, so ApplyEncoding has no pending characters to encode before the
    // notifier hears the first encoding.
    this.ApplyEncoding(textEncoding);
    if (this.encodingNotifier != null)
      this.encodingNotifier.Notify(ExportFormat.Encoding, this.encoding);
  }

  internal void ApplyEncoding(Encoding value)
  {
    // Pending chars are encoded with the old encoder and flush=true before it is replaced, so they
    // keep the old encoding.
    if (this.encoding != null)
    {
      this.EncodeAndWrite(this.charBuffer, 0, this.charCount, true);
      this.charCount = 0;
      this.retainedCount = 0;
    }
    this.encoding = value;
    this.encoder = value.GetEncoder();
    int codePage = value.CodePage;
    // These code pages are handled as Unicode: the registry is set to 1200 and ConvertChars skips
    // the registry's per-character escape check.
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
        this.isShiftEncoding = false;
        this.isUnicode = true;
        this.codePageRegistry.SetCodePage(1200);
        return;
    }
    this.isUnicode = false;
    this.codePageRegistry.SetCodePage(codePage);
    // These code pages set isShiftEncoding, which turns off the fast append paths in WriteString
    // and EncodeChars and enables line-break retention in ConvertChars.
    switch (codePage)
    {
      case 50220:
      case 50221:
      case 50222:
      case 50225:
      case 50227:
      case 50229:
      case 52936:
        this.isShiftEncoding = true;
        break;
    }
  }

  /// <summary>
  /// Disposes the ChunkedBuffer if it is disposable and drops every buffer, stream and encoder
  /// reference before the base flush.
  /// </summary>
  protected override void Flush()
  {
    IDisposable disposable = this.byteBuffer as IDisposable;
    if (disposable != null)
      disposable.Dispose();
    this.byteBuffer = null;
    this.baseStream = null;
    this.byteChannel = null;
    this.charBuffer = null;
    this.encoding = null;
    this.encoder = null;
    this.codePageRegistry = null;
    base.Flush();
  }

  /// <summary>
  /// Sizes the target with GetMaxByteCount. Bytes are encoded straight into the channel's write
  /// buffer only when the writer is inactive, is in channel mode, has nothing staged, and the
  /// channel offers at least maxBytes; if maxBytes is 300 and the channel offers 200, the bytes are
  /// staged.
  /// </summary>
  private void EncodeAndWrite(char[] chars, int index, int count, bool flush)
  {
    int maxBytes = this.GetMaxByteCount(count);
    byte[] channelBuffer = null;
    int channelOffset = 0;
    int channelCount = 0;
    bool useBuffer = true;
    byte[] target;
    int targetOffset;
    if (!this.isActive && this.byteChannel != null && this.byteBuffer.Length == 0)
    {
      this.byteChannel.GetWriteBuffer(out channelBuffer, out channelOffset, out channelCount);
      if (channelCount < maxBytes)
      {
        this.byteBuffer.GetWriteBuffer(maxBytes, out target, out targetOffset);
      }
      else
      {
        target = channelBuffer;
        targetOffset = channelOffset;
        useBuffer = false;
      }
    }
    else
    {
      this.byteBuffer.GetWriteBuffer(maxBytes, out target, out targetOffset);
    }
    int written = this.encoder.GetBytes(chars, index, count, target, targetOffset, flush);
    if (!useBuffer)
    {
      this.byteChannel.Commit(written);
      return;
    }
    this.byteBuffer.MarkWritten(written);
    if (this.byteChannel != null)
    {
      // While active, channel-mode bytes stay staged until a flush.
      if (this.isActive)
        return;
      written = this.byteBuffer.Read(channelBuffer, channelOffset, channelCount);
      this.byteChannel.Commit(written);
      return;
    }
    // Direct mode keeps bytes staged only when active without rewind; otherwise every staged chunk
    // is written now and flushListener is refreshed after each one.
    if (this.isActive && !this.canRewind)
      return;
    while (this.byteBuffer.Length != 0)
    {
      byte[] data;
      int offset;
      int length;
      this.byteBuffer.GetReadBuffer(out data, out offset, out length);
      this.baseStream.Write(data, offset, length);
      this.byteBuffer.Discard(length);
      this.flushListener.Refresh();
    }
  }

  internal override void FlushBuffer()
  {
    // Runs once until Reset clears flushRequested.
    if (this.flushRequested)
      return;
    this.isActive = false;
    this.DrainBuffer();
    // Remaining chars are encoded with flush=true so the encoder emits any final state.
    this.EncodeAndWrite(this.charBuffer, 0, this.charCount, true);
    this.charCount = 0;
    this.retainedCount = 0;
    if (this.byteChannel != null)
    {
      // The channel is completed here only if nothing is left staged; otherwise Consume completes
      // it once the reader empties the buffer.
      if (this.byteBuffer.Length == 0)
        this.byteChannel.Complete();
    }
    else
    {
      this.baseStream.Flush();
    }
    this.flushRequested = true;
  }

  private bool DrainBuffer()
  {
    // Returns false while active or when nothing is staged. In channel mode it moves only one
    // channel buffer's worth, leaving any rest for TryGetReadBuffer; in stream mode it writes
    // every chunk.
    if (this.isActive || this.byteBuffer.Length == 0)
      return false;
    if (this.byteChannel != null)
    {
      byte[] channelBuffer;
      int channelOffset;
      int channelCount;
      this.byteChannel.GetWriteBuffer(out channelBuffer, out channelOffset, out channelCount);
      int read = this.byteBuffer.Read(channelBuffer, channelOffset, channelCount);
      this.byteChannel.Commit(read);
      return true;
    }
    while (this.byteBuffer.Length != 0)
    {
      byte[] data;
      int offset;
      int length;
      this.byteBuffer.GetReadBuffer(out data, out offset, out length);
      this.baseStream.Write(data, offset, length);
      this.byteBuffer.Discard(length);
      this.flushListener.Refresh();
    }
    return true;
  }

  private int GetMaxByteCount(int charCount)
  {
    return this.encoding.GetMaxByteCount(charCount);
  }

  bool IBufferReader.TryGetReadBuffer(out byte[] buffer,
    out int offset, out int count)
  {
    // Staged bytes are exposed to the channel's reader only when the writer is not active.
    if (this.byteBuffer.Length != 0 && !this.isActive)
    {
      this.byteBuffer.GetReadBuffer(out buffer, out offset, out count);
      return true;
    }
    buffer = null;
    offset = 0;
    count = 0;
    return false;
  }

  void IBufferReader.Consume(int count)
  {
    this.byteBuffer.Discard(count);
    // This completes the channel that FlushBuffer left open, as soon as the last staged byte is
    // consumed.
    if (this.byteBuffer.Length == 0 && this.flushRequested)
      this.byteChannel.Complete();
  }

  bool IFlushable.IsActive()
  {
    return this.isActive;
  }

  void IFlushable.Flush()
  {
    this.isActive = false;
    this.DrainBuffer();
  }

  /// <summary>
  /// Drops pending chars, staged bytes and encoder state; in rewindable direct mode it also
  /// truncates the stream to startPosition.
  /// </summary>
  void IFlushable.Reset()
  {
    this.flushRequested = false;
    this.charCount = 0;
    this.retainedCount = 0;
    this.encoder.Reset();
    this.byteBuffer.Clear();
    if (this.byteChannel == null && this.canRewind)
    {
      this.baseStream.Position = this.startPosition;
      this.baseStream.SetLength(this.startPosition);
    }
    this.isActive = false;
  }

  internal override void WriteString(string text)
  {
    if (text.Length == 0)
      return;
    // Shift-style encodings, or text that would push the buffer past 3840 chars, go to the base
    // WriteChars instead of the fast append.
    if (this.isShiftEncoding || this.charCount + text.Length > this.charBuffer.Length - this.bufferReserve)
    {
      this.WriteChars(text, 0, text.Length);
      return;
    }
    // Strings longer than 4 chars are block-copied; shorter ones are copied char by char.
    if (text.Length > 4)
    {
      text.CopyTo(0, this.charBuffer, this.charCount, text.Length);
      this.charCount += text.Length;
      return;
    }
    for (int i = 0; i < text.Length; i++)
      this.charBuffer[this.charCount++] = text[i];
  }

  internal override void EncodeChars(char[] chars,
    int index, int count, ITextScanner scanner)
  {
    if (scanner == null && !this.isShiftEncoding
        && this.charCount + count <= this.charBuffer.Length - this.bufferReserve)
    {
      // Runs of 1 to 15 chars are copied inline by their binary parts; for example, 13 copies 8,
      // then 4, then 1. Longer runs, a scanner, or no room fall through to ConvertChars.
      if (count == 1)
      {
        this.charBuffer[this.charCount++] = chars[index];
        return;
      }
      if (count < 16)
      {
        if ((count & 8) != 0)
        {
          for (int i = 0; i < 8; i++)
            this.charBuffer[this.charCount + i] = chars[index + i];
          this.charCount += 8;
          index += 8;
        }
        if ((count & 4) != 0)
        {
          for (int i = 0; i < 4; i++)
            this.charBuffer[this.charCount + i] = chars[index + i];
          this.charCount += 4;
          index += 4;
        }
        if ((count & 2) != 0)
        {
          this.charBuffer[this.charCount] = chars[index];
          this.charBuffer[this.charCount + 1] = chars[index + 1];
          this.charCount += 2;
          index += 2;
        }
        if ((count & 1) != 0)
          this.charBuffer[this.charCount++] = chars[index];
        return;
      }
    }
    this.ConvertChars(chars, index, count, scanner);
  }

  internal void ConvertChars(
    char[] chars,
    int index,
    int count,
    ITextScanner scanner)
  {
    if (scanner == null && !this.isShiftEncoding)
    {
      // Runs up to 256 chars are appended, encoding the buffer first if they would overflow 4096
      // and again afterwards once it passes 3840.
      if (count <= this.bufferReserve)
      {
        if (this.charCount + count > this.charBuffer.Length)
        {
          this.EncodeAndWrite(this.charBuffer, 0, this.charCount, false);
          this.charCount = 0;
          this.retainedCount = 0;
        }
        // Buffer.BlockCopy takes byte offsets, so char positions and counts are doubled.
        Buffer.BlockCopy(chars, index * 2, this.charBuffer, this.charCount * 2, count * 2);
        this.charCount += count;
        if (this.charCount > this.charBuffer.Length - this.bufferReserve)
        {
          this.EncodeAndWrite(this.charBuffer, 0, this.charCount, false);
          this.charCount = 0;
          this.retainedCount = 0;
        }
        return;
      }
      // For a longer run, pending chars are encoded first so output order holds, and then the
      // caller's array is encoded directly.
      if (this.charCount != 0)
      {
        this.EncodeAndWrite(this.charBuffer, 0, this.charCount, false);
        this.charCount = 0;
        this.retainedCount = 0;
      }
      this.EncodeAndWrite(chars, index, count, false);
      return;
    }
    // The scanner path checks each char in turn: the flag table (only when the char code is within
    // it), then the registry for non-Unicode encodings on control chars or chars of 127 or above,
    // then IsSpecial when extended checks are on.
    byte flagMask = 0;
    byte[] flagTable = null;
    uint tableLength = 0U;
    bool checkExtended = false;
    if (scanner != null)
    {
      flagTable = scanner.GetCharFlags(out flagMask);
      if (flagTable != null)
        tableLength = (uint) flagTable.Length;
      checkExtended = scanner.ChecksExtended();
    }
    while (count != 0)
    {
      if (this.charCount != this.charBuffer.Length)
      {
        char ch = chars[index];
        bool escape = false;
        if (scanner != null)
        {
          if (ch < tableLength && (flagTable[ch] & flagMask) != 0)
            escape = true;
          else if (!this.isUnicode && (ch >= 127 || ch < ' ') && this.codePageRegistry.NeedsEscape(ch))
            escape = true;
          else if (checkExtended && ch >= 127 && scanner.IsSpecial(ch))
            escape = true;
        }
        if (!escape)
        {
          this.charBuffer[this.charCount++] = ch;
          count--;
          index++;
          if (!this.isShiftEncoding)
            continue;
          // A line break moves retainedCount to the buffer end; other chars fall through to the
          // flush step only once retainedCount passes 3840.
          if (ch == '\n' || ch == '\r')
          {
            this.retainedCount = this.charCount;
            continue;
          }
          if (this.retainedCount <= this.charBuffer.Length - 256)
            continue;
        }
        else if (scanner.TryWriteEscaped(ch, this.charBuffer, ref this.charCount, this.charBuffer.Length))
        {
          count--;
          index++;
          continue;
        }
      }
      // Encodes only the retained prefix and shifts the tail to the front. For example, with
      // charCount 4070 and retainedCount 4000, 4000 chars are encoded, 70 are moved down, and
      // charCount becomes 70.
      if (this.isShiftEncoding && (this.retainedCount > this.charBuffer.Length - 256
          || (this.charCount > this.charBuffer.Length - 32 && this.retainedCount != 0)))
      {
        this.EncodeAndWrite(this.charBuffer, 0, this.retainedCount, false);
        this.charCount -= this.retainedCount;
        if (this.charCount != 0)
          Buffer.BlockCopy(this.charBuffer, this.retainedCount * 2, this.charBuffer, 0, this.charCount * 2);
      }
      else if (this.charCount > this.charBuffer.Length - Math.Max(this.bufferReserve, 32))
      {
        this.EncodeAndWrite(this.charBuffer, 0, this.charCount, false);
        this.charCount = 0;
      }
      // retainedCount is cleared after every check, so a later prefix flush needs a new line
      // break.
      this.retainedCount = 0;
    }
  }

  internal override bool IsEmpty
  {
    get
    {
      // Reports empty while active, and always in direct mode; only an inactive channel-mode
      // writer looks at the staged bytes.
      if (this.isActive || this.byteChannel == null)
        return true;
      return this.byteBuffer.Length == 0;
    }
  }

  internal bool AutoFlush
  {
    get { return this.flushOnWrite; }
  }

  internal Encoding Encoding
  {
    get { return this.encoding; }
    set
    {
      // Assigning the same instance does nothing; a new encoding first encodes pending chars and
      // then notifies the listener.
      if (this.encoding == value)
        return;
      this.ApplyEncoding(value);
      if (this.encodingNotifier != null)
        this.encodingNotifier.Notify(ExportFormat.Encoding, this.encoding);
    }
  }
}
