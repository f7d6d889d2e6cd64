/*
 * Reads a byte array as bytes or as most-significant-first bits, packs a short into an int with a
 * low tag bit, and builds a scaling Matrix from two factors. BitReader uses one Position for both
 * kinds of read, so AlignToByte should run before byte reads that follow bit reads.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class BitReader
{
    private byte[] data;
    internal int Position;
    /// <summary>
    /// Next bit to read in the byte at Position, from 7 (highest) down to 0.
    /// </summary>
    private int bitIndex = 7;

    internal BitReader(byte[] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Past the end this returns 0 without moving Position.
    /// </summary>
    internal short ReadByte()
    {
        if (Position >= data.Length)
        {
            return 0;
        }
        return (short)(data[Position++] & 0xFF);
    }

    internal void ReadBytes(short[] buffer)
    {
        for (int i = 0; i < buffer.Length; i++)
        {
            // Slots past the end of the data keep their old values.
            if (Position < data.Length)
            {
                buffer[i] = (short)(data[Position++] & 0xFF);
            }
        }
    }

    internal int ReadBit()
    {
        short current = ReadByte();
        short mask = (short)(1 << bitIndex);
        int bit = (current & mask) >> bitIndex;
        bitIndex--;
        // Until all eight bits are used, Position steps back so the same byte is reread; after bit
        // 0 it stays advanced.
        if (bitIndex != -1)
        {
            Skip(-1);
        }
        else
        {
            bitIndex = 7;
        }
        return bit;
    }

    internal int ReadBits(int count)
    {
        int value = 0;
        for (int i = 0; i < count; i++)
        {
            // The first bit read ends up highest, so bits 1, 0, 1 give 5.
            value = value << 1 | ReadBit();
        }
        return value;
    }

    internal void Skip(int count)
    {
        Position += count;
    }

    internal void AlignToByte()
    {
        if (bitIndex != 7)
        {
            // Consumes the bits left in the current byte.
            ReadBits(bitIndex + 1);
        }
    }

    internal bool IsNearEnd()
    {
        if (Position == data.Length)
        {
            return true;
        }
        return data.Length - Position < 11;
    }
}

internal class TaggedShortValue : ValueBase
{
    private short shortValue;

    public TaggedShortValue()
    {
    }

    protected override int Value()
    {
        // For example, 5 is stored as 11.
        return shortValue << 1 | 1;
    }

    protected override void Value(int encoded)
    {
        if ((encoded & 1) != 1)
        {
            throw new Exception(PdfNamedAction.b("", 4));
        }
        shortValue = (short)(encoded >> 1);
    }

    public override bool Equals2(object obj)
    {
        TaggedShortValue other = obj as TaggedShortValue;
        if (other == null)
        {
            return false;
        }
        return other.Value().Equals(Value());
    }
}

internal abstract class TransformBase
{
    protected TransformBase()
    {
    }

    internal abstract Matrix ToMatrix { get; }
}

internal class ScaleTransform2 : TransformBase
{
    private float scaleX;
    private float scaleY;

    public ScaleTransform2(float scale) : this(scale, scale)
    {
    }

    public ScaleTransform2(float scaleX, float scaleY)
    {
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }

    internal override Matrix ToMatrix
    {
        get
        {
            // A new matrix is built on each read, so it reflects the current ScaleX and ScaleY.
            Matrix matrix = new Matrix();
            matrix.Scale(ScaleX, ScaleY);
            return matrix;
        }
    }

    public float ScaleX
    {
        get { return scaleX; }
        set { scaleX = value; }
    }

    public float ScaleY
    {
        get { return scaleY; }
        set { scaleY = value; }
    }
}
