using System;
using LanvoDex.Xmp;

internal class RightsManagementXmpSchema : XmpSchema
{
	protected internal RightsManagementXmpSchema(XmpMetadata parent)
		: base(parent)
	{ }

    #region Semantic properties

    #region UsageTerms

    /// <summary>
    /// A Language Alternative of rights usage terms for the resource.
    /// </summary>
    public XmpLangAlternative RightsStatements
    {
        get { return CreateAlternativeArray("UsageTerms"); }
    }

    #endregion

    #region Marked

    /// <summary>
    /// <b>True</b> if the resource is rights-managed.
    /// <b>False</b> if it is public domain.
    /// </summary>
    public bool IsMarked
    {
        get
        {
            XmpValueProperty _marked = CreateValueAccessProxy("Marked");
            return _marked.GetBool();
        }
        set
        {
            XmpValueProperty _marked = CreateValueAccessProxy("Marked");
            _marked.SetBool(value);
        }
    }

    #endregion

    #region WebStatement

    /// <summary>
    /// The location of a web page describing the owner and/or creator of this resource and the terms under which it can be used.
    /// </summary>
    public Uri UsageTermsUri
    {
        get
        {
            XmpValueProperty _web_statement = CreateValueAccessProxy("WebStatement");
            return _web_statement.GetUri();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("You need to specify the web statement!");

            XmpValueProperty _web_statement = CreateValueAccessProxy("WebStatement");
            _web_statement.SetUri(value);
        }
    }

    #endregion

    #region Owner

    /// <summary>
    /// An unordered array of the names of the owners of this resource.
    /// </summary>
    public XmpArray Contributors
    {
        get { return CreateArray("Owner", XmpArrayType.Bag); }
    }

    #endregion

    #region Certificate

    /// <summary>
    /// A URL for an official rights certificate for this resource.
    /// </summary>
    public Uri CopyrightOwnerUri
    {
        get
        {
            XmpValueProperty _certificate = CreateValueAccessProxy("Certificate");
            return _certificate.GetUri();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("You need to specify the value for the certificate!");

            XmpValueProperty _certificate = CreateValueAccessProxy("Certificate");
            _certificate.SetUri(value);
        }
    }

    #endregion
    #endregion

    #region Miscellaneous

    /// <summary>
    /// Gets the schema's XMP prefix.
    /// </summary>
    protected override string XmpPrefix
    {
        get { return "xmpRights"; }
    }

    /// <summary>
    /// Gets the schema's namespace.
    /// </summary>
    protected override string Namespace
    {
        get { return "http://ns.adobe.com/xap/1.0/rights/"; }
    }

    /// <summary>
    /// Gets the schema's type.
    /// </summary>
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.RightsManagementSchema; }
    }

    #endregion
}
