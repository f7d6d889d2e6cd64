using System;
using LanvoDex.Xmp;

/// <summary>
/// Rights management schema.
/// </summary>
internal class RightsSchema : XmpSchema
{
    #region Properties

    /// <summary>
    /// Gets the schema type.
    /// </summary>
    /// <returns>The schema type.</returns>
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.RightsManagementSchema;
    }

    /// <summary>
    /// Gets the namespace.
    /// </summary>
    /// <returns>The namespace.</returns>
    protected override string GetNamespaceUri()
    {
        return @"http://ns.adobe.com/xap/1.0/rights/";
    }

    /// <summary>
    /// Gets the preferred prefix.
    /// </summary>
    /// <returns>The preferred prefix.</returns>
    protected override string GetPrefix()
    {
        return "xapRights";
    }

    /// <summary>
    /// Gets a URI identifying a Web resource containing a rights management certificate.
    /// </summary>
    /// <returns>The certificate.</returns>
    public Uri GetUri()
    {
        XmpSimpleTextProperty certificate = GetSimpleProperty("Certificate");
        return certificate.ResourceValue;
    }

    /// <summary>
    /// Sets a URI identifying a Web resource containing a rights management certificate.
    /// </summary>
    /// <param name="value">The certificate.</param>
    public void SetUri(Uri value)
    {
        if (value == null)
            throw new ArgumentNullException("Certificate");

        XmpSimpleTextProperty certificate = GetSimpleProperty("Certificate");
        certificate.ResourceValue = value;
    }

    /// <summary>
    /// Gets if the document has been marked as rights managed.
    /// </summary>
    /// <returns><c>true</c> if marked as rights managed; otherwise, <c>false</c>.</returns>
    public bool GetEnabled()
    {
        XmpSimpleTextProperty marked = GetSimpleProperty("Marked");
        return marked.BooleanValue;
    }

    /// <summary>
    /// Sets if the document has been marked as rights managed.
    /// </summary>
    /// <param name="value"><c>true</c> if marked as rights managed; otherwise, <c>false</c>.</param>
    public void SetEnabled(bool value)
    {
        XmpSimpleTextProperty marked = GetSimpleProperty("Marked");
        marked.BooleanValue = value;
    }

    /// <summary>
    /// Gets the owner of the rights managed metadata.
    /// </summary>
    /// <returns>The owners.</returns>
    public XmpBagOfText GetBag()
    {
        return GetArrayProperty("Owner", XmpArrayType.Bag);
    }

    /// <summary>
    /// Gets the usage terms.
    /// </summary>
    /// <returns>The usage terms.</returns>
    public XmpSequence GetSequence()
    {
        return GetSequenceProperty("UsageTerms");
    }

    /// <summary>
    /// Gets a URI identifying a Web resource to acquire a license to exercise rights described by information contained in this document.
    /// </summary>
    /// <returns>The web statement.</returns>
    public Uri GetBaseUri()
    {
        XmpSimpleTextProperty webStatement = GetSimpleProperty("WebStatement");
        return webStatement.ResourceValue;
    }

    /// <summary>
    /// Sets a URI identifying a Web resource to acquire a license to exercise rights described by information contained in this document.
    /// </summary>
    /// <param name="value">The web statement.</param>
    public void SetBaseUri(Uri value)
    {
        if (value == null)
            throw new ArgumentNullException("WebStatement");

        XmpSimpleTextProperty webStatement = GetSimpleProperty("WebStatement");
        webStatement.ResourceValue = value;
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RightsSchema"/> class.
    /// </summary>
    /// <param name="metadata">The XMP metadata instance.</param>
    protected internal RightsSchema(XmpMetadata metadata) : base(metadata) { }

    #endregion
}
