/*
 * Exposes a handful of text properties of one XMP schema as typed C# properties on top of
 * XmpSchema. Each accessor gets a property name from PdfNamedAction.DecryptString at the moment of
 * the call and passes it to GetSimpleProperty, then reads the value with GetText or writes it with
 * SetValue. The schema's prefix and namespace URI come from the same helper.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfSchema : XmpSchema
{
    #region Properties

    /// <summary>
    /// Gets type of this schema.
    /// </summary>
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.PDFSchema;
        }
    }

    /// <summary>
    /// Overrides the base class's prefix hook; the value is worked out again on every read rather
    /// than stored.
    /// </summary>
    protected override string Prefix
    {
        get
        {
            return PdfNamedAction.DecryptString("", 15);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            return PdfNamedAction.DecryptString("", 0);
        }
    }

    public string Identifier
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 0)).GetText();
        }
    }

    /// <summary>
    /// Keywords and Subject are write-only and Identifier and Creator are read-only; Producer is
    /// the only one that can be both read and written.
    /// </summary>
    public string Keywords
    {
        set
        {
            // Null is rejected before GetSimpleProperty is called, so a failed write never reaches
            // the metadata.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 15)).SetValue(value);
        }
    }

    public string Producer
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 3)).GetText();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 0)).SetValue(value);
        }
    }

    public string Creator
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 14)).GetText();
        }
    }

    public string Subject
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 10)).SetValue(value);
        }
    }

    #endregion

    #region Construction/destruction

    /// <summary>
    /// Initializes an instance of this type.
    /// </summary>
    /// <param name="xmlMetadata">XMP packet where the entity properties are located in.</param>
    protected internal PdfSchema(XmpMetadata xmlMetadata)
        : base(xmlMetadata)
    { }

    #endregion
}
