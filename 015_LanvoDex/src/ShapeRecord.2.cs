/*
 * Holds a shape's size, position and four Scalar sub-records, and reads or writes them in a fixed
 * layout: 16-bit width and height, left and top, 10 skipped bytes, geometry, transform, border,
 * shadow, then 4 skipped bytes.
 */
using System.IO;

internal class ShapeRecord : BinaryRecord
{
    private short width;
    private short height;
    private int left;
    private int top;
    /// <summary>
    /// The Scalar fields are created up front so Deserialize can fill them in place; assigning null
    /// through a property makes both ReadContent and WriteContent throw.
    /// </summary>
    private Scalar geometry = new Scalar();
    private Scalar transform = new Scalar();
    private Scalar border = new Scalar();
    private Scalar shadow = new Scalar();

    internal short Width
    {
        get { return width; }
        set { width = value; }
    }

    internal short Height
    {
        get { return height; }
        set { height = value; }
    }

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

    internal Scalar Geometry
    {
        get { return geometry; }
        set { geometry = value; }
    }

    internal Scalar Transform
    {
        get { return transform; }
        set { transform = value; }
    }

    internal Scalar Border
    {
        get { return border; }
        set { border = value; }
    }

    internal Scalar Shadow
    {
        get { return shadow; }
        set { shadow = value; }
    }

    protected override void ReadContent(BinaryReader reader)
    {
        Width = reader.ReadInt16();
        Height = reader.ReadInt16();
        Left = BinaryUtil.ReadInt(reader);
        Top = BinaryUtil.ReadInt(reader);
        // These 10 bytes are read and discarded; WriteContent emits zeros here, so their original
        // contents do not survive a round trip.
        reader.ReadBytes(10);
        Geometry.Deserialize(reader);
        Transform.Deserialize(reader);
        Border.Deserialize(reader);
        Shadow.Deserialize(reader);
        // Trailing 4 bytes are dropped the same way and written back as zeros.
        reader.ReadBytes(4);
    }

    /// <summary>
    /// The order must mirror ReadContent field for field, or written records cannot be read back.
    /// </summary>
    protected override void WriteContent(BinaryWriter writer)
    {
        // BinaryWriter.Write(short) emits 2 little-endian bytes, matching ReadInt16 above.
        writer.Write(Width);
        writer.Write(Height);
        BinaryUtil.Write(writer, Left);
        BinaryUtil.Write(writer, Top);
        writer.Write(new byte[10]);
        Geometry.Serialize(writer);
        Transform.Serialize(writer);
        Border.Serialize(writer);
        Shadow.Serialize(writer);
        writer.Write(new byte[4]);
    }
}
