using LanvoDex.Xmp;

/// <summary>
/// The PdfSchema contains properties to provide basic properties about the PDF file.
/// </summary>
internal class PdfSchema : XmpSchema
{
    /// <summary>
    /// Constructs a new <see cref="XmpSchema"/>.
    /// </summary>
    /// <param name="container">The <see cref="T:LanvoDex.Xmp.XmpMetadata"/> instance this schema belongs too.</param>
    protected internal PdfSchema(XmpMetadata container)
        : base(container)
    {
    }

    /// <summary>
    /// Gets the type of the metadata schema.
    /// </summary>
    /// <returns>
    /// One of the <see cref="T:LanvoDex.Xmp.XmpSchemaType"/> values.
    /// </returns>
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.PDFSchema;
    }

    /// <summary>
    /// Gets the URI for the schema.
    /// </summary>
    /// <returns>
    /// The URI for the schema.
    /// </returns>
    protected override string GetNamespaceUri()
    {
        return "http://ns.adobe.com/pdf/1.3/";
    }

    /// <summary>
    /// Gets the default prefix for this schema.
    /// </summary>
    /// <returns>
    /// The default prefix.
    /// </returns>
    protected override string GetPrefix()
    {
        return "pdf";
    }

    /// <summary>
    /// Gets the Keywords property.
    /// </summary>
    public string GetValue()
    {
        XmpTextItem item = getTextPropertyItem("Keywords");
        return item.Value;
    }

    /// <summary>
    /// Sets the Keywords property.
    /// </summary>
    public void SetValue(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("Keywords");
        }

        XmpTextItem item = getTextPropertyItem("Keywords");
        item.Value = value;
    }

    /// <summary>
    /// Gets the PDFVersion property.
    /// </summary>
    public string GetName()
    {
        XmpTextItem item = getTextPropertyItem("PDFVersion");
        return item.Value;
    }

    /// <summary>
    /// Sets the PDFVersion property.
    /// </summary>
    public void SetName(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("PDFVersion");
        }

        XmpTextItem item = getTextPropertyItem("PDFVersion");
        item.Value = value;
    }

    /// <summary>
    /// Gets the Producer property.
    /// </summary>
    public string GetTitle()
    {
        XmpTextItem item = getTextPropertyItem("Producer");
        return item.Value;
    }

    /// <summary>
    /// Sets the Producer property.
    /// </summary>
    public void SetTitle(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("Producer");
        }

        XmpTextItem item = getTextPropertyItem("Producer");
        item.Value = value;
    }
}
