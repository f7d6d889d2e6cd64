/*
 * Base for sections whose id, size and parent descriptor are fixed at construction. ToBytes runs
 * the subclass's abstract write method on a fresh MemoryStream and returns the bytes it wrote.
 */
using System.IO;

abstract class SectionBase
{
    private readonly DescriptorBase parent;

    /// <summary>
    /// Size returns this value as given at construction and does not measure the ToBytes output.
    /// </summary>
    private readonly int size;

    private readonly int id;

    public abstract void __nef2d127de37b942baad06145(ByteWriter writer);

    protected SectionBase(int id, int size, DescriptorBase parent)
    {
        this.id = id;
        this.size = size;
        this.parent = parent;
    }

    public int Size()
    {
        return size;
    }

    public int Id()
    {
        return id;
    }

    public DescriptorBase Parent()
    {
        return parent;
    }

    public byte[] ToBytes()
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            ByteWriter writer = new ByteWriter(memoryStream);
            this.__nef2d127de37b942baad06145(writer);
            result = memoryStream.ToArray();
        }
        return result;
    }
}
