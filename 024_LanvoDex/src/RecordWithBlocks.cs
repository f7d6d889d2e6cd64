/*
 * Serializes three sub-blocks in a fixed order, leading, middle, then trailing, with a count field
 * choosing how many of them a read or write covers. Each block reads and writes itself; this class
 * only sequences them, so the order of the switch cases is the order of the bytes in the stream.
 */
using System.IO;

internal class RecordWithBlocks : RecordBase, IRecord
{
    /// <summary>
    /// Number of blocks handled, 3 by default and changed through __n5feceb66ffc86f38d952786c. For
    /// example, count 2 reads and writes the leading and middle blocks and leaves the trailing
    /// block as constructed; 0 or a negative value handles none, and anything over 3 adds passes
    /// that match no case.
    /// </summary>
    private short count;

    private LeadingBlock leadingBlock;

    private MiddleBlock middleBlock;

    private DataBlock trailingBlock;

    public LeadingBlock LeadingItem()
    {
        return this.leadingBlock;
    }

    /// <summary>
    /// The setters replace the block used by later reads and writes; a null block makes ReadFields
    /// or WriteFields throw when the loop reaches its position within count.
    /// </summary>
    public void LeadingItem(LeadingBlock value)
    {
        this.leadingBlock = value;
    }

    public MiddleBlock MiddleItem()
    {
        return this.middleBlock;
    }

    public void MiddleItem(MiddleBlock value)
    {
        this.middleBlock = value;
    }

    public DataBlock TrailingItem()
    {
        return this.trailingBlock;
    }

    public void TrailingItem(DataBlock value)
    {
        this.trailingBlock = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        for (short i = 0; i < this.count; i++)
        {
            switch (i)
            {
                case 0:
                    this.leadingBlock.__n5feceb66ffc86f38d952786c(reader);
                    break;
                case 1:
                    this.middleBlock.__n5feceb66ffc86f38d952786c(reader);
                    break;
                case 2:
                    this.trailingBlock.__n5feceb66ffc86f38d952786c(reader);
                    break;
            }
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        for (short i = 0; i < this.count; i++)
        {
            switch (i)
            {
                case 0:
                    this.leadingBlock.__n06de973bb45531d52cdbd483(writer);
                    break;
                case 1:
                    this.middleBlock.__n06de973bb45531d52cdbd483(writer);
                    break;
                case 2:
                    this.trailingBlock.__n06de973bb45531d52cdbd483(writer);
                    break;
            }
        }
    }

    public void __n5feceb66ffc86f38d952786c(short value)
    {
        this.count = value;
    }

    /// <summary>
    /// All three blocks exist from construction, so a record can be written before anything has
    /// been read into it.
    /// </summary>
    public RecordWithBlocks()
    {
        this.count = 3;
        this.leadingBlock = new LeadingBlock();
        this.middleBlock = new MiddleBlock();
        this.trailingBlock = new DataBlock();
    }
}
