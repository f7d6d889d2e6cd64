/*
 * An immutable holder for a block's id, type, size and BlockReference. Each readonly field is set
 * once by the constructor and exposed through a matching get-only property, so an entry cannot
 * change after it is built.
 */
using System;

internal class BlockEntry
{
    private readonly ushort id;
    private readonly ushort type;
    private readonly uint size;
    private readonly BlockId blockReference;

    public BlockEntry(ushort id, ushort type, uint size, BlockId blockReference)
    {
        this.id = id;
        this.type = type;
        this.size = size;
        this.blockReference = blockReference;
    }

    public BlockId BlockReference
    {
        get
        {
            return this.blockReference;
        }
    }

    public uint Size
    {
        get
        {
            return this.size;
        }
    }

    public ushort Type
    {
        get
        {
            return this.type;
        }
    }

    public ushort Id
    {
        get
        {
            return this.id;
        }
    }
}
