/*
 * Reads a MIME byte stream through a fixed buffer and splits it into header name/value pairs and
 * boundary-delimited content parts. Advance is the only cursor: it moves position and refills the
 * buffer when it runs out. Before each refill it copies the bytes from segmentStart onward into
 * pending, so a segment that spans refills is kept. Readers set segmentStart and clear pending
 * where a segment begins, then join pending with the buffer slice up to position. ReadLine
 * consumes one CR, LF or CRLF and returns its length, which callers subtract to drop trailing line
 * breaks.
 */
using System;
using System.IO;
using System.Text;

internal class MimeStreamReader : System.IDisposable {
    private const byte Tab = 9;
    private const byte LF = 10;
    private const byte CR = 13;
    private const byte Space = 32;
    private const byte Dash = 45;
    private const byte Colon = 58;

    private bool disposed;
    private System.IO.Stream source;
    /// <summary>
    /// Count of valid bytes in buffer; zero means the source is exhausted (IsEndOfStream).
    /// </summary>
    private int bufferLength;
    private byte[] buffer;
    /// <summary>
    /// Starts at -1 so the first Advance lands on index 0.
    /// </summary>
    private int position;
    private System.IO.MemoryStream pending;
    /// <summary>
    /// Buffer index where the segment being collected begins; Advance resets it to 0 on refill.
    /// </summary>
    private int segmentStart;
    private bool fieldComplete;
    private string lineEnding;
    private byte current;

