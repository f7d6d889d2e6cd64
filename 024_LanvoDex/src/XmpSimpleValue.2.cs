/*
 * Maps language-tagged text onto an XML node treated as an Alt array. Each language gets a child
 * element of lwp() that carries the language in an attribute; the element is found by an XPath
 * built from the language and is created on demand. The indexer, Value and Add all route through
 * these two helpers and write text with spr5265.dzl.
 */
using System;
using System.Xml;

internal class XmpSimpleValue : XmpNode
{
	internal XmpSimpleValue(LanvoDex.Xmp.XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri) : base(metadata, node, prefix, localName, namespaceUri)
	{
	}

	public string Value
	{
		get
		{
			// When the inner XML lacks this key string, the whole node's InnerText is returned and
			// no element is looked up or created.
			if (!this.XmlData.InnerXml.Contains(LanvoDex.Annotations.Pdf3DActivation.b("", 13)))
			{
				return this.XmlData.InnerText;
			}
			XmlElement element = this.FindLanguageElement(LanvoDex.Annotations.Pdf3DActivation.b("", 13));
			if (element == null)
			{
				// Reading Value can therefore change the document by appending a missing element.
				element = this.CreateLanguageElement(LanvoDex.Annotations.Pdf3DActivation.b("", 13));
			}
			return element.InnerXml;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 0));
			}
			XmlElement element = this.FindLanguageElement(LanvoDex.Annotations.Pdf3DActivation.b("", 0));
			if (element == null)
			{
				element = this.CreateLanguageElement(LanvoDex.Annotations.Pdf3DActivation.b("", 0));
			}
			spr5265.dzl(element, value);
		}
	}

	public string this[string language]
	{
		get
		{
			// Unlike Value, a missing language yields null here and nothing is created.
			string innerXml = null;
			XmlElement element = this.FindLanguageElement(language);
			if (element != null)
			{
				innerXml = element.InnerXml;
			}
			return innerXml;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 16));
			}
			XmlElement element = this.FindLanguageElement(language);
			if (element == null)
			{
				element = this.CreateLanguageElement(language);
			}
			spr5265.dzl(element, value);
		}
	}

	protected override LanvoDex.Xmp.XmpArrayType ArrayType
	{
		get
		{
			return LanvoDex.Xmp.XmpArrayType.Alt;
		}
	}

	public void Add(string language, string text)
	{
		if (language == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 9));
		}
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 9));
		}
		// Add always appends, even when an element for the language already exists. Because
		// SelectSingleNode returns the first match in document order, lookups keep seeing the
		// earlier element.
		XmlElement element = this.CreateLanguageElement(language);
		spr5265.dzl(element, text);
	}

	protected override void CreateEntity()
	{
		base.CreateEntity();
		// A new entity starts with one language element, added after the base setup.
		this.CreateLanguageElement(LanvoDex.Annotations.Pdf3DActivation.b("", 11));
	}

	private XmlElement CreateLanguageElement(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
		}
		XmlElement element = Xmp.aike(LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7));
		this.lwp().AppendChild(element);
		XmlAttribute attribute = Xmp.aike(LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7), LanvoDex.Annotations.Pdf3DActivation.b("", 7), language);
		element.Attributes.Append(attribute);
		return element;
	}

	private XmlElement FindLanguageElement(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
		}
		string xpath = LanvoDex.Annotations.Pdf3DActivation.b("", 7) + language + LanvoDex.Annotations.Pdf3DActivation.b("", 7);
		// Selection is relative to lwp() and resolves prefixes through Xmp.NamespaceManager; a
		// match that is not an element is returned as null.
		XmlNode xmlNode = this.lwp().SelectSingleNode(xpath, Xmp.NamespaceManager);
		return xmlNode as XmlElement;
	}
}
