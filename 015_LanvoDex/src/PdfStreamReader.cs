/// <summary>
/// Reads a seekable byte stream as text for PDF parsing, turning each byte into the char with the
/// same value; ReadFixedString, FindKeywordForward and ReadAllText decode bytes instead. A
/// one-character lookahead in peekedChar and hasPeeked is shared by Read, Peek, the buffer Read and
/// ReadToken. The position-based helpers move only the underlying stream and leave any pending
/// peeked value in place. FindKeywordBefore uses ReadFixedString and SkipWhitespace to scan
/// backwards, FindKeywordForward scans ahead, and ReadToken splits on whitespace and the characters
/// in delimiters. The reader owns the stream and disposes it.
/// </summary>
internal class PdfStreamReader : System.IO.TextReader
{
    private System.IO.Stream stream;

    /// <summary>
    /// Characters IsContentChar matches; set once in the constructor and used by ReadToken to form
    /// or end a token.
    /// </summary>
    private string delimiters;

    private int peekedChar;

    /// <summary>
    /// True while peekedChar holds a byte that Peek took from the stream and no read has consumed
    /// yet.
    /// </summary>
    private bool hasPeeked;

    public long GetStreamPosition()
    {
        return stream.Position;
    }

    public void SetStreamPosition(long position)
    {
        stream.Position = position;
    }

    /// <summary>
    /// 获取流Stream
    /// </summary>
    public System.IO.Stream BaseStream
    {
        get
        {
            return stream;
        }
    }

    public PdfStreamReader(System.IO.Stream baseStream)
    {
        int key = 18;
        delimiters = LanvoDex.Actions.PdfNamedAction.b("", key);
        if (baseStream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        stream = baseStream;
    }

    protected override void Dispose(bool disposing)
    {
        // Disposing the reader disposes the stream. Nulling the field makes a second Dispose do
        // nothing, and any later read fails on the null field.
        if (stream != null)
        {
            stream.Dispose();
            stream = null;
        }
        base.Dispose(disposing);
    }

    public override void Close()
    {
        Dispose(true);
    }

    public override string ReadLine()
    {
        // Reads raw bytes without the peek buffer and stops at CR, LF or end of stream. At end of
        // stream it returns an empty string, not null.
        string line = string.Empty;
        int value = stream.ReadByte();
        while (value != -1 && !IsLineBreak((char)value))
        {
            line = line.Insert(line.Length, ((char)value).ToString());
            value = stream.ReadByte();
        }
        // A CR followed by LF counts as one break; any other following byte is stepped back over,
        // which needs a seekable stream. Both "ab\rcd" and "ab\r\ncd" return "ab" and leave the
        // stream at 'c'.
        if (value == 13)
        {
            int next = stream.ReadByte();
            if (next != 10 && next != -1)
            {
                stream.Position -= 1L;
            }
        }
        return line;
    }

    public override int Read()
    {
        int value;
        // A pending peeked value is returned and cleared first, so a Read after a Peek yields the
        // same value.
        if (hasPeeked)
        {
            TryTakePeeked(out value);
        }
        else
        {
            value = stream.ReadByte();
        }
        return value;
    }

    public override int Peek()
    {
        int value;
        // With nothing pending, Read fetches a value and it becomes pending. With a value pending,
        // TryTakePeeked clears the flag and the code below sets it again, so repeated Peeks return
        // one value without reading.
        if (!hasPeeked)
        {
            peekedChar = Read();
            value = peekedChar;
        }
        else
        {
            TryTakePeeked(out value);
        }
        // End of stream (-1) is never kept pending, so a Read after a Peek of -1 reads the stream
        // again.
        if (peekedChar != -1)
        {
            hasPeeked = true;
        }
        return value;
    }

    public override int Read(char[] buffer, int index, int count)
    {
        if (count < 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        int position = index;
        // A negative count has already thrown. Any pending value goes first: with index 2, count 5
        // and one value pending, buffer[2] gets it and up to 4 bytes follow from a single
        // stream.Read. The result can therefore be below 5 before end of stream.
        if (hasPeeked && count > 0)
        {
            buffer[position] = (char)peekedChar;
            hasPeeked = false;
            count--;
            position++;
        }
        if (count > 0)
        {
            byte[] bytes = new byte[count];
            count = stream.Read(bytes, 0, count);
            for (int i = 0; i < count; i++)
            {
                buffer[position + i] = (char)bytes[i];
            }
            position += count;
        }
        return position - index;
    }

    /// <summary>
    /// Uses the same single pass as Read, so it too can return fewer than count before the end.
    /// </summary>
    public override int ReadBlock(char[] buffer, int index, int count)
    {
        return Read(buffer, index, count);
    }

    public override string ReadToEnd()
    {
        string text = string.Empty;
        // Only this first value can come from the peek buffer; the rest are raw bytes.
        int value = Read();
        while (value != -1)
        {
            text = text.Insert(text.Length, ((char)value).ToString());
            value = stream.ReadByte();
        }
        return text;
    }

    internal string ReadAllText()
    {
        // Decodes from the current position using StreamReader's default UTF-8 handling and
        // ignores the peek buffer. The StreamReader is not disposed, so the stream stays open.
        System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
        return streamReader.ReadToEnd();
    }

    internal long ReadIntegerAt(long position)
    {
        long savedPosition = GetStreamPosition();
        stream.Position = position;
        char current = (char)stream.ReadByte();
        string digits = "";
        while (char.IsNumber(current))
        {
            digits = string.Concat(digits, current);
            current = (char)stream.ReadByte();
        }
        SetStreamPosition(savedPosition);
        long result = -1L;
        if (digits.Length > 0)
        {
            result = long.Parse(digits);
        }
        return result;
    }

    public bool IsLineBreak(char value)
    {
        if (value == '\n')
        {
            return true;
        }
        return value == '\r';
    }

    public bool IsSeparatorChar(char value)
    {
        // True for whitespace or any character in delimiters; ReadToken ends a token on these.
        if (!char.IsWhiteSpace(value))
        {
            return IsContentChar(value);
        }
        return true;
    }

    public bool IsContentChar(char value)
    {
        string chars = delimiters;
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == value)
            {
                return true;
            }
        }
        return false;
    }

