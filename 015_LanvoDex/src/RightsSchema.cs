/*
 * XMP schema for rights-management properties, written under the xmpRights prefix. Each property
 * maps to a named entry in the owning metadata container: URI and boolean scalars through
 * SimpleProperty, an unordered bag through ArrayProperty, and a language-alternative structure
 * through LangAltProperty. The getters return whatever these base lookups give for the name, and
 * the setters write through the same lookups.
 */
using System;
using System.Runtime;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class RightsSchema : XmpSchema
{
    #region Properties
    public override XmpSchemaType SchemaType
    {
        get
        {
            return LanvoDex.Xmp.XmpSchemaType.RightsManagementSchema;
        }
    }
    protected override string Prefix
    {
        get
        {
            return "xmpRights";
        }
    }
    protected override string NamespaceUri
    {
        get
        {
            return "rights";
        }
    }

    public Uri LinkUri
    {
        get
        {
            XmpScalarProperty ret = SimpleProperty("Certificate");
            return ret.GetUri();
        }
        set
        {
            // Null is rejected, so this setter cannot clear the property.
            if (value == null)
                throw new ArgumentNullException("value");
            SimpleProperty("Certificate").SetUri(value);
        }
    }
    public bool IsLinkEnabled
    {
        get
        {
            var prop = this.SimpleProperty(PdfNamedAction.b("", 6));
            return prop.GetBool();
        }
        set
        {
            this.SimpleProperty(PdfNamedAction.b("", 3)).SetBool(value);
        }
    }
    public XmpArrayProperty2 Links
    {
        get
        {
            // The array is requested as a Bag, so its items have no meaningful order.
            var ArrayCollection = ArrayProperty("Owner", XmpArrayType.Bag);
            return ArrayCollection;
        }
    }
    public XmpStructureNode Items
    {
        get
        {
            var array = this.LangAltProperty(PdfNamedAction.b("", 14));
            return array;
        }
    }
    public Uri ProfileUri
    {
        get
        {
            var attr = this.SimpleProperty(PdfNamedAction.b("", 18));
            return attr.GetUri();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 6));
            this.SimpleProperty(PdfNamedAction.b("", 6)).SetUri(value);
        }
    }
    #endregion

    /// <summary>
    /// Accessible only within the assembly or from derived types, and bound to the given metadata
    /// container through the base constructor.
    /// </summary>
    protected internal RightsSchema(XmpMetadata container) : base(container)
    {
    }
}
