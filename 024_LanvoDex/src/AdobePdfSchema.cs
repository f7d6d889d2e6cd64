/*
 * Exposes PDF-related XMP metadata as a schema subclass: it reports a fixed schema type, prefix
 * and namespace URI, and maps string properties onto base-class entries. Each accessor looks up an
 * XMP object through GetProperty, keyed by a string from Util.P, then reads or writes its Value;
 * setters reject null before any lookup.
 */
using ηTK;
using System;
using LanvoDex.Xmp;

internal class AdobePdfSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.PDFSchema;
        }//end getter
    }
    protected override string Prefix
    {
        get
        {
            return "application/pdf";
        }
    }
    protected override string NamespaceUri
    {
        get
        {
            return "http://ns.adobe.com/pdf/1.3/";
        }
    }
    public string PDFVersion
    {
        get{
            // The returned object is dereferenced without a check, so a null from GetProperty
            // would raise NullReferenceException here.
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527500));
            return xmpObject.Value;
        }
        set{
            // Null is rejected first, so a failed assignment leaves the stored property untouched.
            if (value == null)
            {
                throw new ArgumentNullException(Util.P(1754527507));
            }
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527507));
            xmpObject.Value = value;
        }
    }

    public string Producer
    {
        get
        {
            // Same pattern as PDFVersion: lookup by Util.P key, then return Value.
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527502));
            return xmpObject.Value;
        }//end getter
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(Util.P(1754527503));
            }
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527503));
            xmpObject.Value = value;
        }//end setter
    }//end property

    public string Keywords
    {
        get
        {
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527505));
            return xmpObject.Value;
        }//end getter
        set
        {
            // The null check precedes the lookup, so no property is created or changed when this
            // throws.
            if (value == null)
            {
                throw new ArgumentNullException(Util.P(1754527503));
            }
            IXmpObject xmpObject = this.GetProperty(Util.P(1754527503));
            xmpObject.Value = value;
        }//end setter
    }
    /// <summary>
    /// Instances are created only from this assembly or subclasses, with the owning XmpMetadata
    /// handed to the base schema.
    /// </summary>
    protected internal AdobePdfSchema(XmpMetadata metadata)
        :base(metadata)
    {

    }
}
