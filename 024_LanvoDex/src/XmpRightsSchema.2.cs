/*
 * Exposes the XMP rights-management schema over an XmpMetadata instance: its schema type, prefix,
 * namespace and several properties. Each property is reached through a helper object looked up by
 * a name that PdfResetAction.b builds from a numeric argument. GetBag requests an array property
 * of kind Bag, and GetStructure requests a structure.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpRightsSchema : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.RightsManagementSchema;
	}

	[SpecialName]
	protected override string Prefix()
	{
		return PdfResetAction.b("", 16);
	}

	[SpecialName]
	protected override string NamespaceUri()
	{
		return PdfResetAction.b("", 4);
	}

	[SpecialName]
	public Uri WebStatement()
	{
		sprẖ property = ᜅ(PdfResetAction.b("", 14));
		return property.ᜃ();
	}

	[SpecialName]
	public void WebStatement(Uri value)
	{
		// A null Uri is rejected before the property lookup, so nothing is written.
		if (value == null)
		{
			throw new ArgumentNullException(PdfResetAction.b("", 10));
		}
		sprẖ property = ᜅ(PdfResetAction.b("", 10));
		property.ᜀ(value);
	}

	[SpecialName]
	public bool Marked()
	{
		sprẖ property = ᜅ(PdfResetAction.b("", 19));
		return property.ᜀ();
	}

	[SpecialName]
	public void Marked(bool value)
	{
		// A bool cannot be null, so this setter has no argument check.
		sprẖ property = ᜅ(PdfResetAction.b("", 9));
		property.ᜀ(value);
	}

	[SpecialName]
	public sprᴒ GetBag()
	{
		sprᴒ bag = ᜀ(PdfResetAction.b("", 15), XmpArrayType.Bag);
		return bag;
	}

	[SpecialName]
	public XmpStructure2 GetStructure()
	{
		XmpStructure2 structure = ᜄ(PdfResetAction.b("", 2));
		return structure;
	}

	[SpecialName]
	public Uri Owner()
	{
		sprẖ property = ᜅ(PdfResetAction.b("", 17));
		return property.ᜃ();
	}

	[SpecialName]
	public void Owner(Uri value)
	{
		// As with WebStatement, a null owner throws ArgumentNullException before any lookup.
		if (value == null)
		{
			throw new ArgumentNullException(PdfResetAction.b("", 10));
		}
		sprẖ property = ᜅ(PdfResetAction.b("", 10));
		property.ᜀ(value);
	}

	/// <summary>
	/// Hands the owning metadata to the base schema; only subclasses or code in the same assembly
	/// can create one.
	/// </summary>
	protected internal XmpRightsSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
