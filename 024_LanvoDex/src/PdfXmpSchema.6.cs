/// <summary>
/// Exposes the "pdf" XMP schema, whose properties are keyed "Keywords", "Producer" and
/// "PDFVersion". Each Read method looks up its entry through the inherited ᜅ call and returns that
/// entry's ᜆ() value. Each Write method throws ArgumentNullException for a null value before any
/// lookup, then stores the value with ᜀ on the same entry. The schema type is always PDFSchema, and
/// the namespace strings are fixed constants. The metadata object is only handed to the base
/// constructor.
/// </summary>
internal class PdfXmpSchema : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetNamespaceUri()
	{
		return "xmlns:pdf";
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetNamespacePrefix()
	{
		return "pdf";
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ReadAuthor()
	{
		sprḚ entry = ᜅ("Keywords");
		return entry.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteAuthor(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("Keywords");
		}
		sprḚ entry = ᜅ("Keywords");
		entry.ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ReadTitle()
	{
		sprḚ entry = ᜅ("Producer");
		return entry.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteTitle(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("Producer");
		}
		sprḚ entry = ᜅ("Producer");
		entry.ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ReadSubject()
	{
		sprḚ entry = ᜅ("PDFVersion");
		return entry.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteSubject(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("PDFVersion");
		}
		sprḚ entry = ᜅ("PDFVersion");
		entry.ᜀ(value);
	}

	protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
		: base(metadata)
	{
	}
}
