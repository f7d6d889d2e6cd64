/*
 * Exposes three PDF XMP text properties, pdf:Keywords, pdf:PDFVersion and pdf:Producer, under the
 * prefix and namespace "pdf". Each one is read with GetElement and GetValue, and written with
 * SetValue after a null check.
 */
using System;
using LanvoDex.Xmp;

internal class PdfSchema : XmpSchema
{
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.PDFSchema;
	}
	protected override string GetSchemaPrefix()
	{
		return "pdf";
	}
	protected override string GetSchemaNamespace()
	{
		return "pdf";
	}
	public string GetSubject()
	{
		XmpValueNode element = GetElement("pdf:Keywords");
		return element.GetValue();
	}
	/// <summary>
	/// This writes pdf:Keywords, the same key that GetSubject reads.
	/// </summary>
	public void SetProducer(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("pdf:Keywords");
		}
		XmpValueNode element = GetElement("pdf:Keywords");
		element.SetValue(value);
	}
	public string GetProducer()
	{
		XmpValueNode element = GetElement("pdf:PDFVersion");
		return element.GetValue();
	}
	/// <summary>
	/// This writes pdf:PDFVersion and leaves the schema prefix unchanged.
	/// </summary>
	public void SetSchemaPrefix(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("pdf:PDFVersion");
		}
		XmpValueNode element = GetElement("pdf:PDFVersion");
		element.SetValue(value);
	}
	public string GetKeywords()
	{
		XmpValueNode element = GetElement("pdf:Producer");
		return element.GetValue();
	}
	/// <summary>
	/// This writes pdf:Producer, the key GetKeywords reads; the namespace is unaffected.
	/// </summary>
	public void SetSchemaNamespace(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("pdf:Producer");
		}
		XmpValueNode element = GetElement("pdf:Producer");
		element.SetValue(value);
	}
	protected internal PdfSchema(XmpMetadata parent)
		: base(parent)
	{
	}
}
