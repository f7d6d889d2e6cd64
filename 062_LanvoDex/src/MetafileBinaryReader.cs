using System;
using System.IO;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Little-endian reader for metafile record payloads; every multi-byte value is read in the byte
/// order BinaryReader uses.
/// </summary>
internal partial class MetafileBinaryReader : BinaryReader
{
    internal MetafileBinaryReader(Stream stream) : base(stream)
    {
    } // Constructor

    /// <summary>
    /// Disposes the reader and then the stream it wraps, so the caller must not use the stream
    /// afterwards.
    /// </summary>
    public void ReleaseResources()
    {
        base.Dispose(true);
        if (BaseStream != null)
        {
            BaseStream.Dispose();
        } // Close the underlying stream, if necessary
    } // Dispose

    /// <summary>
    /// Throws before an array is allocated when a seekable stream cannot hold count elements of
    /// elementSize bytes. The long product keeps, say, 600,000,000 ints (2,400,000,000 bytes) from
    /// overflowing int. Non-seekable streams skip the check and fail later on a short read.
    /// </summary>
    private void EnsureAvailable(int count, int elementSize)
    {
        Stream stream = BaseStream;
        if (stream != null && stream.CanSeek &&
            (long)count * elementSize > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
    }

    /// <summary>
    /// Reads an int32 count and then that many int32 values.
    /// </summary>
    internal int[] ReadPrefixedInt32Array() // readInt32Array() // 1
    {
        int count;

        count = ReadInt32();
        return ReadInt32Array(count); // go to readInt32Array(count)
    } // end readInt32Array()

    internal int[] ReadInt32Array(int count)  // readInt32Array(int count) // 2
    {
        int[] values;

        EnsureAvailable(count, 4);
        values = new int[count]; // holds the ints

        for (int i = 0; i < count; i++)
        {
            values[i] = ReadInt32();
        }

        return values;
    } // End readInt32Array()

    /// <summary>
    /// Each int16 is sign-extended into an int, so 0xFFFF becomes -1.
    /// </summary>
    internal int[] ReadInt16Array(int count)  // readInt16Array(int count) // 3
    {
        int[] values;

        EnsureAvailable(count, 2);
        values = new int[count]; // array of ints to hold them all in 

        for (int i = 0; i < count; i++)
        {
            values[i] = ReadInt16(); // Reads one int
        }

        return values;
    } // end readInt16Array()

    internal float[] ReadPrefixedSingleArray() // readSingleArray() //1
    {
        int count;
        count = ReadInt32(); // How many singles there are
        return ReadSingleArray(count);
    } // End readSingleArray()

    internal float[] ReadSingleArray(int count) // readSingleArray(int count) // 2
    {
        float[] values;

        EnsureAvailable(count, 4);
        values = new float[count]; // holds the floats

        for (int i = 0; i < count; i++)
        {
            values[i] = ReadSingle();
        }
        return values;
    } // End readSingleArray()

    /// <summary>
    /// The length is in UTF-16 code units, two bytes each. On a seekable stream the byte count is
    /// clipped to what remains, so a truncated string comes back shorter instead of throwing. An
    /// odd clipped byte count leaves a final unpaired byte for the decoder.
    /// </summary>
    internal string ReadUnicodeString(int length) //3
    {
        byte[] bytes;

        // Get the raw Unicode bytes
        long byteCount = (long)length * 2;
        Stream stream = BaseStream;
        if (stream != null && stream.CanSeek)
        {
            byteCount = Math.Min(byteCount, stream.Length - stream.Position);
        }
        bytes = ReadBytes((int)byteCount);

        // Translate the Unicode bytes into a .NET string
        return Encoding.Unicode.GetString(bytes);
    } // End readUnicodeString()

    internal PointF ReadIntPointF() // readPointF() // 1
    {
        int x, y;

        x = ReadInt32();
        y = ReadInt32();

        return new PointF((float)x, (float)y);
    } // End readPointF()

    internal PointF ReadSinglePointF() // readPointF() // 2
    {
        float x, y;

        x = ReadSingle();
        y = ReadSingle();

        return new PointF(x, y);
    } // End readPointF()

    internal SizeF ReadSizeF() // readSizeF()
    {
        int width, height;
        width = ReadInt32();
        height = ReadInt32();
        return new SizeF((float)width, (float)height);
    } // End readSize()

    /// <summary>
    /// The two corners may come in any order. Min and Max normalize them so the width and height
    /// are never negative; (10,20)-(0,5) gives left 0, top 5, right 10, bottom 20.
    /// </summary>
    internal RectangleF ReadRectangleFromLTRB() // readRect()

    {
        // Note how this differs from readRectF(); we have to normalize
        // the rect.

        int x1, y1, x2, y2;
        float left, top, right, bottom;

        x1 = ReadInt32();
        y1 = ReadInt32();
        x2 = ReadInt32();
        y2 = ReadInt32();

        left = Math.Min(x1, x2);
        top = Math.Min(y1, y2);
        right = Math.Max(x1, x2);
        bottom = Math.Max(y1, y2);

        return RectangleF.FromLTRB(left, top, right, bottom);
    } // End readRect()
    /// <summary>
    /// Unlike ReadRectangleFromLTRB, this reads x, y, width and height as floats and does not
    /// normalize them.
    /// </summary>
    public RectangleF ReadRectangleF() // readRectF()
    {
        return new RectangleF(
            ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
    } // End readRectF()

    /// <summary>
    /// All four bytes are always consumed to keep the stream aligned, but the fourth byte is
    /// dropped.
    /// </summary>
    internal ArgbColor ReadRgbColor() // readARGBColor()
    {
        byte first, second, third, fourth;
        first = ReadByte();
        second = ReadByte();
        third = ReadByte();
        fourth = ReadByte();

        return new ArgbColor(first, second, third);
    } // End readARGBColor()

    /// <summary>
    /// Bytes are stored in the order blue, green, red, alpha, so they are passed in reverse.
    /// </summary>
    internal ArgbColor ReadBgrColor() // readBGRAColor()
    {
        byte first, second, third, fourth;
        first = ReadByte();
        second = ReadByte();
        third = ReadByte();
        fourth = ReadByte();

        return new ArgbColor(fourth, third, second, first);
    } // End readBGRAColor()

    internal PointF[] ReadSinglePointArray(int count) // readPointFArray(int count)
    {
        PointF[] points;

        // Each point is two singles, which is 8 bytes.
        EnsureAvailable(count, 8);
        points = new PointF[count]; // to hold the points
        for (int i = 0; i < count; ++i)
        {
            points[i] = ReadSinglePointF();
        }

        return points;
    } // End readPointFArray

    internal PointF[] ReadPrefixedInt32PointArray() // 3 readPointFArray()
    {
        int count;

        count = ReadInt32();

        return ReadInt32PointArray(count);
    } // End readPointFArray

    internal PointF[] ReadInt32PointArray(int count)  // 2 readPointFArray(int count)
    {
        PointF[] points;
        int i;

        EnsureAvailable(count, 8);
        points = new PointF[count]; // To hold the points

        for (i = 0; i < count; i++)
        {
            int x, y;
            x = ReadInt32();
            y = ReadInt32();

            points[i] = new PointF((float)x, (float)y);
        }

        return points;
    } // End readPointFArray()

    internal PointF[] ReadPrefixedInt16PointArray()
    {
        int count;

        count = ReadInt32();

        return ReadInt16PointArray(count);
    } // End readPointArray()

    internal PointF[] ReadInt16PointArray(int count) // readPointFArray(int count) // 2
    {
        PointF[] points;

        // Each point is two int16 values, which is 4 bytes.
        EnsureAvailable(count, 4);
        points = new PointF[count]; // To hold the points

        for (int i = 0; i < count; ++i)
        {
            int x, y;
            x = ReadInt16();
            y = ReadInt16();

            points[i] = new PointF((float)x, (float)y);
        }

        return points;
    } // End readPointArray()

    internal PointF[][] ReadPointArrayJagged32() // readPointFArrayOfArray() // 1
    {
        int count;
        PointF[][] arrays;
        int[] lengths;

        count = ReadInt32(); // How many PointF arrays to read
        // The second int32 is read only to advance the stream; its value is not used.
        ReadInt32();

        // This checks that the per-array lengths table fits before the outer array is allocated.
        EnsureAvailable(count, 4);
        arrays = new PointF[count][]; // To hold them all

        // Compute how many points are in each array
        lengths = ReadInt32Array(count);

        for (int i = 0; i < count; ++i)
        {
            // Each length comes from the stream, and ReadInt32PointArray checks it against the
            // remaining bytes.
            arrays[i] = ReadInt32PointArray(lengths[i]);
        }

        return arrays;
    } // End readPointFOfArrayOfArray()

    internal PointF[][] ReadPointArrayJagged16() // readPointFArrayOfArray() // 2
    {
        int count;
        PointF[][] arrays;
        int[] lengths;

        count = ReadInt32(); // How many PointF arrays to read
        ReadInt32();

        EnsureAvailable(count, 4);
        arrays = new PointF[count][]; // To hold them all

        // Compute how many points are in each array
        lengths = ReadInt32Array(count);

        for (int i = 0; i < count; ++i)
        {
            // Same layout as ReadPointArrayJagged32, except that the points are int16 pairs.
            arrays[i] = ReadInt16PointArray(lengths[i]);
        }

        return arrays;
    } // End readPointFOfArrayOfArray()

    internal TransformMatrix ReadMatrix()
    {
        float m11, m12, m21, m22, dx, dy;
        m11 = ReadSingle();
        m12 = ReadSingle();
        m21 = ReadSingle();
        m22 = ReadSingle();
        dx = ReadSingle();
        dy = ReadSingle();

        // The six values are the 2x3 affine matrix in m11, m12, m21, m22, dx, dy order.
        return new TransformMatrix(m11, m12, m21, m22, dx, dy);
    } // End readMatrix()

    internal GdiPolyPointType[] ReadPolyPointTypes(int count) // readPointTypes(int count)
    {
        GdiPolyPointType[] types;

        // Each point type is stored as one byte.
        EnsureAvailable(count, 1);
        types = new GdiPolyPointType[count];

        for (int i = 0; i < count; ++i)
        {
            types[i] = (GdiPolyPointType)ReadByte();
        }
        return types;
    } // End readPointTypes()

    internal SizeScaler ReadIntRect()
    {
        // The four int32 values are evaluated left to right in C#, so they match the stream order.
        return new SizeScaler(ReadInt32(), ReadInt32(), ReadInt32(), ReadInt32());
    } // End readRect()

} // End MetafileBinaryReader class
