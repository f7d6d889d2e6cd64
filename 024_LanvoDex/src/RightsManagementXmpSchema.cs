/*
 * Declares a fixed XMP schema type, prefix and namespace URI, plus typed accessors for the
 * schema's properties. Each accessor resolves its property name through
 * PdfNamedAction.DecryptString. It then reads or writes a leaf node, or returns an array or struct
 * node, through the XmpSchema base helpers. The URI setters reject null with ArgumentNullException
 * before any node is fetched.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class RightsManagementXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.RightsManagementSchema;
        }
    }

    protected override string Prefix
    {
        get
        {
            return PdfNamedAction.DecryptString("", 14);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            return PdfNamedAction.DecryptString("", 12);
        }
    }

    public Uri Link
    {
        get
        {
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 2));
            return xmpSimple.GetUri();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
            }
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 10));
            xmpSimple.SetValue(value);
        }
    }

    public bool IsEnabled
    {
        get
        {
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 4));
            return xmpSimple.GetBoolean();
        }
        set
        {
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 16));
            xmpSimple.SetValue(value);
        }
    }

    public XmpArrayNode Bag
    {
        get
        {
            // Requests the array as an XMP Bag, the unordered array kind in which item order
            // carries no meaning.
            return this.GetArray(PdfNamedAction.DecryptString("", 17), XmpArrayType.Bag);
        }
    }

    public XmpStruct Struct
    {
        get
        {
            return this.GetStruct(PdfNamedAction.DecryptString("", 8));
        }
    }

    public Uri Homepage
    {
        get
        {
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 5));
            return xmpSimple.GetUri();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
            }
            XmpLeafNode xmpSimple = this.GetLeafNode(PdfNamedAction.DecryptString("", 4));
            xmpSimple.SetValue(value);
        }
    }

    /// <summary>
    /// Being protected internal, instances come only from this assembly or from subclasses. The
    /// metadata is handed unchanged to the XmpSchema base.
    /// </summary>
    protected internal RightsManagementXmpSchema(XmpMetadata metadata) : base(metadata)
    {
    }
}
