/*
 * Base for XMP array properties kept under an XmlNode. It works out the array kind from the node's
 * inner XML, finds or creates the matching container element, and counts the items selected from
 * it by XPath. Subclasses supply the type through GetArrayType, and CreateEntity does nothing when
 * that type is Unknown.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal abstract class XmpArrayProperty : XmpType
{
	protected const string ListItemElement = "li";

	internal XmpArrayProperty(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri)
		: base(metadata, parent, prefix, localName, namespaceUri)
	{
	}

	protected abstract XmpArrayType GetArrayType();

	public int ItemCount()
	{
		return CountItems();
	}

	/// <summary>
	/// Throws rather than returning null when no container element matches, so SelectItems and
	/// ItemCount fail on a property that has none.
	/// </summary>
	protected XmlElement FindArrayElement()
	{
		int num = 9;
		string text = PdfNamedAction.b("", num) + GetArrayTypeName();
		XmlNode xmlNode = XmlData.SelectSingleNode(text, Xmp.NamespaceManager);
		if (xmlNode == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		return xmlNode as XmlElement;
	}

	protected override void CreateEntity()
	{
		int num = 0;
		if (GetArrayType() == XmpArrayType.Unknown)
		{
			return;
		}
		base.CreateEntity();
		string text = GetArrayTypeName();
		XmlElement xmlElement = Xmp.fot(PdfNamedAction.b("", num), text, PdfNamedAction.b("", num));
		XmlData.AppendChild(xmlElement);
	}

	protected XmlNodeList SelectItems()
	{
		int num = 7;
		string xpath = PdfNamedAction.b("", num);
		XmlNodeList result = FindArrayElement().SelectNodes(xpath, Xmp.NamespaceManager);
		return result;
	}

	/// <summary>
	/// Defaults to Bag. Seq is tested before Alt, so the first test that matches wins.
	/// </summary>
	private string GetArrayTypeName()
	{
		int num = 6;
		string result = XmpArrayType.Bag.ToString();
		if (XmlData.InnerXml.Contains(PdfNamedAction.b("", num)))
		{
			result = XmpArrayType.Seq.ToString();
		}
		else if (XmlData.InnerXml.Contains(PdfNamedAction.b("", num)))
		{
			result = XmpArrayType.Alt.ToString();
		}
		return result;
	}

	private int CountItems()
	{
		XmlNodeList xmlNodeList = SelectItems();
		return xmlNodeList.Count;
	}
}
