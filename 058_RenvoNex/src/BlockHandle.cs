/*
 * Pairs an AddressPair id with a long offset; the parameterless constructor uses a new AddressPair
 * and offset zero. Id can be replaced later, while offset is fixed once constructed.
 */
using System.Xml.Serialization;

internal class BlockHandle
{
    public BlockHandle()
    {
        this.id = new AddressPair();
        this.offset = 0L;
    }

    public BlockHandle(ulong value, long offset, VisibilityLevel level)
    {
        this.id = new AddressPair(value, level);
        this.offset = offset;
    }

    public AddressPair Id()
    {
        return this.id;
    }

    public void Id(AddressPair value)
    {
        this.id = value;
    }

    public long Offset()
    {
        return this.offset;
    }

    private readonly long offset;
    private AddressPair id;
}
