/*
 * Reads a container record that must start with an entry matching CreateDefault, or reading
 * throws. It then reads the Chunk header, followed by up to six optional children in a fixed
 * order. Each child is created only when its own filter matches, so unmatched children stay null.
 * Writing follows the same order, skips null children and goes back to fill in Chunk.Offset once
 * the total size is known.
 */
using System;
using System.IO;

internal partial class StyleRecord3 : RecordBase
{
    internal ListRecord Sublist
    {
        get
        {
            return rto;
        }
        set
        {
            rto = value;
        }
    }

    internal AnchorRecord Anchor
    {
        get
        {
            return rtp;
        }
        set
        {
            rtp = value;
        }
    }

    internal TextRecord2 Text
    {
        get
        {
            return rtq;
        }
        set
        {
            rtq = value;
        }
    }

    internal ColorRecord Color
    {
        get
        {
            return rtr;
        }
        set
        {
            rtr = value;
        }
    }

    internal BoundsRecord Bounds
    {
        get
        {
            return rtt;
        }
        set
        {
            rtt = value;
        }
    }

    /// <summary>
    /// The Chunk header exists from construction on, and WriteContent replaces it each time it
    /// runs.
    /// </summary>
    internal PackedHeader Chunk
    {
        get
        {
            return rtu;
        }
        set
        {
            rtu = value;
        }
    }

    internal MatrixRecord Matrix
    {
        get
        {
            return rtv;
        }
        set
        {
            rtv = value;
        }
    }

    /// <summary>
    /// This filter is checked at the start of every read and rebuilt into Chunk at the start of
    /// every write.
    /// </summary>
    public static ValueFilter CreateDefault()
    {
        ValueFilter filter = new ValueFilter();
        filter.ResetSecondaryShort(15);
        filter.ResetPrimaryShort(0);
        filter.ResetInt(61440);
        return filter;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        if (!ValueFilter.ReadAndMatch(CreateDefault(), reader))
        {
            throw new Exception("missing child TRCurveContainerBox");
        }
        Chunk.__n5feceb66ffc86f38d952786c(reader);
        // Children are tried in the same order WriteContent emits them, so changing one order
        // means changing the other.
        if (ValueFilter.ReadAndMatch(TextRecord2.akvt(), reader))
        {
            Text = new TextRecord2();
            Text.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ValueFilter.ReadAndMatch(ListRecord.mng(), reader))
        {
            Sublist = new ListRecord();
            Sublist.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ValueFilter.ReadAndMatch(ColorRecord.aeoi(), reader))
        {
            Color = new ColorRecord();
            Color.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ValueFilter.ReadAndMatch(BoundsRecord.hlb(), reader))
        {
            Bounds = new BoundsRecord();
            Bounds.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ValueFilter.ReadAndMatch(AnchorRecord.anmx(), reader))
        {
            Anchor = new AnchorRecord();
            Anchor.__n5feceb66ffc86f38d952786c(reader);
        }
        if (ValueFilter.ReadAndMatch(MatrixRecord.tlc(), reader))
        {
            Matrix = new MatrixRecord();
            Matrix.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // The chunk is rebuilt from the default filter, which drops any header values that were
        // read.
        Chunk = CreateDefault().BuildEntry();
        // The start is saved so the chunk header can be rewritten after its size is known.
        long position = writer.BaseStream.Position;
        Chunk.__nf747870ae666c39b589f5778(writer);
        if (Text != null)
        {
            Text.__nf747870ae666c39b589f5778(writer);
        }
        if (Sublist != null)
        {
            Sublist.__nf747870ae666c39b589f5778(writer);
        }
        if (Color != null)
        {
            Color.__nf747870ae666c39b589f5778(writer);
        }
        if (Bounds != null)
        {
            Bounds.__nf747870ae666c39b589f5778(writer);
        }
        if (Anchor != null)
        {
            Anchor.__nf747870ae666c39b589f5778(writer);
        }
        if (Matrix != null)
        {
            Matrix.__nf747870ae666c39b589f5778(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = position;
        // Offset leaves out the first 8 bytes from the saved start, so 200 bytes written gives
        // 192.
        Chunk.Offset = end - position - 8L;
        Chunk.__nf747870ae666c39b589f5778(writer);
        // Returning to the end keeps later writes after this record.
        writer.BaseStream.Position = end;
    }

    public StyleRecord3()
    {
        // Only Chunk is created here, because ReadContent reads into it before any child is
        // matched.
        rtu = new PackedHeader();
    }
}
