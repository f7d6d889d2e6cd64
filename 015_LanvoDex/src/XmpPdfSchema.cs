/*
 * Exposes the PDF XMP schema with its type, namespace prefix and URI, plus string properties read
 * and written through fmn using keys from PdfNamedAction.b. Each setter rejects null with
 * ArgumentNullException before touching the property.
 */
using System;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class XmpPdfSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PDFSchema;
	}

	protected override string NamespacePrefix()
	{
		return PdfNamedAction.b(string.Empty, 1);
	}

	protected override string NamespaceUri()
	{
		return PdfNamedAction.b(string.Empty, 4);
	}

	public string Identifier()
	{
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 0));
		return property.GetText();
	}

	/// <summary>
	/// Although it shares its name with the prefix override, this overload sets a scalar property.
	/// </summary>
	public void NamespacePrefix(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 5));
		}
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 5));
		property.SetText(value);
	}

	public string Label()
	{
		// Reads a different key than the one the Label setter writes, and that setter uses the
		// same key as Identifier.
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 8));
		return property.GetText();
	}

	public void Label(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 0));
		}
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 0));
		property.SetText(value);
	}

	public string Summary()
	{
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 13));
		return property.GetText();
	}

	/// <summary>
	/// Like the prefix overload, this sets a scalar property, not the namespace URI returned above.
	/// </summary>
	public void NamespaceUri(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 3));
		}
		XmpScalarProperty property = fmn(PdfNamedAction.b(string.Empty, 3));
		property.SetText(value);
	}

	protected internal XmpPdfSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
