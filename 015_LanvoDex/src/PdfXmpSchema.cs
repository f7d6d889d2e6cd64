/// <summary>
/// Exposes a schema over an XmpMetadata instance that reports itself as the PDF schema type, with
/// its namespace prefix and URI supplied through the base class's overrides. Each accessor looks up
/// a simple property by a key string from PdfNamedAction.b and reads or writes it as text. Each
/// writer checks for null before it touches the property.
/// </summary>
internal class PdfXmpSchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
	}

	protected override string GetNamespacePrefix()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 18);
	}

	protected override string GetNamespaceUri()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 4);
	}

	public string ReadAuthor()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 17)).GetString();
	}

	/// <summary>
	/// A null value throws ArgumentNullException, using the same key string as the property as its
	/// parameter name, so nothing is stored. An empty string passes the check and is written.
	/// </summary>
	public void WriteAuthor(string value)
	{
		if (value != null)
		{
			GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).SetValue(value);
			return;
		}
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
	}

	public string ReadCreator()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).GetString();
	}

	public void WriteCreator(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).SetValue(value);
	}

	public string ReadProducer()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).GetString();
	}

	public void WriteProducer(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 19)).SetValue(value);
	}

	/// <summary>
	/// The metadata instance goes unchanged to the base schema, and the constructor adds no state
	/// of its own.
	/// </summary>
	protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata xmp)
		: base(xmp)
	{
	}
}
