/*
 * Reads a seekable stream one byte per char and adds PDF parsing helpers: token reading,
 * whitespace skipping in both directions, forward and backward keyword search, and reading a
 * number at an offset. Peek holds one char in peekedChar and hasPeeked, and Read hands that char
 * out before touching the stream. Several helpers read the stream or set Position directly. After
 * a Peek, the stream already lies one byte past the held char.
 */
using System;
using System.IO;
using System.Text;

internal partial class PdfStreamReader : TextReader
{
    private Stream stream;

    private string delimiters;

    private int peekedChar;

    private bool hasPeeked;

    public long GetPosition()
    {
        return this.stream.Position;
    }

    public void SetPosition(long position)
    {
        this.stream.Position = position;
    }

    public Stream GetStream()
    {
        return this.stream;
    }

    public PdfStreamReader(Stream input)
    {
        string token = "";
        int range = 6;
        this.delimiters = LanvoDex.Actions.PdfNamedAction.b(token, range);
        if (input == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(token, range));
        }

        this.stream = input;
    }

    /// <summary>
    /// The reader owns the stream. Nulling the field makes a second call skip the dispose step.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }

        base.Dispose(disposing);
    }

    public override void Close()
    {
        this.Dispose(true);
    }

    public override string ReadLine()
    {
        string str = string.Empty;
        int num = this.stream.ReadByte();
        // Bytes map straight to chars without UTF-8 decoding. The terminator is dropped, and at
        // end of stream the text read so far, possibly empty, is returned.
        while (num != -1 && !this.IsLineBreak((char)num))
        {
            str += (char)num;
            num = this.stream.ReadByte();
        }

        // A CR followed by LF is consumed as one break; any other byte after a CR is stepped back
        // over. For example, 'ab\r\ncd' gives 'ab' with the next read at 'c'.
        if (num == 13)
        {
            int next = this.stream.ReadByte();
            if (next != 10 && next != -1)
            {
                this.stream.Position -= 1L;
            }
        }

        return str;
    }

    public override int Read()
    {
        int num;
        if (this.hasPeeked)
        {
            this.TakePeeked(out num);
            return num;
        }

        num = this.stream.ReadByte();
        return num;
    }

    public override int Peek()
    {
        int num;
        if (this.hasPeeked)
        {
            this.TakePeeked(out num);
        }
        else
        {
            this.peekedChar = this.Read();
            num = this.peekedChar;
        }

        // At end of stream peekedChar is -1, so nothing is held and the next call reads the stream
        // again.
        if (this.peekedChar != -1)
        {
            this.hasPeeked = true;
        }

        return num;
    }

    public override int Read(char[] buffer, int index, int count)
    {
        int range = 4;
        if (count < 0)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", range), LanvoDex.Actions.PdfNamedAction.b("", range));
        }

        int num = index;
        if (this.hasPeeked && count > 0)
        {
            buffer[num] = (char)this.peekedChar;
            this.hasPeeked = false;
            count--;
            num++;
        }

        if (count > 0)
        {
            byte[] b = new byte[count];
            // A pending peek fills the first slot, and Stream.Read may return fewer bytes than
            // asked. For example, a peeked 'A', count 3 and 'BC' left gives A, B, C and returns 3.
            count = this.stream.Read(b, 0, count);
            for (int i = 0; i < count; i++)
            {
                buffer[num + i] = (char)b[i];
            }

            num += count;
        }

        return num - index;
    }

    public override int ReadBlock(char[] buffer, int index, int count)
    {
        // Returns the result of one Read call, which can be fewer than count before end of stream.
        return this.Read(buffer, index, count);
    }

    public override string ReadToEnd()
    {
        string str = string.Empty;
        // Only this first Read can take a pending peek; the remaining chars come straight from the
        // stream.
        int num = this.Read();
        while (num != -1)
        {
            str += (char)num;
            num = this.stream.ReadByte();
        }

        return str;
    }

    internal string ReadAllText()
    {
        // Decodes from the current position with StreamReader, so a pending peeked char is not
        // included.
        StreamReader streamReader = new StreamReader(this.stream);
        return streamReader.ReadToEnd();
    }

    internal long ReadNumberAt(long offset)
    {
        // Position is saved and restored around the scan, so callers keep their place. For
        // example, bytes '123 0 R' at offset give 123, and a non-digit first byte gives -1.
        long num1 = this.GetPosition();
        this.stream.Position = offset;
        char ch = (char)this.stream.ReadByte();
        string text = "";
        while (char.IsNumber(ch))
        {
            text = string.Concat(text, ch);
            ch = (char)this.stream.ReadByte();
        }

        this.SetPosition(num1);
        long num = -1L;
        if (text.Length > 0)
        {
            num = long.Parse(text);
        }

        return num;
    }

    public bool IsLineBreak(char value)
    {
        if (value != '\n')
        {
            return value == '\r';
        }

        return true;
    }

    public bool IsSeparator(char value)
    {
        if (char.IsWhiteSpace(value))
        {
            return true;
        }

        return this.IsDelimiter(value);
    }

    public bool IsDelimiter(char value)
    {
        string text = this.delimiters;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == value)
            {
                return true;
            }
        }

        return false;
    }

    public long SearchBackward(string keyword)
    {
        return this.SearchBackward(keyword, keyword);
    }

    /// <summary>
    /// Skips trailing whitespace, then scans backward for a keyword-length window that equals
    /// keyword or contains fragment. On success the position is left at the window start, which is
    /// also returned.
    /// </summary>
    public long SearchBackward(string keyword, string fragment)
    {
        int range = 1;
        this.SkipWhitespaceBackward();
        string str = this.ReadBackward(keyword.Length);
        long num = this.GetPosition() - keyword.Length;
        // ReadBackward leaves the position at the window end, so each pass slides the window back
        // one byte. For example, a stream ending '%%EOF\n' with keyword '%%EOF' matches at once,
        // at length minus 6. Running out of bytes throws PdfDocumentException.
        while (str.CompareTo(keyword) != 0 && str.IndexOf(fragment) < 0)
        {
            if (num < 0L)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range) + keyword + LanvoDex.Actions.PdfNamedAction.b("", range));
            }

            this.SetPosition(this.GetPosition() - 1L);
            str = this.ReadBackward(keyword.Length);
            num = this.GetPosition() - keyword.Length;
        }

        this.SetPosition(num);
        return num;
    }

    /// <summary>
    /// Reads through Read until keyword's first char appears, then checks the bytes that follow. A
    /// match leaves the position at its start and returns that offset, so 'obj' in '1 0 obj' gives
    /// 4. After a failed candidate the scan resumes one byte later. End of stream, or too few bytes
    /// left, throws PdfDocumentException.
    /// </summary>
    public long SearchForward(string keyword)
    {
        int range = 19;
        Encoding instance = Encoding.UTF8;
        byte[] b = new byte[keyword.Length];
        while (true)
        {
            int num1 = this.Read();
            b[0] = (byte)num1;
            if (b[0] == keyword[0])
            {
                long num = this.GetPosition() - 1L;
                int count = this.stream.Read(b, 1, keyword.Length - 1);
                this.SetPosition(num);
                if (count < keyword.Length - 1)
                {
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range));
                }

                if (keyword.CompareTo(instance.GetString(b, 0, b.Length)) == 0)
                {
                    return num;
                }

                this.SetPosition(this.GetPosition() + 1L);
            }
            else if (num1 == -1)
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range));
            }
        }
    }

    /// <summary>
    /// Steps back length bytes and reads them, so the position ends where it began. Fewer than
    /// length bytes before the position throws.
    /// </summary>
    public string ReadBackward(int length)
    {
        int range = 12;
        Encoding instance = Encoding.UTF8;
        byte[] b = new byte[length];
        if (this.GetPosition() < length)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range));
        }

        this.SetPosition(this.GetPosition() - length);
        int num = this.stream.Read(b, 0, length);
        if (num < length)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range));
        }

        return instance.GetString(b, 0, b.Length);
    }

    /// <summary>
    /// Leaves the position just after the last non-whitespace byte before it. For a stream ending
    /// 'F\n\n' read from the end, each whitespace byte read moves back two, and reading 'F' stops
    /// with the position right after it. Position 0 throws.
    /// </summary>
    public void SkipWhitespaceBackward()
    {
        int range = 19;
        if (this.GetPosition() == 0L)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", range));
        }

        this.SetPosition(this.GetPosition() - 1L);
        while (char.IsWhiteSpace((char)this.Read()))
        {
            this.SetPosition(this.GetPosition() - 2L);
        }
    }

    public void SkipWhitespace()
    {
        if (this.GetPosition() == this.stream.Length)
        {
            return;
        }

        int num;
        do
        {
            num = this.Read();
        }
        while (char.IsWhiteSpace((char)num));

        // (char)-1 is not whitespace, so end of stream also ends the loop, and the position is
        // pinned to the length.
        if (num == -1)
        {
            this.SetPosition(this.stream.Length);
            return;
        }

        this.SetPosition(this.GetPosition() - 1L);
    }

    /// <summary>
    /// A delimiter char forms a one-char token; otherwise chars are collected until whitespace, a
    /// delimiter or end of stream, so '  12 0' gives '12'. The stopping char stays held by Peek for
    /// the next read.
    /// </summary>
    public string ReadToken()
    {
        string str = string.Empty;
        this.SkipWhitespace();
        int num = this.Peek();
        if (this.IsDelimiter((char)num))
        {
            this.AppendNext(ref str);
            return str;
        }

        while (num != -1 && !this.IsSeparator((char)num))
        {
            this.AppendNext(ref str);
            num = this.Peek();
        }

        return str;
    }

    public long Seek(long offset, SeekOrigin origin)
    {
        return this.stream.Seek(offset, origin);
    }

    private int AppendNext(ref string text)
    {
        int num = this.Read();
        if (num != -1)
        {
            text += (char)num;
        }

        return num;
    }

    private bool TakePeeked(out int value)
    {
        bool flag = this.hasPeeked;
        if (!this.hasPeeked)
        {
            value = 0;
            return flag;
        }

        this.hasPeeked = false;
        value = this.peekedChar;
        return flag;
    }
}
