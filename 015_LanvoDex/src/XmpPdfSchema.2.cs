/*
 * Defines an XMP schema that reports its type as XmpSchemaType.PDFSchema and takes its namespace
 * and prefix strings from PdfNamedAction.b. It offers three pairs of string accessors. Each getter
 * passes a key from PdfNamedAction.b to ᜅ and returns GetText. Each setter rejects null before
 * calling SetText.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Runtime.CompilerServices;

internal class XmpPdfSchema : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PDFSchema;
	}

	[SpecialName]
	protected override string SchemaNamespace()
	{
		return PdfNamedAction.b("", 16);
	}

	[SpecialName]
	protected override string SchemaPrefix()
	{
		return PdfNamedAction.b("", 7);
	}

	[SpecialName]
	public string Field1()
	{
		return ᜅ(PdfNamedAction.b("", 5)).GetText();
	}

	[SpecialName]
	public void Field1(string value)
	{
		// Null is rejected before any property is looked up, so a failed call leaves the stored
		// text unchanged.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		ᜅ(PdfNamedAction.b("", 2)).SetText(value);
	}

	[SpecialName]
	public string Field2()
	{
		return ᜅ(PdfNamedAction.b("", 6)).GetText();
	}

	[SpecialName]
	public void Field2(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		ᜅ(PdfNamedAction.b("", 3)).SetText(value);
	}

	[SpecialName]
	public string Field3()
	{
		return ᜅ(PdfNamedAction.b("", 4)).GetText();
	}

	[SpecialName]
	public void Field3(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		ᜅ(PdfNamedAction.b("", 14)).SetText(value);
	}

	/// <summary>
	/// The class has no fields, so all of its state lives in the base XmpSchema built from this
	/// metadata.
	/// </summary>
	protected internal XmpPdfSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
