/// <summary>
/// Exposes the XMP rights-management schema of a metadata object by reading and writing named
/// properties through the base schema's helpers. Each property name, like the prefix and the
/// namespace URI, comes from PdfNamedAction.DecryptString called with an empty string and a number.
/// Simple values such as the web statement, the marked flag and the certificate are read and
/// written through GetSimpleProperty. Owners comes back as a Bag array and usage terms as a
/// language array. The URI setters throw ArgumentNullException on null before they look up the
/// property. SchemaType reports RightsManagementSchema, and the constructor passes the metadata to
/// the base class.
/// </summary>
internal class XmpRightsSchema : LanvoDex.Xmp.XmpSchema {
    public override LanvoDex.Xmp.XmpSchemaType SchemaType() {
        return LanvoDex.Xmp.XmpSchemaType.RightsManagementSchema;
    }

    protected override string Prefix() {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
    }

    protected override string NamespaceUri() {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 18);
    }

    public System.Uri WebStatement() {
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        return property.GetUri();
    }

    public void WebStatement(System.Uri A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        property.SetValue(A_0);
    }

    public bool Marked() {
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        return property.GetBool();
    }

    public void Marked(bool A_0) {
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        property.SetValue(A_0);
    }

    public XmpArrayProperty Owners() {
        return GetArrayProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), LanvoDex.Xmp.XmpArrayType.Bag);
    }

    public XmpLangArray UsageTerms() {
        return GetLangProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
    }

    public System.Uri Certificate() {
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        return property.GetUri();
    }

    public void Certificate(System.Uri A_0) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }
        XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        property.SetValue(A_0);
    }

    protected internal XmpRightsSchema(LanvoDex.Xmp.XmpMetadata A_0) : base(A_0) {
    }
}
