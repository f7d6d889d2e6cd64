/*
 * Holds a child anchor rectangle as four Int32 edges plus a width and height derived from them,
 * and moves it between a stream and memory. ReadData takes the edges in the order left, top,
 * right, bottom and then fills Width and Height from them. WriteData writes left and top and
 * rebuilds the far edges from the size, so Width and Height decide what is written. Clone rebuilds
 * the size from the edges.
 */
using System;

internal class EscherChildAnchor : EscherAnchorBase
{
    private int left;
    private int right;
    private int top;
    private int bottom;
    private int width;
    private int height;

    public int Left()
    {
        return left;
    }

    public void Left(int value)
    {
        left = value;
    }

    public int Right()
    {
        return right;
    }

    public void Right(int value)
    {
        right = value;
    }

    public int Top()
    {
        return top;
    }

    public void Top(int value)
    {
        top = value;
    }

    public int Bottom()
    {
        return bottom;
    }

    public void Bottom(int value)
    {
        bottom = value;
    }

    internal int Width()
    {
        return width;
    }

    internal void Width(int value)
    {
        width = value;
    }

    internal int Height()
    {
        return height;
    }

    internal void Height(int value)
    {
        height = value;
    }

    internal EscherChildAnchor(WelriTec.Document document)
        : base(document)
    {
        Header().RecordType(WelriTec.Core.Escher.MSOFBT.msofbtChildAnchor);
    }

    protected override void ReadData(System.IO.Stream stream)
    {
        left = BinaryStreamHelper.ReadInt32(stream);
        top = BinaryStreamHelper.ReadInt32(stream);
        right = BinaryStreamHelper.ReadInt32(stream);
        bottom = BinaryStreamHelper.ReadInt32(stream);
        // Size is the difference of the edges: left 100 and right 250 give width 150, and reversed
        // edges give a negative size.
        Width(right - left);
        Height(bottom - top);
    }

    protected override void WriteData(System.IO.Stream stream)
    {
        BinaryStreamHelper.WriteInt32(stream, left);
        BinaryStreamHelper.WriteInt32(stream, top);
        // The right edge written is left + width, not the right field, so changing Right alone
        // leaves the output unchanged; left 100 with width 150 writes 250.
        BinaryStreamHelper.WriteInt32(stream, left + width);
        BinaryStreamHelper.WriteInt32(stream, top + height);
    }

    internal override EscherRecord Clone()
    {
        EscherChildAnchor obj = new EscherChildAnchor(document);
        obj.Bottom(Bottom());
        obj.Left(Left());
        obj.Top(Top());
        obj.Right(Right());
        obj.Width(Right() - Left());
        obj.Height(Bottom() - Top());
        obj.Version(Header().Version());
        obj.document = document;
        return obj;
    }
}
