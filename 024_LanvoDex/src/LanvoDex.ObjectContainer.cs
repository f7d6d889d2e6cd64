/*
 * Reads and writes a container record made of a FormatBlock header followed by up to six optional
 * child records. Deserialize checks the stream against the token built by BuildContainer and reads
 * the header into Data. It then probes for each child's own marker in a fixed order and reads that
 * child only when its marker matches. Serialize writes the header and each non-null child in the
 * same order. It then seeks back and rewrites the header with the measured length, so the writer's
 * BaseStream must support seeking.
 */
using System;
using System.IO;

internal class ObjectContainer : RecordBase2
{
    private ItemSetSerializer name;
    private ArrayBlock array;
    private ColorScheme geometry;
    private LinkReference link;
    private SizedRecord font;
    private FormatBlock data;
    private FillStyle matrix;

    internal ItemSetSerializer Name
    {
        get { return name; }
        set { name = value; }
    }

    internal ArrayBlock Array
    {
        get { return array; }
        set { array = value; }
    }

    internal ColorScheme Geometry
    {
        get { return geometry; }
        set { geometry = value; }
    }

    internal LinkReference Link
    {
        get { return link; }
        set { link = value; }
    }

    internal SizedRecord Font
    {
        get { return font; }
        set { font = value; }
    }

    internal FormatBlock Data
    {
        get { return data; }
        set { data = value; }
    }

    internal FillStyle Matrix
    {
        get { return matrix; }
        set { matrix = value; }
    }

    /// <summary>
    /// Builds the token for this container from the values 15, 0 and 61440. Deserialize compares
    /// the stream against it, and Serialize derives the header from it.
    /// </summary>
    public static CommandToken BuildContainer()
    {
        CommandToken token = new CommandToken();
        token.srs((short)15);
        token.srr(0);
        token.srs(61440);
        return token;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        int keyIndex = 0;
        // When the stream does not match, reading stops with an exception whose message comes from
        // Pdf3DActivation.b.
        if (!CommandToken.srq(BuildContainer(), reader))
        {
            throw new System.Exception(LanvoDex.Annotations.Pdf3DActivation.b("", keyIndex));
        }
        // Data is non-null here because the constructor creates it, so the header is read into
        // that existing instance.
        Data.__n5feceb66ffc86f38d952786c(reader);
        // A child is created only when its marker matches, so an absent child stays null. The
        // probe order here must match the write order in Serialize.
        if (CommandToken.srq(ColorScheme.abbt(), reader))
        {
            Geometry = new ColorScheme();
            Geometry.__n5feceb66ffc86f38d952786c(reader);
        }
        if (CommandToken.srq(ItemSetSerializer.CreateDefaultHeader(), reader))
        {
            Name = new ItemSetSerializer();
            Name.__n5feceb66ffc86f38d952786c(reader);
        }
        if (CommandToken.srq(LinkReference.wgc(), reader))
        {
            Link = new LinkReference();
            Link.__n5feceb66ffc86f38d952786c(reader);
        }
        if (CommandToken.srq(SizedRecord.CreateSignature(), reader))
        {
            Font = new SizedRecord();
            Font.__n5feceb66ffc86f38d952786c(reader);
        }
        if (CommandToken.srq(ArrayBlock.pym(), reader))
        {
            Array = new ArrayBlock();
            Array.__n5feceb66ffc86f38d952786c(reader);
        }
        if (CommandToken.srq(FillStyle.lck(), reader))
        {
            Matrix = new FillStyle();
            Matrix.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        // Data is replaced with a fresh header from BuildContainer on every call, so a header read
        // earlier is not written back.
        Data = BuildContainer().srs();
        // start is taken before the header is written so the length can later be measured from it.
        long start = writer.BaseStream.Position;
        Data.__n353767b239099863e13ca954(writer);
        if (Geometry != null)
        {
            Geometry.__n353767b239099863e13ca954(writer);
        }
        if (Name != null)
        {
            Name.__n353767b239099863e13ca954(writer);
        }
        if (Link != null)
        {
            Link.__n353767b239099863e13ca954(writer);
        }
        if (Font != null)
        {
            Font.__n353767b239099863e13ca954(writer);
        }
        if (Array != null)
        {
            Array.__n353767b239099863e13ca954(writer);
        }
        if (Matrix != null)
        {
            Matrix.__n353767b239099863e13ca954(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The stored length is the span from start minus 8. For example, with start 100 and end
        // 160, eqn receives 52.
        Data.eqn(end - start - 8L);
        Data.__n353767b239099863e13ca954(writer);
        // Restoring the position to end leaves the writer after the last child, so later records
        // are not written over the children.
        writer.BaseStream.Position = end;
    }

    public ObjectContainer()
    {
        data = new FormatBlock();
    }
}
