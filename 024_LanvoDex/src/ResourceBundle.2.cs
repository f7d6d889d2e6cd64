/*
 * Parses and writes a container record that begins with a fixed tag, followed by a Payload block,
 * an optional box, a required resource table and up to ten further optional parts. Read creates
 * each optional part only when the next tag in the stream matches that part type's default tag.
 * Write emits each part that is not null, in the same order, and then seeks back to rewrite
 * Payload with the record's final length. Because of that seek, Write needs a stream whose
 * position can be set.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ResourceBundle : EntryListBase
{
    private Block payload;
    private BoundingRect box;
    private ResourceTable resources;
    private Descriptor header;
    private Path2 outline;
    private Vector origin;
    private Brush2 primaryBrush;
    private Pen2 pen;
    private Font2 textStyle;
    private Layer layer;
    private Mask clip;
    private Vector offset;
    private Brush2 secondaryBrush;

    public Block Payload
    {
        get { return this.payload; }
        set { this.payload = value; }
    }

    public BoundingRect Box
    {
        get { return this.box; }
        set { this.box = value; }
    }

    public ResourceTable Resources
    {
        get { return this.resources; }
        set { this.resources = value; }
    }

    public Descriptor Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    public Path2 Outline
    {
        get { return this.outline; }
        set { this.outline = value; }
    }

    public Vector Origin
    {
        get { return this.origin; }
        set { this.origin = value; }
    }

    public Brush2 PrimaryBrush
    {
        get { return this.primaryBrush; }
        set { this.primaryBrush = value; }
    }

    public Pen2 Pen
    {
        get { return this.pen; }
        set { this.pen = value; }
    }

    public Font2 TextStyle
    {
        get { return this.textStyle; }
        set { this.textStyle = value; }
    }

    public Layer Layer
    {
        get { return this.layer; }
        set { this.layer = value; }
    }

    public Mask Clip
    {
        get { return this.clip; }
        set { this.clip = value; }
    }

    public Vector Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }

    public Brush2 SecondaryBrush
    {
        get { return this.secondaryBrush; }
        set { this.secondaryBrush = value; }
    }

    /// <summary>
    /// Builds the tag that identifies this record: version 15, instance 0, type 0xF004. Read
    /// compares the stream against it, and Write turns it into the Payload block.
    /// </summary>
    public static Tag CreateDefault()
    {
        Tag tag = new Tag();
        tag.SetVersion(15);
        tag.SetInstance((short) 0);
        tag.SetType(0xF004);
        return tag;
    }

    protected override void Read(BinaryReader reader)
    {
        // Without the matching tag, reading stops with an exception before any field is assigned.
        if (!Tag.NextIs(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 14));
        }
        // Payload and Resources come from the constructor and are read without a tag check, so
        // both must always be present in the stream.
        this.Payload.Process(reader);
        if (Tag.NextIs(BoundingRect.CreateDefault(), reader))
        {
            this.Box = new BoundingRect();
            this.Box.Process(reader);
        }
        this.Resources.Process(reader);
        // Header is read only when the resource table reports an anchor and is not a child. The
        // table must therefore be fully read before this test.
        if (this.Resources.HasAnchor() && !this.Resources.IsChild())
        {
            this.Header = new Descriptor();
            this.Header.Process(reader);
        }
        if (Tag.NextIs(Path2.CreateDefault(), reader))
        {
            this.Outline = new Path2();
            this.Outline.Process(reader);
        }
        // The Vector tag is tested twice, here for Origin and later for Offset. If only one vector
        // is present, it lands in Origin.
        if (Tag.NextIs(Vector.CreateDefault(), reader))
        {
            this.Origin = new Vector();
            this.Origin.Process(reader);
        }
        // Brush2 is also tested twice. The first match fills PrimaryBrush and a second fills
        // SecondaryBrush, so the order of these checks decides which property gets which part.
        if (Tag.NextIs(Brush2.CreateDefault(), reader))
        {
            this.PrimaryBrush = new Brush2();
            this.PrimaryBrush.Process(reader);
        }
        if (Tag.NextIs(Pen2.CreateDefault(), reader))
        {
            this.Pen = new Pen2();
            this.Pen.Process(reader);
        }
        if (Tag.NextIs(Font2.CreateDefault(), reader))
        {
            this.TextStyle = new Font2();
            this.TextStyle.Process(reader);
        }
        if (Tag.NextIs(Layer.CreateDefault(), reader))
        {
            this.Layer = new Layer();
            this.Layer.Process(reader);
        }
        if (Tag.NextIs(Mask.CreateDefault(), reader))
        {
            this.Clip = new Mask();
            this.Clip.Process(reader);
        }
        if (Tag.NextIs(Vector.CreateDefault(), reader))
        {
            this.Offset = new Vector();
            this.Offset.Process(reader);
        }
        if (Tag.NextIs(Brush2.CreateDefault(), reader))
        {
            this.SecondaryBrush = new Brush2();
            this.SecondaryBrush.Process(reader);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        // Payload is rebuilt from CreateDefault on every write, so the block that Read filled is
        // not what gets written.
        this.Payload = CreateDefault().ToBlock();
        // The start offset is kept so the Payload can be rewritten once the record's full size is
        // known.
        long start = writer.BaseStream.Position;
        this.Payload.Process(writer);
        // The optional parts are written in the order Read tests for them. Putting them in any
        // other order would change which properties they load into when read back.
        if (this.Box != null)
        {
            this.Box.Process(writer);
        }
        this.Resources.Process(writer);
        if (this.Header != null)
        {
            this.Header.Process(writer);
        }
        if (this.Outline != null)
        {
            this.Outline.Process(writer);
        }
        if (this.Origin != null)
        {
            this.Origin.Process(writer);
        }
        if (this.PrimaryBrush != null)
        {
            this.PrimaryBrush.Process(writer);
        }
        if (this.Pen != null)
        {
            this.Pen.Process(writer);
        }
        if (this.TextStyle != null)
        {
            this.TextStyle.Process(writer);
        }
        if (this.Layer != null)
        {
            this.Layer.Process(writer);
        }
        if (this.Clip != null)
        {
            this.Clip.Process(writer);
        }
        if (this.Offset != null)
        {
            this.Offset.Process(writer);
        }
        if (this.SecondaryBrush != null)
        {
            this.SecondaryBrush.Process(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // For example, start 100 and end 220 give a length of 220 - 100 - 8 = 112.
        this.Payload.SetLength(end - start - 8L);
        // Payload is rewritten over its first copy, which works only while its written size does
        // not change with the length value.
        this.Payload.Process(writer);
        // Restoring the position to end lets the next write continue after this record instead of
        // over its body.
        writer.BaseStream.Position = end;
    }

    /// <summary>
    /// Only Payload and Resources are created here, because Read and Write always process them. The
    /// other parts stay null until Read finds their tag or a caller sets them.
    /// </summary>
    public ResourceBundle()
    {
        this.payload = new Block();
        this.resources = new ResourceTable();
    }
}
