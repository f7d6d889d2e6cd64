/*
 * Turns characters into bytes in the current encoding and hands them either to a raw Stream or to
 * a BlockStream that pulls them through the IBufferReader methods. The Write overloads gather
 * characters in a 4096-char buffer, passing them through an ICharEscaper when one is given, and
 * EncodeChars encodes each batch. That batch goes straight into the descriptor's own buffer when
 * possible, otherwise into byteBuffer. While isBuffering is set, CharBufferSink.Reset can throw
 * the output away. Flush finishes the output only once; Reset clears that state so the writer can
 * be used again.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.IO;

/// <summary>
/// Encodes characters into the selected encoding and delivers the bytes either straight to a
/// seekable or plain stream or to a ContentDescriptor that pulls chunks through IBufferReader.
/// While buffering is on, encoded bytes stay in byteBuffer until released.
/// </summary>
internal class EncodingStreamWriter : HtmlEscapingWriter, IBufferReader, CharBufferSink
{
    private SegmentedBuffer2 byteBuffer;
    private RangeLookup charTable;
    private IMessageOwner owner;
    private ContentHolder contentHolder;
    private Stream stream;
    // the converter stream (BlockStream) this writer feeds when it does not write a plain stream; the twin
    // EncodingStreamWriter.cs holds the same field as BlockStream
    private BlockStream descriptor;
    private Encoding encoding;
    private Encoder encoder;
    private char[] charBuffer;
    private int charCount;
    /// <summary>
    /// Index in charBuffer just past the last CR or LF seen while lineBasedFlush is on; line-based
    /// flushing encodes only the characters before it.
    /// </summary>
    private int lineStart;
    /// <summary>
    /// Headroom of 256 characters kept free at the end of charBuffer. The copy fast paths stop
    /// short of it, and runs longer than it skip the buffer.
    /// </summary>
    private int reservedSpace;
    private bool isBuffering;
    /// <summary>
    /// Set only for a buffered raw stream that is seekable and positioned at its end; lets Reset
    /// cut the stream back to startPosition.
    /// </summary>
    private bool canRewind;
    private long startPosition;
    private bool writeBom;
    private bool isUnicode;
    private bool lineBasedFlush;
    private bool isFinished;

    internal EncodingStreamWriter(Stream output, bool isRawStream, bool buffered, Encoding outputEncoding, bool bom, IMessageOwner messageOwner, ContentHolder holder)
    {
        this.byteBuffer = new SegmentedBuffer2();
        this.charTable = new RangeLookup();
        this.owner = messageOwner;
        this.contentHolder = holder;
        if (isRawStream)
        {
            this.stream = output;
            // A stream positioned before its end is not marked rewindable, so its bytes stay in
            // byteBuffer while buffering.
            if (buffered && output.CanSeek && output.Position == output.Length)
            {
                this.canRewind = true;
                this.startPosition = output.Position;
            }
        }
        else
        {
            // The non-raw output is registered with this writer as its reader, so it pulls staged
            // bytes through TryGetBuffer and Consume.
            this.descriptor = (object)output as BlockStream;
            this.descriptor.SetReader(this);
        }
        this.isBuffering = buffered;
        this.charBuffer = new char[4096];
        this.reservedSpace = 256;
        this.writeBom = bom;
        // No encoding is set yet, so ApplyEncoding has no pending characters to encode here.
        this.ApplyEncoding(outputEncoding);
        if (this.owner == null)
            return;
        this.owner.SetParameter(ParameterNames.OutputEncoding, this.encoding);
    }

    internal void ApplyEncoding(Encoding newEncoding)
    {
        if (this.encoding != null)
        {
            // Pending characters are encoded with the old encoder and flush set to true, so its
            // state is closed before the switch.
            this.EncodeChars(this.charBuffer, 0, this.charCount, true);
            this.charCount = 0;
            this.lineStart = 0;
        }
        this.encoding = newEncoding;
        this.encoder = newEncoding.GetEncoder();
        int codePage = newEncoding.CodePage;
        // The listed code pages count as Unicode: line-based flushing is off and charTable uses
        // its 1200 table.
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
                this.lineBasedFlush = false;
                this.isUnicode = true;
                this.charTable.SelectCodePage(1200);
                return;
        }
        this.isUnicode = false;
        this.charTable.SelectCodePage(codePage);
        // The listed code pages turn line-based flushing on; any other code page leaves
        // lineBasedFlush as it was.
        switch (codePage)
        {
            case 50220:
            case 50221:
            case 50222:
            case 50225:
            case 50227:
            case 50229:
            case 52936:
                this.lineBasedFlush = true;
                break;
        }
    }

    protected override void ReleaseResources()
    {
        IDisposable disposable = (object)this.byteBuffer as IDisposable;
        if (disposable != null)
            disposable.Dispose();
        this.byteBuffer = null;
        this.stream = null;
        this.descriptor = null;
        this.charBuffer = null;
        this.encoding = null;
        this.encoder = null;
        this.charTable = null;
        base.ReleaseResources();
    }

    private void EncodeChars(char[] chars, int index, int count, bool flush)
    {
        // Worst-case byte count for count characters, used to decide whether the descriptor's free
        // space is large enough.
        int maxBytes = this.GetMaxByteCount(count);
        byte[] target = null;
        int targetOffset = 0;
        int targetCount = 0;
        bool intoBuffer = true;
        byte[] bytes;
        int offset;
        // Direct encoding into the descriptor happens only when nothing is staged; otherwise new
        // bytes would overtake older staged ones.
        if (!this.isBuffering && this.descriptor != null && this.byteBuffer.Length == 0)
        {
            this.descriptor.GetBuffer(out target, out targetOffset, out targetCount);
            // The descriptor has too little room, so bytes are staged and only the part that fits
            // is copied across below.
            if (targetCount < maxBytes)
            {
                this.byteBuffer.GetWriteBuffer(maxBytes, out bytes, out offset);
            }
            else
            {
                bytes = target;
                offset = targetOffset;
                intoBuffer = false;
            }
        }
        else
        {
            this.byteBuffer.GetWriteBuffer(maxBytes, out bytes, out offset);
        }
        // With flush set to true, the encoder also writes out any state it still holds.
        int written = this.encoder.GetBytes(chars, index, count, bytes, offset, flush);
        if (!intoBuffer)
        {
            this.descriptor.Commit(written);
            return;
        }
        this.byteBuffer.CommitWrite(written);
        if (this.descriptor != null)
        {
            // Staged bytes that do not fit in the descriptor's buffer stay in byteBuffer until it
            // pulls them through TryGetBuffer and Consume.
            if (!this.isBuffering)
            {
                written = this.byteBuffer.Read(target, targetOffset, targetCount);
                this.descriptor.Commit(written);
            }
            return;
        }
        // A buffered raw stream that can be rewound is written to at once, because Reset can
        // truncate it; otherwise bytes wait in byteBuffer.
        if (this.isBuffering && !this.canRewind)
            return;
        // Every staged segment is written in order, and contentHolder is refreshed after each one.
        while (this.byteBuffer.Length != 0)
        {
            int length;
            this.byteBuffer.GetReadBuffer(out bytes, out offset, out length);
            this.stream.Write(bytes, offset, length);
            this.byteBuffer.Skip(length);
            this.contentHolder.Refresh();
        }
    }

    internal override void Flush()
    {
        if (this.isFinished)
            return;
        // Buffering is turned off first so FlushBuffered and EncodeChars actually release the
        // bytes.
        this.isBuffering = false;
        this.FlushBuffered();
        this.EncodeChars(this.charBuffer, 0, this.charCount, true);
        this.charCount = 0;
        this.lineStart = 0;
        if (this.descriptor != null)
        {
            // When bytes remain staged, the descriptor is completed later by Consume once they
            // drain, since isFinished is then set.
            if (this.byteBuffer.Length == 0)
                this.descriptor.Complete();
        }
        else
        {
            this.stream.Flush();
        }
        this.isFinished = true;
    }

    private bool FlushBuffered()
    {
        // Returns false while buffering or when nothing is staged; otherwise it delivers the bytes
        // and returns true.
        if (this.isBuffering || this.byteBuffer.Length == 0)
            return false;
        byte[] bytes;
        int offset;
        int count;
        if (this.descriptor != null)
        {
            // Only one copy into the descriptor's free space is made; the rest is pulled later.
            this.descriptor.GetBuffer(out bytes, out offset, out count);
            int read = this.byteBuffer.Read(bytes, offset, count);
            this.descriptor.Commit(read);
            return true;
        }
        while (this.byteBuffer.Length != 0)
        {
            this.byteBuffer.GetReadBuffer(out bytes, out offset, out count);
            this.stream.Write(bytes, offset, count);
            this.byteBuffer.Skip(count);
            this.contentHolder.Refresh();
        }
        return true;
    }

    private int GetMaxByteCount(int count)
    {
        return this.encoding.GetMaxByteCount(count);
    }

    bool IBufferReader.TryGetBuffer(out byte[] bytes, out int offset, out int count)
    {
        // Staged bytes are hidden while buffering so Reset can still throw them away.
        if (this.byteBuffer.Length != 0 && !this.isBuffering)
        {
            this.byteBuffer.GetReadBuffer(out bytes, out offset, out count);
            return true;
        }
        bytes = null;
        offset = 0;
        count = 0;
        return false;
    }

    void IBufferReader.Consume(int count)
    {
        this.byteBuffer.Skip(count);
        // Completes the descriptor once Flush has run and the last staged byte has been taken.
        if (this.byteBuffer.Length == 0 && this.isFinished)
            this.descriptor.Complete();
    }

    bool CharBufferSink.CanReset()
    {
        return this.isBuffering;
    }

    void CharBufferSink.Flush()
    {
        this.isBuffering = false;
        this.FlushBuffered();
    }

    void CharBufferSink.Reset()
    {
        // Clears all pending characters, encoder state and staged bytes so output starts over.
        this.isFinished = false;
        this.charCount = 0;
        this.lineStart = 0;
        this.encoder.Reset();
        this.byteBuffer.Clear();
        // Removes the bytes written to the raw stream since construction by cutting it back to
        // startPosition.
        if (this.descriptor == null && this.canRewind)
        {
            this.stream.Position = this.startPosition;
            this.stream.SetLength(this.startPosition);
        }
        this.isBuffering = false;
    }

    internal override void Write(string text)
    {
        if (text.Length == 0)
            return;
        // Example: with charCount 3800 and a 100-char string, 3900 exceeds 4096 - 256 = 3840, so
        // the string takes the three-argument Write path.
        if (this.lineBasedFlush || this.charCount + text.Length > this.charBuffer.Length - this.reservedSpace)
        {
            this.Write(text, 0, text.Length);
            return;
        }
        // Strings longer than 4 characters are copied in one call; shorter ones are copied one
        // char at a time.
        if (text.Length > 4)
        {
            text.CopyTo(0, this.charBuffer, this.charCount, text.Length);
            this.charCount += text.Length;
            return;
        }
        for (int i = 0; i < text.Length; ++i)
            this.charBuffer[this.charCount++] = text[i];
    }

    internal override void Write(char[] chars, int index, int count, ICharEscaper escaper)
    {
        // The inline copy is used only for runs under 16 characters with no escaper and no
        // line-based flushing that fit under the headroom limit.
        if (escaper != null || this.lineBasedFlush || this.charCount + count > this.charBuffer.Length - this.reservedSpace || count >= 16)
        {
            this.WriteCharsEscaped(chars, index, count, escaper);
            return;
        }
        for (int i = 0; i < count; ++i)
            this.charBuffer[this.charCount++] = chars[index + i];
    }

    internal void WriteCharsEscaped(char[] chars, int index, int count, ICharEscaper escaper)
    {
        if (escaper == null && !this.lineBasedFlush)
        {
            // A run longer than reservedSpace is encoded straight from the caller's array, after
            // any buffered characters so order is kept.
            if (count > this.reservedSpace)
            {
                if (this.charCount != 0)
                {
                    this.EncodeChars(this.charBuffer, 0, this.charCount, false);
                    this.charCount = 0;
                    this.lineStart = 0;
                }
                this.EncodeChars(chars, index, count, false);
                return;
            }
            if (this.charCount + count > this.charBuffer.Length)
            {
                this.EncodeChars(this.charBuffer, 0, this.charCount, false);
                this.charCount = 0;
                this.lineStart = 0;
            }
            // Offsets are doubled because BlockCopy counts bytes and a char is 2 bytes. The copy
            // always fits, since the buffer is encoded and emptied first when it lacks room for
            // count characters.
            Buffer.BlockCopy(chars, index * 2, this.charBuffer, this.charCount * 2, count * 2);
            this.charCount += count;
            // Example: 3800 buffered plus 100 copied gives 3900, above 3840, so the whole buffer
            // is encoded and emptied.
            if (this.charCount > this.charBuffer.Length - this.reservedSpace)
            {
                this.EncodeChars(this.charBuffer, 0, this.charCount, false);
                this.charCount = 0;
                this.lineStart = 0;
            }
            return;
        }
        byte mask = 0;
        byte[] table = null;
        uint tableLength = 0U;
        bool escapeNonAscii = false;
        if (escaper != null)
        {
            // The table is indexed by character code; a character is escaped when its entry shares
            // a bit with mask.
            table = escaper.GetCharTable(out mask);
            if (table != null)
                tableLength = (uint)table.Length;
            escapeNonAscii = escaper.EscapesNonAscii();
        }
        while (count != 0)
        {
            if (this.charCount != this.charBuffer.Length)
            {
                char ch = chars[index];
                bool escape = false;
                if (escaper != null)
                {
                    // A character is escaped by the table flag, or for non-Unicode pages when it
                    // is a control or non-ASCII character that charTable.CanEncodeChar accepts, or
                    // by the escaper's own non-ASCII test.
                    escape = ch < tableLength && (table[ch] & mask) != 0
                        || !this.isUnicode && (ch >= '\u007F' || ch < ' ') && this.charTable.CanEncodeChar(ch)
                        || escapeNonAscii && ch >= '\u007F' && escaper.ShouldEscape(ch);
                }
                if (escape)
                {
                    // If TryEscape returns false, index and count stay the same, so the buffer is
                    // flushed below and the same character is tried again.
                    if (escaper.TryEscape(ch, this.charBuffer, ref this.charCount, this.charBuffer.Length))
                    {
                        --count;
                        ++index;
                        continue;
                    }
                }
                else
                {
                    this.charBuffer[this.charCount++] = ch;
                    --count;
                    ++index;
                    if (!this.lineBasedFlush)
                        continue;
                    if (ch == '\n' || ch == '\r')
                    {
                        this.lineStart = this.charCount;
                        continue;
                    }
                    // The loop keeps copying until the last line break is within 256 characters of
                    // the buffer end.
                    if (this.lineStart <= this.charBuffer.Length - 256)
                        continue;
                }
            }
            // Example: with lineStart 3900 > 4096 - 256, the first 3900 characters are encoded and
            // the unfinished line is moved to the buffer start.
            if (this.lineBasedFlush && (this.lineStart > this.charBuffer.Length - 256 || this.charCount > this.charBuffer.Length - 32 && this.lineStart != 0))
            {
                this.EncodeChars(this.charBuffer, 0, this.lineStart, false);
                this.charCount -= this.lineStart;
                if (this.charCount != 0)
                    Buffer.BlockCopy(this.charBuffer, this.lineStart * 2, this.charBuffer, 0, this.charCount * 2);
            }
            else if (this.charCount > this.charBuffer.Length - Math.Max(this.reservedSpace, 32))
            {
                this.EncodeChars(this.charBuffer, 0, this.charCount, false);
                this.charCount = 0;
            }
            // Any characters kept now start at index 0, so no line break is recorded in the buffer
            // any more.
            this.lineStart = 0;
        }
    }

    internal override bool IsActive
    {
        get
        {
            // A writer feeding a descriptor reports active only while buffering or after the
            // descriptor has pulled every staged byte.
            if (this.isBuffering || this.descriptor == null)
                return true;
            return this.byteBuffer.Length == 0;
        }
    }

    internal bool WriteBom
    {
        get
        {
            return this.writeBom;
        }
    }

    internal Encoding Encoding
    {
        get
        {
            return this.encoding;
        }
        set
        {
            // Only the same instance is skipped; an equal but different Encoding object still goes
            // through ApplyEncoding.
            if ((object)this.encoding == (object)value)
                return;
            this.ApplyEncoding(value);
            if (this.owner == null)
                return;
            this.owner.SetParameter(ParameterNames.OutputEncoding, this.encoding);
        }
    }
}
