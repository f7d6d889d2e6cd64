/*
 * Exposes a StringBuilder as a readable, writable and seekable Stream in which each char stands
 * for one byte. Write stores each byte as a char of the same value at the current position, and
 * Read copies chars back as bytes. Both advance the one shared position, so reading back what was
 * just written needs a Seek or a Position set first.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class StringBuffer : StreamCopier2
{
    private StringBuilder m_Text;
    /// <summary>
    /// Index of the next char to read or write; after a seek it can lie beyond the text length.
    /// </summary>
    private int m_Position = 0;

    /// <summary>
    /// Starts with a capacity of 16 chars.
    /// </summary>
    public StringBuffer()
        : this(0x10)
    {
    }

    private Encoding m_Encoding = Encoding.ASCII;

    public StringBuffer(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException("capacity");
        }

        this.m_Text = new StringBuilder(capacity);
    }

    public StringBuffer(string text)
        :
        this(text, 0x10)
    {
    }

    public StringBuffer(string text, int start, int length, int capacity)
    {
        this.m_Text = new StringBuilder(text, start, length, capacity);
    }

    public StringBuffer(StringBuilder text)
    {
        // Wraps the given builder itself, so stream writes change the caller's StringBuilder and
        // the caller's changes show up in reads.
        this.m_Text = text;
    }

    public override string ToString()
    {
        return this.m_Text.ToString();
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return true;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }

    public override long Length
    {
        get
        {
            // Counts chars, which equals bytes under the one-char-per-byte mapping.
            return this.m_Text.Length;
        }
    }

    public override long Position
    {
        get
        {
            return this.m_Position;
        }
        set
        {
            // Bounds the position by Capacity rather than Length, so a position past the end of
            // the text but within capacity is accepted.
            if ((value < 0L) || (value > this.m_Text.Capacity))
            {
                throw new ArgumentOutOfRangeException("Position");
            }

            this.m_Position = (int) value;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int index;
        
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }
        
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException("offset");
        }

        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        if ((buffer.Length - offset) < count)
        {
            throw new ArgumentException("(buffer.Size - offset) < count");
        }
        
        // At or past the end nothing is copied, and returning 0 signals end of stream.
        if (this.m_Position >= this.Length)
        {
            return 0;
        }

        index = 0;

        while ((this.m_Position < this.Length) && (index < count))
        {
            char current = this.m_Text[this.m_Position];

            // The cast keeps only the low 8 bits of the char; for example 'A' (65) becomes byte
            // 65.
            buffer[offset + index] = (byte)current;

            // Goes through the Position setter, so each step is checked against Capacity.
            this.Position++;
            index++;
        }

        // For text "AB" at position 0 and count 5, the loop copies 65 and 66 and returns 2.
        return index;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Begin:
            {
                // Only Begin is checked, by the Position setter. Current and End write the field
                // directly, and End counts from the text length.
                this.Position = offset;
                break;
            }

            case SeekOrigin.Current:
                this.m_Position += (int) offset;
                break;

            case SeekOrigin.End:
            {
                this.m_Position = this.m_Text.Length + ((int) offset);
                break;
            }
        }

        return this.Position;
    }

    public override void SetLength(long value)
    {
        if ((value < 0L) || (value > this.m_Text.Capacity))
        {
            throw new ArgumentOutOfRangeException("value");
        }

        // Setting StringBuilder.Length truncates the text or pads it with '\0', and the position
        // is left unchanged.
        this.m_Text.Length = (int) value;
    }

    /// <summary>
    /// Nothing is buffered, so there is nothing to flush.
    /// </summary>
    public override void Flush()
    {
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException();
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException("offset");
        }

        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        if ((buffer.Length - offset) < count)
        {
            throw new ArgumentException("(buffer.Size - offset) < count");
        }

        // Each byte becomes one char of the same value, written at the current position; writing
        // past the end pads with '\0' and extends the text.
        for (int i = 0; i < count; i++)
        {
            char current = (char) buffer[offset + i];
            // Inside the text the char is overwritten in place, so writing after Seek(0, Begin)
            // replaces existing chars rather than inserting new ones.
            if (this.m_Position < this.m_Text.Length)
            {
                this.m_Text[this.m_Position] = current;
            }
            else
            {
                this.m_Text.Length = this.m_Position;
                this.m_Text.Append(current);
            }
            this.m_Position++;
        }
    }
}
