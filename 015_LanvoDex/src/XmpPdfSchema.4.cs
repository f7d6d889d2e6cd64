using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Represents a PDF XMP Schema.
/// </summary>
internal class XmpPdfSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PDFSchema;
	}

	protected override string NamespacePrefix()
	{
		return PdfNamedAction.b("", 0);
	}

	protected override string NamespaceUri()
	{
		return PdfNamedAction.b("", 15);
	}

	public string Producer()
	{
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 18));
		return property.ᜆ();
	}

	/// <exception cref="T:System.ArgumentNullException">if value is null </exception>
	public void Producer(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 17));
		property.ᜀ(A_0);
	}

	public string Keywords()
	{
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 14));
		return property.ᜆ();
	}

	/// <exception cref="T:System.ArgumentNullException">if value is null </exception>
	public void Keywords(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 16));
		property.ᜀ(A_0);
	}

	public string Title()
	{
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 2));
		return property.ᜆ();
	}

	/// <exception cref="T:System.ArgumentNullException">if value is null</exception>
	public void Title(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		XmpValue property = this.ᜅ(PdfNamedAction.b("", 6));
		property.ᜀ(A_0);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:XmpPdfSchema" /> class.
	/// </summary>
	/// <param name="A_0">The Xmp container.</param>
	protected internal XmpPdfSchema(XmpMetadata A_0)
		: base(A_0)
	{
	}
}
