/*
 * Holds four 32-bit edges and serializes them as 16 bytes. The wire order is Left, Top, Right,
 * Bottom, which differs from the order in which the fields are declared. Read and Write both use
 * that wire order.
 */
using System.IO;

internal class IntRectangle : EntryListBase
{
    private int bottom;
    private int left;
    private int right;
    private int top;

    internal int Bottom
    {
        get { return this.bottom; }
        set { this.bottom = value; }
    }

    internal int Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal int Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    internal int Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        // Left, Top, Right, Bottom is the byte order in both directions. Reordering either method
        // alone would swap edges.
        this.Left = reader.ReadInt32();
        this.Top = reader.ReadInt32();
        this.Right = reader.ReadInt32();
        this.Bottom = reader.ReadInt32();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(this.Left);
        writer.Write(this.Top);
        writer.Write(this.Right);
        writer.Write(this.Bottom);
    }
}
