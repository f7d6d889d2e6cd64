/*
 * Reads one font table entry from the parent buffer through the Processor stream, in a fixed
 * sequence of fields. Load takes four 32-bit fields, each built from four shorts by bitSource. It
 * then takes a raw flag short that fills flags, and a 16-bit fallback index built from two shorts.
 * Last, it builds the Glyphs descriptor from the offset and a chosen index and applies one flag
 * value to it. The stream is read sequentially, so the read order is fixed.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal partial class FontTableLoader : BaseCodec
{
    internal FontTableLoader(ByteBuffer2 parentTable)
        : base(parentTable)
    {
        bitSource = new BitSource();
        flags = new FontFlags2();
    }

    internal FontFlags2 Flags
    {
        get { return flags; }
    }

    internal BlockDescriptor Glyphs
    {
        get { return glyphs; }
    }

    internal int Index
    {
        get { return index; }
    }

    /// <summary>
    /// Call once per entry; each call advances Processor past exactly 19 shorts (16 for the four
    /// ints, 1 for flags, 2 for the fallback).
    /// </summary>
    public override void Load()
    {
        short[] values;
        short flagBits;
        int flagValue;
        int glyphIndex;

        values = new short[4];
        Processor.ReadShorts(values);
        offset = bitSource.ToInt32(values);
        values = new short[4];
        Processor.ReadShorts(values);
        index = bitSource.ToInt32(values);
        values = new short[4];
        Processor.ReadShorts(values);
        length = bitSource.ToInt32(values);
        values = new short[4];
        Processor.ReadShorts(values);
        count = bitSource.ToInt32(values);
        flagBits = Processor.ReadShort();
        flags.setFlags(flagBits);
        values = new short[2];
        Processor.ReadShorts(values);
        fallbackIndex = bitSource.ToInt16(values);
        flagValue = flags.GetFlagValue(PdfNamedAction.GetString("", 3));

        // An index of -1 selects the fallback with its top bit masked off, e.g. fallbackIndex
        // 0x8003 gives 3; any other index, even a negative one, is used as is.
        if (index != -1)
            glyphIndex = index;
        else
            glyphIndex = fallbackIndex & 32767;

        // The descriptor is created only after flags are set, because ApplyFlags needs flagValue.
        glyphs = new BlockDescriptor(offset, glyphIndex, tableData, parentTable, tableOffset);
        glyphs.ApplyFlags(flagValue);
    }
}
