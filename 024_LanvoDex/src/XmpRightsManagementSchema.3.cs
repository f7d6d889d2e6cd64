/*
 * Gives typed access to the XMP rights-management properties of the metadata passed to the
 * constructor. Each accessor fetches a property by a name from PdfNamedAction.DecryptString
 * through the base helpers. Certificate, Marked and WebStatement use simple values, Owners uses a
 * Bag array and UsageTerms uses a language-alternative value. The Uri setters throw
 * ArgumentNullException before any lookup when given null, while the Marked setter accepts either
 * bool.
 */
using System;
using System.Xml.XPath;
using LanvoDex.Actions;

internal	class	XmpRightsManagementSchema
:	LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType SchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.RightsManagementSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string NamespaceUri()
	{
		return PdfNamedAction.DecryptString("", 16);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string Prefix()
	{
		return PdfNamedAction.DecryptString("", 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Uri Certificate()
	{
		return this.GetSimpleValue(PdfNamedAction.DecryptString("", 19)).GetUri();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Certificate(Uri certificate)
	{
		// Rejected before the property is fetched, so a null call neither reads nor writes it.
		if (certificate == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));
		}
		XmpSimpleValue property = this.GetSimpleValue(PdfNamedAction.DecryptString("", 12));
		property.SetValue(certificate);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Marked()
	{
		return this.GetSimpleValue(PdfNamedAction.DecryptString("", 16)).GetBool();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Marked(bool marked)
	{
		XmpSimpleValue property = this.GetSimpleValue(PdfNamedAction.DecryptString("", 8));
		property.SetValue(marked);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayValue Owners()
	{
		// Bag is the XMP array kind for an unordered collection.
		XmpArrayValue property = this.GetArrayValue(PdfNamedAction.DecryptString("", 18), LanvoDex.Xmp.XmpArrayType.Bag);
		return property;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpLangAltValue UsageTerms()
	{
		// A language alternative holds one text per language tag, as XMP defines for such
		// properties.
		XmpLangAltValue property = this.GetLangAltValue(PdfNamedAction.DecryptString("", 8));
		return property;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Uri WebStatement()
	{
		return this.GetSimpleValue(PdfNamedAction.DecryptString("", 9)).GetUri();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WebStatement(Uri webStatement)
	{
		if (webStatement == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
		}
		XmpSimpleValue property = this.GetSimpleValue(PdfNamedAction.DecryptString("", 14));
		property.SetValue(webStatement);
	}

	/// <summary>
	/// The metadata goes to the base schema unchanged, and protected internal limits construction
	/// to this assembly and derived types.
	/// </summary>
	protected internal XmpRightsManagementSchema(LanvoDex.Xmp.XmpMetadata metadata)
	:	base(metadata)
	{
	}
}
