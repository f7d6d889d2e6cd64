/*
 * Models a container record made of a header, a footer that is always written and up to ten
 * optional parts, each behind a getter/setter pair. ReadFields first requires the stream to match
 * this block's own header shape from CreateHeader. It then tests each optional part's header with
 * RecordHeader3.Matches and creates and reads that part only on a match. The trailer instead
 * depends on flags of the footer. WriteFields emits the header and every non-null part in the same
 * order, then goes back to fill in the header's length.
 */
using System;
using System.IO;
internal partial class StructureBlock : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public RecordHeader4 Header()
    {
        return header;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Header(RecordHeader4 A_0)
    {
        header = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public BodyPart Body()
    {
        return body;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Body(BodyPart A_0)
    {
        body = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FooterPart Footer()
    {
        return footer;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Footer(FooterPart A_0)
    {
        footer = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TrailerPart Trailer()
    {
        return trailer;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Trailer(TrailerPart A_0)
    {
        trailer = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public IndexPart Index()
    {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Index(IndexPart A_0)
    {
        index = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TablePart Table()
    {
        return table;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Table(TablePart A_0)
    {
        table = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CatalogPart Catalog()
    {
        return catalog;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Catalog(CatalogPart A_0)
    {
        catalog = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ResourcePart Resources()
    {
        return resources;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Resources(ResourcePart A_0)
    {
        resources = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ContentPart Content()
    {
        return content;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Content(ContentPart A_0)
    {
        content = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LineStyleOption Metadata()
    {
        return metadata;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Metadata(LineStyleOption A_0)
    {
        metadata = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public SignaturePart Signature()
    {
        return signature;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Signature(SignaturePart A_0)
    {
        signature = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TablePart Attachment()
    {
        return attachment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Attachment(TablePart A_0)
    {
        attachment = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CatalogPart Annotation()
    {
        return annotation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Annotation(CatalogPart A_0)
    {
        annotation = A_0;
    }
    /// <summary>
    /// Builds the expected header shape: version 15, instance 0, type 61444. ReadFields checks the
    /// stream against it, and WriteFields converts it with ToHeader to stamp the header it writes.
    /// Changing these values therefore changes both the accepted and the emitted format.
    /// </summary>
    public static RecordHeader3 CreateHeader()
    {
        RecordHeader3 result = new RecordHeader3();
        result.Version(15);
        result.Instance(0);
        result.Type(61444);
        return result;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        int num = 11;
        // If the stream does not start with this block's header shape, nothing is read and an
        // exception is thrown.
        if (!RecordHeader3.Matches(CreateHeader(), A_0))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("${Hma7\u0016\u0002G6\u001eoglfw\\`{", num));
        }
        Header().Read(A_0);
        if (RecordHeader3.Matches(BodyPart.CreateHeader(), A_0))
        {
            Body(new BodyPart());
            Body().Read(A_0);
        }
        Footer().Read(A_0);
        // The trailer has no header test of its own. It is read only when the footer reports a
        // group that is not the root, which is why the footer must be read first.
        if (Footer().IsGroup() && !Footer().IsRoot())
        {
            Trailer(new TrailerPart());
            Trailer().Read(A_0);
        }
        // The remaining parts are optional and are tested in a fixed order. A part whose header
        // does not match is skipped, and its field keeps its previous value, which is null on a
        // new instance.
        if (RecordHeader3.Matches(IndexPart.CreateHeader(), A_0))
        {
            Index(new IndexPart());
            Index().Read(A_0);
        }
        if (RecordHeader3.Matches(TablePart.CreateHeader(), A_0))
        {
            Table(new TablePart());
            Table().Read(A_0);
        }
        if (RecordHeader3.Matches(CatalogPart.CreateHeader(), A_0))
        {
            Catalog(new CatalogPart());
            Catalog().Read(A_0);
        }
        if (RecordHeader3.Matches(ResourcePart.CreateHeader(), A_0))
        {
            Resources(new ResourcePart());
            Resources().Read(A_0);
        }
        if (RecordHeader3.Matches(ContentPart.CreateHeader(), A_0))
        {
            Content(new ContentPart());
            Content().Read(A_0);
        }
        if (RecordHeader3.Matches(LineStyleOption.CreateHeader(), A_0))
        {
            Metadata(new LineStyleOption());
            Metadata().Read(A_0);
        }
        if (RecordHeader3.Matches(SignaturePart.CreateHeader(), A_0))
        {
            Signature(new SignaturePart());
            Signature().Read(A_0);
        }
        // Attachment reuses TablePart's header shape. A TablePart is taken as Attachment only when
        // one matches at this later point, after the Signature test. The Annotation test below
        // follows the same rule with CatalogPart.
        if (RecordHeader3.Matches(TablePart.CreateHeader(), A_0))
        {
            Attachment(new TablePart());
            Attachment().Read(A_0);
        }
        if (RecordHeader3.Matches(CatalogPart.CreateHeader(), A_0))
        {
            Annotation(new CatalogPart());
            Annotation().Read(A_0);
        }
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        // The header is rebuilt from CreateHeader on every write, replacing whatever ReadFields
        // loaded. Its start position is saved so that the length can be filled in afterwards.
        this.Header(CreateHeader().ToHeader());
        long position = A_0.BaseStream.Position;
        Header().Write(A_0);
        // Only non-null parts are written, following the order in which ReadFields tests them.
        if (Body() != null)
        {
            Body().Write(A_0);
        }
        // Footer is written without a null check, so setting it to null makes this call throw.
        Footer().Write(A_0);
        if (Trailer() != null)
        {
            Trailer().Write(A_0);
        }
        if (Index() != null)
        {
            Index().Write(A_0);
        }
        if (Table() != null)
        {
            Table().Write(A_0);
        }
        if (Catalog() != null)
        {
            Catalog().Write(A_0);
        }
        if (Resources() != null)
        {
            Resources().Write(A_0);
        }
        if (Content() != null)
        {
            Content().Write(A_0);
        }
        if (Metadata() != null)
        {
            Metadata().Write(A_0);
        }
        if (Signature() != null)
        {
            Signature().Write(A_0);
        }
        if (Attachment() != null)
        {
            Attachment().Write(A_0);
        }
        if (Annotation() != null)
        {
            Annotation().Write(A_0);
        }
        // The stream is rewound to the header, which is rewritten with the real length, and the
        // position is then restored to the end. Example: a header at 100 and an end at 180 give a
        // length of 180 - 100 - 8 = 72, which counts everything after the first 8 bytes. Setting
        // Position requires a seekable stream.
        long position2 = A_0.BaseStream.Position;
        A_0.BaseStream.Position = position;
        Header().Length(position2 - position - 8L);
        Header().Write(A_0);
        A_0.BaseStream.Position = position2;
    }
    public StructureBlock()
    {
        // Only the header and footer are created here. Every optional part starts null and is
        // written only after it is set or read.
        header = new RecordHeader4();
        footer = new FooterPart();
    }
}
