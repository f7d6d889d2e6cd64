/*
 * Wraps an XMP Alt array property whose items are language-tagged child elements of the array
 * element. Every lookup goes through FindLanguageElement, which runs an XPath query under
 * FindArrayElement using the metadata's namespace manager. CreateLanguageElement appends a new
 * child and attaches an attribute carrying the language. Getters and setters find an item, create
 * it when it is absent, and then read InnerXml or write text through XmlValueHelper.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpStructureNode : XmpArrayProperty
{
	private const string DefaultLanguage = "x-default";

	private const string LanguageAttribute = "lang";

	internal XmpStructureNode(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri)
		: base(xmp, parent, prefix, localName, namespaceUri)
	{
	}

	public string GetValue()
	{
		// When the condition fails, the method returns the property's whole inner text instead of
		// a single item.
		if (XmlData.InnerXml.Contains(Prefix))
		{
			XmlElement xmlElement = FindLanguageElement(Prefix);
			if (xmlElement == null)
			{
				// A read can add an element to the document when no matching item exists yet.
				xmlElement = CreateLanguageElement(Prefix);
			}
			return xmlElement.InnerXml;
		}
		return XmlData.InnerText;
	}

	public void SetValue(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		XmlElement xmlElement = FindLanguageElement(Prefix);
		if (xmlElement == null)
		{
			xmlElement = CreateLanguageElement(Prefix);
		}
		XmlValueHelper.SetElementText(xmlElement, value);
	}

	public string GetItem(string language)
	{
		XmlElement xmlElement = FindLanguageElement(language);
		if (xmlElement != null)
		{
			return xmlElement.InnerXml;
		}
		// An absent language returns null rather than creating an item, unlike GetValue.
		return null;
	}

	public void SetItem(string language, string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		XmlElement xmlElement = FindLanguageElement(language);
		if (xmlElement == null)
		{
			xmlElement = CreateLanguageElement(language);
		}
		XmlValueHelper.SetElementText(xmlElement, value);
	}

	protected override XmpArrayType GetArrayType()
	{
		return XmpArrayType.Alt;
	}

	public void AddLangValue(string language, string value)
	{
		if (language == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		if (value == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		// A new element is appended even if one for this language already exists, so repeated
		// calls leave several matches and lookups return only the first.
		XmlElement xmlElement = CreateLanguageElement(language);
		XmlValueHelper.SetElementText(xmlElement, value);
	}

	protected override void CreateEntity()
	{
		// The base entity must exist first, because CreateLanguageElement appends into the array
		// element it provides.
		base.CreateEntity();
		CreateLanguageElement(Prefix);
	}

	private XmlElement CreateLanguageElement(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		XmlElement xmlElement = Xmp.fot(Prefix, Prefix, Prefix);
		FindArrayElement().AppendChild(xmlElement);
		XmlAttribute node = Xmp.fot(Prefix, Prefix, Prefix, language);
		xmlElement.Attributes.Append(node);
		return xmlElement;
	}

	private XmlElement FindLanguageElement(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException(Prefix);
		}
		string xPath = Prefix + language + Prefix;
		// The result is null when nothing matches or the first match is not an element.
		XmlNode xmlNode = FindArrayElement().SelectSingleNode(xPath, Xmp.NamespaceManager);
		return xmlNode as XmlElement;
	}
}
