/*
 * Base for XMP array properties: the array kind is picked by searching the node's inner XML text
 * for the Seq or Alt names, with Bag as the default, and items are read and counted as the rdf:li
 * children of the element found under that name.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
internal abstract class XmpArrayProperty : XmpType
{
    protected const string ListItemName = "li";
    protected abstract XmpArrayType ArrayType { get; }
    internal XmpArrayProperty(LanvoDex.Xmp.XmpMetadata _XmpMetaData, XmlNode _XmlData, string _NamespacePrefix, string _Name, string _NamespaceURI) : base (_XmpMetaData, _XmlData, _NamespacePrefix, _Name, _NamespaceURI)
    {
    }
    public int ItemCount
    {
        get
        {
            return CountItems();
        }
    }
    protected XmlElement GetArrayElement
    {
        get
        {
            // A path starting with // searches from the document root, so the first element of
            // that name anywhere in the document is returned.
            string XPath = "//" + GetArrayTypeName();
            XmlNode XmlData = this.XmlData.SelectSingleNode(XPath, this.Xmp.NamespaceManager);
            // A missing element raises ArgumentNullException, so SelectItems and ItemCount throw
            // instead of giving zero.
            if (XmlData == null)
            {
                throw new System.ArgumentNullException("XmlData");
            }
            return XmlData as XmlElement;
        }
    }
    protected override void CreateEntity ()
    {
        // For an Unknown array type nothing is created, not even the base entity.
        if (ArrayType != XmpArrayType.Unknown)
        {
            base.CreateEntity();
            string NewLangAlt = GetArrayTypeName();
            XmlElement newChild = Xmp.CreateElement(Name, NewLangAlt, NamespaceURI);
            this.XmlData.AppendChild(newChild);
        }
    }
    protected XmlNodeList SelectItems
    {
        get
        {
            // The rdf prefix must be mapped in the metadata's namespace manager for this path to
            // match.
            string XPath = "rdf:" + ListItemName;
            XmlNodeList Entries = GetArrayElement.SelectNodes(XPath, this.Xmp.NamespaceManager);
            return Entries;
        }
    }
    /// <summary>
    /// Seq is tested before Alt, so inner XML that contains both names yields Seq; the test is a
    /// plain substring match, not a check of element names.
    /// </summary>
    private string GetArrayTypeName()
    {
        string ArrayType;
        ArrayType = XmpArrayType.Bag.ToString();
        if(XmlData.InnerXml.Contains(XmpArrayType.Seq.ToString()))
        {
            ArrayType = XmpArrayType.Seq.ToString();
        }
        else if(XmlData.InnerXml.Contains(XmpArrayType.Alt.ToString()))
        {
            ArrayType = XmpArrayType.Alt.ToString();
        }
        return ArrayType;
    }
    private int CountItems()
    {
        XmlNodeList Entries = this.SelectItems;
        return Entries.Count;
    }
}
