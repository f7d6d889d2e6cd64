/*
 * Exposes an XMP rights-management schema as typed accessors. Each getter or setter looks up a
 * property through the base class's GetSimpleProperty, GetArray or GetValue and reads or writes it
 * as a Uri, a bool, an array or a raw value. Property names, the namespace URI and the prefix all
 * come from PdfNamedAction.Decrypt with an index, so changing an index changes which property is
 * read or written.
 */
using System;
using System.Xml.XPath;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class RightsSchema : XmpSchema
{
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.RightsManagementSchema;
    }

    protected override string NamespaceUri()
    {
        return PdfNamedAction.Decrypt("", 9);
    }

    protected override string Prefix()
    {
        return PdfNamedAction.Decrypt("", 19);
    }
    public Uri WebStatementUrl()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 2)).GetUri();
    }

    public void WebStatementUrl(Uri value)
    {
        if (value == null)
        {
            // Null is rejected before the property lookup, so a null URL never reaches SetValue.
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 9));
        }
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 9)).SetValue(value);
    }

    public bool IsMarked()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 8)).GetBool();
    }

    public void IsMarked(bool value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 5)).SetValue(value);
    }

    public XmpArray Owners()
    {
        // Owners is fetched as a Bag, the unordered kind of XMP array.
        return this.GetArray(PdfNamedAction.Decrypt("", 2), XmpArrayType.Bag);
    }
    public XmpValue OwnerInfo()
    {
        return this.GetValue(PdfNamedAction.Decrypt("", 18));
    }
    public Uri ContactUrl()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 0)).GetUri();
    }

    public void ContactUrl(Uri value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 4));
        }
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 4)).SetValue(value);
    }
    /// <summary>
    /// Binds the schema to the given metadata, and only code in the same assembly or a derived type
    /// can construct it.
    /// </summary>
    protected internal RightsSchema(XmpMetadata metadata)
        : base(metadata)
    {
    }
}
