/// <summary>
/// Wraps an XMP structure that describes a job through a name, an identifier and a URI, each
/// exposed as a property. Each getter and setter builds an entity name with PdfNamedAction.b from
/// an empty string and an integer key, gets the entity through ᜇ, and reads or writes the value
/// there. Every setter checks for null before fetching any entity. The constructor passes its
/// arguments unchanged to XmpStructure.
/// </summary>
internal class XmpJob : LanvoDex.Xmp.XmpStructure
{
    public string JobName
    {
        get
        {
            int key = 16;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 15;
            // The exception's parameter name comes from the same b call and key as the entity name
            // that is looked up below.
            if (value == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    public string JobId
    {
        get
        {
            int key = 13;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 12;
            if (value == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    /// <summary>
    /// Unlike the string properties, this one reads the entity through ᜃ rather than ᜆ.
    /// </summary>
    public System.Uri JobUrl
    {
        get
        {
            int key = 8;
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return entity.ᜃ();
        }
        set
        {
            int key = 6;
            // Casting null to Uri makes this comparison use Uri's own equality operator, which
            // returns true when value is null, so the exception is thrown before ᜇ runs.
            if (value == (System.Uri)null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            var entity = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }

    protected override string FieldPrefix
    {
        get
        {
            int key = 8;
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    protected override string FieldName
    {
        get
        {
            int key = 6;
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    /// <summary>
    /// The insert flag and the node arguments go unchanged to the base, so this constructor adds no
    /// behaviour of its own.
    /// </summary>
    internal XmpJob(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insert) : base(metadata, parent, prefix, localName, namespaceUri, insert) {
    }

    /// <summary>
    /// The body is empty, so calling this hook does nothing beyond what the base does.
    /// </summary>
    protected override void InitializeEntities() {
    }
}
