/*
 * Represents an XMP array property as an XML element whose items are child elements. Every
 * SetValue overload and AddStructure go through CreateItem, which appends a new item to the
 * container element, so repeated calls add items rather than replace one. Items reads the items
 * back as strings.
 */
using System;
using System.Xml;
class XmpArrayProperty : XmpNodeBase
{
    internal const string DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.ffzzz";
    LanvoDex.Xmp.XmpArrayType arrayType;
    /// <summary>
    /// arrayType is assigned after the base constructor but before Initialize(). The ArrayType
    /// override therefore returns the stored value during Initialize, but the default value while
    /// the base constructor runs.
    /// </summary>
    internal XmpArrayProperty(LanvoDex.Xmp.XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, LanvoDex.Xmp.XmpArrayType A_5) : base(A_0, A_1, A_2, A_3, A_4) { arrayType = A_5; Initialize(); }
    public string[] Items { get { return this.GetArrayItems(); } }
    protected override LanvoDex.Xmp.XmpArrayType ArrayType { get { return arrayType; } }
    public void SetValue(string A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        System.Xml.XmlElement L_0 = CreateItem();
        XmpXmlHelper.SetXmlValue(L_0, A_0);
    }
    public void SetValue(int A_0)
    {
        System.Xml.XmlElement L_0 = CreateItem();
        XmpXmlHelper.SetXmlValue(L_0, A_0);
    }
    public void SetValue(float A_0)
    {
        System.Xml.XmlElement L_0 = CreateItem();
        XmpXmlHelper.SetXmlValue(L_0, A_0);
    }
    public void SetValue(System.DateTime A_0)
    {
        // Uses a fixed format string. The other overload takes a format from the caller and
        // rejects null.
        string L_0 = A_0.ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
        SetValue(L_0);
    }
    public void SetValue(System.DateTime A_0, string A_1)
    {
        if (A_1 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        string L_0 = A_0.ToString(A_1);
        SetValue(L_0);
    }
    public void AddStructure(LanvoDex.Xmp.XmpStructure A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        System.Xml.XmlElement L_0 = CreateItem();
        // The structure's XML is written into the new item, and then the structure is bound to
        // that item through SetXmlData.
        XmpXmlHelper.SetXmlValue(L_0, A_0.XmlData);
        AttachEntity(L_0, A_0);
    }
    System.Xml.XmlElement CreateItem()
    {
        // The item is attached to the container here, before the caller writes its value.
        System.Xml.XmlElement L_0 = Xmp.CreateElement(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10), LanvoDex.Actions.PdfNamedAction.DecryptString("", 10), LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        GetContainerElement().AppendChild(L_0);
        return L_0;
    }
    string[] GetArrayItems()
    {
        string[] L_0;
        // When XmlData contains the marker text, each selected item's InnerXml is returned, so
        // nested markup is kept. Otherwise the whole property's InnerText comes back as a single
        // element.
        if (XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13)))
        {
            XmlNodeList L_1 = SelectItems();
            // An empty selection still gives a one-element array holding an empty string, so Items
            // never returns an empty array.
            if (L_1.Count == 0)
            {
                L_0 = new string[1];
                L_0[0] = string.Empty;
            }
            else
            {
                L_0 = new string[L_1.Count];
                for (int L_2 = 0, L_3 = L_1.Count; L_2 < L_3; L_2++)
                {
                    System.Xml.XmlNode L_4 = L_1[L_2];
                    L_0[L_2] = L_4.InnerXml;
                }
            }
        }
        else
        {
            L_0 = new string[1];
            L_0[0] = XmlData.InnerText;
        }
        return L_0;
    }
    void AttachEntity(XmlNode A_0, LanvoDex.Xmp.XmpEntityBase A_1)
    {
        // Both arguments are required, and the entity then takes the node as its XML data.
        if (A_0 == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        if (A_1 == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        A_1.SetXmlData(A_0);
    }
}
