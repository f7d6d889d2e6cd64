/*
 * Reads and writes a list of ChannelBlocks preceded by its kind, block count and a block size
 * shared by every block. ReadFrom rejects a negative count or a block size below the channel
 * format's minimum, then reads each block with that shared size. WriteTo emits the same three
 * header values and then the blocks in order.
 */
using System;
using System.Collections.Generic;

internal partial class ItemList : ItemListBase
{
    internal static ItemList ReadFrom(BinaryReaderSource reader, int format)
    {
        ItemList list = new ItemList();
        list.channelFormat = format;
        list.kind = reader.ReadKind();
        int count = reader.ReadCount();
        list.blockSize = reader.ReadBlockSize();
        // A negative count throws; zero gives an empty block array.
        if (count < 0)
        {
            throw new InvalidOperationException();
        }
        // The block size must meet the format's minimum before any block is read with it.
        if (list.blockSize < ChannelBlock.GetMinimumSize(format))
        {
            throw new InvalidOperationException();
        }
        List<ChannelBlock> blocks = new List<ChannelBlock>();
        for (int i = 0; i < count; i++)
        {
            blocks.Add(ChannelBlock.Read(reader, format, list.blockSize));
        }
        list.blocks = blocks.ToArray();
        return list;
    }

    internal override void WriteTo(ByteWriter writer)
    {
        writer.WriteKind((int)this.kind);
        writer.WriteCount(this.blocks.Length);
        writer.WriteBlockSize(this.blockSize);
        for (int i = 0; i < this.blocks.Length; i++)
        {
            this.blocks[i].Write(writer, this.blockSize);
        }
    }

    /// <summary>
    /// Derives blockSize from the channel format's minimum alone, discarding any size read earlier;
    /// the blocks are not touched.
    /// </summary>
    internal void RecalculateLength()
    {
        blockSize = DataUtils.RoundDownToMultiple((long)ChannelBlock.GetMinimumSize(channelFormat), 4);
    }

    public ItemList()
    {
    }
}
