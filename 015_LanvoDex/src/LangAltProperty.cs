/*
 * Models a language-alternative XMP property, keeping one text value per language as rdf:li
 * children of an Alt array, each tagged with xml:lang. Reads look an item up by language through
 * an XPath query using Xmp.NamespaceManager. Writes either reuse the matching item or append a new
 * one through CreateChildElement, then fill it with XmlValueHelper.WriteText. A newly created
 * property starts with an x-default item, and CreateArrayType tells the base class to build an Alt
 * array.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

class LangAltProperty : XmpPropertyBase
{
    #region Const

    private const string DefaultLanguage = "x-default";
    private const string LangAttributeName = "lang";

    #endregion

    internal LangAltProperty(XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri)
        : base(metadata, parent, prefix, name, namespaceUri)
    { 
    }

    public string GetText()
    {
        // If the property's inner XML contains the text x-default anywhere, the value is read from
        // the x-default item, which is created empty when the lookup finds none; otherwise all
        // inner text of the property node is returned.
        if (this.XmlData.InnerXml.Contains(DefaultLanguage))
        {
            XmlElement element = this.GetItem(DefaultLanguage);
            if (element == null)
            {
                element = this.CreateChildElement(DefaultLanguage);
            }
            return element.InnerXml;
        }
        return this.XmlData.InnerText;
    }

    public void SetText(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // Only the x-default item is written; items for other languages are left as they are.
        XmlElement element = this.GetItem(DefaultLanguage);
        if (element == null)
        {
            element = this.CreateChildElement(DefaultLanguage);
        }
        XmlValueHelper.WriteText(element, value);
    }

    /// <summary>
    /// The getter returns null when no item has that language; the setter overwrites a matching
    /// item or appends a new one.
    /// </summary>
    public string this[string lang] 
    {
			get
			{
                XmlElement element = this.GetItem(lang);
				return element != null ? element.InnerXml : null;
			}
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                XmlElement element = GetItem(lang);
                if (element == null)
                {
                    element = CreateChildElement(lang);
                }
                XmlValueHelper.WriteText(element, value);
            }
		}

        protected override XmpArrayType CreateArrayType()
        {
            return XmpArrayType.Alt;
        }

        /// <summary>
        /// Unlike the indexer setter, Add always appends a new item without looking for an existing
        /// one, so two items can carry the same language.
        /// </summary>
        public void Add(string lang, string value)
        {
            if (lang == null)
            {
                throw new ArgumentNullException("lang");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            XmlElement XmlElement = this.CreateChildElement(lang);
            XmlValueHelper.WriteText(XmlElement, value);
        }

        protected override void CreateEntity()
        {
            base.CreateEntity();
            // After the base entity is created, the property starts with one empty x-default item.
            CreateChildElement("x-default");
        }

        private XmlElement CreateChildElement(string lang)
        {
            if (lang == null)
            {
                throw new ArgumentNullException("lang");
            }
            // The new rdf:li item goes at the end of the array element, with its language in an
            // xml:lang attribute in the XML namespace.
            XmlElement element = Xmp.CreateXmlElement("rdf", "li", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            this.GetArrayElement().AppendChild(element);
            XmlAttribute attribute = Xmp.CreateXmlAttribute("xml", "lang", "http://www.w3.org/XML/1998/namespace", lang);
            element.Attributes.Append(attribute);
            return element;
        }

        private XmlElement GetItem(string lang)
        {
            if (lang == null)
            {
                throw new ArgumentNullException("lang");
            }
            // The language is inserted between single quotes in the XPath predicate; only the
            // first matching node is used, and a node that is not an element yields null.
            string xpath = "//rdf:li[@xml:lang = '" + lang + "']";
            XmlNode node = this.GetArrayElement().SelectSingleNode(xpath, Xmp.NamespaceManager);
            return node as XmlElement;
        }
}
