/// <summary>
/// Exposes typed properties over entities of an XMP structure, each looked up through a key
/// returned by PdfNamedAction.b for a given index. Float and text values are read and written
/// directly on the entity, while binary data is stored as a Base64 string and decoded back on each
/// read.
/// </summary>
internal class XmpNamedActionStructure : LanvoDex.Xmp.XmpStructure {
    protected override string GetPrefixName() {
        return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17);
    }

    protected override string GetNamespaceName() {
        return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1);
    }

    public float PrimaryFloat {
        get {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
            // GetEntity runs on every access; this class keeps no cached entity or value.
            return entity.GetFloat();
        }
        set {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
            entity.SetValue(value);
        }
    }

    public float SecondaryFloat {
        get {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8));
            return entity.GetFloat();
        }
        set {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
            entity.SetValue(value);
        }
    }

    public string TextValue {
        get {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 11));
            return entity.GetString();
        }
        set {
            if (TextValue == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
            }
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
            entity.SetValue(value);
        }
    }

    public byte[] BinaryData {
        get {
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 10));
            // FromBase64String throws a FormatException if the stored text is not valid Base64, so
            // a malformed entity fails here on read.
            return System.Convert.FromBase64String(entity.GetString());
        }
        set {
            if (BinaryData == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
            }
            XmpEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
            // Base64 writes 4 characters for each 3 bytes, with padding; for example, 5 bytes are
            // stored as 8 characters.
            entity.SetValue(System.Convert.ToBase64String(value));
        }
    }

    internal XmpNamedActionStructure(LanvoDex.Xmp.XmpMetadata xmp, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insert) 
        : base(xmp, parent, prefix, localName, namespaceUri, insert) {
    }

    protected override void InitializeEntities() {
    }
}
