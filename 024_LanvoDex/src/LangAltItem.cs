/*
 * Wraps an XMP Alt array whose items are elements carrying an attribute built from a language
 * string, letting callers read and write text per language. FindItem looks an item up with an
 * XPath query under the array element, and CreateItem appends a new element with that attribute;
 * the getters and setters pair them as find-then-create. CreateEntity adds one item right after
 * the base entity is built, so a fresh array starts with an item. Text is written through
 * XmlValueHelper.AppendText on the found or created item.
 */
using System;
using System.Reflection;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;


[DefaultMember("Item")]
internal class LangAltItem : XmpArrayBase
{
    private const string DefaultLanguage = "x-default";

    private const string LanguageAttribute = "lang";

    internal LangAltItem(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri)
        : base(xmp, parent, prefix, localName, namespaceUri)
    {
    }

    public string GetText()
    {
        XmlElement element;

        // When the stored XML lacks the checked substring, the node is read as plain text and
        // returned without creating any item.
        if (!XmlData.InnerXml.Contains(PdfNamedAction.b("긃緃跅繏緙缓繙缗跚糎", 9)))
        {
            return XmlData.InnerText;
        }
        // Otherwise the item for a fixed key is looked up and created if absent, so a read can add
        // an element to the document.
        element = FindItem(PdfNamedAction.b("糁緃罭纝缍罙羿罫羨羛", 9));
        if (element == null)
        {
            element = CreateItem(PdfNamedAction.b("糁緃罭纝缍罙羿罫羨羛", 9));
        }
        // InnerXml, not InnerText, so any markup inside the item comes back unchanged.
        return element.InnerXml;
    }

    public void SetText(string value)
    {
        XmlElement element;

        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䌸洺䈹洧䈸漴倸漺吷洼娴游洨搵漢洢債洧㌳洨㌱渶洨㄰汣换愀紱㝙㜹㜻㜹㜷㜼", 19));
        }
        element = FindItem(PdfNamedAction.b("困罙罏綟罕縭絋缓緛緞", 19));
        if (element == null)
        {
            element = CreateItem(PdfNamedAction.b("困罙罏綟罕縭絋缓緛緞", 19));
        }
        // The existing item is reused when one matches, so this path does not add a second item
        // for the same key.
        XmlValueHelper.AppendText(element, value);
    }

    public string GetValue(string language)
    {
        string value;
        XmlElement element;

        // Null, not an empty string, is what signals that no item has this language.
        value = null;
        element = FindItem(language);
        if (element != null)
        {
            value = element.InnerXml;
        }
        return value;
    }

    public void SetValue(string language, string value)
    {
        XmlElement element;

        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        element = FindItem(language);
        if (element == null)
        {
            // Find-then-create means setting a language already present writes into that item
            // instead of adding another.
            element = CreateItem(language);
        }
        XmlValueHelper.AppendText(element, value);
    }

    protected override XmpArrayType ArrayType
    {
        get
        {
            return XmpArrayType.Alt;
        }
    }

    public void AddValue(string language, string value)
    {
        XmlElement element;

        if (language == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䌸洺䈹洧䈸漴倸漺吷洼娴游洨搵漢洢債洧㌳洨㌱渶洨㄰汣换愀紱㝙㜹㜻㜹㜷㜼", 19));
        }
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("䌸洺䈹洧䈸漴倸漺吷洼娴游洨搵漢洢債洧㌳洨㌱渶洨㄰汣换愀紱㝙㜹㜻㜹㜷㜼", 19));
        }
        // Unlike SetValue, this always creates a new item, so two calls with one language give two
        // items; FindItem then returns only the first, since SelectSingleNode picks the first
        // match in document order.
        element = CreateItem(language);
        XmlValueHelper.AppendText(element, value);
    }

    protected override void CreateEntity()
    {
        base.CreateEntity();
        // Ordered after base.CreateEntity; CreateItem appends to the element FindArrayElement
        // returns.
        CreateItem(PdfNamedAction.b("罓罏綟罕縭絋缓緛緞", 4));
    }

    private XmlElement CreateItem(string language)
    {
        XmlElement element;
        XmlAttribute attribute;

        if (language == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("堝巐履䇻䓼䓞匐䒛半䖫䎣䘗匎履半䔳键嚅埚媂层尉展喊媉嚐散嚐屾嬍屲层崎嶘嬌崷屓嶗嫩", 15));
        }
        element = Xmp.Create(PdfNamedAction.b("罓罏綟罕縭絋缓緛緞", 15), PdfNamedAction.b("碃繕罓緌緸綄縕缕罖緛網", 15), PdfNamedAction.b("緟網紝绣縱紒绖罧綊網緈經紩綟繵緌", 15));
        // The new item always becomes the last child of the array element.
        FindArrayElement().AppendChild(element);
        attribute = Xmp.Create(PdfNamedAction.b("罔綊理罕縭絋缓緛緞", 15), PdfNamedAction.b("碎綊罏綊縑絋缓緛緞", 15), PdfNamedAction.b("碈緙緃綊絝缓罏纝縜罏纝綌緃罏緌", 15), language);
        // This attribute holds the language string that FindItem's query later matches on.
        element.Attributes.Append(attribute);
        return element;
    }

    private XmlElement FindItem(string language)
    {
        string xpath;
        XmlNode node;

        if (language == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("堝巐履䇻䓼䓞匐䒛半䖫䎣䘗匎履半䔳键嚅埚媂层尉展喊媉嚐散嚐屾嬍屲层崎嶘嬌崷屓嶗嫩", 12));
        }
        // The language string is spliced as-is between two fixed fragments of the query.
        xpath = PdfNamedAction.b("疃罕緃絟绕縜松罏缗罞缗繽緈罏緙緃繵绕罎缗絋罞竔罏綟罕縭絋缓緛緞繽緈罏緙緃繵绕", 12) + language + PdfNamedAction.b("竉笋", 12);
        // Xmp.NamespaceManager resolves the prefixes in the query; no match, or a match that is
        // not an element, yields null through the as cast.
        node = FindArrayElement().SelectSingleNode(xpath, Xmp.NamespaceManager);
        return node as XmlElement;
    }
}
