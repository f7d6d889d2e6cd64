/// <summary>
/// Wraps the XMP schema whose kind is PDFSchema and offers string get and set accessors for three
/// properties over the XmpMetadata given to the constructor. The namespace URI and the prefix are
/// both the text PdfActionAnnotation.b returns for index 6. Each accessor turns its own fixed index
/// into a key, hands the key to the inherited ᜆ, and reads or writes the string on the sprṛ object
/// it returns.
/// </summary>
internal class PdfPropertySchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaKind()
	{
		return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
	}

	protected override string NamespaceUri()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 6);
	}

	protected override string SchemaPrefix()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 6);
	}

	public string Keywords()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 8));
		return obj.ᜆ();
	}

	public void SetKeywords(string value)
	{
		// Index a feeds both the exception's parameter name and the property key, so a null value
		// throws before any property is read or written.
		int a = 6;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string Creator()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 9));
		return obj.ᜆ();
	}

	public void SetCreator(string value)
	{
		int a = 12;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string Producer()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 10));
		return obj.ᜆ();
	}

	public void SetProducer(string value)
	{
		int a = 13;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	/// <summary>
	/// All state lives in the base schema, so this only forwards the metadata.
	/// </summary>
	protected internal PdfPropertySchema(LanvoDex.Xmp.XmpMetadata A_0)
		: base(A_0)
	{
	}
}
