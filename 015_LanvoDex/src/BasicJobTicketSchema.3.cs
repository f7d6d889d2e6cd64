/*
 * Describes an XMP schema whose namespace prefix, namespace URI and property name all come from
 * PdfNamedAction.DecodeString. Each read of CreateBagProperty builds a new Bag-typed array
 * property through the base CreateArray.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicJobTicketSchema : XmpSchema {
    public override XmpSchemaType SchemaType {
        get {
            return XmpSchemaType.BasicJobTicketSchema;
        }
    }
    protected override string NamespacePrefix {
        get {
            return PdfNamedAction.DecodeString("", 3);
        }
    }
    protected override string NamespaceUri {
        get {
            return PdfNamedAction.DecodeString("", 15);
        }
    }
    public XmpArrayProperty CreateBagProperty {
        get {
            return CreateArray(PdfNamedAction.DecodeString("", 1), XmpArrayType.Bag);
        }
    }
    /// <summary>
    /// Only code in this assembly or a subclass can create it, and the metadata is handed to the
    /// XmpSchema base.
    /// </summary>
    protected internal BasicJobTicketSchema(XmpMetadata metadata) : base(metadata) {}
}
