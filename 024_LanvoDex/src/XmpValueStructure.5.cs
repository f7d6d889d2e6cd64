using System;
using System.Xml;
using LanvoDex.Xmp;

/// <summary>
/// XMP structure holding a scale, an offset, a label and a binary payload.
/// </summary>
internal class XmpValueStructure : XmpStructure
{
    #region fields

    internal XmpValueStructure( XmpMetadata metadata, XmlNode node, string prefix, string name, string nspace, bool readOnly ) : base( metadata, node, prefix, name, nspace, readOnly ) { }

    #endregion fields

    #region methods

    /// <summary>
    /// Initializes the structure fields.
    /// </summary>
    protected override void InitializeEntities()
    {
    }

    #endregion methods

    #region properties

    /// <summary>
    /// Gets the namespace URI of the structure.
    /// </summary>
    protected override string NamespaceUri
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Gets the namespace prefix of the structure.
    /// </summary>
    protected override string Prefix
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// Gets or sets the scale.
    /// </summary>
    public float Scale
    {
        get
        {
            XmpEntity scale = GetEntity( "" );
            return scale.FloatValue;
        }
        set
        {
            XmpEntity scale = GetEntity( "" );
            scale.FloatValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    public float Offset
    {
        get
        {
            XmpEntity offset = GetEntity( "" );
            return offset.FloatValue;
        }
        set
        {
            XmpEntity offset = GetEntity( "" );
            offset.FloatValue = value;
        }
    }

    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    public string Label
    {
        get
        {
            XmpEntity label = GetEntity( "" );
            return label.Value;
        }
        set
        {
            if ( this.Label == null )
                throw new ArgumentNullException( "" );
            else
            {
                XmpEntity label = GetEntity( "" );
                label.Value = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the binary payload, stored as Base64 text.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            XmpEntity payload = GetEntity( "" );
            return Convert.FromBase64String( payload.Value );
        }
        set
        {
            if ( this.Payload == null )
                throw new ArgumentNullException( "" );
            else
            {
                XmpEntity payload = GetEntity( "" );
                payload.Value = Convert.ToBase64String( value );
            }
        }
    }

    #endregion properties
}
