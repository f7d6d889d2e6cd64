/*
 * Reads and writes one binary record made of a header, a page info block and a fixed sequence of
 * optional blocks. Read checks the stream against the descriptor from Create and throws if it
 * differs. It then reads the header, tests each optional block's descriptor with
 * ActionDescriptor.Matches and reads only those that match, in one fixed order. Write emits the
 * header and every non-null block in that same order, then seeks back and rewrites the header with
 * the measured length. Geometry and Matrix are tested twice, so a second block of either kind
 * lands in the Alt fields.
 */
using System;
using System.IO;

class ActionStore : RecordBase
{
    /// <summary>
    /// Starts non-null because Read calls ReadFrom on it directly; Write replaces it with a header
    /// built from Create.
    /// </summary>
    private HeaderData header = new HeaderData();

    public HeaderData Header()
    {
        return header;
    }

    public void SetHeader(HeaderData value)
    {
        header = value;
    }

    /// <summary>
    /// Null means the block is absent: Read leaves it null when no FieldSet descriptor matches, and
    /// Write skips it.
    /// </summary>
    private FieldSet fieldSet;

    public FieldSet FieldSetValue()
    {
        return fieldSet;
    }

    public void SetFieldSetValue(FieldSet value)
    {
        fieldSet = value;
    }

    /// <summary>
    /// Starts non-null and has no presence test: Read and Write both call into it unconditionally.
    /// </summary>
    private PageInfo pageInfo = new PageInfo();

    public PageInfo PageInfoValue()
    {
        return pageInfo;
    }

    public void SetPageInfoValue(PageInfo value)
    {
        pageInfo = value;
    }

    /// <summary>
    /// Read fills this only when the page info flags allow it; Write emits it whenever it is
    /// non-null.
    /// </summary>
    private Payload payload;

    public Payload PayloadValue()
    {
        return payload;
    }

    public void SetPayloadValue(Payload value)
    {
        payload = value;
    }

    private Signature signature;

    public Signature SignatureValue()
    {
        return signature;
    }

    public void SetSignatureValue(Signature value)
    {
        signature = value;
    }

    private Geometry geometry;

    public Geometry GeometryValue()
    {
        return geometry;
    }

    public void SetGeometryValue(Geometry value)
    {
        geometry = value;
    }

    private Matrix matrix;

    public Matrix MatrixValue()
    {
        return matrix;
    }

    public void SetMatrixValue(Matrix value)
    {
        matrix = value;
    }

    private Destination destination;

    public Destination DestinationValue()
    {
        return destination;
    }

    public void SetDestinationValue(Destination value)
    {
        destination = value;
    }

    private Link link;

    public Link LinkValue()
    {
        return link;
    }

    public void SetLinkValue(Link value)
    {
        link = value;
    }

    private Annotation annotation;

    public Annotation AnnotationValue()
    {
        return annotation;
    }

    public void SetAnnotationValue(Annotation value)
    {
        annotation = value;
    }

    private Appearance appearance;

    public Appearance AppearanceValue()
    {
        return appearance;
    }

    public void SetAppearanceValue(Appearance value)
    {
        appearance = value;
    }

    /// <summary>
    /// Receives a second Geometry block found after Appearance; the first one goes to geometry.
    /// </summary>
    private Geometry geometryAlt;

    public Geometry GeometryAltValue()
    {
        return geometryAlt;
    }

    public void SetGeometryAltValue(Geometry value)
    {
        geometryAlt = value;
    }

    private Matrix matrixAlt;

    public Matrix MatrixAltValue()
    {
        return matrixAlt;
    }

    public void SetMatrixAltValue(Matrix value)
    {
        matrixAlt = value;
    }


