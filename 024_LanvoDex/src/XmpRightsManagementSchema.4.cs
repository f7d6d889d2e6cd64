/*
 * Exposes the XMP rights-management schema over its owning metadata. Each accessor looks up a
 * named property through the base schema and reads or writes it as a URI, a boolean, a bag array
 * or a language-alternative array. The property names, namespace URI and prefix come from
 * DecodeString.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpRightsManagementSchema : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.RightsManagementSchema;
	}

	[SpecialName]
	protected override string GetNamespaceUri()
	{
		return PdfNamedAction.DecodeString("", 5);
	}

	[SpecialName]
	protected override string GetPrefix()
	{
		return PdfNamedAction.DecodeString("", 10);
	}

	[SpecialName]
	public Uri GetCertificate()
	{
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 5));
		// Returns whatever URI the simple property holds.
		return property.GetUri();
	}

	[SpecialName]
	public void SetCertificate(Uri value)
	{
		// Setters reject null before any lookup, so these methods cannot store an empty URI.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
		}
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 7));
		property.SetUri(value);
	}

	[SpecialName]
	public bool GetMarked()
	{
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 13));
		return property.GetBool();
	}

	[SpecialName]
	public void SetMarked(bool value)
	{
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 14));
		property.SetBool(value);
	}

	[SpecialName]
	public XmpArray GetOwner()
	{
		// Bag is the XMP array type for unordered items.
		XmpArray owner = GetArrayProperty(PdfNamedAction.DecodeString("", 11), XmpArrayType.Bag);
		return owner;
	}

	[SpecialName]
	public XmpLangArray GetUsageTerms()
	{
		// The language-alternative array holds one entry per language for the usage terms.
		XmpLangArray usageTerms = GetLangAltProperty(PdfNamedAction.DecodeString("", 8));
		return usageTerms;
	}

	[SpecialName]
	public Uri GetWebStatement()
	{
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 17));
		return property.GetUri();
	}

	[SpecialName]
	public void SetWebStatement(Uri value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
		}
		XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.DecodeString("", 19));
		property.SetUri(value);
	}

	/// <summary>
	/// Instances are built only within the assembly or by subclasses, and they are bound to the
	/// metadata passed to the base.
	/// </summary>
	protected internal XmpRightsManagementSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
