/*
 * Stores a rectangle as four signed 32-bit edges, read and written through BinaryReader and
 * BinaryWriter.
 */
using System.IO;

internal class BoundsRecord2 : BinaryRecord
{
    private int left;
    private int top;
    private int right;
    private int bottom;

    internal int Left
    {
        get { return left; }
        set { left = value; }
    }

    internal int Top
    {
        get { return top; }
        set { top = value; }
    }

    internal int Right
    {
        get { return right; }
        set { right = value; }
    }

    internal int Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        // The edges are stored as top, bottom, right, left, not in declaration order. Write uses
        // the same order, so reordering only one side would shift every value.
        Top = reader.ReadInt32();
        Bottom = reader.ReadInt32();
        Right = reader.ReadInt32();
        Left = reader.ReadInt32();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(Top);
        writer.Write(Bottom);
        writer.Write(Right);
        writer.Write(Left);
    }

    public BoundsRecord2()
    {
    }
}
