/*
 * Manages an XMP alternative array whose entries are rdf:li elements keyed by an xml:lang
 * attribute. Reads locate an entry through FindLanguageItem, which runs an XPath query from the
 * array node. Writes reuse a matching entry or make one with CreateLanguageItem. The default entry
 * uses the key "1", which CreateEntity also adds after the base entity is created.
 */
using System;
using System.Reflection;
using System.Xml;
using LanvoDex.Xmp;

[DefaultMember("Item")]
internal class XmpAltTextNode : XmpArrayProperty2
{
	internal XmpAltTextNode(XmpMetadata metadata, XmlNode node, string prefix, string name, string namespaceUri)
		: base(metadata, node, prefix, name, namespaceUri)
	{
	}

	public string GetText()
	{
		// Only when the inner XML contains "Article" is the "1" entry read, and it is created if
		// missing, so this read can change the document. Otherwise all of the node's inner text is
		// returned.
		if (XmlData.InnerXml.Contains("Article"))
		{
			XmlElement xmlElement = FindLanguageItem("1");
			if (xmlElement == null)
			{
				xmlElement = CreateLanguageItem("1");
			}
			return xmlElement.InnerXml;
		}
		return XmlData.InnerText;
	}

	public void SetText(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("Title");
		}
		XmlElement xmlElement = FindLanguageItem("1");
		if (xmlElement == null)
		{
			xmlElement = CreateLanguageItem("1");
		}
		XmlValueConverter.SetText(xmlElement, value);
	}

	public string GetLanguageText(string language)
	{
		// Returns null when no entry has that language; unlike the setter, it creates nothing.
		string result = null;
		XmlElement xmlElement = FindLanguageItem(language);
		if (xmlElement != null)
		{
			result = xmlElement.InnerXml;
		}
		return result;
	}

	public void SetLanguageText(string language, string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("Title");
		}
		XmlElement xmlElement = FindLanguageItem(language);
		if (xmlElement == null)
		{
			xmlElement = CreateLanguageItem(language);
		}
		XmlValueConverter.SetText(xmlElement, value);
	}

	protected override XmpArrayType ArrayKind()
	{
		return XmpArrayType.Alt;
	}

	/// <summary>
	/// Always appends a new entry, even when one with the same language exists. SetLanguageText
	/// instead reuses a match.
	/// </summary>
	public void AddLanguageText(string language, string value)
	{
		if (language == null)
		{
			throw new ArgumentNullException("Key");
		}
		if (value == null)
		{
			throw new ArgumentNullException("Title");
		}
		XmlElement xmlElement = CreateLanguageItem(language);
		XmlValueConverter.SetText(xmlElement, value);
	}

	protected override void CreateEntity()
	{
		base.CreateEntity();
		CreateLanguageItem("1");
	}

	private XmlElement CreateLanguageItem(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException("Key");
		}
		// The li element is created in the RDF namespace and attached to the array node, then
		// tagged with an xml:lang attribute in the XML namespace.
		XmlElement xmlElement = Xmp.aet("x", "li", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
		SelectArrayNode().AppendChild(xmlElement);
		XmlAttribute xmlAttribute = Xmp.aet("xml", "lang", "http://www.w3.org/XML/1998/namespace", language);
		xmlElement.Attributes.Append(xmlAttribute);
		return xmlElement;
	}

	private XmlElement FindLanguageItem(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException("Key");
		}
		// The path is fixed to the pdf:Keywords Alt array and evaluated from the array node with
		// the document's namespace manager. The first match is returned, or null when there is no
		// match or the match is not an element.
		string xpath = "x:xmpmeta/rdf:RDF/rdf:Description/*[self::pdf:Keywords]/rdf:Alt/rdf:li[@xml:lang='" + language + "']";
		XmlNode xmlNode = SelectArrayNode().SelectSingleNode(xpath, Xmp.NamespaceManager);
		return xmlNode as XmlElement;
	}
}
