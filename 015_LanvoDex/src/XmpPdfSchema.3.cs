using System;
using LanvoDex.Xmp;

/// <summary>
/// Summary description for XmpPDFSchema.
/// </summary>
internal class XmpPdfSchema : XmpSchema
{
    
    protected internal XmpPdfSchema(XmpMetadata owner): base(owner) {}
   
	/// <summary>
	///  Returns the type of this schema.
	/// </summary>
    public override XmpSchemaType ᜃ()
    {
        return XmpSchemaType.PDFSchema;
    }
    /// <summary>
	///  Returns the prefix of this schema.
	/// </summary>
    protected override string ᜂ()
    {
        return PRODUCER_PROPERTY;
    }
    /// <summary>
	///  Returns the namespace URI of this schema.
	/// </summary>
    protected override string ᜁ()
    {
        return PDFWRAPPER_NAMESPACE;
    }
    /// <summary>
	///  Returns the document keywords
	/// </summary>
    public string GetKeywords()
    {
        SchemaValue element = ᜅ(KEYWORDS_PROPERTY);
        return element.ᜆ();
    }
    /// <summary>
	///  Sets the keywords of this document
	/// </summary>
    public void SetKeywords(String keywords)
    {
        if (keywords == null)
            throw new System.ArgumentNullException(KEYWORDS_PROPERTY);
        SchemaValue element = ᜅ(KEYWORDS_PROPERTY);
        element.ᜀ(keywords);
    }
    /// <summary>
	///  Gets the version of the PDF document.
	/// </summary>
    public string GetPdfVersion()
    {
        SchemaValue element = ᜅ(PDFVERSION_PROPERTY);
        return element.ᜆ();
    }
    /// <summary>
	///  Sets the version of the PDF document.
	/// </summary>
    public void SetPdfVersion(String pdfVersion)
    {
        if (pdfVersion == null)
        { 
            throw new System.ArgumentNullException(KEYWORDS_PROPERTY);
        }
        SchemaValue element = ᜅ(PDFVERSION_PROPERTY);
        element.ᜀ(pdfVersion);
    }
    /// <summary>
	///  Gets the name of a tool used in creating the PDF.
	/// </summary>
    public string GetProducer()
    {
        SchemaValue element = ᜅ(PRODUCER_PROPERTY);
        return element.ᜆ();
    }
    /// <summary>
	///  Sets the name of a tool used in creating the PDF.
	/// </summary>
    public void SetProducer(String producer)
    {
        if (producer == null)
        { 
            throw new System.ArgumentNullException(KEYWORDS_PROPERTY);
        }
        SchemaValue element = ᜅ(PRODUCER_PROPERTY);
        element.ᜀ(producer);
    }

}
