/*
 * Holds an anchor entry and moves its fields through BinaryHelper in one fixed order: a size, a
 * nested bounds record, a child reference, an extent, then rotation and opacity. Read and Write
 * list the same steps in the same order, so what Write emits can be read back by Read.
 */
using System.IO;

internal class AnchorRecord : BinaryRecord
{
    private long size;
    private BoundsRecord2 bounds;
    private ObjectReference child;
    private long extent;
    private short rotation;
    private short opacity;

    public long Size
    {
        get { return size; }
        set { size = value; }
    }

    internal BoundsRecord2 Bounds
    {
        get { return bounds; }
    }

    internal ObjectReference Child
    {
        get { return child; }
    }

    public long Extent
    {
        get { return extent; }
        set { extent = value; }
    }

    public short Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    public short Opacity
    {
        get { return opacity; }
        set { opacity = value; }
    }

    /// <summary>
    /// Bounds and Child have no setters, so they are created here and then filled in place by Read;
    /// without them Read would dereference null.
    /// </summary>
    public AnchorRecord()
    {
        bounds = new BoundsRecord2();
        child = new ObjectReference();
    }

    protected override void Read(BinaryReader reader)
    {
        // The field order must match Write exactly, because the two nested records consume their
        // own bytes between Size and Extent.
        Size = BinaryHelper.ReadUInt32(reader);
        Bounds.Deserialize(reader);
        Child.Deserialize(reader);
        Extent = BinaryHelper.ReadUInt32(reader);
        Rotation = BinaryHelper.ReadByte(reader);
        Opacity = BinaryHelper.ReadByte(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.WriteUInt32(writer, Size);
        Bounds.Serialize(writer);
        Child.Serialize(writer);
        BinaryHelper.WriteUInt32(writer, Extent);
        BinaryHelper.WriteByte(writer, Rotation);
        BinaryHelper.WriteByte(writer, Opacity);
    }
}
