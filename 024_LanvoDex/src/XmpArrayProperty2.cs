/*
 * Base for XMP array properties whose XML holds one container element named Bag, Seq or Alt.
 * CreateEntity appends that container when the derived class names a non-default array type.
 * ItemCount finds the container with an XPath query, selects its item nodes and counts them.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal abstract partial class XmpArrayProperty2 : XmpType
{
    protected const string ListItemTag = "li";

    protected abstract XmpArrayType GetArrayType();

    internal XmpArrayProperty2(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri)
        : base(metadata, parent, prefix, localName, namespaceUri)
    {
    }

    public int ItemCount
    {
        get
        {
            return CountItems();
        }
    }

    protected XmlElement SelectArrayNode()
    {
        int num = 1;
        string path = PdfNamedAction.b("", num) + GetArrayName();
        XmlNode node = XmlData.SelectSingleNode(path, Xmp.NamespaceManager);
        // A missing container throws, so ItemCount fails instead of returning zero when no array
        // exists.
        if (node == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        return node as XmlElement;
    }

    protected override void CreateEntity()
    {
        int num = 17;
        // With the default array type, nothing is created and base.CreateEntity is not called.
        if (GetArrayType() == default(XmpArrayType))
        {
            return;
        }
        base.CreateEntity();
        string arrayName = GetArrayName();
        XmlElement newChild = Xmp.aet(Ae(94983, num), arrayName, Ae(95024, num));
        XmlData.AppendChild(newChild);
    }

    protected XmlNodeList SelectItems()
    {
        int num = 4;
        string path = Ae(93619, num);
        return SelectArrayNode().SelectNodes(path, Xmp.NamespaceManager);
    }

    private string GetArrayName()
    {
        int num = 12;
        // The name defaults to Bag. If the current inner XML contains the first marker it becomes
        // Seq, else the second marker makes it Alt; Seq wins when both appear.
        string result = XmpArrayType.Bag.ToString();
        if (XmlData.InnerXml.Contains(Ae(93529, num)))
        {
            result = XmpArrayType.Seq.ToString();
        }
        else if (XmlData.InnerXml.Contains(Ae(93493, num)))
        {
            result = XmpArrayType.Alt.ToString();
        }
        return result;
    }

    private int CountItems()
    {
        // Runs the container lookup again on every call, so the count reflects the current XML.
        return SelectItems().Count;
    }
}
