/*
 * Holds an XMP array property of a given XmpArrayType as an XML node. Each SetValue overload
 * appends one new item element under the array node through CreateItem, so repeated calls add
 * items instead of replacing them. String, number and date values are written as element text.
 * Structures have their XML appended and are then linked to the new item through AttachEntity.
 * Items reads values back either as a single text value or as the inner XML of each item element.
 */
using System;
using System.Xml;

internal class XmpArrayProperty : XmpArrayProperty2
{
    protected override LanvoDex.Xmp.XmpArrayType GetArrayType()
    {
        return arrayType;
    }

    internal const string XmpDateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
    private LanvoDex.Xmp.XmpArrayType arrayType;

    /// <summary>
    /// The base constructor runs before arrayType is assigned. Any GetArrayType call made during
    /// the base constructor therefore returns the enum's default value, while Initialize sees the
    /// value passed in.
    /// </summary>
    internal XmpArrayProperty(LanvoDex.Xmp.XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri, LanvoDex.Xmp.XmpArrayType arrayType)
        : base(xmp, parent, prefix, localName, namespaceUri)
    {
        this.arrayType = arrayType;
        Initialize();
    }

    public string[] Items
    {
        get { return ReadItems(); }
    }

    /// <summary>
    /// Rejects null; other strings, including an empty string, become an item's text.
    /// </summary>
    public void SetValue(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        XmlElement xmlElement = CreateItem();
        XmlValueConverter.SetText(xmlElement, value);
    }

    public void SetValue(int value)
    {
        XmlElement xmlElement = CreateItem();
        XmlValueConverter.SetIntValue(xmlElement, value);
    }

    public void SetValue(float value)
    {
        XmlElement xmlElement = CreateItem();
        XmlValueConverter.SetFloatValue(xmlElement, value);
    }

    /// <summary>
    /// The fixed format used here comes from PdfNamedAction.b, not from XmpDateFormat. The overload
    /// below takes a caller-supplied format instead.
    /// </summary>
    public void SetValue(DateTime value)
    {
        string text = value.ToString(LanvoDex.Actions.PdfNamedAction.b("", 12));
        SetValue(text);
    }

    public void SetValue(DateTime value, string format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        string text = value.ToString(format);
        SetValue(text);
    }

    public void SetValue(LanvoDex.Xmp.XmpStructure value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        XmlElement xmlElement = CreateItem();
        // The structure's XmlData is appended to the item before AttachEntity, so the entity is
        // given the new item node.
        XmlValueConverter.AppendChildElement(xmlElement, value.XmlData);
        AttachEntity(xmlElement, value);
    }

    private XmlElement CreateItem()
    {
        XmlElement xmlElement = Xmp.aet(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        SelectArrayNode().AppendChild(xmlElement);
        return xmlElement;
    }

    /// <summary>
    /// The result is never empty. When there are no item elements, it is a one-element array
    /// holding either the node's whole text or an empty string.
    /// </summary>
    private string[] ReadItems()
    {
        string[] array = new string[1];
        // When the node's inner XML lacks the marker string, the whole node's text becomes the one
        // value.
        if (!XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            array[0] = XmlData.InnerText;
            return array;
        }

        XmlNodeList xmlNodeList = SelectItems();
        if (xmlNodeList.Count == 0)
        {
            array[0] = String.Empty;
            return array;
        }

        array = new string[xmlNodeList.Count];
        int count = xmlNodeList.Count;
        for (int i = 0; i < count; i++)
        {
            XmlNode xmlNode = xmlNodeList[i];
            // InnerXml is used here, so any markup inside an item, such as a structure's elements,
            // is returned as raw XML rather than plain text.
            array[i] = xmlNode.InnerXml;
        }

        return array;
    }

    /// <summary>
    /// Both arguments are checked before acf is called, so a null argument throws before the entity
    /// is changed.
    /// </summary>
    private void AttachEntity(XmlNode node, LanvoDex.Xmp.XmpEntityBase entity)
    {
        if (node == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        if (entity == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }

        entity.acf(node);
    }
}
