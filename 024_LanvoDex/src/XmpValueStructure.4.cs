/*
 * Wraps an XMP structure node whose offset and label accessors each pass a key from
 * PdfNamedAction.b to ᜇ, then read or write the returned sprᴤ entity; the namespace prefix and URI
 * come from the same kind of key lookup.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpValueStructure : XmpStructure
{
	[SpecialName]
	public float LeftOffset()
	{
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 6));
		return entity.ᜅ();
	}

	[SpecialName]
	public void RightOffset(float value)
	{
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 13));
		entity.ᜀ(value);
	}

	[SpecialName]
	public float TopOffset()
	{
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 1));
		return entity.ᜅ();
	}

	[SpecialName]
	public void BottomOffset(float value)
	{
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 1));
		entity.ᜀ(value);
	}

	[SpecialName]
	public string Label()
	{
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 1));
		return entity.ᜆ();
	}

	[SpecialName]
	public void Label(string value)
	{
		// Null labels are rejected before any entity lookup, so nothing is written when the
		// argument check fails.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		sprᴤ entity = ᜇ(PdfNamedAction.b("", 9));
		entity.ᜀ(value);
	}

	[SpecialName]
	protected override string NamespacePrefix()
	{
		return PdfNamedAction.b("", 11);
	}

	[SpecialName]
	protected override string NamespaceUri()
	{
		return PdfNamedAction.b("", 8);
	}

	/// <summary>
	/// All arguments go straight to the base constructor; this class keeps no state of its own.
	/// </summary>
	internal XmpValueStructure(XmpMetadata metadata, XmlNode parentNode, string prefix, string name, string namespaceUri, bool isProperty)
		: base(metadata, parentNode, prefix, name, namespaceUri, isProperty)
	{
	}

	/// <summary>
	/// Left empty, so no entities are set up ahead of time; each accessor looks up its entity again
	/// on every call.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
