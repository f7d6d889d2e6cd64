using System;
using System.IO;
using System.Text;
using LanvoDex.Exceptions;

/// <summary>
/// Reads the bytes of a PDF file (ISO 32000-1, 7.2): positions, tokens, and searches for keywords
/// such as startxref and %%EOF. Written from its callers (CrossReferenceTable, PdfObjectParser);
/// the obfuscated member names are the ones the callers use.
/// </summary>
internal class PdfLexer2
{
    private Stream stream;

    public PdfLexer2(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.stream = stream;
    }

    internal Stream BaseStream
    {
        get { return this.stream; }
    }

    internal long Position
    {
        get { return this.stream.Position; }
        set { this.stream.Position = value; }
    }

    internal long Length
    {
        get { return this.stream.Length; }
    }

    /// <summary>Seeks the stream; returns the new position.</summary>
    internal long ᜀ(long offset, SeekOrigin origin)
    {
        return this.stream.Seek(offset, origin);
    }

    /// <summary>Position of the last occurrence of token in the file (else of alternative); the file is damaged when neither stands in it.</summary>
    internal long ᜀ(string token, string alternative)
    {
        long position = FindLast(token);
        if (position < 0L && !string.IsNullOrEmpty(alternative) && alternative != token)
        {
            position = FindLast(alternative);
        }
        if (position < 0L)
        {
            throw new PdfDocumentException("Invalid PDF file: keyword not found");
        }
        return position;
    }

    /// <summary>Sets the position.</summary>
    internal void ᜁ(long position)
    {
        this.stream.Position = position;
    }

    /// <summary>Reads the next token (whitespace and delimiters separate tokens); empty at the end of the file.</summary>
    internal string ᜂ()
    {
        return ReadToken();
    }

    /// <summary>Position of the next occurrence of token from the current position on; -1 when there is none.</summary>
    internal long ᜁ(string token)
    {
        return FindFirst(token);
    }

    internal int ReadByte()
    {
        return this.stream.ReadByte();
    }

    internal int PeekByte()
    {
        int value = this.stream.ReadByte();
        if (value >= 0)
        {
            this.stream.Position--;
        }
        return value;
    }

    internal static bool IsWhitespace(int c)
    {
        return c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
    }

    internal static bool IsDelimiter(int c)
    {
        return c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';
    }

    /// <summary>Skips whitespace and comments; returns the next byte without reading it (-1 at the end).</summary>
    internal int SkipWhitespace()
    {
        while (true)
        {
            int c = this.stream.ReadByte();
            if (c < 0)
            {
                return -1;
            }
            if (IsWhitespace(c))
            {
                continue;
            }
            if (c == '%')
            {
                while (c >= 0 && c != 10 && c != 13)
                {
                    c = this.stream.ReadByte();
                }
                continue;
            }
            this.stream.Position--;
            return c;
        }
    }

    /// <summary>
    /// Reads one token: a delimiter ("[", "]", "<<", ">>", "(", "<", "/", "{", "}") or a run of regular characters.
    /// Strings and names are left to the parser, which reads them after their opening delimiter.
    /// </summary>
    internal string ReadToken()
    {
        int c = SkipWhitespace();
        if (c < 0)
        {
            return string.Empty;
        }
        this.stream.ReadByte();
        if (c == '<' || c == '>')
        {
            if (PeekByte() == c)
            {
                this.stream.ReadByte();
                return c == '<' ? "<<" : ">>";
            }
            return ((char)c).ToString();
        }
        if (IsDelimiter(c) || c == ')')
        {
            return ((char)c).ToString();
        }
        StringBuilder text = new StringBuilder();
        text.Append((char)c);
        while (true)
        {
            c = this.stream.ReadByte();
            if (c < 0)
            {
                break;
            }
            if (IsWhitespace(c) || IsDelimiter(c))
            {
                this.stream.Position--;
                break;
            }
            text.Append((char)c);
        }
        return text.ToString();
    }

    /// <summary>Reads a name after its '/' (7.3.5): #xx escapes are decoded.</summary>
    internal string ReadName()
    {
        StringBuilder text = new StringBuilder();
        while (true)
        {
            int c = this.stream.ReadByte();
            if (c < 0)
            {
                break;
            }
            if (IsWhitespace(c) || IsDelimiter(c))
            {
                this.stream.Position--;
                break;
            }
            if (c == '#')
            {
                int high = HexValue(this.stream.ReadByte());
                int low = HexValue(this.stream.ReadByte());
                if (high >= 0 && low >= 0)
                {
                    text.Append((char)(high * 16 + low));
                    continue;
                }
                throw new PdfDocumentException("Invalid name escape");
            }
            text.Append((char)c);
        }
        return text.ToString();
    }

