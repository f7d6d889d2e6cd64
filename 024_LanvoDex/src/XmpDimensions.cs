/// <summary>
/// Wraps an XMP structure holding two float values and one string, each exposed as a property.
/// Every accessor builds an entity name by calling PdfNamedAction.b with an empty string and an
/// integer key, passes that name to ᜇ, and then reads or writes through the returned entity. The
/// constructor passes its arguments unchanged to XmpStructure, and the class overrides FieldPrefix,
/// FieldName and InitializeEntities from that base.
/// </summary>
internal class XmpDimensions : LanvoDex.Xmp.XmpStructure
{
    public float Width
    {
        get
        {
            int key = 7;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            // No null check is needed because float is a value type, so any value, NaN and
            // infinity included, goes straight to the entity.
            int key = 15;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    public float Height
    {
        get
        {
            int key = 15;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 3;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    public string Caption
    {
        get
        {
            int key = 14;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 4;
            // Null is rejected before ᜇ is called, so a failed set fetches no entity and writes
            // nothing.
            if (value == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    /// <summary>
    /// Both name overrides return a fresh result of b on every read and cache nothing.
    /// </summary>
    protected override string FieldPrefix
    {
        get
        {
            int key = 16;
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    protected override string FieldName
    {
        get
        {
            int key = 18;
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    internal XmpDimensions(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insert) : base(metadata, parent, prefix, localName, namespaceUri, insert) {
    }

    /// <summary>
    /// The empty body means this type adds nothing when the base calls this hook.
    /// </summary>
    protected override void InitializeEntities() {
    }
}
