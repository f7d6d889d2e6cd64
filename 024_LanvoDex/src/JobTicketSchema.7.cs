/*
 * Defines an XMP schema of the basic job ticket type. The namespace URI and prefix come from
 * PdfNamedAction.DecryptString, and a bag-type array of jobs is exposed.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema {
    public override XmpSchemaType SchemaType {
        get {
            return XmpSchemaType.BasicJobTicketSchema;
        }
    }

    protected override string NamespaceUri {
        get {
            return PdfNamedAction.DecryptString("", 19);
        }
    }

    protected override string Prefix {
        get {
            return PdfNamedAction.DecryptString("", 13);
        }
    }

    public XmpArray Jobs {
        get {
            // The array is created through CreateArray on every access and named by the same
            // DecryptString call that Prefix uses.
            return CreateArray(PdfNamedAction.DecryptString("", 13), XmpArrayType.Bag);
        }
    }

    protected internal JobTicketSchema(XmpMetadata metadata) : base(metadata) {
    }
}