    /// <summary>Reads a literal string after its '(' (7.3.4.2): balanced parentheses, escapes, line ends.</summary>
    internal byte[] ReadLiteralString()
    {
        MemoryStream bytes = new MemoryStream();
        int depth = 1;
        while (true)
        {
            int c = this.stream.ReadByte();
            if (c < 0)
            {
                throw new PdfDocumentException("Unterminated string");
            }
            if (c == '(')
            {
                depth++;
            }
            else if (c == ')')
            {
                depth--;
                if (depth == 0)
                {
                    break;
                }
            }
            else if (c == '\\')
            {
                c = this.stream.ReadByte();
                switch (c)
                {
                    case 'n': c = 10; break;
                    case 'r': c = 13; break;
                    case 't': c = 9; break;
                    case 'b': c = 8; break;
                    case 'f': c = 12; break;
                    case '(':
                    case ')':
                    case '\\':
                        break;
                    case 13:
                        if (PeekByte() == 10)
                        {
                            this.stream.ReadByte();
                        }
                        continue;
                    case 10:
                        continue;
                    default:
                        if (c >= '0' && c <= '7')
                        {
                            int value = c - '0';
                            for (int i = 0; i < 2; i++)
                            {
                                int next = PeekByte();
                                if (next < '0' || next > '7')
                                {
                                    break;
                                }
                                this.stream.ReadByte();
                                value = value * 8 + (next - '0');
                            }
                            c = value & 0xFF;
                        }
                        else if (c < 0)
                        {
                            throw new PdfDocumentException("Unterminated string");
                        }
                        break;
                }
            }
            else if (c == 13)
            {
                if (PeekByte() == 10)
                {
                    this.stream.ReadByte();
                }
                c = 10;
            }
            bytes.WriteByte((byte)c);
        }
        return bytes.ToArray();
    }

    /// <summary>Reads a hexadecimal string after its '&lt;' (7.3.4.3); a missing last digit counts as 0.</summary>
    internal byte[] ReadHexString()
    {
        MemoryStream bytes = new MemoryStream();
        int high = -1;
        while (true)
        {
            int c = this.stream.ReadByte();
            if (c < 0)
            {
                throw new PdfDocumentException("Unterminated hexadecimal string");
            }
            if (c == '>')
            {
                break;
            }
            if (IsWhitespace(c))
            {
                continue;
            }
            int digit = HexValue(c);
            if (digit < 0)
            {
                throw new PdfDocumentException("Invalid hexadecimal string");
            }
            if (high < 0)
            {
                high = digit;
            }
            else
            {
                bytes.WriteByte((byte)(high * 16 + digit));
                high = -1;
            }
        }
        if (high >= 0)
        {
            bytes.WriteByte((byte)(high * 16));
        }
        return bytes.ToArray();
    }

    private static int HexValue(int c)
    {
        if (c >= '0' && c <= '9')
        {
            return c - '0';
        }
        if (c >= 'a' && c <= 'f')
        {
            return c - 'a' + 10;
        }
        if (c >= 'A' && c <= 'F')
        {
            return c - 'A' + 10;
        }
        return -1;
    }

    /// <summary>Reads count bytes from the current position (fewer at the end of the file).</summary>
    internal byte[] ReadBytes(int count)
    {
        byte[] buffer = new byte[Math.Max(0, count)];
        int read = 0;
        while (read < buffer.Length)
        {
            int n = this.stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
            {
                break;
            }
            read += n;
        }
        if (read < buffer.Length)
        {
            Array.Resize(ref buffer, read);
        }
        return buffer;
    }

    private long FindLast(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return -1L;
        }
        byte[] pattern = Encoding.ASCII.GetBytes(token);
        const int blockSize = 4096;
        long end = this.stream.Length;
        while (end > 0L)
        {
            long start = Math.Max(0L, end - blockSize);
            long readEnd = Math.Min(this.stream.Length, end + pattern.Length - 1);
            this.stream.Position = start;
            byte[] block = ReadBytes((int)(readEnd - start));
            for (int i = (int)(end - start) - 1; i >= 0; i--)
            {
                if (Matches(block, i, pattern))
                {
                    return start + i;
                }
            }
            end = start;
        }
        return -1L;
    }

    private long FindFirst(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return -1L;
        }
        byte[] pattern = Encoding.ASCII.GetBytes(token);
        const int blockSize = 4096;
        long start = this.stream.Position;
        long length = this.stream.Length;
        while (start < length)
        {
            this.stream.Position = start;
            byte[] block = ReadBytes((int)Math.Min(blockSize + pattern.Length - 1, length - start));
            int last = Math.Min(blockSize, block.Length);
            for (int i = 0; i < last; i++)
            {
                if (Matches(block, i, pattern))
                {
                    return start + i;
                }
            }
            start += blockSize;
        }
        return -1L;
    }

    private static bool Matches(byte[] block, int index, byte[] pattern)
    {
        if (index + pattern.Length > block.Length)
        {
            return false;
        }
        for (int j = 0; j < pattern.Length; j++)
        {
            if (block[index + j] != pattern[j])
            {
                return false;
            }
        }
        return true;
    }
}
