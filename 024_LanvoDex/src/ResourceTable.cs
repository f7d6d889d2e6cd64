/*
 * Reads and writes a composite record: a leading header, an always-present value block, then
 * eleven optional blocks in a fixed order. On read, a header mismatch throws, and each optional
 * block is loaded only when PacketHeader.uwj accepts that type's template. On write, the same
 * order is used and null blocks are skipped. The header is then rewritten in place with a length
 * derived from the bytes written.
 */
using System;

internal partial class ResourceTable : RecordBase
{
    public PacketBuffer Header
    {
        get { return aiue; }
        set { aiue = value; }
    }

    public DefaultHeaderFactory Names
    {
        get { return aiuf; }
        set { aiuf = value; }
    }

    public ValueBlock Values
    {
        get { return aiug; }
        set { aiug = value; }
    }

    public ColorTable Colors
    {
        get { return aiuh; }
        set { aiuh = value; }
    }

    public ImageData3 Images
    {
        get { return aiui; }
        set { aiui = value; }
    }

    public PathSegment Paths
    {
        get { return aiuj; }
        set { aiuj = value; }
    }

    public TextRun Runs
    {
        get { return aiuk; }
        set { aiuk = value; }
    }

    public PacketFactoryBase Fonts
    {
        get { return aiul; }
        set { aiul = value; }
    }

    public GradientInfo Gradients
    {
        get { return aium; }
        set { aium = value; }
    }

    public TransformInfo Transforms
    {
        get { return aiun; }
        set { aiun = value; }
    }

    public BorderInfo Borders
    {
        get { return aiuo; }
        set { aiuo = value; }
    }

    public PathSegment Segments
    {
        get { return aiup; }
        set { aiup = value; }
    }

    public TextRun Links
    {
        get { return aiuq; }
        set { aiuq = value; }
    }

    /// <summary>
    /// Template that ReadRecords checks the stream against and from which WriteRecords builds the
    /// written header, so changing these arguments changes both the accepted and the produced
    /// format.
    /// </summary>
    public static PacketHeader CreateDefaultRecord()
    {
        PacketHeader result = new PacketHeader();
        result.uwm(0xf);
        result.uwk((Int16)0);
        result.uwk(61444);
        return result;
    }

    protected override void ReadRecords(System.IO.BinaryReader reader)
    {
        // A non-matching stream throws here before Header or any block is read.
        if (!PacketHeader.uwj(CreateDefaultRecord(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        Header.__n5feceb66ffc86f38d952786c(reader);

        // Optional blocks follow one pattern: a new instance is created only when uwj accepts the
        // template, otherwise the property keeps its current value.
        if (PacketHeader.uwj(DefaultHeaderFactory.CreateDefaultHeader(), reader))
        {
            this.Names = new DefaultHeaderFactory();
            Names.__n5feceb66ffc86f38d952786c(reader);
        }

        // Values is always read, into the constructor's instance, and must precede Colors because
        // the Colors test reads its state.
        Values.__n5feceb66ffc86f38d952786c(reader);

        // Colors has no template test; the two Values flags alone decide its presence, so they
        // must match whether Colors is set when writing.
        if (Values.agzh() && !Values.agze())
        {
            this.Colors = new ColorTable();
            Colors.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(ImageData3.agzu(), reader))
        {
            this.Images = new ImageData3();
            Images.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(PathSegment.pxl(), reader))
        {
            this.Paths = new PathSegment();
            Paths.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(TextRun.htx(), reader))
        {
            Runs = new TextRun();
            Runs.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(PacketFactoryBase.uxf(), reader))
        {
            this.Fonts = new PacketFactoryBase();
            Fonts.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(GradientInfo.adie(), reader))
        {
            this.Gradients = new GradientInfo();
            Gradients.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(TransformInfo.afhu(), reader))
        {
            this.Transforms = new TransformInfo();
            Transforms.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(BorderInfo.afhr(), reader))
        {
            this.Borders = new BorderInfo();
            Borders.__n5feceb66ffc86f38d952786c(reader);
        }

        // Segments shares Paths' template, and Links shares Runs', so only position in this
        // sequence tells them apart; reordering the checks would swap which property gets a block.
        if (PacketHeader.uwj(PathSegment.pxl(), reader))
        {
            Segments = new PathSegment();
            Segments.__n5feceb66ffc86f38d952786c(reader);
        }

        if (PacketHeader.uwj(TextRun.htx(), reader))
        {
            this.Links = new TextRun();
            Links.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteRecords(System.IO.BinaryWriter writer)
    {
        long bookmark0 = 0, bookmark1 = 0;

        // Header is rebuilt from the template on every write, so values read into it earlier are
        // not written back.
        this.Header = CreateDefaultRecord().uwk();
        // Start of the header, kept for the rewrite below; setting Position requires a seekable
        // stream.
        bookmark0 = writer.BaseStream.Position;
        Header.__n06de973bb45531d52cdbd483(writer);

        if (Names != null)
        {
            Names.__n06de973bb45531d52cdbd483(writer);
        }

        Values.__n06de973bb45531d52cdbd483(writer);

        if (Colors != null)
        {
            Colors.__n06de973bb45531d52cdbd483(writer);
        }

        if (Images != null)
        {
            Images.__n06de973bb45531d52cdbd483(writer);
        }

        if (Paths != null)
        {
            Paths.__n06de973bb45531d52cdbd483(writer);
        }

        if (Runs != null)
        {
            Runs.__n06de973bb45531d52cdbd483(writer);
        }

        if (Fonts != null)
        {
            Fonts.__n06de973bb45531d52cdbd483(writer);
        }

        if (Gradients != null)
        {
            Gradients.__n06de973bb45531d52cdbd483(writer);
        }

        if (Transforms != null)
        {
            Transforms.__n06de973bb45531d52cdbd483(writer);
        }

        if (Borders != null)
        {
            Borders.__n06de973bb45531d52cdbd483(writer);
        }

        if (Segments != null)
        {
            Segments.__n06de973bb45531d52cdbd483(writer);
        }

        if (Links != null)
        {
            Links.__n06de973bb45531d52cdbd483(writer);
        }

        // Example: header at 100 and last block ending at 180 gives xea the value 72. Rewriting in
        // place assumes the header serializes to the same size both times; the final seek returns
        // to the record's end.
        bookmark1 = writer.BaseStream.Position;
        writer.BaseStream.Position = bookmark0;
        Header.xea(bookmark1 - bookmark0 - 8);
        Header.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = bookmark1;
    }

    /// <summary>
    /// Only the two unconditionally handled parts are created; every optional block stays null
    /// until read or assigned.
    /// </summary>
    public ResourceTable()
    {
        aiue = new PacketBuffer();
        aiug = new ValueBlock();
    }
}
