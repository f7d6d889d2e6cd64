/*
 * Exposes three string properties of an XMP schema on top of XmpSchema and reports
 * XmpSchemaType.PDFSchema as its type. Each accessor gets a string from PdfNamedAction.b for a
 * fixed integer key and passes it to the inherited ᜅ to obtain a sprᯫ entity. The getter then
 * reads that entity with ᜆ and the setter writes it with ᜀ. The namespace prefix and URI are built
 * the same way from keys 1 and 2, and construction only hands the XmpMetadata to the base.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get
        {
            // A constant value, so every instance reports the same schema type whatever metadata
            // it was built from.
            return XmpSchemaType.PDFSchema;
        }
    }
    protected override System.String NamespacePrefix
    {
        get
        {
            int key = 1;
            return PdfNamedAction.b("", key);
        }
    }
    protected override System.String NamespaceUri
    {
        get
        {
            int key = 2;
            return PdfNamedAction.b("", key);
        }
    }
    public System.String Description
    {
        get
        {
            int key = 18;
            sprᯫ entity;
            // The entity is looked up again on every read; this class keeps no field to cache it.
            entity = ᜅ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 5;
            // Null is rejected before any entity lookup, so a failed set leaves the entity
            // untouched; the exception's parameter name is the string b returns for this same key.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜅ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.String Creator
    {
        get
        {
            int key = 19;
            sprᯫ entity;
            entity = ᜅ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 15;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜅ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.String Keywords
    {
        get
        {
            int key = 0;
            sprᯫ entity;
            entity = ᜅ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 8;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜅ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    protected internal PdfXmpSchema(XmpMetadata xmp)
        : base(xmp)
    {
    }
}
