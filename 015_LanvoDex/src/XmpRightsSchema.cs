/*
 * Exposes rights-management properties of an XMP metadata object by delegating to XmpSchema
 * helpers. Every property name, as well as Prefix and NamespaceUri, comes from PdfNamedAction.b.
 * Simple values are fetched with GetSimpleProperty and read or written as a Uri or a bool. On each
 * access, UsageTerms is requested as a Bag array through CreateArray and Owners through
 * CreateStructure. The Uri setters throw ArgumentNullException for null before they touch any
 * property.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

class XmpRightsSchema : XmpSchema
{
    /// <summary>
    /// The constructor passes metadata straight to the base constructor and sets up nothing else.
    /// </summary>
    protected internal XmpRightsSchema(XmpMetadata metadata)
        : base(metadata)
    {
    }

    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.RightsManagementSchema; }
    }

    protected override string Prefix
    {
        get { return PdfNamedAction.b("", 2); }
    }

    protected override string NamespaceUri
    {
        get { return PdfNamedAction.b("", 9); }
    }

    public Uri WebStatement
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 5));
            return property.GetUri();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 8));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 8));
            property.SetUri(value);
        }
    }

    public bool Marked
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 13));
            return property.GetBool();
        }
        set
        {
            // Unlike the Uri setters, this setter has no null check, because a bool cannot be
            // null.
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 1));
            property.SetBool(value);
        }
    }

    public XmpArray UsageTerms
    {
        get
        {
            // In XMP a Bag is an unordered array, so the usage terms carry no sequence.
            XmpArray array = CreateArray(PdfNamedAction.b("", 1), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpStructure2 Owners
    {
        get
        {
            XmpStructure2 structure = CreateStructure(PdfNamedAction.b("", 4));
            return structure;
        }
    }

    public Uri Certificate
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 3));
            return property.GetUri();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 3));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.b("", 3));
            property.SetUri(value);
        }
    }
}
