/// <summary>
/// Reads a seekable byte stream as text, widening each byte to one char. A one-character peek
/// buffer (peekedChar and hasPeeked) is consumed by Read, Read(char[], ...) and the first step of
/// ReadToEnd before they touch the stream. Helpers beyond TextReader work on absolute positions:
/// ReadFixedString and BackUpOverWhitespace look backward from the position, LocateKeyword searches
/// backward with them, LocateLastMatch and SkipWhitespace scan forward, and ReadToken splits on
/// whitespace and the delimiter string. Seeking leaves the peek buffer as it is, so a char peeked
/// before a seek is still returned by the next Read.
/// </summary>
internal class PdfStreamReader : System.IO.TextReader
  {
    private System.IO.Stream stream;
    private string delimiters;
    private int peekedChar;
    private bool hasPeeked;

    [System.Runtime.CompilerServices.SpecialName]
    public long GetStreamPosition()
    {
      return this.stream.Position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStreamPosition(long position)
    {
      this.stream.Position = position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.IO.Stream GetBaseStream()
    {
      return this.stream;
    }

    public PdfStreamReader(System.IO.Stream stream)
    {
      // MatchPatternChar tests characters against this string; it is set before the null check,
      // which throws ArgumentNullException for a null stream.
      this.delimiters = LanvoDex.Actions.PdfNamedAction.b("", 7);
      if (stream == null)
        throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
      this.stream = stream;
    }

    protected override void Dispose(bool disposing)
    {
      // The stream is disposed once and then nulled, so a second Dispose skips it; later reads
      // fail with NullReferenceException.
      if (this.stream != null)
      {
        this.stream.Dispose();
        this.stream = (System.IO.Stream) null;
      }
      base.Dispose(disposing);
    }

    public override void Close()
    {
      this.Dispose(true);
    }

    /// <summary>
    /// Reads bytes straight from the stream, bypassing the peek buffer, and returns the empty
    /// string both for an empty line and at end of stream, never null.
    /// </summary>
    public override string ReadLine()
    {
      string empty = string.Empty;
      int ch = this.stream.ReadByte();
      while (ch != -1)
      {
        if (this.IsLineBreak((char) ch))
        {
          // A CR followed by LF consumes both bytes; a lone CR steps back one byte so the next
          // line starts there. For "ab\r\ncd" and for "ab\rcd" the result is "ab", with the
          // position left on 'c'.
          if ((char) ch != '\r' || this.stream.ReadByte() == 10)
            break;
          this.stream.Position -= 1L;
          break;
        }
        empty = empty.Insert(empty.Length, ((char) ch).ToString());
        ch = this.stream.ReadByte();
      }
      return empty;
    }

    public override int Peek()
    {
      if (this.hasPeeked)
        return this.peekedChar;
      // Peeking consumes a char through Read and caches it; end of stream is not cached, so the
      // next Peek tries the stream again.
      this.peekedChar = this.Read();
      if (this.peekedChar != -1)
        this.hasPeeked = true;
      return this.peekedChar;
    }

    public override int Read()
    {
      int ch;
      if (this.TryTakePeekedChar(out ch))
        return ch;
      return this.stream.ReadByte();
    }

    public override int Read(char[] buffer, int index, int count)
    {
      int num1 = index;
      if (count < 0)
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
      // The buffered peeked char fills the first slot. Example: with 'A' peeked, count 4 and three
      // bytes left, the result is 4, 'A' plus three widened bytes.
      if (count > 0 && this.hasPeeked)
      {
        buffer[num1] = (char) this.peekedChar;
        this.hasPeeked = false;
        --count;
        ++num1;
      }
      if (count <= 0)
        return num1 - index;
      byte[] numArray = new byte[count];
      int num2 = this.stream.Read(numArray, 0, count);
      for (int i = 0; i < num2; ++i)
      {
        // Each byte becomes the char with the same code, so 0xE9 becomes U+00E9; no multi-byte
        // decoding happens here.
        char ch = (char) numArray[i];
        buffer[num1 + i] = ch;
      }
      num1 += num2;
      return num1 - index;
    }

    public override int ReadBlock(char[] buffer, int index, int count)
    {
      // Makes a single Read call, so it can return fewer chars than requested before the stream
      // ends.
      return this.Read(buffer, index, count);
    }

    public override string ReadToEnd()
    {
      string empty = string.Empty;
      // Only the first char goes through Read and the peek buffer; the rest come from the stream
      // directly.
      for (int ch = this.Read(); ch != -1; ch = this.stream.ReadByte())
        empty = empty.Insert(empty.Length, ((char) ch).ToString());
      return empty;
    }

    internal string ReadAllText()
    {
      // Decodes from the current stream position with StreamReader's default UTF-8 handling and
      // ignores the peek buffer.
      return new System.IO.StreamReader(this.stream).ReadToEnd();
    }

    /// <summary>
    /// Parses the run of digits at offset without moving the caller's position: it saves the
    /// position, seeks, reads while char.IsNumber holds, and then restores the position. For "123 0
    /// obj" at offset it returns 123; no digits gives -1.
    /// </summary>
    internal long ParseNumberAt(long offset)
    {
      long newPos = this.GetStreamPosition();
      this.stream.Position = offset;
      // At end of stream, ReadByte's -1 casts to U+FFFF, which is not a number, so the loop stops.
      char ch1 = (char) this.stream.ReadByte();
      string str = "";
      while (char.IsNumber(ch1))
      {
        str = str + (object) ch1;
        ch1 = (char) this.stream.ReadByte();
      }
      this.SetStreamPosition(newPos);
      if (str.Length <= 0)
        return -1;
      return long.Parse(str);
    }

    public bool IsLineBreak(char ch)
    {
      if (ch != '\n')
        return ch == '\r';
      return true;
    }

    public bool IsSpaceOrMatch(char ch)
    {
      if (!char.IsWhiteSpace(ch))
        return this.MatchPatternChar(ch);
      return true;
    }

    public bool MatchPatternChar(char ch)
    {
      string delimiters = this.delimiters;
      int index = 0;
      while (index < delimiters.Length)
      {
        char delimiter = delimiters[index];
        if ((int) delimiter == (int) ch)
          return true;
        ++index;
      }
      return false;
    }

    public long FindStringPosition(string keyword)
    {
      // Passing the keyword as the stop marker means only a match, or an exception, ends the
      // search.
      return this.LocateKeyword(keyword, keyword);
    }

    /// <summary>
    /// Searches backward for keyword, starting from the last non-whitespace byte before the
    /// position. Each pass reads the keyword-length window that ends at the position and then steps
    /// back one byte. It stops on an exact match or on a window that contains stopMarker, and seeks
    /// to and returns that window's start. Example: with "%%EOF\n" at the end and the position
    /// after it, "%%EOF" matches on the first window.
    /// </summary>
    public long LocateKeyword(string keyword, string stopMarker)
    {
      this.BackUpOverWhitespace();
      string str = this.ReadFixedString(keyword.Length);
      long num = this.GetStreamPosition() - (long) keyword.Length;
      while (str.CompareTo(keyword) != 0)
      {
        if (str.IndexOf(stopMarker) >= 0)
          break;
        if (num < 0L)
          throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 14) + keyword + LanvoDex.Actions.PdfNamedAction.b("", 14));
        this.SetStreamPosition(this.GetStreamPosition() - 1L);
        str = this.ReadFixedString(keyword.Length);
        num = this.GetStreamPosition() - (long) keyword.Length;
      }
      this.SetStreamPosition(num);
      return num;
    }

    /// <summary>
    /// Scans forward from the current position. When a byte equals keyword's first char, it reads
    /// the rest, returns to the candidate start and compares the UTF-8 text. A match returns that
    /// start with the position left there, and a miss resumes one byte later. Example: "obj" in
    /// "oxobj" is tried at 0 ("oxo") and then found at 2.
    /// </summary>
    public long LocateLastMatch(string keyword)
    {
      System.Text.Encoding utF8 = System.Text.Encoding.UTF8;
      byte[] bytes = new byte[keyword.Length];
      while (true)
      {
        int ch = this.Read();
        bytes[0] = (byte) ch;
        if (bytes[0] == keyword[0])
        {
          long pos = this.GetStreamPosition() - 1L;
          int count = this.stream.Read(bytes, 1, keyword.Length - 1);
          this.SetStreamPosition(pos);
          // Too few bytes after a candidate, or reaching end of stream, throws
          // PdfDocumentException.
          if (count < keyword.Length - 1)
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
          if (keyword.CompareTo(utF8.GetString(bytes, 0, bytes.Length)) == 0)
            return pos;
          this.SetStreamPosition(this.GetStreamPosition() + 1L);
        }
        else if (ch == -1)
          throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
      }
    }

    /// <summary>
    /// Reads the length bytes that end at the current position, so the position ends where it
    /// started: at 10 with length 4 it reads bytes 6 to 9 and stays at 10. Fewer than length bytes
    /// before the position throws.
    /// </summary>
    public string ReadFixedString(int length)
    {
      System.Text.Encoding utF8 = System.Text.Encoding.UTF8;
      byte[] numArray = new byte[length];
      if (this.GetStreamPosition() < (long) length)
        throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
      this.SetStreamPosition(this.GetStreamPosition() - (long) length);
      int num = this.stream.Read(numArray, 0, length);
      if (num < length)
        throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
      return utF8.GetString(numArray, 0, numArray.Length);
    }

    /// <summary>
    /// Leaves the position just after the nearest non-whitespace byte before it. With "obj  \n" and
    /// the position at 6, it reads back over '\n' and two spaces and stops at 3, after 'j'. Each
    /// whitespace read steps back two bytes: one to undo the read and one to move on.
    /// </summary>
    public void BackUpOverWhitespace()
    {
      if (this.GetStreamPosition() == 0L)
        throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
      this.SetStreamPosition(this.GetStreamPosition() - 1L);
      while (char.IsWhiteSpace((char) this.Read()))
        this.SetStreamPosition(this.GetStreamPosition() - 2L);
    }

    public void SkipWhitespace()
    {
      // At the end it returns at once. Otherwise the loop stops on the first non-whitespace char,
      // whose position is then restored, or at end of stream, because -1 casts to U+FFFF, which is
      // not whitespace.
      if (this.GetStreamPosition() == this.stream.Length)
        return;
      int num;
      do
      {
        num = this.Read();
      }
      while (char.IsWhiteSpace((char) num));
      if (num != -1)
        this.SetStreamPosition(this.GetStreamPosition() - 1L);
      else
        this.SetStreamPosition(this.stream.Length);
    }

    /// <summary>
    /// Skips whitespace, then returns a delimiter char alone as a one-char token, or gathers chars
    /// until whitespace, a delimiter or end of stream. The terminating char stays in the peek
    /// buffer, so "abc def" yields "abc" with ' ' peeked. At end of stream the result is empty.
    /// </summary>
    public string ReadToken()
    {
      string str = string.Empty;
      this.SkipWhitespace();
      int index = this.Peek();
      if (this.MatchPatternChar((char) index))
      {
        this.AppendNextChar(ref str);
        return str;
      }
      while (index != -1 && !this.IsSpaceOrMatch((char) index))
      {
        this.AppendNextChar(ref str);
        index = this.Peek();
      }
      return str;
    }

    public long SeekStream(long offset, System.IO.SeekOrigin origin)
    {
      return this.stream.Seek(offset, origin);
    }

    private int AppendNextChar(ref string text)
    {
      int num = this.Read();
      if (num != -1)
        text = text.Insert(text.Length, ((char) num).ToString());
      return num;
    }

    private bool TryTakePeekedChar(out int ch)
    {
      // Taking the char clears the buffer; ch is 0 when nothing was peeked and means nothing then.
      bool hasPeeked = this.hasPeeked;
      if (this.hasPeeked)
      {
        this.hasPeeked = false;
        ch = this.peekedChar;
      }
      else
        ch = 0;
      return hasPeeked;
    }
  }