    /// <summary>
    /// Supplies the version, instance and record type used both to validate the stream in Read and
    /// to build the header in Write.
    /// </summary>
    public static ActionDescriptor Create()
    {
        ActionDescriptor descriptor = new ActionDescriptor();
        descriptor.SetVersion(15);
        descriptor.SetInstance((short)0);
        descriptor.SetRecordType(61444);
        return descriptor;
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        if (!ActionDescriptor.Matches(Create(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.Decode("酖牲㩶掍懭牥牴獯摡⥥灜獟뚎괐못뚎굒렔䌼补", 14));
        }
        Header().ReadFrom(reader);

        if (ActionDescriptor.Matches(FieldSet.Create(), reader))
        {
            SetFieldSetValue(new FieldSet());
            FieldSetValue().ReadFrom(reader);
        }

        PageInfoValue().ReadFrom(reader);

        // The payload has no descriptor of its own, so the page info alone decides whether it
        // follows: it is read when HasPayload is true and SkipsPayload is false.
        if (PageInfoValue().HasPayload() && !PageInfoValue().SkipsPayload())
        {
            SetPayloadValue(new Payload());
            PayloadValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Signature.Create(), reader))
        {
            SetSignatureValue(new Signature());
            SignatureValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Geometry.Create(), reader))
        {
            SetGeometryValue(new Geometry());
            GeometryValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Matrix.Create(), reader))
        {
            SetMatrixValue(new Matrix());
            MatrixValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Destination.Create(), reader))
        {
            SetDestinationValue(new Destination());
            DestinationValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Link.Create(), reader))
        {
            SetLinkValue(new Link());
            LinkValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Annotation.Create(), reader))
        {
            SetAnnotationValue(new Annotation());
            AnnotationValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Appearance.Create(), reader))
        {
            SetAppearanceValue(new Appearance());
            AppearanceValue().ReadFrom(reader);
        }

        // Same descriptor as the earlier Geometry test. For a stream with Geometry, Matrix,
        // Appearance, Geometry, Matrix, the first two fill geometry and matrix and the last two go
        // to geometryAlt and matrixAlt.
        if (ActionDescriptor.Matches(Geometry.Create(), reader))
        {
            SetGeometryAltValue(new Geometry());
            GeometryAltValue().ReadFrom(reader);
        }

        if (ActionDescriptor.Matches(Matrix.Create(), reader))
        {
            SetMatrixAltValue(new Matrix());
            MatrixAltValue().ReadFrom(reader);
        }
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        long start, end;
        // The header is rebuilt from Create on every write, so whatever Read or SetHeader stored
        // is replaced; its length is filled in at the end.
        SetHeader(Create().ToHeader());
        // Position before the header, needed to measure the whole record once all blocks are
        // written.
        start = writer.BaseStream.Position;
        Header().WriteTo(writer);

        if (FieldSetValue() != null)
        {
            FieldSetValue().WriteTo(writer);
        }

        PageInfoValue().WriteTo(writer);

        if (PayloadValue() != null)
        {
            PayloadValue().WriteTo(writer);
        }

        if (SignatureValue() != null)
        {
            SignatureValue().WriteTo(writer);
        }

        if (GeometryValue() != null)
        {
            GeometryValue().WriteTo(writer);
        }

        if (MatrixValue() != null)
        {
            MatrixValue().WriteTo(writer);
        }

        if (DestinationValue() != null)
        {
            DestinationValue().WriteTo(writer);
        }

        if (LinkValue() != null)
        {
            LinkValue().WriteTo(writer);
        }

        if (AnnotationValue() != null)
        {
            AnnotationValue().WriteTo(writer);
        }

        if (AppearanceValue() != null)
        {
            AppearanceValue().WriteTo(writer);
        }

        if (GeometryAltValue() != null)
        {
            GeometryAltValue().WriteTo(writer);
        }

        if (MatrixAltValue() != null)
        {
            MatrixAltValue().WriteTo(writer);
        }

        end = writer.BaseStream.Position;
        // Seeking back needs a seekable stream, and the second header write overwrites the first
        // in place.
        writer.BaseStream.Position = start;
        // The stored length leaves out the first 8 bytes after start; a record spanning 120 bytes
        // gets length 112.
        Header().SetLength(end - start - 8L);
        Header().WriteTo(writer);
        // Returns to the record's end so later writes follow it rather than overwrite its blocks.
        writer.BaseStream.Position = end;
    }
}
