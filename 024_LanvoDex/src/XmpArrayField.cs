/*
 * Represents one XMP array property backed by an XML node, letting callers append items and read
 * them back as strings. Each Add overload gets a new item element under the array node from
 * CreateItem and writes its value through XmpHelper. Date overloads format to text first, and
 * structures are also attached to their new element. Values rebuilds its result from the XML on
 * every read.
 */
using System;
using System.Xml;

internal class XmpArrayField : XmpFieldBase
{
    internal const string IsoDateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
    private LanvoDex.Xmp.XmpArrayType arrayType;

    internal XmpArrayField(LanvoDex.Xmp.XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, LanvoDex.Xmp.XmpArrayType A_5) : base(A_0, A_1, A_2, A_3, A_4)
    {
        // Assigned before Initialize runs, so ArrayType already returns the caller's value if that
        // call reads it.
        this.arrayType = A_5;
        this.Initialize();
    }

    public string[] Values
    {
        get
        {
            // Computed on each access, so it reflects items added since the last read; the array
            // is never empty.
            return this.GetValues();
        }
    }

    protected override LanvoDex.Xmp.XmpArrayType ArrayType
    {
        get
        {
            return this.arrayType;
        }
    }

    public void Add(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 3));
        }
        // CreateItem appends the element to the array node before its value is set, so the item
        // exists even if SetXmlValue fails.
        XmlElement A_2 = this.CreateItem();
        XmpHelper.SetXmlValue(A_2, A_0);
    }

    public void Add(int A_0)
    {
        XmlElement A_ = this.CreateItem();
        XmpHelper.SetXmlValue(A_, A_0);
    }

    public void Add(float A_0)
    {
        XmlElement A_ = this.CreateItem();
        XmpHelper.SetXmlValue(A_, A_0);
    }

    public void Add(System.DateTime A_0)
    {
        // Formats with the resolved default pattern and then goes through Add(string), so the
        // value is stored as plain text.
        string a = A_0.ToString(LanvoDex.Actions.PdfNamedAction.ResolveString("", 16));
        this.Add(a);
    }

    public void Add(System.DateTime A_0, string A_1)
    {
        if (A_1 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 9));
        }
        // An invalid pattern makes DateTime.ToString throw a FormatException before any item is
        // created.
        string text = A_0.ToString(A_1);
        this.Add(text);
    }

    public void Add(LanvoDex.Xmp.XmpStructure A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 14));
        }
        XmlElement xmlElement = this.CreateItem();
        // The structure's XML is written into the new item before AttachEntity links the structure
        // to that element.
        XmpHelper.SetXmlValue(xmlElement, A_0.XmlData);
        this.AttachEntity(xmlElement, A_0);
    }

    private XmlElement CreateItem()
    {
        XmlElement xmlElement = XmpElementFactory.CreateElement(LanvoDex.Actions.PdfNamedAction.ResolveString("", 8), LanvoDex.Actions.PdfNamedAction.ResolveString("", 8), LanvoDex.Actions.PdfNamedAction.ResolveString("", 8));
        this.GetArrayNode().AppendChild(xmlElement);
        return xmlElement;
    }

    private string[] GetValues()
    {
        string[] array = new string[1];
        // Without the item marker in the inner XML, the whole node text is returned as a single
        // value.
        if (!this.XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.ResolveString("", 15)))
        {
            array[0] = this.XmlData.InnerText;
            return array;
        }
        XmlNodeList xmlNodeList = this.GetItemNodes();
        if (xmlNodeList.Count != 0)
        {
            array = new string[xmlNodeList.Count];
            for (int j = 0; j < xmlNodeList.Count; j++)
            {
                XmlNode xmlNode = xmlNodeList[j];
                // Uses InnerXml rather than InnerText, so markup inside an item, such as a nested
                // structure, is returned unchanged.
                array[j] = xmlNode.InnerXml;
            }
        }
        else
        {
            // An array node with no items still yields one empty string rather than an empty
            // array.
            array[0] = string.Empty;
        }
        return array;
    }

    private void AttachEntity(XmlNode A_0, LanvoDex.Xmp.XmpEntityBase A_1)
    {
        int executionId = 4;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", executionId));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", executionId));
        }
        A_1.AttachTo(A_0);
    }
}
