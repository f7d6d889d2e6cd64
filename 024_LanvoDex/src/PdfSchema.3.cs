/*
 * Exposes the Adobe PDF XMP namespace as a typed schema. It gives the base class its schema type,
 * namespace URI and "pdf" prefix, and maps Keywords, Producer and Trapped to simple properties
 * that GetSimpleProperty fetches by name. Each setter throws on null before the lookup, so a
 * rejected assignment never touches the node.
 */
using System;
using LanvoDex.Xmp;

class PdfSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PDFSchema; }
    }
    protected override string NamespaceUri
    {
        get { return "http://ns.adobe.com/pdf/1.3/"; }
    }
    protected override string NamespacePrefix
    {
        get { return "pdf"; }
    }
    public string Keywords
    {
        get
        {
            XmpSimpleProperty node = GetSimpleProperty("Keywords");
            return node.Value;
        }
        set
        {
            // The exception names the property rather than the setter's value parameter, and the
            // same pattern repeats for Producer and Trapped.
            if (value == null)
                throw new ArgumentNullException("Keywords");
            XmpSimpleProperty node = GetSimpleProperty("Keywords");
            node.Value = value;
        }
    }
    public string Producer
    {
        get
        {
            XmpSimpleProperty node = GetSimpleProperty("Producer");
            return node.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Producer");
            XmpSimpleProperty node = GetSimpleProperty("Producer");
            node.Value = value;
        }
    }
    public string Trapped
    {
        get
        {
            XmpSimpleProperty node = GetSimpleProperty("Trapped");
            return node.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("Trapped");
            XmpSimpleProperty node = GetSimpleProperty("Trapped");
            node.Value = value;
        }
    }
    /// <summary>
    /// Protected internal, so only this assembly or subclasses can create it; the owning metadata
    /// object goes straight to the base.
    /// </summary>
    protected internal PdfSchema(XmpMetadata meta)
        : base(meta)
    {
    }
}
