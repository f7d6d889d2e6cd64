using System;
using System.IO;
using System.Text;

/* <summary>
A reader that supports one character look-ahead
</summary> */
class EncodedTextReader : IDisposable
{
    private TextReader reader;
    private Boolean leaveOpen;
    private Encoding encoding;
    private Int32? pushedBack = null;

    /* <summary>
    Text encoding to be used
    </summary> */
    public Encoding Encoding
    {
        get
        {
            if (this.encoding == null)
            {
                // Code page 1252 is the default when no encoding was given, including for the
                // TextReader constructor, where it only drives the byte splitting.
                this.encoding = Encoding.GetEncoding(1252);
            }
            return this.encoding;
        }
    }
    /* <summary>
    Gets a value that indicates whether the current stream position is at the end of the stream
    </summary> */
    public Boolean EndOfStream
    {
        get { return this.pushedBack == null && this.reader.Peek() == -1; }
    }

    /* <summary>
    Initializes an instance of the EncodedTextReader class
    </summary> */
    public EncodedTextReader(Stream stream, 
    	Encoding encoding)
    {
        this.encoding = encoding;
        // With detection on, a byte order mark in the stream takes precedence over the given
        // encoding.
        this.reader = new StreamReader(stream, this.Encoding, true);
    }

    /* <summary>
    Initializes an instance of the EncodedTextReader class
    </summary> */
    public EncodedTextReader(TextReader reader)
    {
        this.reader = reader;
        // The caller owns this reader, so Dispose leaves it open.
        this.leaveOpen = true;
    }

    /* <summary>
    Closes the underlying reader unless it was supplied by the caller
    </summary> */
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

    /* <summary>
    Reads the next character from the input stream
    </summary> */
    public Char ReadChar()
    {
        Char ch = default(Char);

        if (this.pushedBack != null)
        {
            ch = (Char)this.pushedBack.Value;
            this.pushedBack = null;
        } else
        {
            ch = (Char)this.reader.Read();
            // Characters up to 255 are returned unchanged; above that, only those the encoding
            // stores as exactly two bytes are split.
            if (ch > 255)
            {
                Byte[] bytes = this.Encoding.GetBytes(new Char[] { ch });
                if (bytes.Length == 2)
                {
                    ch = (Char)bytes[0];
                    // The second byte is held back, so the next ReadChar or PeekChar returns it
                    // before anything new is taken from the reader.
                    this.pushedBack = bytes[1];
                }
            }
        }
        return ch;
    }

    /* <summary>
    Returns the next character in the input stream without changing the current position
    </summary> */
    public Char PeekChar()
    {
        Char ch = default(Char);

        if (this.pushedBack != null)
        {
            ch = (Char)this.pushedBack.Value;
        } else
        {
            ch = (Char)this.reader.Peek();
            if (ch > 255)
            {
                Byte[] bytes = this.Encoding.GetBytes(new Char[] { ch });
                if (bytes.Length == 2)
                {
                    // Only the first byte is reported; nothing is stored, so the following
                    // ReadChar encodes the same character again and splits it.
                    ch = (Char)bytes[0];
                }
            }
        }
        return ch;
    }

    /* <summary>
    Reads text up to a closing brace, which is kept for the next read.
    </summary> */
    public String ReadBracedText()
    {
        Int32 ch = default(Int32);

        StringBuilder builder = new StringBuilder();
        while ((ch = this.pushedBack ?? this.reader.Read()) > -1)
        {
            this.pushedBack = null;
            if (ch == '}')
            {
                // The brace is not added to the result; the next ReadChar or PeekChar returns it.
                this.pushedBack = ch;
                break;
            } else
            {
                builder.Append((Char)ch);
            }
        }
        return builder.ToString();
    }
}
