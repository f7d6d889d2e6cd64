/*
 * Stores an XMP language alternative: localized strings, each in a child element marked with
 * xml:lang, under the element that aiak returns. FindLangItem locates an entry by language through
 * an XPath query, and CreateLangItem appends a new rdf alt element carrying that language. Reads
 * and writes of the default value use the "x-default" language, which CreateEntity adds whenever
 * the entity is built. Values are written with XmlAttributeConverter.SetAttribute.
 */
using System;
using System.Xml;
using System.Reflection;
using LanvoDex.Xmp;

[DefaultMember("Item")]
internal class LangAltNode : XmpNodeBase
{
	internal LangAltNode(XmpMetadata meta, XmlNode parent, string ns, string prefix, string name) : base(meta, parent, ns, prefix, name)
	{
	}

	public string Value
	{
		get
		{
			// The check is a plain text search of the serialized XML. With no "x-default" marker,
			// the getter returns the whole node's text instead of a single entry.
			if (base.XmlData.InnerXml.Contains("xml:lang=\"x-default\""))
			{
				XmlElement xmlElement = this.FindLangItem("x-default");
				if (xmlElement == null)
				{
					xmlElement = this.CreateLangItem("x-default");
				}
				return xmlElement.InnerXml;
			}
			return base.XmlData.InnerText;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// Find-or-create, so setting the default value several times reuses one entry once the
			// lookup finds it.
			XmlElement xmlElement = this.FindLangItem("x-default");
			if (xmlElement == null)
			{
				xmlElement = this.CreateLangItem("x-default");
			}
			XmlAttributeConverter.SetAttribute(xmlElement, value);
		}
	}

	public string LookupValue(string A_0)
	{
		// An unknown language returns null and, unlike the Value getter, creates no entry.
		string result = null;
		XmlElement xmlElement = this.FindLangItem(A_0);
		if (xmlElement != null)
		{
			result = xmlElement.InnerXml;
		}
		return result;
	}

	public void SetLocalized(string A_0, string A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentNullException("value");
		}
		XmlElement xmlElement = this.FindLangItem(A_0);
		if (xmlElement == null)
		{
			xmlElement = this.CreateLangItem(A_0);
		}
		XmlAttributeConverter.SetAttribute(xmlElement, A_1);
	}

	protected override XmpArrayType ArrayType
	{
		get
		{
			return XmpArrayType.Alt;
		}
	}

	public void SetValue(string A_0, string A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("lang");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("value");
		}
		// No lookup is made first, so each call appends a new entry even when that language
		// already has one; SetLocalized reuses an existing entry.
		XmlElement xmlElement = this.CreateLangItem(A_0);
		XmlAttributeConverter.SetAttribute(xmlElement, A_1);
	}

	protected override void CreateEntity()
	{
		base.CreateEntity();
		this.CreateLangItem("x-default");
	}

	private XmlElement CreateLangItem(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("lang");
		}
		// The new element is appended at once, and its xml:lang attribute is added afterwards.
		XmlElement xmlElement = Xmp.afl("alt", "rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
		base.aiak().AppendChild(xmlElement);
		XmlAttribute newAttr = Xmp.afl("lang", "xml", "http://www.w3.org/XML/1998/namespace", A_0);
		xmlElement.Attributes.Append(newAttr);
		return xmlElement;
	}

	private XmlElement FindLangItem(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("lang");
		}
		// The language is inserted into the XPath query as it is, between single quotes, and the
		// rdf prefix is resolved through Xmp.NamespaceManager.
		string xpath = string.Concat(new string[]
		{
			"*[@rdf:parseType='Resource']/alt/li[@xml:lang='",
			A_0,
			"']"
		});
		XmlNode result = base.aiak().SelectSingleNode(xpath, Xmp.NamespaceManager);
		return result as XmlElement;
	}
}