    public long FindLastKeyword(string keyword)
    {
        return FindKeywordBefore(keyword, keyword);
    }

    /// <summary>
    /// SkipWhitespace leaves the stream just after the last non-whitespace byte, and the
    /// keyword.Length bytes ending there form the first window. The window slides back one byte per
    /// try until it equals keyword or contains marker; the stream is then left at the window start,
    /// which is returned. For text ending "trailer\n", searching "trailer" matches on the first
    /// window.
    /// </summary>
    public long FindKeywordBefore(string keyword, string marker)
    {
        SkipWhitespace();
        string text = ReadFixedString(keyword.Length);
        long position = GetStreamPosition() - keyword.Length;
        while (text.CompareTo(keyword) != 0 && text.IndexOf(marker) < 0)
        {
            if (position < 0L)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 3) + keyword + LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            // ReadFixedString leaves the stream at the window's end, so stepping back one moves
            // the window one byte earlier. Once the window would start before byte 0,
            // ReadFixedString throws.
            SetStreamPosition(GetStreamPosition() - 1L);
            text = ReadFixedString(keyword.Length);
            position = GetStreamPosition() - keyword.Length;
        }
        SetStreamPosition(position);
        return position;
    }

    /// <summary>
    /// Reads forward to a byte equal to keyword[0], then reads the rest of the window and compares
    /// it as UTF-8 text. A match returns its start and leaves the stream there. Searching "xobj"
    /// for "obj" skips 'x' and returns 1. End of stream before a full match throws
    /// PdfDocumentException.
    /// </summary>
    public long FindKeywordForward(string keyword)
    {
        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        byte[] bytes = new byte[keyword.Length];
        while (true)
        {
            int value = Read();
            bytes[0] = (byte)value;
            if (bytes[0] != keyword[0])
            {
                if (value == -1)
                {
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
                }
                continue;
            }
            long start = GetStreamPosition() - 1L;
            int count = stream.Read(bytes, 1, keyword.Length - 1);
            SetStreamPosition(start);
            if (count < keyword.Length - 1)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
            if (keyword.CompareTo(encoding.GetString(bytes, 0, bytes.Length)) == 0)
            {
                return start;
            }
            // Resuming at start + 1 still finds a keyword that overlaps the failed candidate.
            SetStreamPosition(GetStreamPosition() + 1L);
        }
    }

    /// <summary>
    /// Returns the length bytes ending at the current position, decoded as UTF-8, and leaves the
    /// stream at that position. It throws when fewer than length bytes precede it.
    /// </summary>
    public string ReadFixedString(int length)
    {
        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        byte[] bytes = new byte[length];
        if (GetStreamPosition() < length)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        SetStreamPosition(GetStreamPosition() - length);
        int count = stream.Read(bytes, 0, length);
        if (count < length)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        return encoding.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Walks backwards: each whitespace byte read moves the stream back two, one for the read and
    /// one to reach the previous byte. It ends just after the last non-whitespace byte, and at
    /// position 0 it throws instead.
    /// </summary>
    public void SkipWhitespace()
    {
        if (GetStreamPosition() == 0L)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        SetStreamPosition(GetStreamPosition() - 1L);
        while (char.IsWhiteSpace((char)Read()))
        {
            SetStreamPosition(GetStreamPosition() - 2L);
        }
    }

    /// <summary>
    /// Skips whitespace forward and leaves the stream on the first non-whitespace byte, or at
    /// Length if only whitespace remains. At end of stream, -1 as a char is not whitespace, so the
    /// loop stops.
    /// </summary>
    public void MoveToEnd()
    {
        if (GetStreamPosition() == stream.Length)
        {
            return;
        }
        int value;
        do
        {
            value = Read();
        }
        while (char.IsWhiteSpace((char)value));
        if (value != -1)
        {
            SetStreamPosition(GetStreamPosition() - 1L);
        }
        else
        {
            SetStreamPosition(stream.Length);
        }
    }

    /// <summary>
    /// After the whitespace skip, a delimiter forms a one-character token. Otherwise characters are
    /// collected until end of stream, whitespace or a delimiter, and that ending character stays
    /// pending in the peek buffer. For "ab" followed by a space, with neither letter in delimiters,
    /// the token is "ab".
    /// </summary>
    public string ReadToken()
    {
        string token = string.Empty;
        MoveToEnd();
        int value = Peek();
        if (IsContentChar((char)value))
        {
            AppendNextChar(ref token);
            return token;
        }
        while (value != -1 && !IsSeparatorChar((char)value))
        {
            AppendNextChar(ref token);
            value = Peek();
        }
        return token;
    }

    /// <summary>
    /// Moves only the underlying stream; a pending peeked value is kept.
    /// </summary>
    public long SeekBase(long offset, System.IO.SeekOrigin origin)
    {
        return stream.Seek(offset, origin);
    }

    private int AppendNextChar(ref string text)
    {
        int value = Read();
        if (value != -1)
        {
            text = text.Insert(text.Length, ((char)value).ToString());
        }
        return value;
    }

    /// <summary>
    /// Returns whether a value was pending and clears it; value is 0 when nothing was pending.
    /// </summary>
    private bool TryTakePeeked(out int value)
    {
        bool hadPeeked = hasPeeked;
        if (hasPeeked)
        {
            hasPeeked = false;
            value = peekedChar;
        }
        else
        {
            value = 0;
        }
        return hadPeeked;
    }
}
