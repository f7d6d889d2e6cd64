/*
 * Reads and writes a container record made of a fixed header, a root record, a required state
 * block and a series of optional blocks. Each optional block is present only when its own header
 * comes next in the stream. Read checks the container header and then takes the parts in a fixed
 * order; a second path block and a second matrix block go to AltPath and AltMatrix. Write emits
 * the same order, so a written container reads back into the same fields. Write first puts out the
 * header before the length is known, then goes back and rewrites it once the body size is known.
 */
using System;
using System.IO;

internal class ContentContainer : RecordBase
{
    /// <summary>
    /// Created by the constructor and used by Read and Write without a null check, so it must not
    /// be set to null.
    /// </summary>
    private RecordWriter root;
    private ResourceBlock resource;
    /// <summary>
    /// Always present in the stream, unlike the blocks after it, and also created by the
    /// constructor; on Read its flags decide whether a ParamBlock follows.
    /// </summary>
    private StateBlock state;
    private ParamBlock param;
    private ColorBlock color;
    private PathBlock path;
    private MatrixBlock matrix;
    private TextRunBlock textRun;
    private ShadingBlock shading;
    private ImageBlock image;
    private LinkBlock link;
    /// <summary>
    /// Holds a PathBlock found after the LinkBlock. Both path fields share one header, so which
    /// field a path fills depends only on its position in the stream.
    /// </summary>
    private PathBlock altPath;
    private MatrixBlock altMatrix;

    public RecordWriter Root
    {
        get { return root; }
        set { root = value; }
    }

    public ResourceBlock Resource
    {
        get { return resource; }
        set { resource = value; }
    }

    public StateBlock State
    {
        get { return state; }
        set { state = value; }
    }

    public ParamBlock Param
    {
        get { return param; }
        set { param = value; }
    }

    public ColorBlock Color
    {
        get { return color; }
        set { color = value; }
    }

    public PathBlock Path
    {
        get { return path; }
        set { path = value; }
    }

    public MatrixBlock Matrix
    {
        get { return matrix; }
        set { matrix = value; }
    }

    public TextRunBlock TextRun
    {
        get { return textRun; }
        set { textRun = value; }
    }

    public ShadingBlock Shading
    {
        get { return shading; }
        set { shading = value; }
    }

    public ImageBlock Image
    {
        get { return image; }
        set { image = value; }
    }

    public LinkBlock Link
    {
        get { return link; }
        set { link = value; }
    }

    public PathBlock AltPath
    {
        get { return altPath; }
        set { altPath = value; }
    }

    public MatrixBlock AltMatrix
    {
        get { return altMatrix; }
        set { altMatrix = value; }
    }

    /// <summary>
    /// Create the header of this container.
    /// </summary>
    public static RecordHeader CreateHeader()
    {
        // A new header is built on every call, so Read can match against it and Write can turn it
        // into Root without the two sharing one object.
        RecordHeader header = new RecordHeader();
        header.Version = 15;
        header.Instance = (short)0;
        header.RecordType = 61444;
        return header;
    }

    protected override void Read(BinaryReader reader)
    {
        // A stream that does not start with this container's header is rejected before anything is
        // read into the fields.
        if (!RecordHeader.IsNext(CreateHeader(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        Root.ReadFrom(reader);

        if (RecordHeader.IsNext(ResourceBlock.CreateHeader(), reader))
        {
            Resource = new ResourceBlock();
            Resource.ReadFrom(reader);
        }

        State.ReadFrom(reader);

        // ParamBlock has no header check; only State tells whether it is present, so State must be
        // read before this test.
        if (State.IsParamExpected() && !State.IsParamOmitted())
        {
            Param = new ParamBlock();
            Param.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(ColorBlock.CreateHeader(), reader))
        {
            Color = new ColorBlock();
            Color.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(PathBlock.CreateHeader(), reader))
        {
            Path = new PathBlock();
            Path.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(MatrixBlock.CreateHeader(), reader))
        {
            Matrix = new MatrixBlock();
            Matrix.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(TextRunBlock.CreateHeader(), reader))
        {
            TextRun = new TextRunBlock();
            TextRun.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(ShadingBlock.CreateHeader(), reader))
        {
            Shading = new ShadingBlock();
            Shading.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(ImageBlock.CreateHeader(), reader))
        {
            Image = new ImageBlock();
            Image.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(LinkBlock.CreateHeader(), reader))
        {
            Link = new LinkBlock();
            Link.ReadFrom(reader);
        }

        // If Path was absent but a PathBlock appears here, after Link, it is stored in AltPath,
        // not Path.
        if (RecordHeader.IsNext(PathBlock.CreateHeader(), reader))
        {
            AltPath = new PathBlock();
            AltPath.ReadFrom(reader);
        }

        if (RecordHeader.IsNext(MatrixBlock.CreateHeader(), reader))
        {
            AltMatrix = new MatrixBlock();
            AltMatrix.ReadFrom(reader);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        Root = CreateHeader().ToRecord();
        long start = writer.BaseStream.Position;
        Root.WriteTo(writer);

        // Optional blocks go out in the same order Read expects them, and a block left null is
        // skipped.
        if (Resource != null)
        {
            Resource.WriteTo(writer);
        }

        State.WriteTo(writer);

        // Param is written whenever it is set, whatever State's flags say. For a round trip it
        // should be set exactly when State reports it expected and not omitted.
        if (Param != null)
        {
            Param.WriteTo(writer);
        }

        if (Color != null)
        {
            Color.WriteTo(writer);
        }

        if (Path != null)
        {
            Path.WriteTo(writer);
        }

        if (Matrix != null)
        {
            Matrix.WriteTo(writer);
        }

        if (TextRun != null)
        {
            TextRun.WriteTo(writer);
        }

        if (Shading != null)
        {
            Shading.WriteTo(writer);
        }

        if (Image != null)
        {
            Image.WriteTo(writer);
        }

        if (Link != null)
        {
            Link.WriteTo(writer);
        }

        if (AltPath != null)
        {
            AltPath.WriteTo(writer);
        }

        if (AltMatrix != null)
        {
            AltMatrix.WriteTo(writer);
        }

        /*
         * The length is known only now, so the header is written again.
         */
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The length excludes the 8 bytes of the header itself: a container starting at position
        // 100 and ending at 180 gets length 72.
        Root.SetLength(end - start - 8L);
        Root.WriteTo(writer);
        // Setting Position needs a seekable stream. Moving back to end leaves the writer after the
        // container for the next record.
        writer.BaseStream.Position = end;
    }

    public ContentContainer()
    {
        // Only Root and State are created here. Every other block stays null until Read finds it
        // or a caller sets it.
        root = new RecordWriter();
        state = new StateBlock();
    }
}