    public MimeStreamReader(System.IO.Stream stream) {
        bufferLength = 102400;
        position = -1;
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanRead) {
            throw new System.NotSupportedException("Stream can not be read");
        }
        // A seekable stream left at its end is rewound so it can be read from the start.
        if (stream.CanSeek && stream.Position == stream.Length) {
            stream.Seek(0, System.IO.SeekOrigin.Begin);
        }
        source = stream;
        if (source.CanSeek) {
            // For seekable streams the buffer is never larger than the whole stream.
            bufferLength = (int)System.Math.Min(source.Length, (long)bufferLength);
        }
        buffer = new byte[bufferLength];
        bufferLength = source.Read(buffer, 0, bufferLength);
        // Loads the first byte, skips a UTF-8 byte order mark, then skips leading whitespace and
        // line breaks.
        Advance();
        SkipByteOrderMark();
        while (current == Space || current == Tab || current == CR || current == LF) {
            Advance();
        }
    }
    public bool IsEndOfStream {
        get {
            return bufferLength == 0;
        }
    }
    public bool IsFieldComplete {
        get {
            return fieldComplete;
        }
    }
    public void SetFieldComplete(bool value) {
        fieldComplete = value;
    }
    public string PendingLineEnding {
        get {
            return lineEnding;
        }
    }
    protected byte CurrentByte {
        get {
            return current;
        }
    }
    public void Dispose() {
        Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Collects bytes up to a line that starts with "--" plus boundary and ends with a line break
    /// or end of stream. trailing counts the line break before the delimiter, the delimiter, its
    /// optional "--" and the following line break, and this count is cut off the result. Example
    /// with boundary "b" and input "abc\r\n--b\r\n": trailing = 2 + 2 + 1 + 2 = 7, so the 10
    /// collected bytes are cut to "abc".
    /// </summary>
    public System.IO.Stream ReadContent(byte[] boundary) {
        if (IsEndOfStream) {
            return null;
        }
        // With no boundary, the rest of the stream is returned as one part.
        if (boundary == null || boundary.Length == 0) {
            return ReadToEnd();
        }
        fieldComplete = false;
        pending = new MemoryStream();
        segmentStart = position;
        int trailing = 0;
        bool atStart = true;
        do {
            if (current == CR || current == LF) {
                trailing = ReadLine();
                if (current == Dash) {
                    Advance();
                    if (current == Dash) {
                        Advance();
                        trailing += 2;
                        bool matched = true;
                        for (int i = 0; i < boundary.Length; i++) {
                            if (current != boundary[i]) {
                                matched = false;
                                break;
                            }
                            Advance();
                        }
                        if (matched) {
                            trailing += boundary.Length;
                            if (current == Dash) {
                                Advance();
                                trailing++;
                                if (current == Dash) {
                                    trailing++;
                                    Advance();
                                    // A closing "--boundary--" sets fieldComplete, but only if the
                                    // line then ends; otherwise it is cleared below.
                                    fieldComplete = true;
                                }
                            }
                            int lineLength = ReadLine();
                            if (lineLength > 0 || IsEndOfStream) {
                                trailing += lineLength;
                                break;
                            }
                        }
                    }
                } else if (atStart && pending.Length + position - segmentStart == trailing) {
                    segmentStart = position;
                    pending = new MemoryStream();
                    atStart = false;
                }
                trailing = 0;
                fieldComplete = false;
            } else {
                Advance();
            }
        } while (bufferLength > 0);
        // Flushes the bytes still in the buffer into pending before the delimiter is cut off.
        if (segmentStart < position) {
            pending.Write(buffer, segmentStart, position - segmentStart);
        }
        if (trailing > 0 && pending.Length >= trailing) {
            pending.SetLength(pending.Length - trailing);
        }
        System.IO.MemoryStream result = pending;
        // Clears pending so later Advance calls do not append to the returned stream.
        pending = null;
        result.Seek(0, System.IO.SeekOrigin.Begin);
        return result;
    }
    /// <summary>
    /// Returns null when no valid header name starts at the cursor.
    /// </summary>
    public MailHeader ReadHeader() {
        fieldComplete = false;
        string contentTypeHeader = ReadHeaderName();
        if (string.IsNullOrEmpty(contentTypeHeader)) {
            return null;
        }
        byte[] header = ReadHeaderValue();
        return new MailHeader(contentTypeHeader, header);
    }
    /// <summary>
    /// Looks past one line break for "--" plus bytes. It returns true only when no dash follows,
    /// and "--bytes--" gives false. In the matching cases it puts the cursor back where it started.
    /// </summary>
    public bool TryMatchBytes(byte[] bytes) {
        int curPos = position;
        ReadLine();
        if (IsEndOfStream) {
            return false;
        }
        if (current == Dash) {
            Advance();
            if (current == Dash) {
                Advance();
                bool matched = true;
                for (int i = 0; i < bytes.Length; i++) {
                    if (current != bytes[i]) {
                        matched = false;
                        break;
                    }
                    Advance();
                }
                if (matched) {
                    if (current != Dash) {
                        position = curPos;
                        if (!IsEndOfStream) {
                            current = buffer[curPos];
                        }
                        return true;
                    }
                    Advance();
                    if (current == Dash) {
                        Advance();
                        position = curPos;
                        if (!IsEndOfStream) {
                            current = buffer[curPos];
                        }
                        return false;
                    }
                }
            }
        }
        if (IsEndOfStream) {
            return false;
        }
        // Steps back one place so Advance reloads current from curPos through the normal path.
        position = curPos - 1;
        Advance();
        return false;
    }
    /// <summary>
    /// Consumes a line break, "--" plus delimiter, an optional closing "--" (setting fieldComplete)
    /// and the next line break.
    /// </summary>
    public void ConsumeDelimiter(byte[] delimiter) {
        ReadLine();
        if (current != Dash) {
            return;
        }
        Advance();
        if (current != Dash) {
            return;
        }
        Advance();
        bool matched = true;
        for (int i = 0; i < delimiter.Length; i++) {
            if (current != delimiter[i]) {
                matched = false;
                break;
            }
            Advance();
        }
        if (matched && current == Dash) {
            Advance();
            if (current == Dash) {
                Advance();
                fieldComplete = true;
            }
        }
        ReadLine();
        // A mismatch throws only while Startup.initialized is true; otherwise it is ignored.
        if (!matched && Startup.initialized) {
            throw new FormatException("Incorrect structure");
        }
    }
    protected virtual void Dispose2(bool disposing) {
        if (!disposed) {
            if (disposing) {
                source.Dispose();
            }
            source = null;
        }
        disposed = true;
    }
    /// <summary>
    /// Returns 0 without moving when not on a line break; otherwise returns 2 for CRLF and 1 for a
    /// lone CR or LF, and lineEnding records the consumed sequence.
    /// </summary>
    protected virtual int ReadLine() {
        if (current != CR && current != LF) {
            return 0;
        }
        int counter;
        if (current == CR) {
            Advance();
            counter = 1;
            lineEnding = "\r";
        } else {
            counter = 0;
            lineEnding = string.Empty;
        }
        if (current == LF) {
            Advance();
            counter++;
            lineEnding += "\n";
        }
        return counter;
    }
    protected virtual void Advance() {
        position++;
        if (position < bufferLength) {
            current = buffer[position];
            return;
        }
        // Saves the unread tail of the current segment before the buffer is overwritten.
        System.IO.MemoryStream memStream = pending;
        if (memStream == null) {
            pending = memStream = new MemoryStream();
        }
        memStream.Write(buffer, segmentStart, bufferLength - segmentStart);
        position = 0;
        segmentStart = 0;
        // A seekable source already at its end is treated as empty without another Read.
        bufferLength = source.CanSeek && source.Position >= source.Length ? 0 : source.Read(buffer, 0, bufferLength);
        if (bufferLength < 1) {
            bufferLength = 0;
            // At end of stream the buffer is released and current becomes 0.
            buffer = null;
            current = 0;
            return;
        }
        current = buffer[0];
    }
    /// <summary>
    /// Drops one leading line break, then copies the buffered rest and reads the source directly.
    /// The loop leaves bufferLength at 0, so the reader reports end of stream afterwards.
    /// </summary>
    private System.IO.Stream ReadToEnd() {
        ReadLine();
        if (IsEndOfStream) {
            return null;
        }
        System.IO.MemoryStream result = new MemoryStream();
        if (position < bufferLength) {
            result.Write(buffer, position, bufferLength - position);
        }
        while (true) {
            bufferLength = source.Read(buffer, 0, bufferLength);
            if (bufferLength < 1) {
                break;
            }
            result.Write(buffer, 0, bufferLength);
        }
        result.Seek(0, System.IO.SeekOrigin.Begin);
        return result;
    }
    private string ReadHeaderName() {
        bool valid = !IsEndOfStream && current >= 33 && current <= 126 && current != Colon;
        // The start byte must be printable ASCII other than a colon. A 255 byte is let through,
        // and so are bytes of 128 or more unless Startup.initialized is set.
        if (!valid && CurrentByte != 255) {
            if (Startup.initialized) {
                return null;
            }
            if (IsEndOfStream || current < 128) {
                return null;
            }
        }
        segmentStart = position;
        pending = null;
        while (!IsEndOfStream) {
            // A control byte, DEL or space restarts the name after it, so "Content Type:" yields
            // "Type".
            if (current <= 31 || current == 127 || current == Space) {
                segmentStart = position + 1;
                pending = null;
            }
            Advance();
            if (current == Colon) {
                break;
            }
        }
        // A name that lies wholly in the buffer is decoded directly; otherwise it is joined with
        // pending.
        if (pending == null) {
            if (position != segmentStart) {
                return Encoding.UTF8.GetString(buffer, segmentStart, position - segmentStart);
            }
            return null;
        }
        if (position > segmentStart) {
            pending.Write(buffer, segmentStart, position - segmentStart);
        }
        byte[] bytes = pending.ToArray();
        pending.Close();
        return Encoding.UTF8.GetString(bytes);
    }
    /// <summary>
    /// Skips the colon, spaces and one tab, then reads up to a line break not followed by space or
    /// tab. Folded lines stay in the value with their breaks, so "a\r\n b\r\nN" yields "a\r\n b".
    /// </summary>
    private byte[] ReadHeaderValue() {
        if (IsEndOfStream) {
            return null;
        }
        if (current == Colon) {
            Advance();
        }
        while (current == Space) {
            Advance();
        }
        if (current == Tab) {
            Advance();
        }
        segmentStart = position;
        pending = null;
        int length = 0;
        while (true) {
            if (current == CR || current == LF) {
                // length keeps the size of the last line break so it can be left out of the value.
                length = ReadLine();
                if (IsEndOfStream || (current != Space && current != Tab)) {
                    break;
                }
                length = 0;
            } else if (IsEndOfStream) {
                break;
            }
            Advance();
        }
        byte[] result;
        if (pending == null) {
            if (position - length >= segmentStart) {
                result = new byte[position - length - segmentStart];
                Buffer.BlockCopy(buffer, segmentStart, result, 0, result.Length);
                return result;
            }
            return new byte[0];
        }
        if (position - length > segmentStart) {
            pending.Write(buffer, segmentStart, position - segmentStart - length);
        } else {
            // When the final line break straddles a refill, part of it is already in pending. For
            // example, CR in pending and LF at index 0 give position 1 and length 2. The one
            // in-buffer byte is subtracted, and the remaining one byte is trimmed from pending.
            length -= position - segmentStart;
            if (length > 0 && pending.Length >= length) {
                pending.SetLength(pending.Length - length);
            }
        }
        result = pending.ToArray();
        pending.Close();
        return result;
    }
    private void SkipByteOrderMark() {
        if (current != 0xEF) {
            return;
        }
        Advance();
        if (current != 0xBB) {
            return;
        }
        Advance();
        if (current != 0xBF) {
            return;
        }
        Advance();
    }
}
