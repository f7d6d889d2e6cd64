/*
 * Defines an XMP schema whose properties are looked up through the base GetStructure,
 * GetSimpleProperty and GetArray, each keyed by a string from PdfNamedAction.DecryptString.
 * Dimensions yields null when the structure found is not an XmpDimensions. Keywords is an
 * unordered Bag, while Authors and Creators are ordered Seq arrays.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextSchema2 : XmpSchema
{
    protected internal PagedTextSchema2(XmpMetadata xmp) : base(xmp)
    {
    }

    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }

    protected override string NamespaceUri
    {
        get { return PdfNamedAction.DecryptString("", 15); }
    }

    protected override string NamespacePrefix
    {
        get { return PdfNamedAction.DecryptString("", 0); }
    }

    public XmpDimensions Dimensions
    {
        get
        {
            XmpStructure structure = GetStructure(PdfNamedAction.DecryptString("", 6), XmpStructureType.Dimensions);
            return structure as XmpDimensions;
        }
    }

    public int Depth
    {
        get
        {
            XmpValue value = GetSimpleProperty(PdfNamedAction.DecryptString("", 15));
            // GetInt32 is called on the looked-up value directly, so this getter depends on
            // GetSimpleProperty returning a value.
            return value.GetInt32();
        }
        set
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 2));
            property.SetValue(value);
        }
    }

    public XmpArray Keywords
    {
        get { return GetArray(PdfNamedAction.DecryptString("", 5), XmpArrayType.Bag); }
    }

    public XmpArray Authors
    {
        get { return GetArray(PdfNamedAction.DecryptString("", 16), XmpArrayType.Seq); }
    }

    public XmpArray Creators
    {
        get { return GetArray(PdfNamedAction.DecryptString("", 18), XmpArrayType.Seq); }
    }
}
