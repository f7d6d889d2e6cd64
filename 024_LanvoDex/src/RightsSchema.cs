using System;

using LanvoDex;
using LanvoDex.Xmp;

/// <summary>
/// Represents XMP schema for RIGHTS MANAGEMENT (XMP-xmpRights).
/// </summary>
internal class RightsSchema : XmpSchema
{
    protected internal RightsSchema(XmpMetadata def)
        : base(def)
    {
    }

    /// <summary>
    /// Gets the schema type.
    /// </summary>
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.RightsManagementSchema; }
    }

    /// <summary>
    /// Gets the schema prefix
    /// </summary>
    protected override string Prefix
    {
        get { return "xmpRights"; }
    }

    /// <summary>
    /// Gets the schema namespace.
    /// </summary>
    protected override string NamespaceUri
    {
        get { return "http://ns.adobe.com/xap/1.0/rights/"; }
    }

    #region 'Marked' type 

    /// <summary>
    /// Gets or sets the 'Marked' property value: A Boolean value that should be set to True when you believe the resource that the metadata is associated with is covered by one or more copyright.
    /// </summary>
    public bool Enabled
    {
        get
        {
            ValueHolder boolean = GetValue(XmpNames.Marked);
            return boolean.GetBoolean();
        }
        set
        {
            ValueHolder boolean = GetValue(XmpNames.Marked);
            boolean.SetBoolean(value);
        }
    }

    #endregion

    #region 'WebStatement' type 

    /// <summary>
    /// Gets or sets the 'WebStatement' property value: An absolute URL of a Web page that is accessible to anyone on the Web and that provides more information about ownership or rights.
    /// </summary>
    public Uri ResourceUri
    {
        get
        {
            ValueHolder uri = GetValue(XmpNames.WebStatement);
            return uri.GetUri();
        }
        set
        {
            if (value == null) throw new ArgumentNullException(XmpNames.WebStatement);
            ValueHolder uri = GetValue(XmpNames.WebStatement);
            uri.SetUri(value);
        }
    }

    #endregion

    #region 'Certificate' type 

    /// <summary>
    /// Gets or sets the 'Certificate' property value: A absolute URL to a Web page that is accessible to anyone on the Web and that describes the URL property.
    /// </summary>
    public Uri TargetUri
    {
        get
        {
            ValueHolder uri = GetValue(XmpNames.Certificate);
            return uri.GetUri();
        }
        set
        {
            if (value == null) throw new ArgumentNullException(XmpNames.Certificate);
            ValueHolder uri = GetValue(XmpNames.Certificate);
            uri.SetUri(value);
        }
    }

    #endregion

    #region 'UsageTerms' type 

    /// <summary>
    /// Gets the 'UsageTerms' property value: A language-qualified structure that specifies typical usage terms for the resource.
    /// </summary>
    public XmpStructure2 Structure
    {
        get
        {
            return GetStructure(XmpNames.UsageTerms);
        }
    }

    #endregion

    #region 'Owner' type 

    /// <summary>
    /// Gets the 'Owner' property value. An unordered array specifying the legal owner(s)of the resource.
    /// </summary>
    public XmpArray Items
    {
        get
        {
            return GetArray(XmpNames.Owner, XmpArrayType.Bag);
        }
    }

    #endregion
}
