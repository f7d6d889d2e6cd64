/*
 * Base for items that carry a position, a length and a RuleContainer, all fixed at construction,
 * and that serialize themselves. ToBytes runs the subclass WriteTo against a ByteWriter over a
 * fresh MemoryStream and returns what was written.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class BinaryWritable
{
    private readonly RuleContainer container;
    private readonly int length;
    private readonly int position;

    protected BinaryWritable(int position, int length, RuleContainer container)
    {
        this.position = position;
        this.length = length;
        this.container = container;
    }

    [SpecialName]
    public int Length()
    {
        return this.length;
    }

    [SpecialName]
    public int Position()
    {
        return this.position;
    }

    [SpecialName]
    public RuleContainer Container()
    {
        return this.container;
    }

    public byte[] ToBytes()
    {
        byte[] bytes;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            ByteWriter pfLiteWriter = new ByteWriter(memoryStream);
            this.WriteTo(pfLiteWriter);
            // ToArray returns only the bytes written, not the stream's larger internal buffer;
            // Length and Position stay the stored values, not the size of this output.
            bytes = memoryStream.ToArray();
        }
        return bytes;
    }

    public abstract void WriteTo(ByteWriter writer);
}
