/*
 * Parses a MIME stream one byte at a time: ReadPart returns header fields, MatchBoundary and
 * ReadBoundaryLine check and consume "--boundary" lines, and ReadBody collects a body up to the
 * next boundary. All of them share one read buffer with a cursor (bufferOffset, CurrentChar) that
 * AdvanceByte moves and refills. A value that crosses a refill is kept by AdvanceByte appending
 * the part from segmentStart to the end of the buffer into memoryStream. Readers therefore set
 * segmentStart and clear memoryStream when a value starts, and join both parts when it ends. The
 * reader disposes the stream it was given.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads MIME headers and boundary-delimited bodies from a stream.
/// </summary>
internal class MultipartReader : IDisposable
{
    /// <summary>
    /// Mark of stream disposed.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// Underlying stream.
    /// </summary>
    private Stream stream = null;
    /// <summary>
    /// Buffer size.
    /// </summary>
    private int bufferSize = 100 * 1024;
    /// <summary>
    /// Buffer.
    /// </summary>
    private byte[] buffer = null;
    /// <summary>
    /// Position of the current byte in the buffer.
    /// </summary>
    private int bufferOffset = -1;
    /// <summary>
    /// Data of the current segment taken from earlier buffers.
    /// </summary>
    private MemoryStream memoryStream = null;
    /// <summary>
    /// Start of the current segment in the buffer.
    /// </summary>
    private int segmentStart = 0;
    /// <summary>
    /// Set when a closing boundary has been read.
    /// </summary>
    private bool bLineEnd = false;
    /// <summary>
    /// The last line break that was read.
    /// </summary>
    private string lineEndValue = null;
    /// <summary>
    /// Current character.
    /// </summary>
    private byte CurrentChar;

    //---------------------------------------------------

    #region Public

    /// <summary>
    /// Constructs a new reader.
    /// </summary>
    /// <exception cref="ArgumentNullException">Input stream is null.</exception>
    public MultipartReader(Stream inputStream)
    {
        if (inputStream == null)
        {
            throw new ArgumentNullException("stream");
        }
        if (!inputStream.CanRead)
        {
            throw new NotSupportedException("Stream can not be read");
        }

        // A stream that is already at its end is rewound, so a just-written stream can be parsed.
        // Reading Position and Length requires a seekable stream.
        if (inputStream.Position == inputStream.Length)
        {
            inputStream.Seek(0, SeekOrigin.Begin);
        }

        this.stream = inputStream;
        // The buffer is the stream length capped at 100 KB, so a 300-byte stream gets a 300-byte
        // buffer. bufferSize then becomes the count that Read actually returned.
        this.bufferSize = (int)Math.Min(stream.Length, bufferSize);
        this.buffer = new byte[bufferSize];
        this.bufferSize = stream.Read(buffer, 0, bufferSize);

        // bufferOffset starts at -1, so this first advance loads byte 0 into CurrentChar.
        AdvanceByte();

        // Some mail clients and servers write a UTF-8 BOM; skip those bytes if they exist.
        Check_UTF8_BOM();

        // Leading blank lines and whitespace are skipped, so the first header or boundary byte is
        // current.
        while (CurrentChar == (byte)' ' || CurrentChar == (byte)'\t' || CurrentChar == (byte)'\r' || CurrentChar == (byte)'\n')
        {
            AdvanceByte();
        }
    }


    /// <summary>
    /// Gets if stream end is reached.
    /// </summary>
    public bool EndOfStream
    {
        // bufferSize becomes 0 only when AdvanceByte finds the stream exhausted (it also nulls the
        // buffer) or when SendBufferToStream has drained it.
        get { return bufferSize == 0; }
    }

    /// <summary>
    /// True after ReadBody or ReadBoundaryLine consumed a closing boundary ("--boundary--").
    /// ReadPart clears it.
    /// </summary>
    public bool LineEnded
    {
        get { return this.bLineEnd; }
    }

    public void SetLineEnded(bool isLineEnd)
    {
        this.bLineEnd = isLineEnd;
    }

    /// <summary>
    /// The last break consumed by SkipNewLines: "\r\n", "\r" or "\n". It is null until the first
    /// break is seen.
    /// </summary>
    public string NewLine
    {
        get { return this.lineEndValue; }
    }

    protected byte CurrentByte
    {
        get { return this.CurrentChar; }
    }

    /// <summary>
    /// Closes stream.
    /// </summary>
    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Reads a body up to the line that starts the given boundary.
    /// Without a boundary the remaining data is returned.
    /// </summary>
    /// <param name="boundary">Boundary bytes, without the leading dashes.</param>
    public Stream ReadBody(byte[] boundary)
    {
        if (EndOfStream)
        {
            return null;
        }
        // Without a boundary the rest of the stream is returned as one stream, and the reader is
        // at its end afterwards.
        if (boundary == null || boundary.Length == 0)
        {
            return SendBufferToStream();
        }

        bLineEnd = false;
        // A fresh memoryStream receives any body bytes that AdvanceByte flushes on refill.
        // tailLength counts the trailing line break and boundary line, which are cut off at the
        // end.
        memoryStream = new MemoryStream();
        segmentStart = bufferOffset;
        int tailLength = 0;
        bool atStart = true;

        while (bufferSize > 0)
        {
            // Only a line break can be followed by a boundary, so every other byte is simply body
            // data.
            if (CurrentChar != (byte)'\r' && CurrentChar != (byte)'\n')
            {
                AdvanceByte();
                continue;
            }

            tailLength = SkipNewLines();
            if (CurrentChar == (byte)'-')
            {
                AdvanceByte();
                if (CurrentChar == (byte)'-')
                {
                    AdvanceByte();
                    tailLength += 2;
                    bool matched = true;
                    for (int i = 0; i < boundary.Length; i++)
                    {
                        if (CurrentChar != boundary[i])
                        {
                            matched = false;
                            break;
                        }
                        AdvanceByte();
                    }

                    if (matched)
                    {
                        tailLength += boundary.Length;
                        // A "--" after the boundary marks the closing delimiter and sets bLineEnd.
                        if (CurrentChar == (byte)'-')
                        {
                            AdvanceByte();
                            tailLength++;
                            if (CurrentChar == (byte)'-')
                            {
                                tailLength++;
                                AdvanceByte();
                                bLineEnd = true;
                            }
                        }

                        // The boundary counts only when a line break or the end of stream follows
                        // it. "--Bx" with boundary "B" stays body text, and tailLength and
                        // bLineEnd are reset for the next line.
                        int trailing = SkipNewLines();
                        if (trailing > 0 || EndOfStream)
                        {
                            tailLength += trailing;
                            break;
                        }
                    }
                }
            }
            else if (atStart && memoryStream.Length + bufferOffset - segmentStart == tailLength)
            {
                segmentStart = bufferOffset;
                memoryStream = new MemoryStream();
                atStart = false;
            }

            tailLength = 0;
            bLineEnd = false;
        }

        if (segmentStart < bufferOffset)
        {
            // Bytes still in the current buffer are appended after whatever earlier refills
            // flushed.
            memoryStream.Write(buffer, segmentStart, bufferOffset - segmentStart);
        }
        // Example: with boundary "B" and data "abc\r\n--B\r\n", tailLength is 2+2+1+2 = 7, so the
        // 10 collected bytes are cut to "abc".
        if (tailLength > 0 && memoryStream.Length >= tailLength)
        {
            memoryStream.SetLength(memoryStream.Length - tailLength);
        }

        MemoryStream result = memoryStream;
        // The field is cleared so later refills do not append into the returned stream.
        memoryStream = null;
        result.Seek(0, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Reads one header field. Returns null when there is no further header.
    /// </summary>
    public MimePart ReadPart()
    {
        bLineEnd = false;
        string name = ReadHeaderName();
        // Null means the current byte cannot start a header name, typically the blank line or
        // boundary after the headers.
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        byte[] value = ReadHeaderValue();
        return new MimePart(name, value);
    }

    /// <summary>
    /// Checks whether the next line starts the given boundary, without consuming it.
    /// Returns false for a closing boundary.
    /// </summary>
    public bool MatchBoundary(byte[] boundary)
    {
        // The starting offset is saved so the position can be rewound and the boundary line left
        // for ReadBoundaryLine.
        int savedOffset = bufferOffset;
        SkipNewLines();
        if (EndOfStream)
        {
            return false;
        }

        if (CurrentChar == (byte)'-')
        {
            AdvanceByte();
            if (CurrentChar == (byte)'-')
            {
                AdvanceByte();
                bool matched = true;
                for (int i = 0; i < boundary.Length; i++)
                {
                    if (CurrentChar != boundary[i])
                    {
                        matched = false;
                        break;
                    }
                    AdvanceByte();
                }

                if (matched)
                {
                    if (CurrentChar != (byte)'-')
                    {
                        // An opening boundary matched: the cursor is rewound to the saved offset
                        // and CurrentChar is reloaded from it.
                        bufferOffset = savedOffset;
                        if (!EndOfStream)
                        {
                            CurrentChar = buffer[savedOffset];
                        }
                        return true;
                    }
                    AdvanceByte();
                    if (CurrentChar == (byte)'-')
                    {
                        AdvanceByte();
                        bufferOffset = savedOffset;
                        if (!EndOfStream)
                        {
                            CurrentChar = buffer[savedOffset];
                        }
                        return false;
                    }
                }
            }
        }

        // At end of stream false is returned without rewinding.
        if (EndOfStream)
        {
            return false;
        }
        // Setting one before the saved offset and advancing reloads CurrentChar from that byte.
        bufferOffset = savedOffset - 1;
        AdvanceByte();
        return false;
    }

    /// <summary>
    /// Reads a boundary line and the line break after it.
    /// </summary>
    /// <exception cref="FormatException">The line does not hold the boundary.</exception>
    public void ReadBoundaryLine(byte[] boundary)
    {
        SkipNewLines();
        // A line that does not start with "--" returns after only its leading line break is
        // consumed, without an exception.
        if (CurrentChar != (byte)'-')
        {
            return;
        }
        AdvanceByte();
        if (CurrentChar != (byte)'-')
        {
            return;
        }
        AdvanceByte();

        bool matched = true;
        for (int i = 0; i < boundary.Length; i++)
        {
            if (CurrentChar != boundary[i])
            {
                matched = false;
                break;
            }
            AdvanceByte();
        }

        // A closing boundary ("--boundary--") sets bLineEnd, which is how callers learn the
        // multipart section ended.
        if (matched && CurrentChar == (byte)'-')
        {
            AdvanceByte();
            if (CurrentChar == (byte)'-')
            {
                AdvanceByte();
                bLineEnd = true;
            }
        }

        SkipNewLines();
        // The exception is raised only when Bootstrap.IsReady is set. The bytes already compared
        // stay consumed either way.
        if (!matched && Bootstrap.IsReady)
        {
            throw new FormatException("Incorrect structure");
        }
    }

    #endregion

    #region Protected

    /// <summary>
    /// Disposes stream.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        // The disposed flag makes repeated calls no-ops. Because the reader disposes the stream,
        // callers must not use that stream afterwards.
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        stream = null;
        disposed = true;
    }

    /// <summary>
    /// Skips one CR and one LF at the current position. Returns the count of skipped bytes.
    /// </summary>
    protected virtual int SkipNewLines()
    {
        // Exactly one break is consumed: "\r\n" gives 2, a lone "\r" or "\n" gives 1, and "\n\r"
        // consumes only the "\n". lineEndValue is left unchanged when 0 is returned.
        if (CurrentChar != (byte)'\r' && CurrentChar != (byte)'\n')
        {
            return 0;
        }

        int count = 0;
        this.lineEndValue = string.Empty;
        if (CurrentChar == (byte)'\r')
        {
            AdvanceByte();
            count = 1;
            this.lineEndValue = "\r";
        }
        if (CurrentChar == (byte)'\n')
        {
            AdvanceByte();
            count++;
            this.lineEndValue += "\n";
        }
        return count;
    }

    /// <summary>
    /// Moves to the next byte, refilling the buffer when it is used up.
    /// </summary>
    protected virtual void AdvanceByte()
    {
        bufferOffset++;
        if (bufferOffset < bufferSize)
        {
            CurrentChar = buffer[bufferOffset];
            return;
        }

        // Before the buffer is overwritten, the segment from segmentStart to its end is saved.
        // This is how values spanning refills survive, and why readers null memoryStream at a
        // segment start.
        if (memoryStream == null)
        {
            memoryStream = new MemoryStream();
        }
        memoryStream.Write(buffer, segmentStart, bufferSize - segmentStart);
        bufferOffset = 0;
        segmentStart = 0;

        // At the end of the stream bufferSize becomes 0 (EndOfStream), the buffer is dropped and
        // CurrentChar reads as 0.
        if (stream.Position >= stream.Length)
        {
            bufferSize = 0;
            buffer = null;
            CurrentChar = 0;
            return;
        }

        // bufferSize takes the count actually read, and later refills request at most that many
        // bytes.
        bufferSize = stream.Read(buffer, 0, bufferSize);
        CurrentChar = buffer[0];
    }
    #endregion

    #region private
    /// <summary>
    /// Detect and skip UTF-8 Byte Order Mark (BOM).
    /// </summary>
    private void Check_UTF8_BOM()
    {
        #region UTF-8 BOM is EF BB BF

        // The UTF-8 byte order mark is EF BB BF. Each matching byte is advanced over before the
        // next one is compared.
        if (CurrentChar != 0xEF)
        {
            return;
        }
        AdvanceByte();
        if (CurrentChar != 0xBB)
        {
            return;
        }
        AdvanceByte();
        if (CurrentChar != 0xBF)
        {
            return;
        }
        AdvanceByte();
        #endregion
    }

    private Stream SendBufferToStream()
    {
        // One leading line break is skipped. The rest of the current buffer is copied, then the
        // stream is read until Read returns 0, which leaves bufferSize at 0.
        SkipNewLines();
        if (EndOfStream)
        {
            return null;
        }

        MemoryStream result = new MemoryStream();
        if (bufferOffset < bufferSize)
        {
            result.Write(buffer, bufferOffset, bufferSize - bufferOffset);
        }

        while (true)
        {
            bufferSize = stream.Read(buffer, 0, bufferSize);
            if (bufferSize < 1)
            {
                break;
            }
            result.Write(buffer, 0, bufferSize);
        }

        result.Seek(0, SeekOrigin.Begin);
        return result;
    }

    private string ReadHeaderName()
    {
        // A name must start with printable ASCII (33–126) other than ':'.
        bool valid = !EndOfStream && CurrentChar >= 33 && CurrentChar <= 126 && CurrentChar != (byte)':';
        // Other bytes end the headers, except byte 255, or bytes of 128 and above when
        // Bootstrap.IsReady is false and the stream has not ended.
        if (!valid && CurrentByte != 255)
        {
            if (Bootstrap.IsReady || EndOfStream || CurrentChar < 128)
            {
                return null;
            }
        }

        segmentStart = bufferOffset;
        memoryStream = null;
        while (!EndOfStream)
        {
            // Control bytes, DEL and spaces restart the name after them, so "X Y:" yields "Y".
            if (CurrentChar <= 31 || CurrentChar == 127 || CurrentChar == (byte)' ')
            {
                segmentStart = bufferOffset + 1;
                memoryStream = null;
            }
            AdvanceByte();
            if (CurrentChar == (byte)':')
            {
                break;
            }
        }

        // A null memoryStream means no refill happened, so the name is decoded straight from the
        // buffer. Otherwise the flushed part is joined with the rest.
        if (memoryStream == null)
        {
            if (bufferOffset != segmentStart)
            {
                return Encoding.UTF8.GetString(buffer, segmentStart, bufferOffset - segmentStart);
            }
            return null;
        }

        if (bufferOffset > segmentStart)
        {
            memoryStream.Write(buffer, segmentStart, bufferOffset - segmentStart);
        }
        byte[] bytes = memoryStream.ToArray();
        memoryStream.Close();
        return Encoding.UTF8.GetString(bytes);
    }

    private byte[] ReadHeaderValue()
    {
        if (EndOfStream)
        {
            return null;
        }
        // The colon, any spaces and then at most one tab are skipped before the value starts.
        if (CurrentChar == (byte)':')
        {
            AdvanceByte();
        }
        while (CurrentChar == (byte)' ')
        {
            AdvanceByte();
        }
        if (CurrentChar == (byte)'\t')
        {
            AdvanceByte();
        }

        segmentStart = bufferOffset;
        memoryStream = null;
        int newLineLength = 0;
        while (true)
        {
            // A break followed by space or tab is a folded line and stays in the value. For "a\r\n
            // b\r\nX" the value is "a\r\n b", and X is left current as the next header.
            if (CurrentChar == (byte)'\r' || CurrentChar == (byte)'\n')
            {
                newLineLength = SkipNewLines();
                if (EndOfStream)
                {
                    break;
                }
                if (CurrentChar != (byte)' ' && CurrentChar != (byte)'\t')
                {
                    break;
                }
                newLineLength = 0;
            }
            if (EndOfStream)
            {
                break;
            }
            AdvanceByte();
        }

        if (memoryStream == null)
        {
            // The final line break is excluded by subtracting newLineLength. An empty or negative
            // span gives an empty array.
            if (bufferOffset - newLineLength >= segmentStart)
            {
                byte[] value = new byte[bufferOffset - newLineLength - segmentStart];
                System.Buffer.BlockCopy(buffer, segmentStart, value, 0, value.Length);
                return value;
            }
            return new byte[0];
        }

        if (bufferOffset - newLineLength > segmentStart)
        {
            memoryStream.Write(buffer, segmentStart, bufferOffset - segmentStart - newLineLength);
        }
        else
        {
            // The break was split by a refill. If "\r" ended the old buffer and "\n" is at index
            // 0, bufferOffset is 1 and newLineLength becomes 2-1 = 1, so one byte (the "\r") is
            // trimmed from memoryStream.
            newLineLength -= bufferOffset - segmentStart;
            if (newLineLength > 0 && memoryStream.Length >= newLineLength)
            {
                memoryStream.SetLength(memoryStream.Length - newLineLength);
            }
        }

        byte[] bytes = memoryStream.ToArray();
        memoryStream.Close();
        return bytes;
    }
    #endregion
}
