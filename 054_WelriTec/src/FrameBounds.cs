/*
 * Stores a frame's edges and size, reading them as four single bytes and writing the far edges
 * back from Width and Height.
 */
using System.IO;

internal class FrameBounds : RecordBase3
{
    private int left;
    private int right;
    private int top;
    private int bottom;
    private int width;
    private int height;

    public int Left
    {
        get { return left; }
        set { left = value; }
    }

    public int Right
    {
        get { return right; }
        set { right = value; }
    }

    public int Top
    {
        get { return top; }
        set { top = value; }
    }

    public int Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    internal int Width
    {
        get { return width; }
        set { width = value; }
    }

    internal int Height
    {
        get { return height; }
        set { height = value; }
    }

    public void ReadFrom(Stream stream)
    {
        // The bytes are read in the order left, top, right, bottom, and at end of stream
        // ReadByte's -1 is stored unchanged. Width and Height are derived only here, so left 10
        // and right 30 give a Width of 20.
        left = stream.ReadByte();
        top = stream.ReadByte();
        right = stream.ReadByte();
        bottom = stream.ReadByte();
        Width = right - left;
        Height = bottom - top;
    }

    public void WriteTo(Stream stream)
    {
        stream.WriteByte((byte)left);
        stream.WriteByte((byte)top);
        // Right and Bottom are not written directly, so after changing them, Width and Height must
        // be updated as well.
        BinaryIoHelper.WriteInt32(stream, left + width);
        BinaryIoHelper.WriteInt32(stream, top + height);
    }

    public FrameBounds()
    {
    }
}
