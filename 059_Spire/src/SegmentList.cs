/*
 * Holds an ordered mix of color pairs, segments and blocks in one list and serializes them in the
 * order they were added. ToArray writes the count in one byte, or as 0xff plus a 16-bit count once
 * there are 255 or more items. It then passes each item to that item's own Serialize according to
 * its type.
 */
using System;
using System.Collections;
using System.Drawing;

class SegmentList
{
    public ArrayList Items;

    public uint Count
    {
        get
        {
            return (uint) this.Items.Count;
        }
    }

    public SegmentList()
    {
        this.Items = new ArrayList();
    }

    public void AddColorPair(Color first, Color second)
    {
        ColorPair pair = new ColorPair(first, second);
        this.Items.Add(pair);
    }

    public void AddSegment(ChannelState start, ChannelState end, ColorEntryList entries, Region region)
    {
        Segment segment = new Segment(start, end, entries, region);
        this.Items.Add(segment);
    }

    public void AddBlock(ushort id, ChannelState start, ChannelState end, BlockKind kind)
    {
        Block block = new Block(id, start, end, kind);
        this.Items.Add(block);
    }

    public Array ToArray()
    {
        BitWriter writer = new BitWriter();
        // The count covers every object in Items; because Items is a public ArrayList, an object
        // of any other type still counts but adds no bytes.
        if (this.Items.Count < 0xff)
        {
            writer.WriteByte((uint) this.Items.Count);
        }
        else
        {
            writer.WriteByte(0xff);
            writer.WriteUInt16((uint) this.Items.Count);
        }
        // Type tests run in the order ColorPair, Segment, Block, and the first test that matches
        // serializes the item and moves on to the next one.
        foreach (object current in this.Items)
        {
            if (current is ColorPair)
            {
                ColorPair pair = (ColorPair) current;
                writer.WriteBytes(pair.Serialize());
                continue;
            }
            if (current is Segment)
            {
                Segment segment = (Segment) current;
                writer.WriteBytes(segment.Serialize());
                continue;
            }
            if (current is Block)
            {
                Block block = (Block) current;
                writer.WriteBytes(block.Serialize());
            }
        }
        return writer.Buffer.ToArray();
    }
}
