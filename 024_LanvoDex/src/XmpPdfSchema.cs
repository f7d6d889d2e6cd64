/*
 * Represents the PDF schema of XMP metadata. It reports XmpSchemaType.PDFSchema and builds its
 * namespace and prefix with PdfNamedAction.b. Its string accessors pass keys from the same builder
 * to the inherited ᜅ, then read through ᜆ or write through ᜀ. Writers throw on null.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPdfSchema : XmpSchema
{
	public override XmpSchemaType ReadSchemaType()
	{
		return XmpSchemaType.PDFSchema;
	}

	/// <summary>
	/// Built from 15, the same integer ReadStringKey15 uses for its key.
	/// </summary>
	protected override string ReadSchemaNamespace()
	{
		return PdfNamedAction.b("", 15);
	}

	protected override string ReadSchemaPrefix()
	{
		return PdfNamedAction.b("", 5);
	}

	public string ReadStringKey19Value()
	{
		return this.ᜅ(PdfNamedAction.b("", 19)).ᜆ();
	}

	public void WriteStringKey11(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		this.ᜅ(PdfNamedAction.b("", 11)).ᜀ(value);
	}

	public string ReadStringKey11()
	{
		return this.ᜅ(PdfNamedAction.b("", 11)).ᜆ();
	}

	public void WriteStringKey13(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		this.ᜅ(PdfNamedAction.b("", 13)).ᜀ(value);
	}

	public string ReadStringKey15()
	{
		return this.ᜅ(PdfNamedAction.b("", 15)).ᜆ();
	}

	public void WriteStringKey3(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		this.ᜅ(PdfNamedAction.b("", 3)).ᜀ(value);
	}

	/// <summary>
	/// Only the metadata object is taken, and it is passed straight to XmpSchema.
	/// </summary>
	protected internal XmpPdfSchema(XmpMetadata A_0) : base(A_0)
	{
	}
}
