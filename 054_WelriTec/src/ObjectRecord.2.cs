/*
 * Abstract base for RangeBase records that always report themselves as active with category 0 and
 * carry a size that can be changed later; subclasses supply the reading and writing.
 */
using System.IO;

internal abstract class ObjectRecord : RangeBase
{
    private int size;
    internal abstract void Read(BinaryReader reader);
    internal abstract void Write(BinaryWriter writer);
    protected ObjectRecord(int id, int size) : base(id)
    {
        this.size = size;
    }
    internal override bool IsActive()
    {
        return true;
    }
    internal override int Category()
    {
        return 0;
    }
    internal int Size()
    {
        return size;
    }
    internal void SetSize(int value)
    {
        size = value;
    }
}
