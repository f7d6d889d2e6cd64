/*
 * Base for XMP array properties whose items are rdf:li elements inside an rdf:Bag, rdf:Seq or
 * rdf:Alt container. CreateEntity builds the container named by the subclass's ArrayType. Later
 * reads find the container by scanning the node's inner XML for one of those names, then select or
 * count its li children.
 */
using LanvoDex.Xmp;
using System;
using System.Xml;

internal abstract partial class XmpNodeBase : XmpType
{
	protected const string ListTag = "li";

	internal XmpNodeBase(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4) : base(A_0, A_1, A_2, A_3, A_4)
	{
	}

	protected override void CreateEntity()
	{
		// Unknown skips all creation, the base entity included.
		if (this.ArrayType == XmpArrayType.Unknown)
		{
			return;
		}
		base.CreateEntity();
		string str = this.ArrayType.ToString();
		XmlElement elem = base.Xmp.ᜀ("rdf", str, "rdf");
		base.XmlData.AppendChild(elem);
	}

	protected System.Xml.XmlElement GetContainerElement()
	{
		string str = "rdf:" + this.GetArrayElementName();
		XmlNode item = base.XmlData.SelectSingleNode(str, Xmp.NamespaceManager);
		if (item == null)
		{
			throw new ArgumentNullException(str);
		}
		else
		{
			return item as XmlElement;
		}
	}

	protected abstract XmpArrayType ArrayType { get; }

	public int ItemCount
	{
		get
		{
			return this.CountItems();
		}
	}

	protected System.Xml.XmlNodeList SelectItems()
	{
		string xPath = "rdf:li";
		XmlNodeList instance = this.GetContainerElement().SelectNodes(xPath, Xmp.NamespaceManager);
		return instance;
	}

	private System.String GetArrayElementName()
	{
		string str = XmpArrayType.Bag.ToString();
		// Seq is tested before Alt, and Bag is the fallback. The result comes from a text match on
		// the inner XML rather than from ArrayType, so any inner text containing "Seq" selects
		// rdf:Seq.
		if (base.XmlData.InnerXml.Contains(XmpArrayType.Seq.ToString()))
		{
		    str = XmpArrayType.Seq.ToString();
		}
		else if (base.XmlData.InnerXml.Contains(XmpArrayType.Alt.ToString()))
		{
		    str = XmpArrayType.Alt.ToString();
		}
		return str;
	}

	private int CountItems()
	{
		XmlNodeList xmlNodeList = this.SelectItems();
		return xmlNodeList.Count;
	}
}
