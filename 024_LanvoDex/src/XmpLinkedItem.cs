/*
 * Presents an XMP structure as three typed properties: a text name, a text identifier and a Uri
 * address. Each one is read and written through a simple property that the base XmpStructure
 * returns from GetSimpleProperty, under a name produced by PdfNamedAction.DecryptString. The
 * structure is tied to its XML node and containing metadata only through the base constructor, and
 * every setter rejects null before any property lookup.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Metadata structure with a name, an identifier and an address.
/// </summary>
internal class XmpLinkedItem : XmpStructure
{
	/// <summary>
	/// Name.
	/// </summary>
	public string Name
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 7));
			return property.GetString();
		}
		set
		{
			// Null is refused before GetSimpleProperty runs, so a failed set leaves the stored
			// value untouched.
			if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 10));
			property.SetValue(value);
		}
	}

	/// <summary>
	/// Identifier.
	/// </summary>
	public string Id
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 16));
			return property.GetString();
		}
		set
		{
			if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 8));
			property.SetValue(value);
		}
	}

	/// <summary>
	/// Address.
	/// </summary>
	public Uri Url
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 15));
			// Read through GetUri, so callers receive a Uri instead of the string that Name and Id
			// return.
			return property.GetUri();
		}
		set
		{
			if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 8));
			property.SetValue(value);
		}
	}

	protected override string SchemaNamespacePrefix
	{
		// Gives the base XmpStructure its schema prefix, computed anew from DecryptString on each
		// read.
		get { return PdfNamedAction.DecryptString("", 12); }
	}

	protected override string GetDefaultName
	{
		get { return PdfNamedAction.DecryptString("", 14); }
	}

	internal XmpLinkedItem(XmpMetadata containerMetadata, System.Xml.XmlNode container, string containerNamespaceUri, string containerNamespacePrefix, string containerName, bool isArrayItem)
		: base(containerMetadata, container, containerNamespaceUri, containerNamespacePrefix, containerName, isArrayItem)
	{ /* do not use other initialization than empty here! */ }

	/// <summary>
	/// Sets up no entities, so the structure holds only what the base constructor establishes.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
