using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// XMP schema of the paged-text type whose properties read and write entries of the underlying
/// metadata, each keyed by a name decoded at call time.
/// </summary>
internal class PagedTextXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.PagedTextSchema;
        }
    }

    protected override string PageCountName
    {
        get
        {
            return PdfNamedAction.DecodeString("", 12);
        }
    }

    protected override string PageNumberName
    {
        get
        {
            return PdfNamedAction.DecodeString("", 10);
        }
    }

    public DimensionsStructure GetDimensions
    {
        get
        {
            // Looks up the entry as a dimensions structure; the cast yields null if the stored
            // structure is of another class.
            XmpStructure structure = GetStructure(PdfNamedAction.DecodeString("", 13), XmpStructureType.Dimensions);
            return structure as DimensionsStructure;
        }
    }

    public int PageCount
    {
        get
        {
            // Reads the page count as an integer from the simple value found under the decoded
            // key.
            SchemaValue value = GetSimpleValue(PdfNamedAction.DecodeString("", 10));
            return value.GetInt();
        }
        set
        {
            // Writes the count into the simple value fetched for its key.
            SchemaValue schemaValue = GetSimpleValue(PdfNamedAction.DecodeString("", 9));
            schemaValue.SetInt(value);
        }
    }

    public XmpArrayValue SubjectBag
    {
        get
        {
            // Subject entries form an unordered bag, while the creator and date arrays below are
            // ordered sequences.
            return GetArray(PdfNamedAction.DecodeString("", 3), XmpArrayType.Bag);
        }
    }

    public XmpArrayValue CreatorSeq
    {
        get
        {
            return GetArray(PdfNamedAction.DecodeString("", 12), XmpArrayType.Seq);
        }
    }

    public XmpArrayValue GetDateSeq
    {
        get
        {
            return GetArray(PdfNamedAction.DecodeString("", 13), XmpArrayType.Seq);
        }
    }

    protected internal PagedTextXmpSchema(XmpMetadata metadata) : base(metadata)
    {
    }
}
