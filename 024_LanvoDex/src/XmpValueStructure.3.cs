/*
 * Exposes title, author and link values of an XMP structure as get and set methods. Each method
 * fetches a simple property node through GetSimpleProperty, using a key built by PdfNamedAction.b,
 * then reads the node's value or writes a new one. Setters throw ArgumentNullException on null
 * before any lookup. The prefix and namespace URI come from overrides of the base class.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpValueStructure : XmpStructure
{
	/// <summary>
	/// SpecialName sets the runtime's special-name flag on this method, the flag normally carried
	/// by property accessors.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 14));
		return node.GetStringValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		// Checking first means a null value leaves the property node untouched.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
		}
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 14));
		node.SetValue(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetAuthor()
	{
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 6));
		return node.GetStringValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAuthor(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
		}
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 12));
		node.SetValue(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Uri GetLink()
	{
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 3));
		// The node's value is returned as a Uri, not as a string.
		return node.GetUriValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLink(Uri value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
		}
		XmpPropertyNode node = GetSimpleProperty(PdfNamedAction.b(string.Empty, 14));
		node.SetValue(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetPrefix()
	{
		return PdfNamedAction.b(string.Empty, 4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetNamespaceUri()
	{
		return PdfNamedAction.b(string.Empty, 7);
	}

	/// <summary>
	/// Every argument, including insertElement, is passed unchanged to the base constructor.
	/// </summary>
	internal XmpValueStructure(XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insertElement)
		: base(metadata, parent, prefix, localName, namespaceUri, insertElement)
	{
	}

	/// <summary>
	/// Left empty, so this structure sets up no entities of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
