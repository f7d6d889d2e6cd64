/*
 * Serves characters one byte-sized unit at a time over a TextReader. When a character above U+00FF
 * encodes to two bytes in CurrentEncoding, ReadChar returns the first byte and stores the second
 * in pendingByte for the next call. PeekChar and ReadLine share that pending slot.
 */
using System;
using System.Text;
using System.IO;

internal class LookaheadTextReader : IDisposable
{
    private TextReader reader;
    private bool leaveOpen;
    private int? pendingByte = null;
    private Encoding encoding;

    public Encoding CurrentEncoding
    {
        get
        {
            if (this.encoding == null)
            {
                // A null encoding, whether never given or passed as null, falls back to code page
                // 1252.
                this.encoding = Encoding.GetEncoding(1252);
            }
            return this.encoding;
        }
    }

    public bool EndOfStream
    {
        get { return this.reader.Peek() == -1; }
    }

    public char ReadChar()
    {
        char ch;
        if (this.pendingByte.HasValue)
        {
            ch = (char)this.pendingByte.Value;
            this.pendingByte = null;
            return ch;
        }
        ch = (char)this.reader.Read();
        // If the encoding gives anything other than two bytes, the original character is returned
        // unchanged.
        if (ch > '\u00FF')
        {
            char[] chars = new char[] { ch };
            byte[] bytes = this.CurrentEncoding.GetBytes(chars);
            if (bytes.Length == 2)
            {
                ch = (char)bytes[0];
                this.pendingByte = new int?(bytes[1]);
            }
        }
        return ch;
    }

    /// <summary>
    /// Returns the pending byte without clearing it, so the next ReadChar returns the same value.
    /// </summary>
    public char PeekChar()
    {
        char ch;
        if (this.pendingByte.HasValue)
        {
            ch = (char)this.pendingByte.Value;
            return ch;
        }
        ch = (char)this.reader.Peek();
        if (ch > '\u00FF')
        {
            char[] chars = new char[] { ch };
            byte[] bytes = this.CurrentEncoding.GetBytes(chars);
            if (bytes.Length == 2)
            {
                ch = (char)bytes[0];
            }
        }
        return ch;
    }

    public void Dispose()
    {
        if (this.reader != null)
        {
            if (!this.leaveOpen)
            {
                this.reader.Close();
                this.reader.Dispose();
                this.reader = null;
            }
        }
    }

    /// <summary>
    /// Stops at '}' (125) and leaves it in pendingByte, so the next ReadChar returns that brace
    /// rather than losing it.
    /// </summary>
    public string ReadLine()
    {
        int ch;
        StringBuilder stringBuilder = new StringBuilder();
        while ((ch = reader.Read()) > -1)
        {
            if (ch == 125)
            {
                pendingByte = ch;
                break;
            }
            stringBuilder.Append((char)ch);
        }
        return stringBuilder.ToString();
    }

    public LookaheadTextReader(Stream A_0, Encoding A_1)
    {
        this.encoding = A_1;
        // The true argument lets byte-order marks override the given encoding. leaveOpen stays
        // false, so Dispose closes this reader.
        this.reader = new StreamReader(A_0, this.CurrentEncoding, true);
    }

    /// <summary>
    /// The caller keeps ownership of the reader, so Dispose leaves it open.
    /// </summary>
    public LookaheadTextReader(TextReader A_0)
    {
        this.reader = A_0;
        this.leaveOpen = true;
    }
}
