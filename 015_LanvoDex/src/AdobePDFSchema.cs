/*
 * An XMP schema attached to a parent XmpMetadata that exposes three string properties, each read
 * and written through the property node GetEntity returns for a key built by PdfNamedAction.b. The
 * schema kind, namespace URI and namespace prefix come from overrides of virtual members of the
 * XmpSchema base. Getters hand back the node's Value as it is stored. Setters check for null
 * first, so a rejected assignment never reaches a node.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class AdobePDFSchema : XmpSchema
{
    #region Properties

    public override XmpSchemaType SchemaKind
    {
        get { return XmpSchemaType.PDFSchema; }            
    }

    protected override string NamespaceUri
    {
        get
        {
            return PdfNamedAction.b("pdf", 10);
        }
    }

    protected override string NamespacePrefix
    {
        get
        {
            return PdfNamedAction.b("http://ns.adobe.com/pdf/1.3/", 3);
        }
    }

    public string Keywords
    {
        get
        {
            XmpPropertyNode keywords = GetEntity(PdfNamedAction.b("Keywords", 12));
            // The stored text is returned as is, with no conversion or default applied here.
            return keywords.Value;
        }
        set
        {
            // Null is refused before any lookup, so a failed assignment leaves every node
            // unchanged.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("Keywords", 8));
            XmpPropertyNode keywords = GetEntity(PdfNamedAction.b("Keywords", 8));
            keywords.SetValue(value);
        }
    }

    public string Producer
    {
        get
        {
            XmpPropertyNode producer = GetEntity(PdfNamedAction.b("PDFVersion", 11));
            return producer.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("PDFVersion", 6));
            XmpPropertyNode producer = GetEntity(PdfNamedAction.b("PDFVersion", 6));
            producer.SetValue(value);
        }
    }

    public string Title
    {
        get
        {
            XmpPropertyNode title = GetEntity(PdfNamedAction.b("Producer", 15));
            return title.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("Producer", 16));
            XmpPropertyNode title = GetEntity(PdfNamedAction.b("Producer", 16));
            title.SetValue(value);
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Protected internal, so only this assembly or a subclass can build it; the class keeps no
    /// fields, and everything else lives in the base built from parent.
    /// </summary>
    protected internal AdobePDFSchema(XmpMetadata parent)
        : base(parent)
    {
    }

    #endregion
}
