/// <summary>
/// Base for XMP array values held under an XML node, where subclasses supply GetArrayType.
/// GetArrayTypeName picks the container name, which is Bag unless the inner XML matches a Seq or
/// Alt marker. CreateEntity builds the base entity and appends a container element made by Xmp.fud.
/// GetItemCount runs CountItems, which calls SelectItemNodes, which calls FindArrayElement.
/// Counting therefore throws when no container exists and otherwise returns the number of matched
/// item nodes.
/// </summary>
internal abstract class XmpArrayBase : LanvoDex.Xmp.XmpType
{
	protected const string ListItemName = "li";

	protected abstract LanvoDex.Xmp.XmpArrayType GetArrayType();

	internal XmpArrayBase(LanvoDex.Xmp.XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4)
		: base(A_0, A_1, A_2, A_3, A_4)
	{
	}

	public int GetItemCount()
	{
		return CountItems();
	}

	protected System.Xml.XmlElement FindArrayElement()
	{
		int num = 10;
		string path = LanvoDex.Actions.PdfNamedAction.b("", num) + GetArrayTypeName();
		System.Xml.XmlNode xmlNode = XmlData.SelectSingleNode(path, Xmp.NamespaceManager);
		if (xmlNode == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		return xmlNode as System.Xml.XmlElement;
	}

	protected override void CreateEntity()
	{
		int num = 6;
		// When GetArrayType returns the enum's default value, nothing is created at all, not even
		// the base entity.
		if (GetArrayType() != default(LanvoDex.Xmp.XmpArrayType))
		{
			base.CreateEntity();
			string value = GetArrayTypeName();
			System.Xml.XmlElement newChild = Xmp.fud(LanvoDex.Actions.PdfNamedAction.b("", num), value, LanvoDex.Actions.PdfNamedAction.b("", num));
			XmlData.AppendChild(newChild);
		}
	}

	protected System.Xml.XmlNodeList SelectItemNodes()
	{
		int num = 6;
		string xpath = LanvoDex.Actions.PdfNamedAction.b("", num);
		System.Xml.XmlNodeList result = FindArrayElement().SelectNodes(xpath, Xmp.NamespaceManager);
		return result;
	}

	private string GetArrayTypeName()
	{
		int num = 10;
		string result = LanvoDex.Xmp.XmpArrayType.Bag.ToString();
		// The Seq check runs first, so inner XML matching both markers yields Seq.
		if (XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			result = LanvoDex.Xmp.XmpArrayType.Seq.ToString();
		}
		else if (XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			result = LanvoDex.Xmp.XmpArrayType.Alt.ToString();
		}
		return result;
	}

	private int CountItems()
	{
		System.Xml.XmlNodeList xmlNodeList = SelectItemNodes();
		return xmlNodeList.Count;
	}
}
